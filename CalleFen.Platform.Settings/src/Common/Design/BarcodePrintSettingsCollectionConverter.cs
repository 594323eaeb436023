/*
 * Wraps every item of a PropertyObjectCollection<BarcodePrintSettings> in its own property
 * descriptor, so a property grid can expand the collection into one entry per item. Each entry is
 * named by the item's ToString text and yields the item itself as its value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common.Design
{
    internal sealed class BarcodePrintSettingsCollectionConverter : CollectionConverter
    {
        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context,
            object value,
            Attribute[] attributes)
        {
            var list = new List<PropertyDescriptor>();
            // The cast requires value to be a PropertyObjectCollection<BarcodePrintSettings>; an
            // object of any other type throws InvalidCastException here.
            foreach (BarcodePrintSettings field in (PropertyObjectCollection<BarcodePrintSettings>)value)
                list.Add(new PropertyObjectDescriptor(field));
            return new PropertyDescriptorCollection(list.ToArray());
        }

        /// <summary>
        /// Returning true makes the grid offer expansion and call GetProperties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) => true;

        private sealed class PropertyObjectDescriptor : SimplePropertyDescriptor
        {
            private BarcodePrintSettings value;

            /// <summary>
            /// The item's ToString text becomes the entry name, so two items with equal text give
            /// entries with the same name.
            /// </summary>
            public PropertyObjectDescriptor(BarcodePrintSettings value)
                : base(typeof(PropertyObjectCollection<BarcodePrintSettings>), value.ToString(), typeof(BarcodePrintSettings))
            {
                this.value = value;
            }

            /// <summary>
            /// Ignores component and returns the item captured at construction.
            /// </summary>
            public override object GetValue(object component) => (object)this.value;

            public override void SetValue(object component, object value)
            {
            }
        }
    }
}
