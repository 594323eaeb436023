/*
 * Display-name attribute whose name is resolved on each read from the resource "Name_" plus the
 * constructor value, falling back to an empty string when none exists.
 */
using System;
using System.ComponentModel;

namespace CalleFen.Platform
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ResDisplayNameAttribute : DisplayNameAttribute
	{
		public ResDisplayNameAttribute(string description)
			: base(description)
		{ }

		public override string DisplayName
		{
			get
			{
				string loadedString = Resources.ResourceManager.GetString("Name_" + DisplayNameValue);

				if (loadedString == null)
					return string.Empty;
				return loadedString;
			}
		}
	}
}
