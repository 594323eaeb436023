/*
 * Three property-grid attributes look up category, description and display-name text in the
 * assembly's resource table instead of showing the literal passed to them. Each prefixes its
 * stored key with "Category_", "Description_" or "Name_" and returns an empty string when no
 * resource exists, so a missing entry shows blank rather than the raw key.
 */
namespace CalleFen.BackOffice
{
    using System;
    using System.Text;
    using System.ComponentModel;

    [AttributeUsage(
    AttributeTargets.All)]
    internal sealed class ResCategoryAttribute : CategoryAttribute
    {
        public ResCategoryAttribute(string category) : base(category)
        {

        }

        /// <summary>
        /// The base Category getter calls this with the constructor argument; for example "Data"
        /// looks up the resource "Category_Data".
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            var category = Resources.ResourceManager.GetString("Category_" + value);
            if (category == null)
            {
                return string.Empty;
            }
            return category;
        }

    }

    [AttributeUsage(
    AttributeTargets.All)]
    internal sealed class ResDescriptionAttribute : DescriptionAttribute
    {

        public ResDescriptionAttribute(string description)
           : base(description) { }

        public override string Description
        {
            get
            {
                // Resolved on every read rather than stored, so the text follows the current UI
                // culture used by ResourceManager.GetString.
                var description = Resources.ResourceManager.GetString("Description_" + DescriptionValue);
                if (description == null)
                {
                    return string.Empty;
                }
                return description;
            }
        }

    }

    [AttributeUsage(
    AttributeTargets.All)]
    internal sealed class ResDisplayNameAttribute : DisplayNameAttribute
    {

        public ResDisplayNameAttribute(string description) 
            : base(description){}

        public override string DisplayName
        {
            get
            {
                var displayName = Resources.ResourceManager.GetString("Name_" + DisplayNameValue);
                if (displayName == null)
                {
                    return string.Empty;
                }
                return displayName;
            }
        }
    }
}
