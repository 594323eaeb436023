using System;
using System.ComponentModel;
using CalleFen.Platform;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Базовый класс объекта, поддерживающего взаимодействие с дизайнером.
	/// </summary>
	public abstract class PropertyObject : ICustomTypeDescriptor
	{
		private KindsCardExtendedSettingGroup group;

		/// <summary>
		/// .ctor.
		/// </summary>
		/// <param name="group">Группа настроек, с которой будет связан объект.</param>
		protected PropertyObject(KindsCardExtendedSettingGroup group)
		{
			// A group is required because Name, Serialize and Deserialize all read it.
			if (group == null)
			{
				throw Error.ArgumentNull("group");
			}

			this.group = group;
		}

		/// <summary>
		/// Имя объекта.
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get
			{
				return this.group.Name;
			}
		}

		/// <summary>
		/// Группа настроек.
		/// </summary>
		protected internal KindsCardExtendedSettingGroup Group
		{
			get
			{
				return this.group;
			}
		}

		/// <summary>
		/// Вернуть имя компонента.
		/// </summary>
		/// <returns></returns>
		string ICustomTypeDescriptor.GetComponentName()
		{
			return this.GetComponentName();
		}

		/// <summary>
		/// Вернуть имя класса.
		/// </summary>
		/// <returns></returns>
		string ICustomTypeDescriptor.GetClassName()
		{
			return this.GetClassName();
		}

		/// <summary>
		/// Вернуть конвертер.
		/// </summary>
		/// <returns></returns>
		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return this.GetConverter();
		}

		/// <summary>
		/// Вернуть редактор.
		/// </summary>
		/// <param name="editorBaseType"></param>
		/// <returns></returns>
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return this.GetEditor(editorBaseType);
		}

		/// <summary>
		/// Вернуть атрибуты.
		/// </summary>
		/// <returns></returns>
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return this.GetAttributes();
		}

		/// <summary>
		/// Вернуть события.
		/// </summary>
		/// <param name="attributes"></param>
		/// <returns></returns>
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return this.GetEvents(attributes);
		}

		/// <summary>
		/// Вернуть события.
		/// </summary>
		/// <returns></returns>
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			// The no-argument overloads forward null so derived types override just one method.
			return this.GetEvents(null);
		}

		/// <summary>
		/// Вернуть событие по умолчанию.
		/// </summary>
		/// <returns></returns>
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return this.GetDefaultEvent();
		}

		/// <summary>
		/// Вернуть свойства.
		/// </summary>
		/// <param name="attributes"></param>
		/// <returns></returns>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			return this.GetProperties(attributes);
		}

		/// <summary>
		/// Вернуть свойства.
		/// </summary>
		/// <returns></returns>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return this.GetProperties(null);
		}

		/// <summary>
		/// Вернуть свойство по умолчанию.
		/// </summary>
		/// <returns></returns>
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return this.GetDefaultProperty();
		}

		/// <summary>
		/// Вернуть владельца свойств.
		/// </summary>
		/// <returns></returns>
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this.GetPropertyOwner(pd);
		}

		/// <summary>
		/// Сериализация объекта в настройки.
		/// </summary>
		public virtual void Serialize()
		{
			// Includes every property; only those carrying ExtensionSettingAttribute are written.
			foreach (PropertyDescriptor descriptor in this.GetProperties())
			{
				if (descriptor.Attributes[typeof(ExtensionSettingAttribute)] != null)
				{
					var attribute = (ExtensionSettingAttribute)descriptor.Attributes[typeof(ExtensionSettingAttribute)];
					var name = attribute.Name;
					if (string.IsNullOrEmpty(name))
					{
						// An empty attribute name falls back to the property name as the setting
						// key.
						name = descriptor.Name;
					}

					// The value is always written to the general slot; the switch then clears the
					// other columns so only the slot for this type keeps data.
					var setting = this.group.Settings.SetSetting(name, descriptor.GetValue(this));
					switch (attribute.SettingType)
					{
						case ExtensionSettingType.Card:
							setting.FileReference = System.Guid.Empty;
							setting.Image = null;
							setting.Unitext = string.Empty;
							// A non-Guid property saved as Card gets an empty reference instead of
							// an invalid cast.
							setting.CardReference = descriptor.PropertyType == typeof(System.Guid) ? (System.Guid)descriptor.GetValue(this) : System.Guid.Empty;
							break;
						case ExtensionSettingType.File:
							setting.CardReference = System.Guid.Empty;
							setting.Image = null;
							setting.Unitext = string.Empty;
							setting.FileReference = descriptor.PropertyType == typeof(System.Guid) ? (System.Guid)descriptor.GetValue(this) : System.Guid.Empty;
							break;
						case ExtensionSettingType.LargeText:
							setting.CardReference = System.Guid.Empty;
							setting.FileReference = System.Guid.Empty;
							setting.Image = null;
							// Large text goes only to Unitext; the general value is nulled so it
							// is not stored twice.
							setting.Value = null;
							setting.Unitext = descriptor.PropertyType == typeof(string) ? (string)descriptor.GetValue(this) : string.Empty;
							break;
						case ExtensionSettingType.Image:
							setting.CardReference = System.Guid.Empty;
							setting.FileReference = System.Guid.Empty;
							setting.Unitext = null;
							setting.Value = null;
							setting.Image = descriptor.PropertyType == typeof(byte[]) ? (byte[])descriptor.GetValue(this) : null;
							break;
						default:
							setting.CardReference = System.Guid.Empty;
							setting.Image = null;
							setting.Unitext = string.Empty;
							setting.FileReference = System.Guid.Empty;
							break;
					}

					// Recomputed on every save, so removing the attribute clears the flag.
					setting.ClearWhenCopy = descriptor.Attributes[typeof(ExtensionSettingClearValueAttribute)] != null;
				}
			}

			// Only properties carrying the group attribute are handled; Serialize is invoked by name
			// through reflection, so each group property's type must have a public parameterless
			// Serialize.
			foreach (PropertyDescriptor descriptor in this.GetProperties())
			{
				if (descriptor.Attributes[typeof(ExtensionSettingGroupAttribute)] != null)
				{
					descriptor.PropertyType.GetMethod("Serialize").Invoke(descriptor.GetValue(this), null);
				}
			}
		}

		/// <summary>
		/// Десериализация объекта из настроек.
		/// </summary>
		public virtual void Deserialize()
		{
			foreach (PropertyDescriptor descriptor in this.GetProperties())
			{
				if (descriptor.Attributes[typeof(ExtensionSettingAttribute)] != null)
				{
					var attribute = (ExtensionSettingAttribute)descriptor.Attributes[typeof(ExtensionSettingAttribute)];
					var name = attribute.Name;
					if (string.IsNullOrEmpty(name))
					{
						name = descriptor.Name;
					}

					// A DefaultValueAttribute supplies the value when no setting is stored;
					// without either, the property keeps its current value.
					var defaultValue = descriptor.Attributes[typeof(System.ComponentModel.DefaultValueAttribute)] == null ? null : ((System.ComponentModel.DefaultValueAttribute)descriptor.Attributes[typeof(System.ComponentModel.DefaultValueAttribute)]).Value;
					// Looked up by exact name; used for the text and image columns and for the
					// copy flag.
					KindsCardExtendedSettingGroupSetting setting = this.group.Settings.FirstOrDefault(g => g.Name == name);

					switch (attribute.SettingType)
					{
						// When no setting exists the property is left as it is, because
						// DefaultValue is not used here.
						case ExtensionSettingType.LargeText:
							if (setting != null)
							{
								descriptor.SetValue(
									this,
									setting.Unitext);
							}

							break;
						case ExtensionSettingType.Image:
							if (setting != null)
							{
								descriptor.SetValue(
									this,
									setting.Image);
							}

							break;
						default:
							var value = this.group.Settings.GetSetting(name) ?? defaultValue;
							if (value != null)
							{
								// Only direct enum types pass this check; a stored number is first
								// turned into its name, e.g. 1 to "Second", so Enum.Parse accepts
								// both forms.
								if (descriptor.PropertyType.BaseType == typeof(Enum))
								{
									if (value.GetType() != typeof(String))
										value = Enum.Format(descriptor.PropertyType, value, "G");
									descriptor.SetValue(this, Enum.Parse(descriptor.PropertyType, value.ToString()));
								}
								else
								{
									if (descriptor.PropertyType == typeof(bool))
									{
										try {
											// Only "1" or "true" in any case count as true; any
											// other text becomes false rather than an error.
											value = value.ToString().Equals("1", System.StringComparison.OrdinalIgnoreCase) || value.ToString().Equals("true", System.StringComparison.OrdinalIgnoreCase);
											descriptor.SetValue(this, value);
										}
										catch (System.Exception ex)
										{
											System.Diagnostics.Trace.WriteLine(ex.ToString());
											descriptor.SetValue(
												this,
												System.Convert.ChangeType(value, descriptor.PropertyType));
										}										
									}
									else descriptor.SetValue(
											this,
											System.Convert.ChangeType(value, descriptor.PropertyType));
									
								}
							}

							break;
					}

					// The flag is only set when a setting already exists; a missing setting gets
					// it on the next Serialize.
					if (descriptor.Attributes[typeof(ExtensionSettingClearValueAttribute)] != null && setting != null)
					{
						setting.ClearWhenCopy = true;
					}
				}
			}

			foreach (PropertyDescriptor descriptor in this.GetProperties())
			{
				if (descriptor.Attributes[typeof(ExtensionSettingGroupAttribute)] != null)
				{
					// Nested groups load after this object's own settings; a null group property
					// makes Invoke throw.
					descriptor.PropertyType.GetMethod("Deserialize").Invoke(descriptor.GetValue(this), null);
				}
			}
		}

		/// <summary>
		/// Вернуть строковое представление объекта.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this.GetType().Name;
		}

		/// <summary>
		/// Вернуть имя компонента.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		/// <summary>
		/// Вернуть имя класса.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		/// <summary>
		/// Вернуть конвертер.
		/// </summary>
		/// <returns></returns>
		protected virtual TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		/// <summary>
		/// Вернуть редактор.
		/// </summary>
		/// <param name="editorBaseType"></param>
		/// <returns></returns>
		protected virtual object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		/// <summary>
		/// Вернуть атрибуты.
		/// </summary>
		/// <returns></returns>
		protected virtual AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		/// <summary>
		/// Вернуть события.
		/// </summary>
		/// <param name="attributes"></param>
		/// <returns></returns>
		protected virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		/// <summary>
		/// Вернуть событие по умолчанию.
		/// </summary>
		/// <returns></returns>
		protected virtual EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		/// <summary>
		/// Вернуть свойства.
		/// </summary>
		/// <returns></returns>
		protected virtual PropertyDescriptorCollection GetProperties()
		{
			// Unlike the overload below, this one goes through the custom type descriptor, so a
			// derived override of GetProperties(Attribute[]) applies here too.
			return TypeDescriptor.GetProperties(this);
		}

		/// <summary>
		/// Вернуть свойства.
		/// </summary>
		/// <param name="attributes"></param>
		/// <returns></returns>
		protected virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(this, attributes, true);
		}

		/// <summary>
		/// Вернуть свойство по умолчанию.
		/// </summary>
		/// <returns></returns>
		protected virtual PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		/// <summary>
		/// Вернуть владельца свойств.
		/// </summary>
		/// <returns></returns>
		protected virtual object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Descriptors read and write on this object itself.
			return this;
		}
	}
}
