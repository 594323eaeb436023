/*
 * Enum converter that shows each value by the text of its DescriptionAttribute, or by the member
 * name when it has none, and turns that text back into the value. ConvertFrom first looks for a
 * field whose description equals the string. If none matches, it falls back to Enum.Parse, reading
 * the string as a member name.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal sealed class ViewSourceTypeConverter : EnumConverter
    {
        /// <summary>
        /// Kept so the conversions can reflect over the enum's fields.
        /// </summary>
        private readonly Type enumType;

        public ViewSourceTypeConverter(Type type)
            : base(type)
        {
            enumType = type;
        }

        #region TypeConverter members

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {
            // The member name from Enum.GetName selects the field whose attribute is read.
            DescriptionAttribute attribute =
                Attribute.GetCustomAttribute(enumType.GetField(Enum.GetName(enumType, value)),
                typeof(DescriptionAttribute)) as DescriptionAttribute;

            if (attribute == null)
                return value.ToString();

            return attribute.Description;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            string stringValue = (string)value;

            foreach (FieldInfo field in enumType.GetFields())
            {
                DescriptionAttribute attribute =
                    Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;

                // The first field whose description matches exactly, case included, wins.
                if (attribute != null && stringValue == attribute.Description)
                    return Enum.Parse(enumType, field.Name);
            }

            // With no description match, Enum.Parse reads the string as a member name and throws
            // when nothing matches.
            return Enum.Parse(enumType, stringValue);
        }

        #endregion
    }
}
