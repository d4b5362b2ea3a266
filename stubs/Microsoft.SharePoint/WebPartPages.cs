// Stand-in for SharePoint's Microsoft.SharePoint.WebPartPages: only what the web part calls.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebPartPages
{
    public class WebPart : System.Web.UI.WebControls.WebParts.WebPart
    {
        public virtual ToolPart[] GetToolParts()
        {
            // This stub has no tool parts by default. SharePoint's WebPart returns a
            // WebPartToolPart and a CustomPropertyToolPart here.
            return new ToolPart[0];
        }

        // Mono's System.Web leaves WebPart.Direction unimplemented: it throws
        // NotImplementedException while the web part renders.
        public override ContentDirection Direction { get; set; }
    }

    public class ToolPart : Control
    {
        public virtual void ApplyChanges() { }
        public virtual void SyncChanges() { }
    }

    public class WebPartToolPart : ToolPart { }

    public class CustomPropertyToolPart : ToolPart { }

    public enum Storage { None, Personal, Shared }

    public sealed class WebPartStorageAttribute : Attribute
    {
        /// <summary>
        /// The storage kind is dropped here. SharePoint keeps it to decide how the property is
        /// persisted.
        /// </summary>
        public WebPartStorageAttribute(Storage storage) { }
    }

    public sealed class FriendlyNameAttribute : Attribute
    {
        public FriendlyNameAttribute(string name) { }
    }
}
