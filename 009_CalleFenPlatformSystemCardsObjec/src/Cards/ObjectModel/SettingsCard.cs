using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using CalleFen.Platform.ObjectManager;

using Ids = CalleFen.Platform.Cards.Constants.SettingsCard;

namespace CalleFen.Platform.Cards.ObjectModel
{
	/// <summary>
	/// The global settings card over its card data: the extensions (section Extensions: Name,
	/// TypeName), the setting groups of each extension (Name) and the settings of a group (Name,
	/// Value). A typed view of a group is a <see cref="PropertyObject"/>.
	/// </summary>
	public sealed class SettingsCard
	{
		private readonly CardData data;

		public SettingsCard(CardData data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			this.data = data;
		}

		public IEnumerable<Extension> Extensions
		{
			get { return data.Sections[Ids.Extensions.ID].Rows.Select(r => new Extension(r)).ToList(); }
		}

		public sealed class Extension
		{
			private readonly RowData row;

			internal Extension(RowData row)
			{
				this.row = row;
			}

			public string Name { get { return row.GetString("Name"); } }

			public string TypeName { get { return row.GetString("TypeName"); } }

			public IEnumerable<SettingGroup> SettingGroups
			{
				get { return row.ChildSections[Ids.SettingGroups.ID].Rows.Select(r => new SettingGroup(r)).ToList(); }
			}
		}

		public sealed class SettingGroup
		{
			private readonly RowData row;

			internal SettingGroup(RowData row)
			{
				this.row = row;
			}

			public string Name { get { return row.GetString("Name"); } }

			/// <summary>The stored value of the named setting of the group; null when the group has none.</summary>
			public object GetValue(string settingName)
			{
				RowData setting = row.ChildSections[Ids.Settings.ID].Rows.Find("Name", settingName);
				return setting == null ? null : setting.GetObject("Value");
			}
		}

		/// <summary>Names the setting of its group that a property of a <see cref="PropertyObject"/> holds.</summary>
		[AttributeUsage(AttributeTargets.Property)]
		public sealed class ExtensionSettingAttribute : Attribute
		{
			public ExtensionSettingAttribute(string name)
			{
				Name = name;
			}

			public string Name { get; private set; }
		}

		/// <summary>
		/// A typed view of a setting group: each property marked with
		/// <see cref="ExtensionSettingAttribute"/> holds the group's setting of that name.
		/// </summary>
		public abstract class PropertyObject
		{
			protected PropertyObject(SettingGroup group)
			{
				if (group == null)
					throw new ArgumentNullException("group");
				Group = group;
			}

			protected SettingGroup Group { get; private set; }

			/// <summary>
			/// Reads the group's settings into the properties; a setting the group lacks, or whose value
			/// cannot be turned into the property's type, leaves the property as it is.
			/// </summary>
			public virtual void Deserialize()
			{
				foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
				{
					ExtensionSettingAttribute setting = (ExtensionSettingAttribute)property.Attributes[typeof(ExtensionSettingAttribute)];
					if (setting == null || property.IsReadOnly)
						continue;
					object value = Group.GetValue(String.IsNullOrEmpty(setting.Name) ? property.Name : setting.Name);
					if (value == null)
						continue;
					try
					{
						Type type = property.PropertyType;
						if (type.IsEnum)
							value = Enum.ToObject(type, Convert.ToInt32(value, CultureInfo.InvariantCulture));
						else if (type == typeof(Guid))
							value = value is Guid ? value : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
						else
							value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
						property.SetValue(this, value);
					}
					catch (FormatException)
					{
					}
					catch (InvalidCastException)
					{
					}
				}
			}
		}
	}
}
