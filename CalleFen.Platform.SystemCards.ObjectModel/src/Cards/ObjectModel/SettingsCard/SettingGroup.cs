using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

using Ids = CalleFen.Platform.Cards.Constants.SettingsCard;

namespace CalleFen.Platform.Cards.ObjectModel.SettingsCard
{
	/// <summary>
	/// An extension of the settings card: a row of its section Extensions, whose Name is the full name
	/// of the extension's type, with the groups of its settings.
	/// </summary>
	public sealed class ExtensionInfo
	{
		private readonly RowData row;
		private SettingGroupCollection settingGroups;

		public ExtensionInfo(RowData row)
		{
			if (row == null)
				throw Error.ArgumentNull("row");
			this.row = row;
		}

		/// <summary>The extensions of the settings card's data, in the order of their rows.</summary>
		public static ReadOnlyCollection<ExtensionInfo> FromSettingsCard(CardData settingsCard)
		{
			if (settingsCard == null)
				throw Error.ArgumentNull("settingsCard");
			return settingsCard.Sections[Ids.Extensions.ID].Rows.Select(r => new ExtensionInfo(r)).ToList().AsReadOnly();
		}

		public string TypeName
		{
			get { return row.GetString("Name"); }
		}

		/// <summary>The groups of the extension (the root rows of its subsection SettingGroups).</summary>
		public SettingGroupCollection SettingGroups
		{
			get { return settingGroups ?? (settingGroups = new SettingGroupCollection(row.ChildSections[Ids.SettingGroups.ID].Rows)); }
		}
	}

	/// <summary>
	/// A group of settings: a row of the section SettingGroups (its Name), with the groups under it in
	/// the section's tree and its settings, the rows of the subsection Settings (Name, Value, and Type,
	/// the field type the value is written as).
	/// </summary>
	public sealed class SettingGroup
	{
		private SettingGroupCollection settingGroups;

		internal SettingGroup(SettingGroupCollection parentGroupCollection, RowData row)
		{
			ParentGroupCollection = parentGroupCollection;
			Row = row;
		}

		internal RowData Row { get; private set; }

		public string Name
		{
			get { return Row.GetString("Name"); }
		}

		/// <summary>The collection that holds this group.</summary>
		public SettingGroupCollection ParentGroupCollection { get; private set; }

		/// <summary>The groups under this group.</summary>
		public SettingGroupCollection SettingGroups
		{
			get { return settingGroups ?? (settingGroups = new SettingGroupCollection(Row.ChildRows)); }
		}

		private RowDataCollection Settings
		{
			get { return Row.ChildSections[Ids.Settings.ID].Rows; }
		}

		/// <summary>
		/// The value of a setting as its type reads it (int, bool, Guid, double or string); null when
		/// the group has no such setting or its value is null.
		/// </summary>
		public object GetSetting(string name)
		{
			RowData setting = Settings.Find("Name", name);
			return setting == null ? null : Read(setting);
		}

		/// <summary>
		/// Writes a setting, adding its row when the group has none; a setting that holds the value
		/// already is left as it is. Enums and bytes are written as integers, floats as doubles.
		/// </summary>
		public void SetSetting(string name, object value)
		{
			FieldType type;
			value = ToStored(value, out type);
			RowData setting = Settings.Find("Name", name);
			if (setting == null)
			{
				setting = Settings.AddNew();
				setting.SetString("Name", name);
			}
			else if (setting.GetInt32("Type") == (int)type && Equals(Read(setting), value))
			{
				return;
			}
			if (setting.GetInt32("Type") != (int)type)
				setting.SetInt32("Type", (int)type);
			setting.SetValue("Value", value, type);
		}

		private static object ToStored(object value, out FieldType type)
		{
			if (value is Enum || value is byte || value is short || value is int)
			{
				type = FieldType.Integer;
				return Convert.ToInt32(value, CultureInfo.InvariantCulture);
			}
			if (value is float || value is double)
			{
				type = FieldType.Float;
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			}
			type = value is bool ? FieldType.Boolean : value is Guid ? FieldType.Guid : FieldType.Unistring;
			return value;
		}

		private static object Read(RowData setting)
		{
			string text = setting.GetString("Value");
			if (text == null)
				return null;
			switch ((FieldType)(setting.GetInt32("Type") ?? (int)FieldType.Unistring))
			{
				case FieldType.Integer:
					return Int32.Parse(text, CultureInfo.InvariantCulture);
				case FieldType.Boolean:
					return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
				case FieldType.Guid:
					return new Guid(text);
				case FieldType.Float:
					return Double.Parse(text, CultureInfo.InvariantCulture);
				default:
					return text;
			}
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// The groups of an extension, or the groups under a group, by name (compared exactly).
	/// </summary>
	public sealed class SettingGroupCollection : IEnumerable<SettingGroup>
	{
		private readonly RowDataCollection rows;

		internal SettingGroupCollection(RowDataCollection rows)
		{
			this.rows = rows;
		}

		public int Count
		{
			get { return rows.Count; }
		}

		/// <summary>The group of that name; a new group when there is none.</summary>
		public SettingGroup GetGroup(string name)
		{
			return FindGroup(name) ?? AddNew(name);
		}

		/// <summary>The group of that name; null when there is none.</summary>
		public SettingGroup FindGroup(string name)
		{
			RowData row = rows.Find("Name", name);
			return row == null ? null : new SettingGroup(this, row);
		}

		public SettingGroup AddNew(string name)
		{
			RowData row = rows.AddNew();
			row.SetString("Name", name);
			return new SettingGroup(this, row);
		}

		/// <summary>Deletes the group with its settings and the groups under it.</summary>
		public void Remove(SettingGroup group)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			rows.Section.DeleteRow(group.Row.Id);
		}

		public IEnumerator<SettingGroup> GetEnumerator()
		{
			return rows.Select(r => new SettingGroup(this, r)).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
