/*
 * Enum converter that shows each member's ResDescriptionAttribute text in place of its name and
 * accepts that text back. ConvertTo normalises raw numbers to the enum's underlying type, rejects
 * undefined values of non-flags enums, and returns the description or name of the matching field.
 * ConvertFrom accepts a comma list of member names, a description, or anything Enum.Parse takes,
 * and wraps any failure in a FormatException.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;

namespace CalleFen.Platform.Settings.Common.Design
{
    internal sealed class LocalizedEnumConverter : EnumConverter
    {
        #region Constructors.

        public LocalizedEnumConverter(Type type)
            : base(type)
        {
        }

        #endregion

        #region Methods.

        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if ((destinationType == typeof(string)) && (value != null))
            {
                Type underlyingType = Enum.GetUnderlyingType(EnumType);

                // Brings values of another numeric type, or the enum itself, to the underlying
                // type; for an int-based enum, 2L becomes int 2 so IsDefined and Format accept it.
                if ((value is IConvertible) && (value.GetType() != underlyingType))
                {
                    value = ((IConvertible)value).ToType(underlyingType, culture);
                }

                // Flags enums skip this check, since combined values are not members of their own.
                if (!EnumType.IsDefined(typeof(FlagsAttribute), false) && !Enum.IsDefined(EnumType, value))
                {
                    throw new ArgumentException("EnumConverterInvalidValue");
                }

                foreach (FieldInfo fi in TypeDescriptor.GetReflectionType(EnumType).GetFields(BindingFlags.Static | BindingFlags.Public))
                {
                    // For a defined member, Format "G" gives its name. A flags combination gives
                    // "A, B", which matches no field, so it falls through to the base converter
                    // without descriptions.
                    if (fi.Name == Enum.Format(EnumType, value, "G"))
                    {
                        string result = fi.Name;
                        ResDescriptionAttribute attrDes = null;

                        // If more than one attribute is returned, the last one wins.
                        foreach (object attr in fi.GetCustomAttributes(typeof(ResDescriptionAttribute), false))
                        {
                            attrDes = attr as ResDescriptionAttribute;
                        }

                        if (attrDes != null)
                        {
                            result = attrDes.Description;
                        }

                        return result;
                    }
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            if (value is String)
            {
                try
                {
                    string s = (string)value;
                    int index = s.IndexOf(',');

                    if (index != -1)
                    {
                        Int64 eValue = 0;

                        foreach (string sValue in s.Split(new char[] { ',' }))
                        {
                            // Each part is parsed by member name, ignoring case, never by
                            // description, and ORed in. For Read=1 and Write=2, "Read,Write" gives
                            // 1|2 = 3, and Enum.ToObject turns that into Read|Write.
                            eValue = (Int64)((Convert.ToInt64((Enum)Enum.Parse(EnumType, sValue, true), culture)) | eValue);
                        }

                        return Enum.ToObject(EnumType, eValue);
                    }
                    else
                    {
                        foreach (FieldInfo fi in TypeDescriptor.GetReflectionType(EnumType).GetFields(BindingFlags.Static | BindingFlags.Public))
                        {
                            string res = fi.Name;
                            ResDescriptionAttribute attrDes = null;

                            foreach (object attr in fi.GetCustomAttributes(typeof(ResDescriptionAttribute), false))
                            {
                                attrDes = attr as ResDescriptionAttribute;
                            }

                            if (attrDes != null)
                            {
                                res = attrDes.Description;
                            }

                            // Exact, case-sensitive match against the description, or against the
                            // name when a member has none.
                            if (s == res)
                            {
                                return Enum.Parse(EnumType, fi.Name, true);
                            }
                        }

                        // Fallback: Enum.Parse accepts a member name in any case or a numeric
                        // string.
                        return Enum.Parse(EnumType, s, true);
                    }
                }
                catch(Exception e)
                {
                    // Any parse failure becomes a FormatException, keeping the cause as the inner
                    // exception.
                    throw new FormatException("ConvertInvalidPrimitive", e);
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        #endregion
    }
}
