namespace Quaretra
{
    public static partial class Util
    {
        /// <summary>
        /// Inside namespace Quaretra the name Util means this class, so the card popups'
        /// [Util.Ext.CodeLink.FixContent] and [Util.Ext.CodeLink.FixResource(...)] look here; the
        /// nested CodeLink inherits the framework's attribute types (Util.Ext.CodeLink).
        /// </summary>
        public static class Ext
        {
            public class CodeLink : global::Util.Ext.CodeLink
            {
            }
        }
    }
}
