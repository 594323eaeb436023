/*
 * Category attribute whose shown category text is loaded on each request from resources under the
 * key "Category_" plus the given value, or an empty string when no resource matches.
 */
using System;
using System.ComponentModel;

namespace CalleFen.Platform
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ResCategoryAttribute : CategoryAttribute
	{
		public ResCategoryAttribute(string category)
			: base(category)
		{ }

		protected override string GetLocalizedString(string value)
		{
			string loadedString = Resources.ResourceManager.GetString("Category_" + value);

			if (loadedString == null)
				return string.Empty;
			return loadedString;
		}
	}
}
