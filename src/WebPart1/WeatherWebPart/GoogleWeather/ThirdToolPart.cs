/*
 * Adds an extra tool part to the weather web part's editor pane, showing three fixed hyperlink
 * rows and a red "Unregistered" label. The constructor hooks ThirdToolPart_Init to Init. That
 * handler builds the table and calls SyncChanges, whose EnsureChildControls runs
 * CreateChildControls to add the table. CreateChildControls adds mTbl as is, so the table must be
 * built before child controls are created.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WeatherWebPart.GoogleWeather;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;

internal class ThirdToolPart : ToolPart
{
    private HtmlTable mTbl;
    private Label mLblReg;
    private GoogleWeather mWebPart;
	/// <summary>
	/// Each row holds one cell with one control, and the tr, td and hl variables are reused row by
	/// row.
	/// </summary>
	private void ThirdToolPart_Init(object sender, System.EventArgs e)
	{
        HyperLink hl=null;
        HtmlTableRow tr = null;
        HtmlTableCell td = null;
        mTbl = new HtmlTable();

        tr = new HtmlTableRow();
        td = new HtmlTableCell();
        hl = new HyperLink();
        hl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#0073BF");
        hl.Text = "Copyright © 2004-2011";
        hl.NavigateUrl = "http://welretia.example/?action=10&lng=en";
        td.Controls.Add(hl);
        tr.Controls.Add(td);
        mTbl.Controls.Add(tr);

        tr = new HtmlTableRow();
        td = new HtmlTableCell();
        hl = new HyperLink();
        hl.ForeColor = System.Drawing.ColorTranslator.FromHtml("#0073BF");
        hl.Text = "WelreTia development group";
        hl.NavigateUrl = "http://welretia.example/?action=10&lng=en";
        td.Controls.Add(hl);
        tr.Controls.Add(td);
        mTbl.Controls.Add(tr);

        tr = new HtmlTableRow();
        td = new HtmlTableCell();
        hl = new HyperLink();
        hl.ForeColor = System.Drawing.Color.Gray;
        hl.Text = "Version 1.0";
        hl.NavigateUrl = "http://welretia.example/?action=130&lng=en";
        td.Controls.Add(hl);
        tr.Controls.Add(td);
        mTbl.Controls.Add(tr);

        tr = new HtmlTableRow();
        td = new HtmlTableCell();
        mLblReg = new Label();
        mLblReg.ForeColor = System.Drawing.Color.Red;
        mLblReg.Text = "Unregistered";
        td.Controls.Add(mLblReg);
        tr.Controls.Add(td);
        mTbl.Controls.Add(tr);

        SyncChanges();
	}
    /// <summary>
    /// Hooking Init here means the table is built during Init, ahead of child control creation.
    /// </summary>
    public ThirdToolPart(GoogleWeather webPart)
    {
        mWebPart = webPart;
        this.Init += new EventHandler(ThirdToolPart_Init);
    }
    /// <summary>
    /// Only the base behaviour runs; nothing is written back to the web part.
    /// </summary>
    public override void ApplyChanges()
    {
        base.ApplyChanges();
    }
    /// <summary>
    /// Only forces child creation; no values are read from the web part.
    /// </summary>
    public override void SyncChanges()
    {
        this.EnsureChildControls();
    }
    protected override void CreateChildControls()
	{
		base.CreateChildControls();
        this.Controls.Add(mTbl);
	}
}
