using System;

namespace CalleFen.Platform.Cards.ObjectModel.SettingsCard
{
	/// <summary>
	/// Binds a property of a <see cref="PropertyObject"/> to the setting of that name in the object's
	/// group (the property's own name when none is given).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public sealed class ExtensionSettingAttribute : Attribute
	{
		public ExtensionSettingAttribute()
		{
		}

		public ExtensionSettingAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; set; }
	}

	/// <summary>
	/// Marks a property that holds the objects of the child groups of that name (a
	/// <see cref="PropertyObjectCollection{T}"/>), written and read with its owner.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ExtensionSettingGroupAttribute : Attribute
	{
		public ExtensionSettingGroupAttribute()
		{
		}

		public ExtensionSettingGroupAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; set; }
	}
}
