using System;

namespace Ext.String
{
    public static class CheckUri
    {
        /// <summary>
        /// The text as a well-formed absolute URI (surrounding spaces trimmed, characters that a
        /// URI cannot hold escaped); a text that is not an absolute URI is returned trimmed.
        /// </summary>
        public static string ToURI(string text)
        {
            if (null == text)
            {
                return null;
            }
            string trimmed = text.Trim();
            Uri uri;
            if (Uri.TryCreate(trimmed, UriKind.Absolute, out uri))
            {
                return uri.AbsoluteUri;
            }
            return trimmed;
        }
    }
}
