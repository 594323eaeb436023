/*
 * Keeps a file's named document properties in step with the fields of a document's card, in both
 * directions. Each setting gives a section path and a field alias. Its property is named "@" plus
 * either the explicit property name or "Section.Field", and Save also writes a "#" twin that holds
 * a readable form of the value. Load copies "@" values into card rows for settings with the
 * Backward flag. Save copies row values into properties for settings with the Forward flag,
 * creating any that are missing. Both skip settings whose field is absent from metadata and report
 * whether anything was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform;
using CalleFen.Platform.IO;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CardModel = CalleFen.Platform.Data.Metadata.CardModel;
using System.Globalization;

namespace CalleFen.BackOffice.ObjectModel
{
	internal sealed class DocumentPropertySyncronizer : IDocumentPropertySyncronizer
	{
		/// <summary>
		/// Prefix of the property that holds the stored value (an id for links, the raw value
		/// otherwise).
		/// </summary>
		private const string PropertyValuedPrefix = "@";
		/// <summary>
		/// Prefix of the companion property that holds readable text for the same field, written
		/// only by Save.
		/// </summary>
		private const string PropertyDisplayValuedPrefix = "#";
		private ObjectContext context;

		public DocumentPropertySyncronizer(ObjectContext context)
		{
			// Every service property below resolves through this context, so a null context is
			// rejected up front.
			if (context == null)
				throw Error.ArgumentNull("context");

			this.context = context;
		}

		private UserSession Session
		{
			get
			{
				// Services are resolved from the context on each access rather than cached in
				// fields.
				return context.GetService<UserSession>();
			}
		}

		private IBaseCardService BaseCardService
		{
			get
			{
				return context.GetService<IBaseCardService>();
			}
		}

    private IMetadataProvider MetadataProvider
    {
      get
      {
        return context.GetService<IMetadataProvider>();
      }
    }

    /// <summary>
    /// Returns true only when at least one row field was assigned. A null settings list leaves the
    /// document untouched and returns false.
    /// </summary>
    public bool Load(DocumentPropertyCollection properties, Document document, IList<IDocumentPropertySetting> propertySettings)
    {
      bool isChanged = false;
      if (propertySettings != null)
      {
        // Direction is tested as a flag, so a setting marked both Backward and Forward is handled
        // by both Load and Save.
        List<IDocumentPropertySetting> backwardPropertySettings = propertySettings.Where(p => (p.Direction & (DocumentPropertyDirection.Backward)) != 0).ToList();

        // ToDictionary throws ArgumentException if two properties share a name, so property names
        // must be unique.
        Dictionary<string, DocumentProperty> props = properties.ToDictionary(p => p.Name, p => p);

        //Заполняем поля карточки документа значениями свойств карточки документа в файле
        foreach (IDocumentPropertySetting fieldSetting in backwardPropertySettings)
        {
          if (FieldExists(fieldSetting))
          {            
            DocumentProperty docProperty;
            // Example: empty PropertyName, SectionName "Main" and FieldName "Author" give the
            // lookup key "@Main.Author".
            string propertyName = PropertyValuedPrefix + BuildPropertyName(fieldSetting);
            if (props.TryGetValue(propertyName, out docProperty))
            {
              // The row is resolved through the whole section path, and a null row skips the
              // setting.
              BaseCardSectionRow baseCardRow = BaseCardService.GetBaseCardSectionRow(document, fieldSetting.Sections);
              // Text that parses as a Guid is written to the row as a Guid, so a link stored as
              // "{...}" comes back as an id. Other values pass through unchanged.
              object value = ConvertValue(docProperty.Value);
              if (baseCardRow != null && baseCardRow[fieldSetting.FieldAlias] != value)
              {
                baseCardRow[fieldSetting.FieldAlias] = value;
                isChanged = true;
              }
            }
          }
        }
      }      
      return isChanged;
    }

    /// <summary>
    /// Returns true when any property value was set. For each forward setting, the "@" property is
    /// opened or created before the row is read, so it exists even when the row or value is null.
    /// The "#" property is created only for non-null values.
    /// </summary>
    public bool Save(Document document, DocumentPropertyCollection properties, IList<IDocumentPropertySetting> propertySettings)
		{
			bool isChanged = false;
      if (propertySettings != null)
      {
        List<IDocumentPropertySetting> forwardPropertySettings = propertySettings
						.Where(p => (p.Direction & (DocumentPropertyDirection.Forward)) != 0).ToList();

        Dictionary<string, DocumentProperty> props = properties.ToDictionary(p => p.Name, p => p);

				//Заполняем свойства карточки документа в файле значениями полей карточки документа
				foreach (IDocumentPropertySetting fieldSetting in forwardPropertySettings)
				{
					if (FieldExists(fieldSetting))
					{
						string propertyName = PropertyValuedPrefix + BuildPropertyName(fieldSetting);
            bool newProperty;
            DocumentProperty property = OpenOrCreateProperty(properties, props, propertyName, out newProperty);

            DocumentProperty dProperty = null;						

						BaseCardSectionRow baseCardRow = BaseCardService.GetBaseCardSectionRow(document, fieldSetting.Sections);
            if (baseCardRow != null)
            {
              // From here the value is handled in one of three ways: as an object reference, as
              // something readable as a Guid, or as a plain scalar.
              object value = baseCardRow[fieldSetting.FieldAlias];
              if (value != null)
              {
                string displayPropertyName = PropertyDisplayValuedPrefix + BuildPropertyName(fieldSetting);
                dProperty = OpenOrCreateProperty(properties, props, displayPropertyName, out newProperty);

                if (typeof(ObjectBase).IsAssignableFrom(value.GetType()))
                {
                  // Objects are stored as their reference id in braces format ("B"). The object's
                  // ToString becomes the display text, and both are written only when the id text
                  // differs from the stored value.
                  string reference = this.context.GetObjectRef((ObjectBase)value).Id.ToString("B");
                  if (!PropertyValueEquals(property.Value, reference))
                  {
                    property.Value = reference;
                    dProperty.Value = value.ToString();
                    isChanged = true;
                  }
                }
                else if (ConvertToGuid(value).HasValue)
                {
                  Guid id = ConvertToGuid(value).Value;
                  // A missing or unparsable stored value counts as Guid.Empty, so an empty id
                  // against an empty property writes nothing.
                  Guid propertyId = Guid.Empty;
                  if (property.Value != null)
                    Guid.TryParse(property.Value.ToString(), out propertyId);
                  
                  if (propertyId != id)
                  {
                    // Field metadata decides how the display text is found. When it is null,
                    // nothing is written for this field.
                    CardModel.SectionField sectionField = this.GetSectionField(fieldSetting);

                    if (sectionField != null)
                    {
                      if (sectionField.LinkedCardTypeId != Guid.Empty)
                      {
                        Guid cardId;
                        // For a card link, the value is itself the card id. Other link fields
                        // start from the document's own card id.
                        if (sectionField.FieldType == FieldType.RefCardId)
                          cardId = id;
                        else
                          cardId = this.context.GetObjectRef(document).Id;

                        // A card link, or a row link within the document's own type, loads the
                        // card found above. A row link into another type loads the card whose id
                        // is the linked card type id (its dictionary).
                        CardData data = sectionField.FieldType == FieldType.RefCardId || document.CardType.Id == sectionField.LinkedCardTypeId
                          ? Session.CardManager.GetCardData(cardId)
                          : Session.CardManager.GetCardData(sectionField.LinkedCardTypeId);

                        // Card link: the display text is the card description, falling back to the
                        // id text.
                        if (sectionField.FieldType == FieldType.RefCardId)
                        {
                          property.Value = id;
                          dProperty.Value = !string.IsNullOrEmpty(data.Description) ? data.Description : id.ToString();
                          isChanged = true;
                        }
                        else if ((sectionField.FieldType == FieldType.RefId) && (sectionField.LinkedSectionId != Guid.Empty)
                          && data.Sections.Contains(sectionField.LinkedSectionId))
                        {
                          SectionData sectionData = data.Sections[sectionField.LinkedSectionId];
                          // The row link is resolved inside the linked section of the loaded card
                          // data.
                          if (sectionData.RowExists(id))
                          {
                            //По идентификатору строки получаем значение для заполнения свойства
                            string displayString = string.Empty;
                            RowData sectionRow = sectionData.GetRow(id);
                            //Для строк секций Сотрудники (Ref_Staff_Employees и Ref_Partners_Employees) 
                            //SectionRow.DisplayString содержит полное ФИО и может отличаться в разных базах, 
                            //поэтому будем использовать последнюю часть этой строки между тегами SectionRow.
                            //Для всех остальных будем использовать значение из Section.DisplayString 
                            if ((sectionRow.Section.Id == RefStaff.Employees.ID) || (sectionRow.Section.Id == RefPartners.Employees.ID))
                            {
                              displayString = sectionRow.GetString(sectionRow.Section.Id == RefStaff.Employees.ID ? RefStaff.Employees.DisplayString : RefPartners.Employees.DisplayString);
                            }

                            property.Value = id;
                            // Display text falls back in order: the employee string, then the
                            // row's DisplayString, then the id text.
                            dProperty.Value = !string.IsNullOrEmpty(displayString) ? displayString : !string.IsNullOrEmpty(sectionRow.DisplayString) ? sectionRow.DisplayString : id.ToString();
                            isChanged = true;
                          }
                          else
                          {
                            //Получаем номера документов по ссылкам
                            BaseCardNumber baseCardNumber = context.GetObject<BaseCardNumber>(id);
                            if (baseCardNumber != null)
                            {

                              property.Value = id;
                              dProperty.Value = !string.IsNullOrEmpty(baseCardNumber.Number) ? baseCardNumber.Number : id.ToString();
                              isChanged = true;
                            }
                          }
                        }
                      }
                      else
                      {
                        // Without a linked card type, the id is stored and its own text serves as
                        // the display value.
                        property.Value = id;
                        dProperty.Value = id.ToString();
                        isChanged = true;
                      }
                    }
                  }
                }
                else
                {
                  // Plain values are compared by the stored value's type through
                  // PropertyValueEquals before overwriting.
                  if (!PropertyValueEquals(property.Value, value))
                  {
                    property.Value = baseCardRow[fieldSetting.FieldAlias];
                    isChanged = true;
                  }
                }
              }
            }
					}
				}
			}
			return isChanged;
		}		

		/// <summary>
		/// True when metadata holds a field with the setting's alias in the last section of its
		/// path.
		/// </summary>
		private bool FieldExists(IDocumentPropertySetting fieldSetting)
		{
			return (GetSectionField(fieldSetting) != null);
		}

		private CardModel.SectionField GetSectionField(IDocumentPropertySetting fieldSetting)
		{
			CardModel.SectionField sectionField = null;
			Guid? sectionId = fieldSetting.Sections.LastOrDefault();
			if (sectionId.HasValue)
			{
				// Only the last section of the path is looked up, since that is the section that
				// holds the field.
				CardModel.CardSection section = MetadataProvider.GetSection(sectionId.Value);
				if (section != null)
					sectionField = section.FindField(fieldSetting.FieldAlias);
			}
			return sectionField;
		}

		private Dictionary<string, DocumentProperty> FillDictionary(DocumentPropertyCollection propertyCollection)
		{
			Dictionary<string, DocumentProperty> props = new Dictionary<string, DocumentProperty>();
			foreach (DocumentProperty p in propertyCollection)
				props.Add(p.Name, p);
			return props;
		}

		private static string BuildPropertyName(IDocumentPropertySetting fieldSetting)
		{
			// The section and field names are used only when no explicit property name is set.
			if (string.IsNullOrEmpty(fieldSetting.PropertyName))
				return string.Format("{0}.{1}", fieldSetting.SectionName, fieldSetting.FieldName);
			return fieldSetting.PropertyName;
		}

		private DocumentProperty AddProperty(DocumentPropertyCollection properties, string name)
		{
			DocumentProperty property = new DocumentProperty(name);
			properties.Add(property);
			return property;
		}

    private DocumentProperty OpenOrCreateProperty(DocumentPropertyCollection properties, Dictionary<string, DocumentProperty> props, string propertyName)
    {
      bool newProperty;
      return OpenOrCreateProperty(properties, props, propertyName, out newProperty);
    }

		/// <summary>
		/// Converts the new value to the old value's type using invariant culture before comparing.
		/// For example, a stored "5" and an int 5 are equal because Convert.ToString gives "5".
		/// Convert throws when the new value can't be converted, and other types fall back to
		/// object ==, which is reference equality.
		/// </summary>
		private bool PropertyValueEquals(object oldValue, object newValue)
		{
			if (oldValue is string)
				return ((string)oldValue == Convert.ToString(newValue, CultureInfo.InvariantCulture));
			if (oldValue is DateTime)
				return ((DateTime)oldValue == Convert.ToDateTime(newValue, CultureInfo.InvariantCulture));
			if (oldValue is int)
				return ((int)oldValue == Convert.ToInt32(newValue, CultureInfo.InvariantCulture));
			if (oldValue is bool)
				return ((bool)oldValue == Convert.ToBoolean(newValue, CultureInfo.InvariantCulture));
			return oldValue == newValue;
		}

    /// <summary>
    /// Adds a new property to both the collection and the lookup dictionary, so a later lookup in
    /// the same pass finds it. newProperty reports whether it was created.
    /// </summary>
    private DocumentProperty OpenOrCreateProperty(DocumentPropertyCollection properties, Dictionary<string, DocumentProperty> props, string propertyName, out bool newProperty)
    {
      newProperty = false;
      DocumentProperty property;
      if (!props.TryGetValue(propertyName, out property))
      {
        property = AddProperty(properties, propertyName);
        props.Add(property.Name, property);
        newProperty = true;
      }
      return property;
    }

		private object ConvertValue(object propertyValue)
		{
			Guid? id = ConvertToGuid(propertyValue);
			if (id.HasValue)
				return id.GetValueOrDefault();
			else
				return propertyValue;
		}

		private Guid? ConvertToGuid(object propertyValue)
		{
			// Null, empty or unparsable text gives null. Guid.TryParse accepts the usual formats,
			// with or without braces.
			if (propertyValue != null)
			{
				string s = propertyValue.ToString();
				if (!string.IsNullOrEmpty(s) && Guid.TryParse(s, out Guid id))
					return id;
			}
			return null;
		}
	}
}
