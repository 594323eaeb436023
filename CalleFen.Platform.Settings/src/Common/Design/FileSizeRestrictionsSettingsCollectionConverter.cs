/*
 * Exposes each FileSizeRestrictionsSettings item of a collection as its own property descriptor
 * for a property grid. Each entry is named by the item's ToString text and returns the item itself
 * as its value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common.Design
{
	/// <summary>
	/// Класс преобразования коллекции ограничений на подписываемые файлы для отображения в вида
	/// списка коллекций в Свойствах.
	/// </summary>
	internal class FileSizeRestrictionsSettingsCollectionConverter : CollectionConverter
	{
		/// <inheritdoc/>
		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context, Object value, Attribute[] attributes)
		{
			// Select builds one descriptor per item in collection order, and Cast widens them to
			// PropertyDescriptor for the array. A value of any other type throws
			// InvalidCastException.
			return new PropertyDescriptorCollection(((PropertyObjectCollection<FileSizeRestrictionsSettings>)value)
				.Select(item => new PropertyObjectDescriptor(item))
				.Cast<PropertyDescriptor>().ToArray());
		}

		/// <inheritdoc/>
		public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// Returning true tells the grid it may expand the collection through GetProperties.
			return true;
		}

		private sealed class PropertyObjectDescriptor : SimplePropertyDescriptor
		{
			private readonly FileSizeRestrictionsSettings value;

			public PropertyObjectDescriptor(FileSizeRestrictionsSettings value) :
				base(typeof(PropertyObjectCollection<FileSizeRestrictionsSettings>),
					value.ToString(), typeof(FileSizeRestrictionsSettings))
			{
				this.value = value;
			}

			/// <summary>
			/// Returns the item captured at construction, whatever component is passed.
			/// </summary>
			public override object GetValue(object component) => value;

			public override void SetValue(object component, object newValue)
			{
			}
		}

	}
}
