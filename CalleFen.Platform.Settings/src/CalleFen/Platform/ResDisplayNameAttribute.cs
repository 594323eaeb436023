/*
 * Display-name attribute that looks up its text in resources each time DisplayName is read.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace CalleFen.Platform
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class ResDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// The argument is the key suffix for the name text, despite its parameter name.
        /// </summary>
        public ResDisplayNameAttribute(string description) : base(description)
        {
        }

        public override string DisplayName
        {
            get
            {
                // The key is "Name_" plus that suffix; when no resource matches, the result is an
                // empty string.
                var result = Resources.ResourceManager.GetString("Name_" + this.DisplayNameValue);

                if (result == null)
                    return String.Empty;

                return result;
            }
        }
    }
}
