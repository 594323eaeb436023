using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace CalleFen.Platform.Cards.ObjectModel.SettingsCard
{
	/// <summary>
	/// The settings of a group as an object's properties (as a property grid shows them): each
	/// property marked <see cref="ExtensionSettingAttribute"/> is a setting of the group, each property
	/// marked <see cref="ExtensionSettingGroupAttribute"/> the objects of child groups.
	/// </summary>
	public abstract class PropertyObject
	{
		private readonly SettingGroup group;

		protected PropertyObject(SettingGroup group)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			this.group = group;
		}

		/// <summary>The name of the object's group.</summary>
		[Browsable(false)]
		public string Name
		{
			get { return group.Name; }
		}

		protected internal SettingGroup Group
		{
			get { return group; }
		}

		/// <summary>Writes the settings into the group, then the objects of the child groups.</summary>
		public virtual void Serialize()
		{
			foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
			{
				ExtensionSettingAttribute setting = (ExtensionSettingAttribute)descriptor.Attributes[typeof(ExtensionSettingAttribute)];
				if (setting != null)
					group.SetSetting(String.IsNullOrEmpty(setting.Name) ? descriptor.Name : setting.Name, descriptor.GetValue(this));
			}
			Nested("Serialize");
		}

		/// <summary>
		/// Reads the settings from the group, a setting the group lacks taking the property's
		/// <see cref="DefaultValueAttribute"/> when that is of the property's type (else the property
		/// keeps its value), then the objects of the child groups. A stored number reads into an enum as its value, a name as its member.
		/// </summary>
		public virtual void Deserialize()
		{
			foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
			{
				ExtensionSettingAttribute setting = (ExtensionSettingAttribute)descriptor.Attributes[typeof(ExtensionSettingAttribute)];
				if (setting == null)
					continue;
				object value = group.GetSetting(String.IsNullOrEmpty(setting.Name) ? descriptor.Name : setting.Name);
				if (value == null)
				{
					DefaultValueAttribute defaultValue = (DefaultValueAttribute)descriptor.Attributes[typeof(DefaultValueAttribute)];
					value = defaultValue != null && descriptor.PropertyType.IsInstanceOfType(defaultValue.Value) ? defaultValue.Value : null;
				}
				if (value != null)
					descriptor.SetValue(this, ConvertValue(value, descriptor.PropertyType));
			}
			Nested("Deserialize");
		}

		/// <summary>The name of the object's type.</summary>
		public override string ToString()
		{
			return GetType().Name;
		}

		private void Nested(string method)
		{
			foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
			{
				object value = descriptor.Attributes[typeof(ExtensionSettingGroupAttribute)] != null ? descriptor.GetValue(this) : null;
				if (value != null)
					value.GetType().GetMethod(method, Type.EmptyTypes).Invoke(value, null);
			}
		}

		private static object ConvertValue(object value, Type type)
		{
			if (type.IsInstanceOfType(value))
				return value;
			if (type.IsEnum)
				return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (type == typeof(bool) && value is string)
				return (string)value == "1" || ((string)value).Equals("true", StringComparison.OrdinalIgnoreCase);
			if (type == typeof(Guid))
				return new Guid(value.ToString());
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The objects of the groups of a group collection, one for each group (made with the type's
	/// constructor that takes the group). Objects removed give up their groups when the collection is
	/// written.
	/// </summary>
	[TypeConverter(typeof(CollectionConverter))]
	public class PropertyObjectCollection<T> : Collection<T> where T : PropertyObject
	{
		private readonly SettingGroupCollection groups;
		private readonly Collection<T> removed = new Collection<T>();

		public PropertyObjectCollection(SettingGroupCollection groups)
		{
			if (groups == null)
				throw Error.ArgumentNull("groups");
			this.groups = groups;
		}

		/// <summary>A new object over a new group (named by a new GUID), added to the collection.</summary>
		public T AddNew()
		{
			T item = Create(groups.AddNew(Guid.NewGuid().ToString("B")));
			Add(item);
			return item;
		}

		/// <summary>Deletes the groups of the objects removed, then writes every object.</summary>
		public virtual void Serialize()
		{
			foreach (T item in removed)
				groups.Remove(item.Group);
			removed.Clear();
			foreach (T item in this)
				item.Serialize();
		}

		/// <summary>Makes the objects of the groups again and reads each.</summary>
		public virtual void Deserialize()
		{
			base.ClearItems();
			removed.Clear();
			foreach (SettingGroup group in groups)
			{
				T item = Create(group);
				item.Deserialize();
				base.InsertItem(Count, item);
			}
		}

		protected override void RemoveItem(int index)
		{
			removed.Add(this[index]);
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (T item in this)
				removed.Add(item);
			base.ClearItems();
		}

		private static T Create(SettingGroup group)
		{
			return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { group }, CultureInfo.InvariantCulture);
		}
	}
}
