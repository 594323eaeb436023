/*
 * Holds the metadata of one card-section field: its type, flags, link targets, copy behaviour,
 * default value and size limit, plus two owned collections of linked fields and enum values.
 * LoadSchema fills the object from a generated schema FieldType record, and SaveSchema builds a
 * new record from it, so the two form a round trip through the XML schema layer. Accept walks the
 * children before the field itself. Clone produces a deep copy whose child collections are rebuilt
 * around the new object.
 */
using System;

using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    public sealed class SectionField : CardNamedObject, ICloneable
    {
        CardObjectCollection<LinkedField> linkedFields;
        CardObjectCollection<FieldEnumValue> enumValues;

        /// <summary>
        /// The collections are created once here with this field as their owner; Clone replaces
        /// them so a copy never shares them with the original.
        /// </summary>
        public SectionField()
        {
            linkedFields = new CardObjectCollection<LinkedField>(this);
            enumValues = new CardObjectCollection<FieldEnumValue>(this);
        }

        /// <summary>
        /// Тип поля
        /// </summary>
        public FieldType FieldType { get; set; }

        /// <summary>
        /// Флаги
        /// </summary>
        public FieldFlags FieldFlags { get; set; }

        /// <summary>
        /// Тип связи ссылочного поля
        /// </summary>
        public LinkType LinkType { get; set; }

        /// <summary>
        /// Поведение при копировании
        /// </summary>
        public FieldCopyBehavior CopyBehavior { get; set; }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Максимальный размер для строковых полей.
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// Идентификатор карточки связанной с данным полем.
        /// </summary>
        public Guid LinkedCardTypeId { get; set; }

        /// <summary>
        /// Идентификатор секции связанной с данным полем.
        /// </summary>
        public Guid LinkedSectionId { get; set; }

        /// <summary>
        /// Returns the live collection, so callers add or remove linked fields in place; with no
        /// setter the collection itself cannot be swapped out.
        /// </summary>
        public CardObjectCollection<LinkedField> LinkedFields
        {
            get { return linkedFields; }
        }

        public CardObjectCollection<FieldEnumValue> EnumValues
        {
            get { return enumValues; }
        }


        /// <summary>
        /// Linked fields are visited first, then enum values, and only after them the field itself;
        /// when PreVisit returns false, the children and Visit are all skipped.
        /// </summary>
        public override void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null) throw Error.ArgumentNull("visitor");
            if (visitor.PreVisit(this))
            {
                LinkedFields.Accept(visitor);
                EnumValues.Accept(visitor);
                visitor.Visit(this);
            }
        }


        public SectionField Clone()
        {
            // MemberwiseClone copies every field, including the two collection references and the
            // display name reference, so those are replaced below; without that the copy and the
            // original would share the same child lists.
            SectionField newObj = (SectionField)MemberwiseClone();

            // The copy starts with no user data and no parent, so it does not point back at the
            // original's owner or carry its per-object state.
            newObj.UserData = null;
            newObj.Parent = null;

            if (DisplayName != null)  // The end user should be able to detach the object, therefore we need to clone it
            {
                newObj.DisplayName = DisplayName.Clone();
            }

            // Each child is cloned into a fresh collection owned by the copy rather than by the
            // original.
            newObj.linkedFields = new CardObjectCollection<LinkedField>(newObj);
            foreach (LinkedField r in LinkedFields)
            {
                newObj.linkedFields.Add(r.Clone());
            }
            newObj.enumValues = new CardObjectCollection<FieldEnumValue>(newObj);
            foreach (FieldEnumValue r in EnumValues)
            {
                newObj.enumValues.Add(r.Clone());
            }

            return newObj;
        }

        /// <summary>
        /// Values whose Specified flag is false keep their current value, so on a fresh object Max,
        /// LinkType and CopyBehavior stay at their defaults. Linked fields and enum values are
        /// appended to the existing collections rather than replacing them, so calling this on an
        /// object that already has children adds to them.
        /// </summary>
        internal void LoadSchema(CalleFen.Platform.Xml.Schemas.FieldType fieldInfo)
        {
            Id = SchemaHelper.GetGuid(fieldInfo.ID);
            Name = fieldInfo.Alias;
            DisplayName = SchemaHelper.GetLocalizedString(fieldInfo.Name);
            FieldType = SchemaHelper.GetFieldType(fieldInfo.Type);
            FieldFlags = SchemaHelper.GetFieldFlags(fieldInfo);
            DefaultValue = fieldInfo.DefaultValue;
            if (fieldInfo.MaxSpecified)
            {
                Max = fieldInfo.Max;
            }
            if (fieldInfo.RefKindSpecified)
            {
                LinkType = SchemaHelper.GetLinkType(fieldInfo.RefKind);
            }
            // The link identifiers are converted unconditionally, unlike the optional values
            // above.
            LinkedCardTypeId = SchemaHelper.GetGuid(fieldInfo.RefType);
            LinkedSectionId = SchemaHelper.GetGuid(fieldInfo.RefSection);
            if (fieldInfo.CopyBehaviorSpecified)
            {
                CopyBehavior = SchemaHelper.GetFieldCopyBehavior(fieldInfo.CopyBehavior);
            }
            if (fieldInfo.RefFields != null)
            {
                foreach (FieldTypeRefField fInfo in fieldInfo.RefFields)
                {
                    LinkedField lf = new LinkedField();
                    lf.LoadSchema(fInfo);
                    linkedFields.Add(lf);
                }
            }
            if (fieldInfo.Enum != null)
            {
                foreach (FieldTypeEnum fInfo in fieldInfo.Enum)
                {
                    FieldEnumValue fv = new FieldEnumValue();
                    fv.LoadSchema(fInfo);
                    enumValues.Add(fv);
                }
            }
        }

        /// <summary>
        /// Optional values are written only when they differ from their zero value: Max 0,
        /// LinkType.None and empty Guids are left out, so a fresh object loaded from such a record
        /// gets the same values back. CopyBehavior, by contrast, is always marked as specified.
        /// </summary>
        internal CalleFen.Platform.Xml.Schemas.FieldType SaveSchema()
        {
            CalleFen.Platform.Xml.Schemas.FieldType fieldInfo = new CalleFen.Platform.Xml.Schemas.FieldType();
            fieldInfo.ID = SchemaHelper.GetGuid(Id);
            fieldInfo.Alias = Name;
            fieldInfo.Name = SchemaHelper.GetLocalizedString(DisplayName);
            fieldInfo.Type = SchemaHelper.GetFieldType(FieldType);
            SchemaHelper.GetFieldFlags(fieldInfo, FieldFlags);
            fieldInfo.DefaultValue = DefaultValue;
            if (Max != 0)
            {
                fieldInfo.Max = Max;
                fieldInfo.MaxSpecified = true;
            }
            if (LinkType != LinkType.None)
            {
                fieldInfo.RefKind = SchemaHelper.GetLinkType(LinkType);
                fieldInfo.RefKindSpecified = true;
            }
            if (LinkedCardTypeId != Guid.Empty)
            {
                fieldInfo.RefType = SchemaHelper.GetGuid(LinkedCardTypeId);
            }
            if (LinkedSectionId != Guid.Empty)
            {
                fieldInfo.RefSection = SchemaHelper.GetGuid(LinkedSectionId);
            }
            fieldInfo.CopyBehaviorSpecified = true;
            fieldInfo.CopyBehavior = SchemaHelper.GetFieldCopyBehavior(CopyBehavior);
            // Child arrays are created only when there are children; with none, RefFields and Enum
            // stay as the new record left them.
            if (linkedFields.Count > 0)
            {
                fieldInfo.RefFields = new FieldTypeRefField[linkedFields.Count];
                for (int i = 0; i < linkedFields.Count; i++)
                {
                    fieldInfo.RefFields[i] = linkedFields[i].SaveSchema();
                }
            }
            if (enumValues.Count > 0)
            {
                fieldInfo.Enum = new FieldTypeEnum[enumValues.Count];
                for (int i = 0; i < enumValues.Count; i++)
                {
                    fieldInfo.Enum[i] = enumValues[i].SaveSchema();
                }
            }
            return fieldInfo;
        }

        /// <summary>
        /// The explicit interface method returns the same strongly typed deep copy as the public
        /// Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
