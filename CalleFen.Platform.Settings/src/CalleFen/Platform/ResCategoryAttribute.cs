/*
 * Category attribute that takes its text from the assembly's resources rather than from the
 * literal passed in.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace CalleFen.Platform
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class ResCategoryAttribute : CategoryAttribute
    {
        public ResCategoryAttribute(string category) : base(category)
        {
        }

        /// <summary>
        /// Looks up "Category_" plus the name, so Common becomes Category_Common; a missing
        /// resource gives an empty string rather than null.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            var result = Resources.ResourceManager.GetString("Category_" + value);

            if (result == null)
                return String.Empty;

            return result;
        }
    }
}
