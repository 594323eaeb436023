/*
 * Lets a property grid expand a collection of FileTypeRestrictionsSettings into one child row per
 * item. GetProperties wraps each item in a descriptor named by the item's ToString text, and
 * GetPropertiesSupported returns true so the grid offers expansion.
 */
using System;
using System.Linq;
using System.ComponentModel;

using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common.Design
{
    internal class FileTypeRestrictionsSettingsCollectionConverter : CollectionConverter
    {
        /// <summary>
        /// The value is cast directly, so anything other than this collection type throws
        /// InvalidCastException.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
        {
            return new PropertyDescriptorCollection((from item in (PropertyObjectCollection<FileTypeRestrictionsSettings>)value
                                                    select new PropertyObjectDescriptor(item)).Cast<PropertyDescriptor>()
                                                    .ToArray());
        }

        public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        #region Inner types.

        
        /// <summary>
        /// GetValue always returns the wrapped item whatever component is passed, and SetValue
        /// leaves it unchanged.
        /// </summary>
        private sealed class PropertyObjectDescriptor : TypeConverter.SimplePropertyDescriptor
        {
            private readonly FileTypeRestrictionsSettings value;
            
            
            /// <summary>
            /// The row label comes from value.ToString(), so a null item throws here.
            /// </summary>
            public PropertyObjectDescriptor(FileTypeRestrictionsSettings value)
                : base(typeof(PropertyObjectCollection<FileTypeRestrictionsSettings>), value.ToString(), typeof(FileTypeRestrictionsSettings))
            {
                this.value = value;
            }


            #region Overrides.


            public override Object GetValue(Object component)
            {
                return value;
            }

            public override void SetValue(Object component, Object newValue)
            {
            }


            #endregion
        }


        #endregion
    }
}
