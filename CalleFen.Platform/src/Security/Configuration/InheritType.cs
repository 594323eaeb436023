/*
 * Holds one inherit-type entry of a security class configuration and converts it to and from the
 * generated schema type through SchemaHelper.
 */
using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Security.Configuration
{
    public sealed class InheritType
    {
        public InheritType() { }

        public LocalizedString Name { get; set; }
        public Guid Id { get; set; }

        public InheritTypeFlags Flags { get; set; }

        public bool Hidden { get; set; }

        internal void LoadSchema(configurationSecurityClassInheritType inheritTypeInfo)
        {
            Id = SchemaHelper.GetGuid(inheritTypeInfo.ID);
            Name = SchemaHelper.GetLocalizedString(inheritTypeInfo.Name);
            Flags = SchemaHelper.GetInheritTypeFlags(inheritTypeInfo.Flags);
            // Hidden is true only when Presence is both specified and false; an absent Presence
            // means visible.
            Hidden = inheritTypeInfo.PresenceSpecified && !inheritTypeInfo.Presence;
        }

        internal configurationSecurityClassInheritType SaveSchema()
        {
            configurationSecurityClassInheritType schemaItem = new configurationSecurityClassInheritType()
            {
                ID = SchemaHelper.GetGuid(Id),
                Name = SchemaHelper.GetLocalizedString(Name),
                Flags = SchemaHelper.GetInheritTypeFlags(Flags)
            };

            // Presence is written only for hidden entries, so visible entries round-trip with
            // Presence left unspecified.
            if (Hidden)
            {
                schemaItem.Presence = false;
                schemaItem.PresenceSpecified = true;
            }

            return schemaItem;
        }
    }
}
