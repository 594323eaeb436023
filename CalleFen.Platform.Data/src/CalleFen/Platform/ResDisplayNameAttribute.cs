/*
 * Shows a display name read from the resources: the text given to the constructor is a key, looked
 * up with a "Name_" prefix.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace CalleFen.Platform
{
	/// <summary>
	/// Defines the display name with a specified description.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ResDisplayNameAttribute : DisplayNameAttribute
	{
		public ResDisplayNameAttribute(string description) : base(description) 
		{	}
		
		public override string DisplayName { get
		{
			string name = Resources.ResourceManager.GetString("Name_" + DisplayNameValue);
			// A missing resource gives an empty string, not null or the raw key.
			return name == null ? string.Empty : name;
		} }
	}
}
