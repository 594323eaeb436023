/*
 * Finds card sections and XML elements by walking their trees depth first, and converts field
 * values between XML text and typed values. GetSection and GetNodes each seed a list, hand it to a
 * recursive Find helper and then use what it gathered. GetTypeSafeValue and GetXmlValue look up
 * the named field's FieldType in the section and choose a parse or a format from it. For Bool
 * fields and byte arrays, the text one writes is the text the other reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.ObjectModel.Persistence
{
    internal static class MetadataHelper
    {
        /// <summary>
        /// Returns the first section in depth-first pre-order over the nested Sections whose Id
        /// equals typeId, or null when none matches.
        /// </summary>
        public static CardSection GetSection(CardNamedObjectCollection<CardSection> sections, Guid typeId)
        {
            List<CardSection> result = new List<CardSection>();
            FindSection(result, sections, typeId);
            // The helper can append more matches from later sibling subtrees, so only result[0] is
            // used, which is the earliest match in walk order.
            if (result.Count > 0)
                return result[0];
            return null;
        }

        /// <summary>
        /// Same walk as the Guid overload, but it matches Name by an exact, case-sensitive ordinal
        /// comparison.
        /// </summary>
        public static CardSection GetSection(CardNamedObjectCollection<CardSection> sections, string name)
        {
            List<CardSection> result = new List<CardSection>();
            FindSection(result, sections, name);
            if (result.Count > 0)
                return result[0];
            return null;
        }

        /// <summary>
        /// Collects elements named after section.Name. A non-empty parentObjectId keeps only those
        /// whose parent element carries that RowID. Returns an empty array when nothing matches.
        /// </summary>
        public static XmlNode[] GetNodes(XmlNodeList nodes, CardSection section, Guid parentObjectId)
        {
            List<XmlNode> result = new List<XmlNode>();
            FindNodes(result, nodes, section, parentObjectId);
            return result.ToArray();
        }

        public static object GetTypeSafeValue(CardSection section, string fieldName, string xmlValue)
        {
            // Null or empty text becomes null for every field type, before any parse can throw.
            if (string.IsNullOrEmpty(xmlValue))
                return null;
            SectionField field = section.FindField(fieldName);
            if (field != null)
            {
                switch (field.FieldType)
                {
                    // These types try a GUID first. Text that isn't a GUID is kept as UTF-16
                    // bytes, the encoding GetXmlValue uses for byte arrays, so Binary text reads
                    // back as bytes unless it happens to parse as a GUID.
                    case FieldType.RefCardId:
                    case FieldType.UniqueId:
                    case FieldType.Binary:
                        try
                        {
                            return new Guid(xmlValue);
                        }
                        catch
                        {
                            return Encoding.Unicode.GetBytes(xmlValue);
                        }

                    // XmlConvert accepts "1", "0", "true" and "false", which covers GetXmlValue's
                    // "1"/"0" output. Other text such as "True" falls back to Convert.ToBoolean,
                    // which ignores case.
                    case FieldType.Bool:
                        try
                        {
                            return XmlConvert.ToBoolean(xmlValue);
                        }
                        catch (FormatException)
                        {
                            return Convert.ToBoolean(xmlValue, CultureInfo.InvariantCulture);
                        }

                    // All three date kinds yield a DateTime. Text that doesn't parse throws
                    // FormatException, which is not caught here.
                    case FieldType.DateTime:
                    case FieldType.Date:
                    case FieldType.Time:
                        return Convert.ToDateTime(xmlValue, CultureInfo.InvariantCulture);

                    case FieldType.Decimal:
                        return Convert.ToDecimal(xmlValue, CultureInfo.InvariantCulture);

                    case FieldType.Int:
                    case FieldType.Enum:
                    case FieldType.Bitmask:
                        // Int, Enum and Bitmask all parse to a 32-bit int, so "2147483648"
                        // overflows.
                        return Convert.ToInt32(xmlValue, CultureInfo.InvariantCulture);

                    case FieldType.Float:
                        // Float fields parse as float, e.g. "1.5" becomes 1.5f in invariant
                        // culture.
                        return Convert.ToSingle(xmlValue, CultureInfo.InvariantCulture);

                    // These types parse only as GUIDs, with no byte fallback, so malformed text
                    // throws to the caller.
                    case FieldType.RefId:
                    case FieldType.UserId:
                    case FieldType.FileId:
                    case FieldType.Sdid:
                        return new Guid(xmlValue);

                    case FieldType.String:
                    case FieldType.Unistring:
                        return xmlValue;
                }
            }
            else if (string.CompareOrdinal(fieldName, "RowID") == 0)
            {
                return new Guid(xmlValue);
            }
            return xmlValue;
        }

        public static string GetXmlValue(CardSection section, string fieldName, object value)
        {
            // Null becomes an empty string, which GetTypeSafeValue turns back into null.
            if (value == null)
                return string.Empty;
            SectionField field = section.FindField(fieldName);
            if (field != null)
            {
                switch (field.FieldType)
                {
                    case FieldType.Bool:
                        // The cast requires a boxed bool; true is written as "1".
                        return ((bool)value) == true ? "1" : "0";

                    case FieldType.Int:
                    case FieldType.Bitmask:
                        // Unboxing needs exactly an int. Enum fields are not listed here, so they
                        // go through the general Convert.ToString path below.
                        return Convert.ToString((int)value, CultureInfo.InvariantCulture);
                }
            }
            // Byte arrays are written as UTF-16 text, the form GetTypeSafeValue reads back.
            if (value is byte[])
                return Encoding.Unicode.GetString((byte[])value);
            // Other values are formatted with the invariant culture.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A match at one level is added and ends that level's loop, but the caller's loop goes on
        /// to its own next siblings, so several matches can be appended.
        /// </summary>
        private static void FindSection(List<CardSection> result, CardNamedObjectCollection<CardSection> sections,
            Guid typeId)
        {
            foreach (CardSection section in sections)
            {
                if (section.Id == typeId)
                {
                    result.Add(section);
                    return;
                }
                FindSection(result, section.Sections, typeId);
            }
        }

        private static void FindSection(List<CardSection> result, CardNamedObjectCollection<CardSection> sections,
            string name)
        {
            foreach (CardSection section in sections)
            {
                // CompareOrdinal of two nulls returns 0, so a null name matches a section whose
                // Name is null.
                if (string.CompareOrdinal(section.Name, name) == 0)
                {
                    result.Add(section);
                    return;
                }
                FindSection(result, section.Sections, name);
            }
        }

        /// <summary>
        /// A matching element is added and ends the scan of its siblings at that level, without
        /// descending into it. An element that fails the RowID test, like any non-matching element,
        /// is searched through its children.
        /// </summary>
        private static void FindNodes(List<XmlNode> result, XmlNodeList nodes, CardSection section, Guid parentObjectId)
        {
            foreach (XmlNode node in nodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;
                if (string.CompareOrdinal(node.LocalName, section.Name) == 0)
                {
                    bool add = true;
                    if (parentObjectId != Guid.Empty)
                    {
                        // The RowID comes from the element's parent. When the parent has no RowID
                        // or it is empty, the element is accepted without a comparison. RowID text
                        // that isn't a GUID makes new Guid throw.
                        XmlAttribute rowIdAttr = node.ParentNode.Attributes["RowID"];
                        if (rowIdAttr != null && !string.IsNullOrEmpty(rowIdAttr.Value))
                        {
                            add = new Guid(rowIdAttr.Value) == parentObjectId;
                        }
                    }
                    if (add)
                    {
                        result.Add(node);
                        return;
                    }
                }
                FindNodes(result, node.ChildNodes, section, parentObjectId);
            }
        }
    }
}
