/*
 * Holds one access right of a security class and converts it to and from the generated
 * configuration schema element. LoadSchema validates the mask before it sets any property, so a
 * rejected element leaves the object unchanged.
 */
using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Security.Configuration
{
    public sealed class AccessRight
    {
        // The specific and standard bits; a right never holds a generic bit.
        private const int ACCESS_MASK_RIGHTS = 0x0FFFFFFF;

        public AccessRight() { }

        public LocalizedString Name { get; set; }
        public Guid Id { get; set; }

        public int Mask { get; set; }
        public AccessRightFlags Flags { get; set; }
        public AccessRightMappings Mappings { get; set; }

        public bool Hidden { get; set; }

        internal void LoadSchema(configurationSecurityClassAccessRight accessRightInfo)
        {
            // Rejects a zero mask and any generic bit: 0x00000003 passes, while 0x80000001 fails
            // because it has a bit in 0xF0000000.
            if (accessRightInfo.Mask == 0 || (accessRightInfo.Mask & ~ACCESS_MASK_RIGHTS) != 0)
                throw SecurityError.InvalidAccessRightMask("accessRightInfo");

            Id = SchemaHelper.GetGuid(accessRightInfo.ID);
            Name = SchemaHelper.GetLocalizedString(accessRightInfo.Name);
            Mask = accessRightInfo.Mask;
            Flags = SchemaHelper.GetAccessRightFlags(accessRightInfo.AccessFlags);
            Mappings = SchemaHelper.GetAccessRightMappings(accessRightInfo.AccessMapping);
            // As for inherit types, only a given and false Presence hides the right.
            Hidden = accessRightInfo.PresenceSpecified && !accessRightInfo.Presence;
        }

        internal configurationSecurityClassAccessRight SaveSchema()
        {
            configurationSecurityClassAccessRight schemaItem = new configurationSecurityClassAccessRight()
            {
                ID = SchemaHelper.GetGuid(Id),
                Name = SchemaHelper.GetLocalizedString(Name),
                Mask = Mask,
                AccessFlags = SchemaHelper.GetAccessRightFlags(Flags),
                AccessMapping = SchemaHelper.GetAccessRightMappings(Mappings)
            };

            // Presence is written only when the right is hidden. An omitted Presence reloads as
            // not hidden, so both states round-trip.
            if (Hidden)
            {
                schemaItem.Presence = false;
                schemaItem.PresenceSpecified = true;
            }

            return schemaItem;
        }
    }
}
