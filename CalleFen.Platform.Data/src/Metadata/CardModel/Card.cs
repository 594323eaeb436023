using System;
using System.IO;
using System.Xml;

using CalleFen.Platform.IO;
using SchemaActionWithId = CalleFen.Platform.Xml.Schemas.CardDefinitionAction;
using SchemaCard = CalleFen.Platform.Xml.Schemas.CardDefinition;
using SchemaFetchMode = CalleFen.Platform.Xml.Schemas.FetchMode;
using SchemaModeWithId = CalleFen.Platform.Xml.Schemas.CardDefinitionMode;
using SchemaSection = CalleFen.Platform.Xml.Schemas.SectionType;
using SchemaTransformation = CalleFen.Platform.Xml.Schemas.TransformationType;
using SchemaVirtualField = CalleFen.Platform.Xml.Schemas.VirtualFieldType;
using SerializerXmlSerializer = System.Xml.Serialization.XmlSerializer;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    /// <summary>
    /// Represents object model for document type.
    /// </summary>
    public sealed class Card : CardNamedObject, ICloneable
    {
        /// <summary>
        /// A single shared XmlSerializer avoids generating serializer code for each call.
        /// XmlSerializer instances are thread-safe for Serialize and Deserialize.
        /// </summary>
        private static readonly SerializerXmlSerializer serializer = new SerializerXmlSerializer(typeof(SchemaCard));

        private CardNamedObjectCollection<CardSection> sections;
        private CardNamedObjectCollection<CardAction> actions;
        private CardNamedObjectCollection<CardMode> modes;
        private CardNamedObjectCollection<Transformation> transforms;
        private CardNamedObjectCollection<CardVirtualField> virtualFields;

        /// <summary>
        /// Initializes a new instance of the <see cref="Card"/> class.
        /// </summary>
        public Card()
        {
            this.sections = new CardNamedObjectCollection<CardSection>(this);
            this.actions = new CardNamedObjectCollection<CardAction>(this);
            this.modes = new CardNamedObjectCollection<CardMode>(this);
            this.transforms = new CardNamedObjectCollection<Transformation>(this);
            this.virtualFields = new CardNamedObjectCollection<CardVirtualField>(this);
        }

        /// <summary>
        /// Gets document type section collection.
        /// </summary>
        public CardNamedObjectCollection<CardSection> Sections
        {
            get { return this.sections; }
        }

        /// <summary>
        /// Gets document type action collection.
        /// </summary>
        public CardNamedObjectCollection<CardAction> Actions
        {
            get { return this.actions; }
        }

        /// <summary>
        /// Gets document type state collection.
        /// </summary>
        public CardNamedObjectCollection<CardMode> Modes
        {
            get { return this.modes; }
        }

        /// <summary>
        /// Gets document type transformation collection.
        /// </summary>
        public CardNamedObjectCollection<Transformation> Transformations
        {
            get { return this.transforms; }
        }

        /// <summary>
        /// Gets document type virtual field collection.
        /// </summary>
        public CardNamedObjectCollection<CardVirtualField> VirtualFields
        {
            get { return this.virtualFields; }
        }

        /// <summary>
        /// Gets or sets memorized schema version.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the business logic library identifier.
        /// </summary>
        public Guid LibraryId { get; set; }

        /// <summary>
        /// Gets or sets COM class identifier.
        /// </summary>
        public string ProgId { get; set; }

        /// <summary>
        /// Gets or sets fetch mode for document type.
        /// </summary>
        public FetchMode FetchMode { get; set; }

        /// <summary>
        /// Gets or sets document type flags.
        /// </summary>
        public CardFlags CardFlags { get; set; }

        /// <summary>
        /// Gets or sets document type icon file name.
        /// </summary>
        public string IconFile { get; set; }

        /// <summary>
        /// Gets or sets icon image for document card icon.
        /// Contains IconFile data if any specified.
        /// </summary>
        public byte[] Icon { get; set; }

        /// <summary>
        /// Gets or sets the name of card definition file loaded.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets default security.
        /// </summary>
        public string DefaultSecurity { get; set; }

        /// <inheritdoc/>
        public override void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
            {
                // Collections are visited in a fixed order: sections, actions, modes,
                // transformations, virtual fields, and finally the card itself.
                this.sections.Accept(visitor);
                this.actions.Accept(visitor);
                this.modes.Accept(visitor);
                this.transforms.Accept(visitor);
                this.virtualFields.Accept(visitor);

                visitor.Visit(this);
            }
        }

        /// <summary>
        /// Loads document type from the XML stream.
        /// </summary>
        /// <param name="reader">Declared the XML reader.</param>
        public void Load(XmlReader reader)
        {
            this.Load(reader, null);
        }

        /// <summary>
        /// Loads document type from the XML stream.
        /// </summary>
        /// <param name="reader">Declared the XML reader.</param>
        /// <param name="resolver">Defines if the resolver will be using to load automatically external files.</param>
        public void Load(XmlReader reader, FileReferenceResolver resolver)
        {
            if (reader == null)
                throw Error.ArgumentNull("reader");

            // Deserialize raises InvalidOperationException when the XML does not match the
            // CardDefinition schema. In that case the instance is left unchanged.
            SchemaCard schemaCard = (SchemaCard)serializer.Deserialize(reader);

            // LoadSchema appends to the existing collections, so loading into a card that is
            // already populated duplicates its items.
            this.LoadSchema(schemaCard, resolver);
        }

        /// <summary>
        /// Saves document type to the XML stream.
        /// </summary>
        /// <param name="writer">Declared XML writer.</param>
        public void Save(XmlWriter writer)
        {
            this.Save(writer, null);
        }

        /// <summary>
        /// Saves document type to the XML stream.
        /// </summary>
        /// <param name="writer">Declared XML writer.</param>
        /// <param name="resolver">Defines if the resolver will be using to save automatically external files.</param>
        public void Save(XmlWriter writer, FileReferenceResolver resolver)
        {
            if (writer == null)
                throw Error.ArgumentNull("writer");

            SchemaCard schemaCard = this.SaveSchema(resolver);

            serializer.Serialize(writer, schemaCard);
        }

        /// <summary>
        /// Creates a copy of current instance.
        /// </summary>
        /// <returns>A copy of the instance.</returns>
        public Card Clone()
        {
            // MemberwiseClone copies the collection fields by reference. Each one is rebuilt
            // below, otherwise the clone would share, and mutate, the original's collections.
            Card clone = (Card)this.MemberwiseClone();

            clone.UserData = null;
            clone.Parent = null;

            // DisplayName is copied separately because a shallow copy would share the localized
            // string object.
            if (this.DisplayName != null)
                clone.DisplayName = this.DisplayName.Clone();

            clone.sections = new CardNamedObjectCollection<CardSection>(clone);
            // Children are cloned because an item with a Parent cannot be added to a second
            // collection. Each child clone has its Parent cleared before it is added.
            foreach (CardSection section in this.Sections)
                clone.Sections.Add(section.Clone());

            clone.actions = new CardNamedObjectCollection<CardAction>(clone);
            foreach (CardAction action in this.Actions)
                clone.Actions.Add(action.Clone());

            clone.modes = new CardNamedObjectCollection<CardMode>(clone);
            foreach (CardMode mode in this.Modes)
                clone.Modes.Add(mode.Clone());

            clone.transforms = new CardNamedObjectCollection<Transformation>(clone);
            foreach (Transformation trans in this.Transformations)
                clone.Transformations.Add(trans.Clone());

            clone.virtualFields = new CardNamedObjectCollection<CardVirtualField>(clone);
            foreach (CardVirtualField vField in this.VirtualFields)
                clone.VirtualFields.Add(vField.Clone());

            return clone;
        }

        /// <summary>
        /// Loads this instance from the schema object.
        /// </summary>
        /// <param name="cardInfo">The destination schema object.</param>
        /// <param name="resolver">Defines if the resolver will be using to load automatically external files.</param>
        internal void LoadSchema(SchemaCard cardInfo, FileReferenceResolver resolver)
        {
            this.Id = SchemaHelper.GetGuid(cardInfo.ID);
            this.Name = cardInfo.Alias;
            this.DisplayName = SchemaHelper.GetLocalizedString(cardInfo.Name);
            this.Version = cardInfo.Version;
            this.LibraryId = SchemaHelper.GetGuid(cardInfo.LibraryID);
            this.ProgId = cardInfo.ProgID;
            this.CardFlags = SchemaHelper.GetCardFlags(cardInfo);
            this.DefaultSecurity = cardInfo.DefaultSecurity;

            // FetchMode is only assigned when specified, otherwise it keeps its current value,
            // such as None. SaveSchema mirrors this by omitting None.
            if (cardInfo.FetchModeSpecified)
            {
                this.FetchMode = SchemaHelper.GetFetchMode(cardInfo.FetchMode);
            }
            
            this.IconFile = cardInfo.IconFile;
            // Without a resolver, IconFile is kept but Icon is not loaded. Icon keeps whatever
            // value it held before.
            if (resolver != null)
                LoadIcon(resolver, cardInfo.IconFile);

            // sections
            if (cardInfo.Sections != null)
            {
                foreach (SchemaSection schemaSection in cardInfo.Sections)
                {
                    CardSection section = new CardSection();
                    section.LoadSchema(schemaSection);
                    this.sections.Add(section);
                }
            }

            // actions
            if (cardInfo.Actions != null)
            {
                foreach (SchemaActionWithId schemaAction in cardInfo.Actions)
                {
                    CardAction action = new CardAction();
                    action.LoadSchema(schemaAction);
                    this.actions.Add(action);
                }
            }

            // modes
            if (cardInfo.Modes != null)
            {
                foreach (SchemaModeWithId schemaMode in cardInfo.Modes)
                {
                    CardMode mode = new CardMode();
                    mode.LoadSchema(schemaMode);
                    this.modes.Add(mode);
                }
            }

            // transforms
            if (cardInfo.Transformations != null)
            {
                foreach (SchemaTransformation schemaTransform in cardInfo.Transformations)
                {
                    Transformation trans = new Transformation();
                    // Transformations are the only children given the resolver, so that they can
                    // load external files.
                    trans.LoadSchema(schemaTransform, resolver);
                    this.transforms.Add(trans);
                }
            }

            // virtual fields
            if (cardInfo.VirtualFields != null)
            {
                foreach (SchemaVirtualField schemaVfield in cardInfo.VirtualFields)
                {
                    CardVirtualField vField = new CardVirtualField();

                    vField.LoadSchema(schemaVfield);
                    this.virtualFields.Add(vField);
                }
            }
        }

        /// <summary>
        /// Saves current instance to the schema object.
        /// </summary>
        /// <param name="resolver">Defines if the resolver will be using to save automatically external files.</param>
        /// <returns>The destination schema object.</returns>
        internal SchemaCard SaveSchema(FileReferenceResolver resolver)
        {
            SchemaCard schemaCard = new SchemaCard();

            schemaCard.ID = SchemaHelper.GetGuid(this.Id);
            schemaCard.Alias = this.Name;
            schemaCard.Name = SchemaHelper.GetLocalizedString(this.DisplayName);
            schemaCard.Version = this.Version;
            schemaCard.LibraryID = SchemaHelper.GetGuid(this.LibraryId);
            schemaCard.ProgID = this.ProgId;
            schemaCard.DefaultSecurity = this.DefaultSecurity;
            // This overload fills the flag properties on the schema object instead of returning a
            // value.
            SchemaHelper.GetCardFlags(schemaCard, this.CardFlags);

            // None maps to an omitted FetchMode, so a round trip of an unspecified mode stays
            // unspecified.
            if (this.FetchMode != FetchMode.None)
            {
                schemaCard.FetchMode = SchemaHelper.GetFetchMode(this.FetchMode);
                schemaCard.FetchModeSpecified = true;
            }

            schemaCard.IconFile = this.IconFile;
            if (resolver != null)
                SaveIcon(resolver, this.IconFile);

            // sections
            if (this.sections.Count > 0)
            {
                schemaCard.Sections = new SchemaSection[this.sections.Count];
                for (int i = 0; i < this.sections.Count; i++)
                {
                    schemaCard.Sections[i] = this.sections[i].SaveSchema();
                }
            }

            // actions
            if (this.actions.Count > 0)
            {
                schemaCard.Actions = new SchemaActionWithId[this.actions.Count];
                for (int i = 0; i < this.actions.Count; i++)
                {
                    schemaCard.Actions[i] = this.actions[i].SaveSchema();
                }
            }

            // modes
            if (this.modes.Count > 0)
            {
                schemaCard.Modes = new SchemaModeWithId[this.modes.Count];
                for (int i = 0; i < this.modes.Count; i++)
                {
                    schemaCard.Modes[i] = this.modes[i].SaveSchema();
                }
            }

            // transforms
            if (this.transforms.Count > 0)
            {
                schemaCard.Transformations = new SchemaTransformation[this.transforms.Count];
                for (int i = 0; i < this.transforms.Count; i++)
                {
                    // External transformation files are written through the resolver as part of
                    // this save.
                    schemaCard.Transformations[i] = this.transforms[i].SaveSchema(resolver);
                }
            }

            // virtual fields
            if (this.virtualFields.Count > 0)
            {
                schemaCard.VirtualFields = new SchemaVirtualField[this.virtualFields.Count];
                for (int i = 0; i < this.virtualFields.Count; i++)
                {
                    schemaCard.VirtualFields[i] = this.virtualFields[i].SaveSchema();
                }
            }

            return schemaCard;
        }

        private void LoadIcon(FileReferenceResolver resolver, string iconFile)
        {
            if(!String.IsNullOrEmpty(iconFile))
            {
                using(Stream stream = resolver(iconFile, FileAccess.Read))
                {
                    if(stream != null)
                    {
                        try
                        {
                            // If the read throws, the stream is closed both by finally and by
                            // using. Closing twice is allowed on Stream.
                            this.Icon = StreamHelper.ReadAll(stream);
                        }
                        finally
                        {
                            stream.Close();
                        }
                    }
                }
            }
        }

        private void SaveIcon(FileReferenceResolver resolver, string iconFile)
        {
            // The icon file is written only when both a name and data exist, so no empty file is
            // created when Icon is null.
            if (!String.IsNullOrEmpty(iconFile) && this.Icon != null)
            {
                using (Stream stream = resolver(iconFile, FileAccess.Write))
                {
                    if (stream != null)
                    {
                        try
                        {
                            stream.Write(this.Icon, 0, this.Icon.Length);
                        }
                        finally
                        {
                            stream.Close();
                        }
                    }
                }
            }
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
