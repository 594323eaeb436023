using System;
using System.Collections.Generic;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Scripting.Database
{
    /// <summary>
    /// Collects the localized display names of a card library for the string table: one entry per
    /// object and language. Named objects are keyed by their id and parent id with EnumValue -1;
    /// an enumeration value is keyed by its field's id and section id with its numeric value.
    /// </summary>
    internal sealed class LocalizedNameGenerator : CardObjectVisitor
    {
        private readonly List<LocalizedName> names = new List<LocalizedName>();

        public IEnumerable<LocalizedName> GetLocalizedNames(CardLibrary library)
        {
            if (library == null)
                throw Error.ArgumentNull("library");

            names.Clear();
            library.Accept(this);
            return names.ToArray();
        }

        public override void Visit(CardNamedObject node)
        {
            CardNamedObject parent = node.GetParent<CardNamedObject>();
            Add(node.DisplayName, node.Id, parent != null ? parent.Id : Guid.Empty, -1);
        }

        public override void Visit(FieldEnumValue node)
        {
            SectionField field = node.GetParent<SectionField>();
            CardSection section = node.GetParent<CardSection>();
            if (field != null)
                Add(node.DisplayName, field.Id, section != null ? section.Id : Guid.Empty, node.Value);
        }

        private void Add(LocalizedString displayName, Guid objectId, Guid parentId, int enumValue)
        {
            if (displayName == null)
                return;

            foreach (var localization in displayName.GetLocalizations())
            {
                names.Add(new LocalizedName
                {
                    ObjectId = objectId,
                    ParentId = parentId,
                    Name = localization.Value,
                    LocaleId = localization.Key.LCID,
                    EnumValue = enumValue,
                });
            }
        }
    }
}
