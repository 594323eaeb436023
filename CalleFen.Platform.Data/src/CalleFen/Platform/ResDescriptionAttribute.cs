using System;
using System.ComponentModel;


namespace CalleFen.Platform
{
	/// <summary>
	/// Аттрибут описания компонента (обертка на стандартным Description
	/// позволяющая брать значение Description из ресурсов
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ResDescriptionAttribute : DescriptionAttribute
	{
		/// <summary>
		/// The stored value is a resource key suffix, not display text.
		/// </summary>
		public ResDescriptionAttribute(string description)
			: base(description)
		{
		}

		public override string Description
		{
			get
			{
				// Looks up "Description_" plus the constructor argument, so a description "Name"
				// reads the resource "Description_Name"; a missing resource yields an empty
				// string, never the raw key.
				string summary = Resources.ResourceManager.GetString("Description_" + this.DescriptionValue);
				return (summary == null ? string.Empty : summary);
			}
		}
	}
}
