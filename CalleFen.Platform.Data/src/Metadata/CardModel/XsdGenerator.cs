/*
 * Builds an XML Schema document describing one card's data layout by walking the card model as a
 * visitor. Generate creates the root schema element and starts the walk. The card's PreVisit adds
 * the card element, each section's PreVisit adds a top-level row element and hooks a reference
 * into its parent's sequence, and each field's PreVisit adds an attribute to the row set up last.
 * Sequences pass between visits through each object's UserData and the current row through
 * fieldAttributes, so a section must be visited before its fields and child sections.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Text;

using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    public sealed class XsdGenerator : CardObjectVisitor
    {
        XmlDocument xmlDoc;
        /// <summary>
        /// Complex type of the row element most recently built by AppendSectionRowInfo; field
        /// attributes are added here, and it is null for a section with no fields, no subsections
        /// and no tree shape.
        /// </summary>
        XmlElement fieldAttributes;
        /// <summary>
        /// Set by SetFieldType when a Variant field is met, so that Visit for the card emits the
        /// Variant and VariantType simple types at the end.
        /// </summary>
        bool hasVariant;

        public XsdGenerator() { }

        /// <summary>
        /// Each call starts a new document; the visitor callbacks below fill it during card.Accept,
        /// and the same document is returned.
        /// </summary>
        public XmlDocument Generate(Card card)
        {
            if (card == null) throw Error.ArgumentNull("card");

            xmlDoc = new XmlDocument();
            CardLibrary library = card.GetParent<CardLibrary>();
            // The target namespace is made per card by appending the card name, e.g. a card named
            // Task gets the base namespace followed by /Task. The my prefix is bound to it so the
            // my: references written later resolve to declarations in this same schema.
            string targetNamespace = XSDConstants.MyNamespace + "/" + card.Name;

            XmlElement schema = xmlDoc.CreateElement(
                XSDConstants.StandardPrefix, XSDConstants.SchemaTag, XSDConstants.StandardNamespace);
            // Elements are qualified with the target namespace, while field attributes are written
            // without a prefix.
            schema.SetAttribute(XSDConstants.ElementFormDefault, XSDConstants.Qualified);
            schema.SetAttribute(XSDConstants.AttributeFormDefault, XSDConstants.Unqualified);
            schema.SetAttribute(XSDConstants.TargetNamespace, targetNamespace);
            schema.SetAttribute("xmlns:" + XSDConstants.MyPrefix, targetNamespace);
            xmlDoc.AppendChild(schema);

            card.Accept(this);

            return xmlDoc;
        }

        /// <summary>
        /// The card becomes a top-level element. Only when it has sections does it get a complex
        /// type, whose sequence is stored in the card's UserData so section visits can add their
        /// references to it; the fixed card attributes follow the sequence. Returning true lets the
        /// walk go on to the sections.
        /// </summary>
        public override bool PreVisit(Card card)
        {
            XmlElement cardElement = xmlDoc.CreateElement(
                XSDConstants.StandardPrefix, XSDConstants.XsElement, XSDConstants.StandardNamespace);
            cardElement.SetAttribute(XSDConstants.XsName, null, card.Name);
            xmlDoc.DocumentElement.AppendChild(cardElement);

            if (card.Sections.Count > 0)
            {
                XmlElement xmlCardComplexType = xmlDoc.CreateElement(
                   XSDConstants.StandardPrefix, XSDConstants.XsComplexType, XSDConstants.StandardNamespace);
                cardElement.AppendChild(xmlCardComplexType);

                XmlElement xmlCardSequence = xmlDoc.CreateElement(
                    XSDConstants.StandardPrefix, XSDConstants.XsSequence, XSDConstants.StandardNamespace);
                xmlCardComplexType.AppendChild(xmlCardSequence);

                SetSectionRefs(xmlCardSequence, card);

                AppendTypeAttribute(xmlCardComplexType, "CardID", XSDConstants.XsString);
                AppendTypeAttribute(xmlCardComplexType, "CardTypeID", XSDConstants.XsString);
                AppendTypeAttribute(xmlCardComplexType, "Description", XSDConstants.XsString);
                AppendTypeAttribute(xmlCardComplexType, "CreationDateTime", XSDConstants.XsDatetime);
                AppendTypeAttribute(xmlCardComplexType, "ChangeDateTime", XSDConstants.XsDatetime);
                AppendTypeAttribute(xmlCardComplexType, "Template", XSDConstants.XsBoolean);
                AppendTypeAttribute(xmlCardComplexType, "Topic", XSDConstants.XsString);
            }

            return true;
        }


        /// <summary>
        /// Runs after the walk, so the Variant types are added once, at the end of the schema,
        /// however many Variant fields were found.
        /// </summary>
        public override void Visit(Card card)
        {
            if (hasVariant)
            {
                AppendVariantInfo();
            }
        }


        /// <summary>
        /// The row declaration is built first because it resets fieldAttributes for this section's
        /// fields and stores this section's own sequence for its child sections. The reference goes
        /// into the sequence stored on the parent; when the parent has nothing stored, no reference
        /// is written.
        /// </summary>
        public override bool PreVisit(CardSection section)
        {
            AppendSectionRowInfo(section);
            XmlElement parent = GetSectionRefs(section.Parent);
            if (parent != null)
            {
                parent.AppendChild(GenerateSectionRef(section));
            }
            return true;
        }

        /// <summary>
        /// The field becomes an attribute of the current row's complex type. The element is
        /// appended before SetFieldType because a Variant field adds a sibling attribute through
        /// ParentNode. Reference fields also get the attributes of their linked fields beside them.
        /// </summary>
        public override bool PreVisit(SectionField field)
        {
            XmlElement fieldElement = xmlDoc.CreateElement(
                 XSDConstants.StandardPrefix, XSDConstants.XsAttribute, XSDConstants.StandardNamespace);

            fieldElement.SetAttribute(XSDConstants.XsName, null, field.Name);
            fieldAttributes.AppendChild(fieldElement);

            this.SetFieldType(fieldElement, field);

            if (field.FieldType == FieldType.RefCardId || field.FieldType == FieldType.RefId)
            {
                GenerateRefFieldsXmlInfo(fieldAttributes, field);
            }

            return true;
        }

        /// <summary>
        /// Writes an attribute declaration with an xs-prefixed type, e.g. the name RowID with type
        /// string gives name RowID and type xs:string.
        /// </summary>
        XmlElement AppendTypeAttribute(XmlElement xmlParent, string name, string type)
        {
            XmlElement result = xmlDoc.CreateElement(
                XSDConstants.StandardPrefix, XSDConstants.XsAttribute, XSDConstants.StandardNamespace);
            result.SetAttribute(XSDConstants.XsName, name);
            result.SetAttribute(XSDConstants.XsType, XSDConstants.StandardPrefix + ":" + type);
            xmlParent.AppendChild(result);
            return result;
        }

        /// <summary>
        /// Because GetXsType returns prefixed names, the union's memberTypes list comes out as
        /// seven xs: names separated by spaces, in the order appended here. Both simple types are
        /// added at the top level of the schema, where the my:Variant and my:VariantType references
        /// written by SetFieldType point.
        /// </summary>
        void AppendVariantInfo()
        {
            XmlElement element;
            XmlElement parent;
            StringBuilder builder = new StringBuilder();

            builder.Append(GetXsType(FieldType.Int));
            builder.Append(" ");
            builder.Append(GetXsType(FieldType.Bool));
            builder.Append(" ");
            builder.Append(GetXsType(FieldType.DateTime));
            builder.Append(" ");
            builder.Append(GetXsType(FieldType.String));
            builder.Append(" ");
            builder.Append(GetXsType(FieldType.Float));
            builder.Append(" ");
            builder.Append(GetXsType(FieldType.Decimal));
            builder.Append(" ");
            builder.Append(GetXsType(FieldType.Binary));

            //<xs:simpleType name="Variant">
            element = xmlDoc.CreateElement(
               XSDConstants.StandardPrefix, XSDConstants.XsSimpleType, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsName, null, XSDConstants.Variant);
            xmlDoc.DocumentElement.AppendChild(element);
            parent = element;

            //  <xs:union memberTypes="xs:int xs:boolean xs:dateTime xs:string xs:float xs:decimal xs:base64Binary" />
            element = xmlDoc.CreateElement(
               XSDConstants.StandardPrefix, XSDConstants.XsUnion, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsMemberTypes, null, builder.ToString());
            parent.AppendChild(element);

            //<xs:simpleType name="VariantType">
            element = xmlDoc.CreateElement(
               XSDConstants.StandardPrefix, XSDConstants.XsSimpleType, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsName, null, XSDConstants.VariantType);
            xmlDoc.DocumentElement.AppendChild(element);
            parent = element;

            //<xs:restriction base="xs:string">
            element = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsRestriction, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsBase, null, "xs:string");
            parent.AppendChild(element);
            parent = element;

            // <xs:enumeration value="boolean" />
            element = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsEnumeration, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsValue, null, XSDConstants.VarBool);
            parent.AppendChild(element);

            // <xs:enumeration value="dateTime" />
            element = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsEnumeration, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsValue, null, XSDConstants.VarDateTime);
            parent.AppendChild(element);

            // <xs:enumeration value="i4" />
            element = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsEnumeration, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsValue, null, XSDConstants.VarInt);
            parent.AppendChild(element);

            // <xs:enumeration value="r8" />
            element = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsEnumeration, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsValue, null, XSDConstants.VarFloat);
            parent.AppendChild(element);

            // <xs:enumeration value="number" />
            element = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsEnumeration, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsValue, null, XSDConstants.VarDecimal);
            parent.AppendChild(element);

            // <xs:enumeration value="uuid" />
            element = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsEnumeration, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsValue, null, XSDConstants.VarUniqueID);
            parent.AppendChild(element);

            // <xs:enumeration value="bin.base64" />
            element = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsEnumeration, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsValue, null, XSDConstants.VarBinary);
            parent.AppendChild(element);

            // <xs:enumeration value="string" />
            element = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsEnumeration, XSDConstants.StandardNamespace);
            element.SetAttribute(XSDConstants.XsValue, null, XSDConstants.VarString);
            parent.AppendChild(element);
        }

        /// <summary>
        /// A normal section becomes a named element whose sequence holds any number of its row
        /// elements; e.g. section Tasks gives element Tasks containing a reference to my:TasksRow.
        /// An ExternalInfo section has no wrapper and references its row declaration directly,
        /// which AppendSectionRowInfo names without the Row suffix.
        /// </summary>
        XmlElement GenerateSectionRef(CardSection section)
        {
            XmlElement tagRef = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsElement, XSDConstants.StandardNamespace);
            XmlElement tagParent;
            if (section.SectionType != SectionType.ExternalInfo)
            {
                tagRef.SetAttribute(XSDConstants.XsName, null, section.Name);
                XmlElement tag = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsComplexType, XSDConstants.StandardNamespace);
                tagRef.AppendChild(tag);
                tagParent = tag;
                tag = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsSequence, XSDConstants.StandardNamespace);
                tagParent.AppendChild(tag);
                tagParent = tag;
                tag = xmlDoc.CreateElement(XSDConstants.StandardPrefix, XSDConstants.XsElement, XSDConstants.StandardNamespace);
                tag.SetAttribute(XSDConstants.XsRef, null, XSDConstants.MyPrefix + ":" + section.Name + XSDConstants.SectionRowSuffix);
                tag.SetAttribute(XSDConstants.XsMaxOccurs, null, XSDConstants.Unbounded);
                tagParent.AppendChild(tag);
            }
            else
            {
                tagRef.SetAttribute(XSDConstants.XsRef, null, XSDConstants.MyPrefix + ":" + section.Name);
            }
            // minOccurs 0 is set in both branches, so a card or row may omit any section.
            tagRef.SetAttribute(XSDConstants.XsMinOccurs, null, "0");

            return tagRef;
        }

        /// <summary>
        /// Each section gets a top-level row declaration, so it can be referenced from wherever the
        /// section sits. A complex type is made only when there is something to put in it;
        /// otherwise the row is an empty element and fieldAttributes becomes null.
        /// </summary>
        void AppendSectionRowInfo(CardSection section)
        {
            XmlElement rowElement, parent;
            XmlElement rowParent = null;
            rowElement = xmlDoc.CreateElement(
                XSDConstants.StandardPrefix, XSDConstants.XsElement, XSDConstants.StandardNamespace);
            rowElement.SetAttribute(XSDConstants.XsName, null, 
                section.SectionType != SectionType.ExternalInfo ? section.Name + XSDConstants.SectionRowSuffix : section.Name);

            if (section.Fields.Count > 0 || section.Sections.Count > 0 || section.SectionType == SectionType.Tree)
            {
                parent = xmlDoc.CreateElement(
                   XSDConstants.StandardPrefix, XSDConstants.XsComplexType, XSDConstants.StandardNamespace);
                rowElement.AppendChild(parent);
                rowParent = parent;
            }

            // This condition is narrower than the one above, so rowParent is always set here. A
            // Tree section's sequence gets an optional, unbounded reference to its own row,
            // letting rows nest to any depth; child sections' references are appended to the
            // stored sequence later, after that self reference.
            if (section.Sections.Count > 0 || section.SectionType == SectionType.Tree)
            {
                XmlElement sequence = xmlDoc.CreateElement(
                    XSDConstants.StandardPrefix, XSDConstants.XsSequence, XSDConstants.StandardNamespace);
                rowParent.AppendChild(sequence);
                SetSectionRefs(sequence, section);

                if (section.SectionType == SectionType.Tree)
                {
                    XmlElement childRow = xmlDoc.CreateElement(
                        XSDConstants.StandardPrefix, XSDConstants.XsElement, XSDConstants.StandardNamespace);
                    childRow.SetAttribute(XSDConstants.XsRef, null, XSDConstants.MyPrefix + ":" + section.Name + XSDConstants.SectionRowSuffix);
                    childRow.SetAttribute(XSDConstants.XsMinOccurs, null, "0");
                    childRow.SetAttribute(XSDConstants.XsMaxOccurs, null, XSDConstants.Unbounded);
                    sequence.AppendChild(childRow);
                }
            }
            if (rowParent != null)
            {
                AppendTypeAttribute(rowParent, "RowID", XSDConstants.XsString);
            }
            fieldAttributes = rowParent;

            xmlDoc.DocumentElement.AppendChild(rowElement);
        }

        /// <summary>
        /// The type is picked in one of three ways: an enum with values gets an inline int
        /// restriction listing each value, a Variant points at the shared Variant type, and any
        /// other type, including an enum with no values, gets a built-in type from GetXsType.
        /// </summary>
        void SetFieldType(XmlElement xmlField, SectionField objField)
        {
            XmlElement tmp;
            if (objField.FieldType == FieldType.Enum && objField.EnumValues.Count > 0)
            {
                //<xs:simpleType>
                tmp = xmlDoc.CreateElement(
                    XSDConstants.StandardPrefix,
                    XSDConstants.XsSimpleType,
                    XSDConstants.StandardNamespace);
                xmlField.AppendChild(tmp);
                XmlElement parent = tmp;

                //  <xs:restriction base="xs:int">
                tmp = xmlDoc.CreateElement(
                    XSDConstants.StandardPrefix,
                    XSDConstants.XsRestriction,
                    XSDConstants.StandardNamespace);
                tmp.SetAttribute(XSDConstants.XsBase, null, XSDConstants.StandardPrefix + ":" + XSDConstants.XsInt);
                parent.AppendChild(tmp);
                parent = tmp;

                //      <xs:enumeration value="...">
                for (int i = 0; i < objField.EnumValues.Count; i++)
                {
                    tmp = xmlDoc.CreateElement(
                        XSDConstants.StandardPrefix,
                        XSDConstants.XsEnumeration,
                        XSDConstants.StandardNamespace);
                    tmp.SetAttribute(XSDConstants.XsValue, null, objField.EnumValues[i].Value.ToString());
                    parent.AppendChild(tmp);
                }
                return;
            }
            else if (objField.FieldType == FieldType.Variant)
            {
                // GetXsType has no case for Variant and would throw, so this branch must come
                // first. The companion attribute is named from the field, e.g. a field Amount gets
                // _Type_Amount, and is appended to the field's parent, so xmlField must already be
                // in the tree.
                hasVariant = true;
                xmlField.SetAttribute(XSDConstants.XsType, null, XSDConstants.MyPrefix + ":" + XSDConstants.Variant);
                
                tmp = xmlDoc.CreateElement(
                    XSDConstants.StandardPrefix,
                    XSDConstants.XsAttribute,
                    XSDConstants.StandardNamespace);
                tmp.SetAttribute(XSDConstants.XsName, null, XSDConstants.VarTypePrefix + objField.Name);
                tmp.SetAttribute(XSDConstants.XsType, null, XSDConstants.MyPrefix + ":" + XSDConstants.VariantType);
                xmlField.ParentNode.AppendChild(tmp);
                return;
            }

            //set standard type
            xmlField.SetAttribute(XSDConstants.XsType, null, GetXsType(objField.FieldType));
        }

        /// <summary>
        /// Stores the sequence in the object's UserData under the XmlElement type key, where
        /// GetSectionRefs finds it when a child section is visited.
        /// </summary>
        void SetSectionRefs(XmlElement el, CardObject obj)
        {
            obj.UserData[typeof(XmlElement)] = el;
        }

        XmlElement GetSectionRefs(CardObject obj)
        {
            return (XmlElement)obj.UserData[typeof(XmlElement)];
        }

        /// <summary>
        /// Maps a field type to a prefixed built-in type name: identifiers, references and text
        /// types all become xs:string, Image shares base64Binary with Binary, and Enum and Bitmask
        /// become xs:int. Any type not listed, Variant among them, throws
        /// InvalidOperationException, so callers must handle those first.
        /// </summary>
        static string GetXsType(FieldType eType)
        {
            string result = String.Empty;
            switch (eType)
            {
                case FieldType.DateTime:
                    result = XSDConstants.StandardPrefix + ":" + XSDConstants.XsDatetime;
                    break;
                case FieldType.Date:
                    result = XSDConstants.StandardPrefix + ":" + XSDConstants.XsDate;
                    break;
                case FieldType.Time:
                    result = XSDConstants.StandardPrefix + ":" + XSDConstants.XsTime;
                    break;
                case FieldType.UniqueId:
                case FieldType.UserId:
                case FieldType.String:
                case FieldType.Unistring:
                case FieldType.FileId:
                case FieldType.RefId:
                case FieldType.RefCardId:
                case FieldType.Text:
                case FieldType.Unitext:
                case FieldType.Sdid:
                    result = XSDConstants.StandardPrefix + ":" + XSDConstants.XsString;
                    break;
                case FieldType.Bool:
                    result = XSDConstants.StandardPrefix + ":" + XSDConstants.XsBoolean;
                    break;
                case FieldType.Float:
                    result = XSDConstants.StandardPrefix + ":" + XSDConstants.XsFloat;
                    break;
                case FieldType.Decimal:
                    result = XSDConstants.StandardPrefix + ":" + XSDConstants.XsDecimal;
                    break;
                case FieldType.Binary:
                case FieldType.Image:
                    result = XSDConstants.StandardPrefix + ":" + XSDConstants.XsBinary;
                    break;
                case FieldType.Int:
                case FieldType.Enum:
                case FieldType.Bitmask:
                    result = XSDConstants.StandardPrefix + ":" + XSDConstants.XsInt;
                    break;

                default:
                    throw new InvalidOperationException(string.Format("Invalid field type '{0}' specified.", eType));
            }
            return result;
        }

        /// <summary>
        /// Only fields with linked fields reach the body. Non-system linked fields come first and
        /// need the referenced section, read from the field's UserData under the CardSection key;
        /// it throws if that is missing or if a source name is not among that section's fields.
        /// System linked fields follow and take their type from the fixed tables, so they need no
        /// section.
        /// </summary>
        void GenerateRefFieldsXmlInfo(XmlElement xmlParent, SectionField field)
        {
            if (field.LinkedFields.Count > 0)
            {
                if (field.LinkedSectionId != Guid.Empty)
                {
                    CardSection refSection = (CardSection)field.UserData[typeof(CardSection)];
                    if (refSection == null) throw MetdataError.CanNotFindLinkedSection(field.Name, field.Id);

                    foreach (LinkedField linkedField in field.LinkedFields)
                    {
                        if (!linkedField.IsSystemField)
                        {
                            SectionField refField = FindSectionField(refSection, linkedField.SourceName);
                            if (refField == null)
                            {
                                throw MetdataError.CanNotFindLinkedField(linkedField.SourceName, refSection.Name, refSection.Id);
                            }
                            XmlElement el = xmlDoc.CreateElement(
                                XSDConstants.StandardPrefix, XSDConstants.XsAttribute, XSDConstants.StandardNamespace);
                            xmlParent.AppendChild(el);
                            // An empty Name falls back to the source name, e.g. a linked field
                            // with no name and source Subject becomes the attribute Subject.
                            el.SetAttribute(XSDConstants.XsName, null, linkedField.Name.Length > 0 ? linkedField.Name : linkedField.SourceName);
                            // The linked attribute gets the referenced field's type, including an
                            // inline enum or the Variant pair, which lands in xmlParent because el
                            // was appended first.
                            SetFieldType(el, refField);
                        }
                    }
                }

                foreach (LinkedField linkedField in field.LinkedFields)
                {
                    if (linkedField.IsSystemField)
                    {
                        XmlElement el = xmlDoc.CreateElement(
                            XSDConstants.StandardPrefix, XSDConstants.XsAttribute, XSDConstants.StandardNamespace);
                        el.SetAttribute(XSDConstants.XsName, null, linkedField.Name.Length > 0 ? linkedField.Name : linkedField.SourceName);

                        // The two tables are parallel by index: e.g. CreationDateTime is at index
                        // 1, so it gets DateTime and thus xs:dateTime. A source name not in the
                        // table, compared here with case, leaves the attribute without a type.
                        for (int i = 0; i < SystemFieldNames.Length; i++)
                        {
                            if (SystemFieldNames[i] == linkedField.SourceName)
                            {
                                el.SetAttribute(XSDConstants.XsType, null, GetXsType(SystemFieldTypes[i]));
                                break;
                            }
                        }

                        xmlParent.AppendChild(el);
                    }
                }
            }
        }

        #region Static helpers
        /// <summary>
        /// Must keep the same length and order as SystemFieldTypes, since entries are paired by
        /// index.
        /// </summary>
        static readonly string[] SystemFieldNames = { "Description", "CreationDateTime", "ChangeDateTime", "Template" };

        static readonly FieldType[] SystemFieldTypes =
            {
                FieldType.Unistring,
                FieldType.DateTime,
                FieldType.DateTime,
                FieldType.Bool,
            };


        /// <summary>
        /// Compares names ignoring case and returns the first match, or null when none matches.
        /// </summary>
        static SectionField FindSectionField(CardSection refSection, string fieldName)
        {
            foreach (SectionField fld in refSection.Fields)
            {
                if (String.Compare(fld.Name, fieldName, true) == 0)
                {
                    return fld;
                }
            }
            return null;
        }
        #endregion

        #region Constants
        /// <summary>
        /// Element and attribute names of XML Schema, plus the names and suffixes this generator
        /// builds its own declarations from.
        /// </summary>
        static class XSDConstants
        {
            //standard
            public const string StandardNamespace = "http://www.w3.org/2001/XMLSchema";
            public const string StandardPrefix = "xs";
            public const string MyNamespace = "http://www.vendor.example/schemas";
            public const string MyPrefix = "my";
            public const string TargetNamespace = "targetNamespace";
            /// <summary>
            /// Appended to a section name to name its row declaration, e.g. Tasks gives TasksRow.
            /// </summary>
            public const string SectionRowSuffix = "Row";
            public const string SchemaTag = "schema";
            public const string Qualified = "qualified";
            public const string Unqualified = "unqualified";
            public const string Unbounded = "unbounded";

            public const string ElementFormDefault = "elementFormDefault";
            public const string AttributeFormDefault = "attributeFormDefault";

            public const string Variant = "Variant";
            public const string VariantType = "VariantType";
            public const string VarTypePrefix = "_Type_";

            public const string XsElement = "element";
            public const string XsName = "name";
            public const string XsComplexType = "complexType";
            public const string XsSimpleType = "simpleType";
            public const string XsSequence = "sequence";
            public const string XsRestriction = "restriction";
            public const string XsUnion = "union";
            public const string XsEnumeration = "enumeration";
            public const string XsValue = "value";
            public const string XsBase = "base";
            public const string XsMemberTypes = "memberTypes";
            public const string XsMinOccurs = "minOccurs";
            public const string XsMaxOccurs = "maxOccurs";
            public const string XsRef = "ref";
            public const string XsAttribute = "attribute";
            public const string XsType = "type";

            public const string XsInt = "int";
            public const string XsDatetime = "dateTime";
            public const string XsDate = "date";
            public const string XsTime = "time";
            public const string XsString = "string";
            public const string XsBoolean = "boolean";
            public const string XsFloat = "float";
            public const string XsBinary = "base64Binary";
            public const string XsDecimal = "decimal";

            public const string VarBool = "boolean";
            public const string VarDateTime = "dateTime";
            public const string VarInt = "i4";
            public const string VarFloat = "r8";
            public const string VarDecimal = "number";
            public const string VarUniqueID = "uuid";
            public const string VarBinary = "bin.base64";
            public const string VarString = "string";
        }
        #endregion
    }
}
