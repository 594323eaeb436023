/*
 * Description attribute that resolves its text from resources each time Description is read.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace CalleFen.Platform
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class ResDescriptionAttribute : DescriptionAttribute
    {
        public ResDescriptionAttribute(string description) : base(description)
        {
        }

        /// <summary>
        /// The key is "Description_" plus the constructor argument, so OpenReadOnlyByDefault
        /// becomes Description_OpenReadOnlyByDefault; a missing resource yields an empty string.
        /// </summary>
        public override string Description
        {
            get
            {
                var result = Resources.ResourceManager.GetString("Description_" + this.DescriptionValue);

                if (result == null)
                    return String.Empty;

                return result;
            }
        }
    }
}
