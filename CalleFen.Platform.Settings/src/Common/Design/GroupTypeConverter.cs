/*
 * Shows a Guid row id as that row's display string by fetching dictionary data through the
 * UserSession service of the context. An empty id, a non-string target or a missing row gives an
 * empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Settings.Common.Design
{
    internal sealed class GroupTypeConverter : TypeConverter
    {
        private static readonly Guid RefStaffSectionGroupsId = new Guid("5B607FFC-7EA2-47B1-90D4-BB72A0FE7280");
        private static readonly Guid RefStaffTypeId = new Guid("6710B92A-E148-4363-8A6F-1AA0EB18936C");

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (typeof(String).IsAssignableFrom(destinationType) || base.CanConvertTo(context, destinationType));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // GetService runs before any check, so a null context throws even for an empty id. A
            // value that is not a boxed Guid throws InvalidCastException, and the dictionary data
            // is requested on every call.
            UserSession usersession = (UserSession)context.GetService(typeof(UserSession));
            Guid unitId = (Guid)value;

            if (unitId.Equals(Guid.Empty)
                || !(typeof(String).IsAssignableFrom(destinationType)))
            {
                return String.Empty;
            }

            CardData cardData = usersession.CardManager.GetDictionaryData(RefStaffTypeId);
            SectionData dictionary = cardData.Sections[RefStaffSectionGroupsId];

            if (!dictionary.RowExists(unitId))
            {
                return String.Empty;
            }

            return dictionary.GetRow(unitId).DisplayString;
        }
    }
}
