namespace CalleFen.Platform.StorageServer.Metadata
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Xml;

    using CalleFen.Platform.Data.Metadata;
    using CalleFen.Platform.Data.Metadata.CardModel;
    using CalleFen.Platform.StorageServer.Helpers;

    /// <summary>
    /// Класс, содержащий вспомогательные методы для построения схемы БД.
    /// </summary>
    internal static class SchemaHelper
    {
        /// <summary>
        /// Получить тип поля, на которое сделана связь.
        /// </summary>
        /// <param name="provider">Репозиторий карточек.</param>
        /// <param name="linkedField">Поле типа связи.</param>
        /// <returns>Тип поля, на которое сделана ссылка.</returns>
        public static FieldType GetLinkedFieldType(IMetadataProvider provider, LinkedField linkedField)
        {
            // System fields are not backed by a section column, so their types are fixed here. Any
            // other system name is rejected.
            if (linkedField.IsSystemField)
            {
                switch (linkedField.SourceName)
                {
                    case "Description":
                        return FieldType.Unistring;

                    case "Template":
                        return FieldType.Bool;

                    case "CreationDateTime":
                    case "ChangeDateTime":
                        return FieldType.DateTime;
                }

                throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFieldName, Resources.Error_InvalidSystemField);
            }

            // A non-system linked field takes the type of the same-named field in the section that
            // its parent link field points to.
            Guid linkedSectionId = linkedField.GetParent<SectionField>().LinkedSectionId;
            CardSection linkedSection = provider.GetSection(linkedSectionId);
            SectionField linkedSectionField = linkedSection.FindField(linkedField.SourceName);

            return linkedSectionField.FieldType;
        }

        /// <summary>
        /// Получить тип поля на языке SQL.
        /// </summary>
        /// <param name="field">Поле, для которого нужно определить тип.</param>
        /// <returns>Тип поля на языке SQL.</returns>
        public static string GetSqlType(SectionField field)
        {
            // длина поля
            int length = field.Max;

            switch (field.FieldType)
            {
                // integer
                case FieldType.Int:
                // Enum and Bitmask values are stored as int, matching the Int32 parsing in
                // ParseValue; keep the two switches in sync.
                case FieldType.Enum:
                case FieldType.Bitmask:
                    return "int";

                // date
                case FieldType.DateTime:
                case FieldType.Date:
                case FieldType.Time:
                    return "datetime";

                // VarChar
                case FieldType.String:
                    // Over 8000 bytes this switches to the legacy unbounded type, because
                    // varchar(n) cannot exceed 8000.
                    return length > 8000 ? "text" : string.Format("varchar({0})", length);

                // NChar
                case FieldType.Unistring:
                    // nvarchar tops out at 4000 characters, since each character takes two bytes
                    // of the 8000-byte limit.
                    return length > 4000 ? "ntext" : string.Format("nvarchar({0})", length);

                // VarBinary
                case FieldType.Binary:
                    return length > 8000 ? "image" : string.Format("varbinary({0})", length);

                // Guid
                case FieldType.UniqueId:
                case FieldType.FileId:
                case FieldType.Sdid:
                case FieldType.RefCardId:
                case FieldType.RefId:
                case FieldType.UserId:
                    return "uniqueidentifier";

                // bit
                case FieldType.Bool:
                    return "bit";

                // real
                case FieldType.Float:
                    return "float";

                // decimal
                case FieldType.Decimal:
                    return "decimal(19, 4)";

                // image
                case FieldType.Image:
                    return "image";

                // text
                case FieldType.Text:
                    return "text";

                // ntext
                case FieldType.Unitext:
                    return "ntext";

                // sql_variant
                case FieldType.Variant:
                    return "sql_variant";

                default:
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidFieldType);
            }
        }

        /// <summary>
        /// Разобрать представление поля и привести его к внутреннему формату представления данных.
        /// </summary>
        /// <param name="field">Поле, значение которого нужно разобрать.</param>
        /// <param name="rowElement">XML элемент, содержащий представление поля.</param>
        /// <param name="fieldType">Тип поля в БД (результат обработки).</param>
        /// <param name="fieldValue">Значение поля (результат обработки).</param>
        public static bool ParseValue(SectionField field, XmlElement rowElement, out DbType fieldType, out object fieldValue)
        {
            string rawValue = rowElement.GetAttribute(field.Name);

            // An empty attribute can mean three things: absent (returns false, value null),
            // explicitly null via the "_Null_" companion attribute (returns true, value null), or
            // a real empty string (returns true, value string.Empty).
            if (rawValue.Length == 0)
            {
                bool hasValue = rowElement.HasAttribute(field.Name);
                bool isNull = rowElement.GetAttribute(string.Concat("_Null_", field.Name)) == "1";

                fieldType = DbType.String;
                // The null marker wins over a present but empty attribute, so the caller writes
                // null rather than an empty string.
                fieldValue = ((isNull || !hasValue) ? null : string.Empty);

                return isNull || hasValue;
            }

            // Special case for VARIANT field type
            FieldType fieldTypeLocal = field.FieldType;
            // A variant field carries its real type in the "_Type_" companion attribute, and the
            // value is then parsed as that type.
            if (fieldTypeLocal == FieldType.Variant)
            {
                string xsdRawType = rowElement.GetAttribute(string.Concat("_Type_", field.Name));
                fieldTypeLocal = GetFieldTypeForVariant(xsdRawType);
            }

            switch (fieldTypeLocal)
            {
                case FieldType.Bool:

                    fieldType = DbType.Boolean;
                    fieldValue = rawValue == "1";
                    break;

                case FieldType.Float:

                    fieldType = DbType.Double;
                    // The invariant culture makes "1.5" parse the same whatever the server locale.
                    // Malformed text throws here, and also in the other Parse branches, rather
                    // than returning false.
                    fieldValue = double.Parse(rawValue, CultureInfo.InvariantCulture);
                    break;

                case FieldType.Decimal:

                    fieldType = DbType.Decimal;
                    fieldValue = decimal.Parse(rawValue, CultureInfo.InvariantCulture);
                    break;

                case FieldType.Int:
                case FieldType.Enum:
                case FieldType.Bitmask:

                    fieldType = DbType.Int32;
                    fieldValue = int.Parse(rawValue, CultureInfo.InvariantCulture);
                    break;

                case FieldType.DateTime:

                    fieldType = DbType.DateTime;
                    fieldValue = DateTime.Parse(rawValue, CultureInfo.InvariantCulture);
                    break;

                case FieldType.Date:

                    fieldType = DbType.Date;
                    fieldValue = DateTime.Parse(rawValue, CultureInfo.InvariantCulture);
                    break;

                case FieldType.Time:

                    fieldType = DbType.Time;

                    DateTime timeValue = DateTime.Parse(rawValue, CultureInfo.InvariantCulture);
                    // Only the time of day is kept; the date part is pinned to 1900-01-01 so the
                    // stored value does not depend on the date in the input. For example,
                    // "2020-05-03T14:30:15.250" becomes 1900-01-01 14:30:15.250.
                    fieldValue = new DateTime(1900, 1, 1, timeValue.Hour, timeValue.Minute, timeValue.Second, timeValue.Millisecond);

                    break;

                case FieldType.UniqueId:
                case FieldType.FileId:
                case FieldType.Sdid:
                case FieldType.RefCardId:
                case FieldType.RefId:
                case FieldType.UserId:

                    fieldType = DbType.Guid;
                    fieldValue = new Guid(rawValue);
                    break;

                case FieldType.Binary:
                case FieldType.Image:

                    fieldType = DbType.Binary;
                    fieldValue = Convert.FromBase64String(rawValue);
                    break;

                // String, HTML and any unrecognised type pass through as the raw text.
                default:

                    fieldType = DbType.String;
                    fieldValue = rawValue;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Проверить, создаёт ли эта связь зависимость целостности при удалении связанной карточки.
        /// </summary>
        /// <param name="field">Поле, для которого определяется зависимость целостности.</param>
        /// <returns>Флаг, указывающий на наличие у поля зависимости целостности.</returns>
        public static bool HoldLink(SectionField field)
        {
            // Only link fields with a non-None link type count as holding a reference.
            return field.FieldType == FieldType.RefCardId && field.LinkType != LinkType.None; 
        }

        /// <summary>
        /// Получить все разделы, определённые для карточки.
        /// </summary>
        /// <param name="card">Карточка, для которой нужно получить разделы.</param>
        /// <returns>Список разделов, определённых для карточки.</returns>
        public static ICollection<CardSection> GetAllCardSections(Card card)
        {
            var m_cardSections = new List<CardSection>();

            PopulateSections(m_cardSections, card.Sections);

            return m_cardSections;
        }

        /// <summary>
        /// Добавить список разделов в общий список.
        /// </summary>
        /// <param name="m_cardSections">Общий список разделов.</param>
        /// <param name="sectionDefs">Разделы, которые нужно добавить в список.</param>
        private static void PopulateSections(List<CardSection> m_cardSections, CardNamedObjectCollection<CardSection> sectionDefs)
        {
            // Depth-first pre-order: each parent section comes before its nested sections.
            foreach (CardSection section in sectionDefs)
            {
                m_cardSections.Add(section);
                PopulateSections(m_cardSections, section.Sections);
            }
        }

        /// <summary>
        /// Возвращает тип поля для внутреннего типа Variant.
        /// </summary>
        /// <param name="xsdType">внутренний тип использованный в Variant.</param>
        private static FieldType GetFieldTypeForVariant(string xsdType)
        {
            // The variant type name is matched case-insensitively. Unknown or missing names fall
            // back to Text, so the value is stored as text.
            switch (xsdType.ToLower())
            {
                case "boolean": return FieldType.Bool;

                case "date": return FieldType.Date;

                case "time": return FieldType.Time;

                case "datetime": return FieldType.DateTime;

                case "i4": return FieldType.Int;

                case "r8": return FieldType.Float;

                case "number": return FieldType.Decimal;

                // Any uuid variant is treated as a UserId only to get Guid parsing; no user
                // semantics are implied.
                case "uuid": return FieldType.UserId;

                case "bin.base64": return FieldType.Image;

                case "string":
                default:
                    return FieldType.Text;
            }
        }
    }
}
