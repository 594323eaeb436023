/*
 * Description attribute that reads its text from resources on every access, using the key
 * "Description_" plus the constructor value, and yields an empty string when the key is absent.
 */
using System;
using System.ComponentModel;

namespace CalleFen.Platform
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ResDescriptionAttribute : DescriptionAttribute
	{
		public ResDescriptionAttribute(string description)
			: base(description)
		{ }

		public override string Description
		{
			get
			{
				string loadedString = Resources.ResourceManager.GetString("Description_" + DescriptionValue);

				if (loadedString == null)
					return string.Empty;
				return loadedString;
			}
		}
	}
}
