using System;

namespace Util.Ext
{
    /// <summary>
    /// Marks how a field is tied to content made outside the code. The attributes record it for
    /// tools and readers; nothing reads them at run time.
    /// </summary>
    public class CodeLink
    {
        /// <summary>
        /// The field is bound to a fixed part of the prefab's content.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
        public sealed class FixContent : Attribute
        {
        }

        /// <summary>
        /// The field is bound to content of the named resource (e.g. "Prefab/Popup.CardGet").
        /// </summary>
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
        public sealed class FixResource : Attribute
        {
            public FixResource(string path)
            {
                this.Path = path;
            }

            public string Path { get; private set; }
        }
    }
}
