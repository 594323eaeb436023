/*
 * Holds one section of a card's metadata. A section has nested subsections, its fields,
 * constraints, sort fields, search words and display fields, plus section-level attributes.
 * LoadSchema builds the tree from an Xml.Schemas.SectionType definition, recursing into inner
 * sections, and SaveSchema turns it back into such a definition. Accept walks the section for a
 * visitor, handing over all children before the section itself, and Clone makes a detached deep
 * copy. FindField and FindLinkedField look up fields by name without regard to case.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    /// <summary> Card section. </summary>
    public sealed class CardSection : CardNamedObject, ICloneable
    {
        /// <summary>
        /// These fields are not readonly because Clone swaps in new collections owned by the copy
        /// after MemberwiseClone.
        /// </summary>
        private CardNamedObjectCollection<CardSection> sections;
        private CardNamedObjectCollection<SectionField> fields;
        private CardObjectCollection<SectionConstraint> constraints;
        private CardObjectCollection<SectionSortField> sortFields;
        private CardNamedObjectCollection<SectionSearchWord> searchWords;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CardSection()
        {
            // Every collection gets this section as its owner argument and starts empty.
            // LoadSchema appends to these collections and never clears them, so loading into a
            // section that already has items adds to them.
            sections = new CardNamedObjectCollection<CardSection>(this);
            fields = new CardNamedObjectCollection<SectionField>(this);
            constraints = new CardObjectCollection<SectionConstraint>(this);
            sortFields = new CardObjectCollection<SectionSortField>(this);
            searchWords = new CardNamedObjectCollection<SectionSearchWord>(this);

            // DisplayFields starts as an empty instance rather than null. LoadSchema replaces it
            // only when the definition has display fields. Callers may still set it to null, which
            // Accept, Clone and SaveSchema all check for.
            DisplayFields = new SectionDisplayFields();
        }

        #region Properties

        /// <summary>
        /// Collection of inner sections.
        /// </summary>
        public CardNamedObjectCollection<CardSection> Sections
        {
            get { return sections; }
        }

        /// <summary>
        /// Collection of fields in section.
        /// </summary>
        public CardNamedObjectCollection<SectionField> Fields
        {
            get { return fields; }
        }

        /// <summary>
        /// Collection of section constraints.
        /// </summary>
        public CardObjectCollection<SectionConstraint> Constraints
        {
            get { return constraints; }
        }

        /// <summary>
        /// Collection of section sort fields.
        /// </summary>
        public CardObjectCollection<SectionSortField> SortFields
        {
            get { return sortFields; }
        }

        /// <summary>
        /// Collection of search words.
        /// </summary>
        public CardNamedObjectCollection<SectionSearchWord> SearchWords
        {
            get { return searchWords; }
        }
        
        /// <summary>
        /// Collection of section display fields.
        /// </summary>
        public SectionDisplayFields DisplayFields
        {
            get;
            set;
        }

        /// <summary>
        /// Section type.
        /// </summary>
        public SectionType SectionType
        {
            get;
            set;
        }

        /// <summary>
        /// Section flags.
        /// </summary>
        public SectionFlags SectionFlags
        {
            get;
            set;
        }

        /// <summary>
        /// Row alias.
        /// </summary>
        public string RowAlias
        {
            get;
            set;
        }

        /// <summary>
        /// Property name.
        /// </summary>
        public string PropName
        {
            get;
            set;
        }

        /// <summary>
        /// Property value.
        /// </summary>
        public string PropValue
        {
            get;
            set;
        }

        /// <summary>
        /// Property display value.
        /// </summary>
        public string PropDispValue
        {
            get;
            set;
        }

        /// <summary>
        /// Property type.
        /// </summary>
        public string PropType
        {
            get;
            set;
        }

        #endregion

        /// <inheritdoc/>
        public override void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // PreVisit decides whether anything is walked. If it returns false, neither the
            // children nor Visit for this section are called. Children come first and Visit last,
            // so a visitor sees the fields, constraints, sort fields, search words, display fields
            // and inner sections before the section that contains them.
            if (visitor.PreVisit(this))
            {
                fields.Accept(visitor);
                constraints.Accept(visitor);
                sortFields.Accept(visitor);
                searchWords.Accept(visitor);
                if (DisplayFields != null)
                {
                    DisplayFields.Accept(visitor);
                }
                sections.Accept(visitor);

                visitor.Visit(this);
            }
        }

        /// <summary>
        /// Find field by name.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <returns>Found field or null if not found.</returns>
        public SectionField FindField(string fieldName)
        {
            // A null name throws. An empty string is allowed and matches only a field whose name
            // compares equal to it.
            if (fieldName == null)
            {
                throw Error.ArgumentNull("fieldName");
            }

            foreach (SectionField field in fields)
            {
                // The third argument true makes the comparison ignore case, so "Title" finds a
                // field named "TITLE". The first match in collection order is returned.
                if (String.Compare(field.Name, fieldName, true) == 0)
                {
                    return field;
                }
            }

            return null;
        }

        /// <summary>
        /// Find a linked field by name at all the first-level reference fields.
        /// </summary>
        /// <param name="name">Field name.</param>
        /// <returns>Found field or null if not found.</returns>
        public LinkedField FindLinkedField(string name)
        {
            // Only fields directly in this section are searched, not inner sections.
            Guid sectionId;
            foreach (SectionField sectionField in Fields)
            {
                // Only reference fields (RefId or RefCardId) with a non-empty LinkedSectionId
                // contribute linked fields. Other fields are skipped even if they carry
                // LinkedFields.
                if (sectionField.FieldType == FieldType.RefId || sectionField.FieldType == FieldType.RefCardId)
                {
                    sectionId = sectionField.LinkedSectionId;

                    if (sectionId != Guid.Empty)
                    {
                        foreach (LinkedField linkedField in sectionField.LinkedFields)
                        {
                            // A linked field's own Name overrides its SourceName. With Name empty
                            // and SourceName "Author", searching "author" returns it; with Name
                            // "Writer", only "writer" matches.
                            string actualName = String.IsNullOrEmpty(linkedField.Name) ? linkedField.SourceName : linkedField.Name;
                            // The comparison ignores case. The first match, taking reference
                            // fields in field order and their linked fields in order, is returned.
                            if (String.Compare(actualName, name, true) == 0)
                            {
                                return linkedField;
                            }
                        }
                    }
                }
            }

            return null;
        }
        #region ICloneable implementation

        /// <summary>
        /// This explicit ICloneable member returns the typed Clone as object. Callers holding a
        /// CardSection get the typed result without a cast.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
        
        /// <inheritdoc/>
        public CardSection Clone()
        {
            // MemberwiseClone copies every field, so at this point the copy still shares the five
            // collections, DisplayName and DisplayFields with the original. The steps below
            // replace them; strings and enum values need no copying.
            CardSection result = (CardSection)this.MemberwiseClone();
            // Clearing UserData and Parent means the copy carries no user data and belongs to no
            // parent.
            result.UserData = null;
            result.Parent = null;
            if (this.DisplayName != null)
            {
                result.DisplayName = this.DisplayName.Clone();
            }

            // The new collection must be assigned before adding. Adding through the shared
            // reference would put the clones into the original's collection. Each inner section is
            // cloned recursively, so the whole subtree is copied.
            result.sections = new CardNamedObjectCollection<CardSection>(result);
            foreach (var section in this.Sections)
            {
                result.Sections.Add(section.Clone());
            }

            result.fields = new CardNamedObjectCollection<SectionField>(result);
            foreach (SectionField field in this.Fields)
            {
                result.Fields.Add(field.Clone());
            }

            result.constraints = new CardObjectCollection<SectionConstraint>(result);
            foreach (SectionConstraint constraint in this.Constraints)
            {
                result.Constraints.Add(constraint.Clone());
            }
            // When DisplayFields is null, the copy keeps the null it got from MemberwiseClone.
            if (this.DisplayFields != null)
            {
                result.DisplayFields = this.DisplayFields.Clone();
            }

            result.sortFields = new CardObjectCollection<SectionSortField>(result);
            foreach (SectionSortField sortField in this.SortFields)
            {
                result.SortFields.Add(sortField.Clone());
            }

            result.searchWords = new CardNamedObjectCollection<SectionSearchWord>(result);
            foreach (SectionSearchWord searchWord in this.SearchWords)
            {
                result.SearchWords.Add(searchWord.Clone());
            }

            return result;
        }

        #region Schema loading

        /// <summary>
        /// Copies the scalar attributes first, then builds each child from its definition array. A
        /// null array is skipped, so a definition without fields leaves Fields as it was.
        /// </summary>
        internal void LoadSchema(Xml.Schemas.SectionType sectionDef)
        {
            Id = SchemaHelper.GetGuid(sectionDef.ID);
            Name = sectionDef.Alias;
            DisplayName = SchemaHelper.GetLocalizedString(sectionDef.Name);
            SectionType = SchemaHelper.GetSectionType(sectionDef.Type);
            // Flags are derived from the whole definition rather than from a single member.
            SectionFlags = SchemaHelper.GetSectionFlags(sectionDef);
            RowAlias = sectionDef.RowAlias;
            PropName = sectionDef.PropName;
            PropValue = sectionDef.PropValue;
            PropDispValue = sectionDef.PropDispValue;
            PropType = sectionDef.PropType;

            if (sectionDef.Section != null)
            {
                foreach (var innerSectionDef in sectionDef.Section)
                {
                    // Each inner section starts as a fresh CardSection, with its own empty
                    // collections, and loads its own definition before it is added. The result
                    // nests sections the way the definition does.
                    CardSection innerSection = new CardSection();
                    innerSection.LoadSchema(innerSectionDef);
                    sections.Add(innerSection);
                }
            }

            if (sectionDef.Field != null)
            {
                foreach (var fieldDef in sectionDef.Field)
                {
                    SectionField field = new SectionField();
                    field.LoadSchema(fieldDef);
                    fields.Add(field);
                }
            }

            if (sectionDef.Constraints != null)
            {
                foreach (var constraintDef in sectionDef.Constraints)
                {
                    SectionConstraint constraint = new SectionConstraint();
                    constraint.LoadSchema(constraintDef);
                    constraints.Add(constraint);
                }
            }

            if (sectionDef.SortBy != null)
            {
                foreach (var sortFieldInfo in sectionDef.SortBy)
                {
                    SectionSortField sortField = new SectionSortField();
                    sortField.LoadSchema(sortFieldInfo);
                    sortFields.Add(sortField);
                }
            }

            if (sectionDef.SearchWords != null)
            {
                foreach (var swInfo in sectionDef.SearchWords)
                {
                    var searchWord = new SectionSearchWord();
                    searchWord.LoadSchema(swInfo);
                    this.searchWords.Add(searchWord);
                }
            }
            // If the definition has no display fields, the existing DisplayFields instance is
            // kept; for a new section that is the empty one from the constructor.
            if (sectionDef.DisplayFields != null)
            {
                DisplayFields = new SectionDisplayFields();
                DisplayFields.LoadSchema(sectionDef.DisplayFields);
            }
        }

        /// <summary>
        /// Builds a new definition on each call. Inner sections are saved recursively in collection
        /// order.
        /// </summary>
        internal Xml.Schemas.SectionType SaveSchema()
        {
            Xml.Schemas.SectionType sectionDef = new Xml.Schemas.SectionType();

            sectionDef.ID = SchemaHelper.GetGuid(Id);
            sectionDef.Alias = Name;
            sectionDef.Name = SchemaHelper.GetLocalizedString(DisplayName);
            sectionDef.RowAlias = RowAlias;
            sectionDef.PropName = PropName;
            sectionDef.PropValue = PropValue;
            sectionDef.PropDispValue = PropDispValue;
            sectionDef.PropType = PropType;
            sectionDef.Type = SchemaHelper.GetSectionType(this.SectionType);
            // Flags are handed to a helper together with the target definition instead of being
            // assigned from a return value. This mirrors LoadSchema, which reads them from the
            // whole definition.
            SchemaHelper.GetSectionFlags(sectionDef, SectionFlags);

            // An empty collection leaves its array null instead of zero-length. LoadSchema treats
            // null as absent, so saving and reloading an empty section gives empty collections
            // again.
            if (sections.Count > 0)
            {
                sectionDef.Section = new Xml.Schemas.SectionType[sections.Count];
                for (int i = 0; i < sections.Count; i++)
                {
                    sectionDef.Section[i] = sections[i].SaveSchema();
                }
            }

            if (fields.Count > 0)
            {
                sectionDef.Field = new Xml.Schemas.FieldType[fields.Count];
                for (int i = 0; i < fields.Count; i++)
                {
                    sectionDef.Field[i] = fields[i].SaveSchema();
                }
            }

            if (constraints.Count > 0)
            {
                sectionDef.Constraints = new Xml.Schemas.ConstraintType[constraints.Count];
                for (int i = 0; i < constraints.Count; i++)
                {
                    sectionDef.Constraints[i] = constraints[i].SaveSchema();
                }
            }

            if (sortFields.Count > 0)
            {
                sectionDef.SortBy = new Xml.Schemas.SectionTypeField[sortFields.Count];
                for (int i = 0; i < sortFields.Count; i++)
                {
                    sectionDef.SortBy[i] = sortFields[i].SaveSchema();
                }
            }

            if (searchWords.Count > 0)
            {
                sectionDef.SearchWords = new Xml.Schemas.SearchWordType[searchWords.Count];
                for (int i = 0; i < searchWords.Count; i++)
                {
                    sectionDef.SearchWords[i] = searchWords[i].SaveSchema();
                }
            }

            // A null DisplayFields leaves the definition's display fields unset. Reloading then
            // gives a fresh empty instance instead of null.
            if (DisplayFields != null)
            {
                sectionDef.DisplayFields = DisplayFields.SaveSchema();
            }

            return sectionDef;
        }

        #endregion
    }
}
