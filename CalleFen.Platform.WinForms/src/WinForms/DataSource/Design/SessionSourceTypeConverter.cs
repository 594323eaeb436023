/*
 * Converts SessionSource references to and from their site names for property editing. A null
 * value, or any value that is not a SessionSource, shows as the None resource text, and that text
 * converts back to null. Any other string is matched against the site names of the components in
 * the context's container, and the first match is returned.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal sealed class SessionSourceTypeConverter : TypeConverter
    {
        #region TypeConverter members

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {
            SessionSource sessionSource = value as SessionSource;

            // Null and any non-SessionSource value both display as None.
            if (sessionSource == null)
                return Resources.DataSource_None;

            // A source with no Site falls through to the base conversion.
            if (destType == typeof(string) && sessionSource.Site != null)
                return sessionSource.Site.Name;

            return base.ConvertTo(context, culture, value, destType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            string strValue = value as string;

            if (strValue != null)
            {
                // The None text always converts to null, even if a component happens to have that
                // name.
                if (strValue == Resources.DataSource_None)
                    return null;

                // Names are compared ordinally, so case must match exactly; with no container or
                // no match, the base conversion is used.
                if (context.Container != null)
                    foreach (IComponent component in context.Container.Components)
                        if (string.Compare(component.Site.Name, strValue, StringComparison.Ordinal) == 0)
                            return component;
            }

            return base.ConvertFrom(context, culture, value);
        }

        #endregion
    }
}
