/*
 * Wraps one element of a card's XML document as a non-root PropertyStore tied to one section.
 * Attribute values pass through MetadataHelper for conversion in both directions, and child rows
 * are found among the element children of this element by the names of this section's subsections.
 * A subsection element is either a container whose element children are rows or a row itself;
 * CreateChildObject adds the container when it is missing, and RemoveChildObject deletes the first
 * matching row. GetParentObject climbs XML ancestors looking for "<Section>Row" elements. All
 * changes go straight into the shared XmlDocument, and saving is left to the store that owns the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.ObjectModel.Persistence
{
    internal sealed class XmlElementStore : PropertyStore
    {
        /// <summary>
        /// The wrapped node; the row's field values are its attributes.
        /// </summary>
        private XmlElement element;
        /// <summary>
        /// Metadata for the wrapped element: its fields drive value conversion, and its subsections
        /// are what child lookups match against.
        /// </summary>
        private CardSection section;

        public XmlElementStore(XmlElement element, CardSection section)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (section == null)
            {
                throw new ArgumentException("section");
            }

            this.element = element;
            this.section = section;
        }

        #region PropertyStore members

        public override Guid TypeId
        {
            get { return this.section.Id; }
        }

        public override Guid ObjectId
        {
            // Parsed from the RowID attribute on each read; GetAttribute gives an empty string for
            // a missing attribute, which the Guid constructor rejects.
            get { return new Guid(this.element.GetAttribute("RowID")); }
        }

        public override bool IsRoot
        {
            get { return false; }
        }

        /// <summary>
        /// A missing or empty attribute gives null; otherwise the raw string is handed to
        /// MetadataHelper.GetTypeSafeValue together with the section and field name.
        /// </summary>
        public override object GetValue(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            XmlAttribute attr = this.element.Attributes[name];

            if (attr == null || string.IsNullOrEmpty(attr.Value))
            {
                return null;
            }
            else
            {
                return MetadataHelper.GetTypeSafeValue(this.section, name, attr.Value);
            }
        }

        /// <summary>
        /// Only existing attributes are written, and the value is formatted by
        /// MetadataHelper.GetXmlValue. Rows made by CreateChildObject carry an attribute for every
        /// field, so all of their fields can be set.
        /// </summary>
        public override void SetValue(string name, object value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            XmlAttribute attr = this.element.Attributes[name];

            if (attr != null)
            {
                attr.Value = MetadataHelper.GetXmlValue(this.section, name, value);
            }
        }

        public override bool ChildObjectExists(Guid objectId, Guid objectTypeId, bool checkCache)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Linear scan over GetChildObjects(objectTypeId), comparing each child's RowID value with
        /// objectId.
        /// </summary>
        public override PropertyStore GetChildObject(Guid objectId, Guid objectTypeId)
        {
            PropertyStore[] children = this.GetChildObjects(objectTypeId);

            if (children == null)
            {
                return null;
            }

            return children.FirstOrDefault(item => (Guid)item.GetValue("RowID") == objectId);
        }

        public override PropertyStore GetFirstChild(Guid typeId)
        {
            throw new NotSupportedException();
        }

        public override PropertyStore[] GetChildObjects(Guid typeId)
        {
            List<PropertyStore> childObjects = new List<PropertyStore>();

            XmlNode rootNode = this.element.FirstChild;

            while (rootNode != null)
            {
                if (rootNode.NodeType == XmlNodeType.Element)
                {
                    // typeId is looked up among this section's subsections, not among all sections
                    // of the card.
                    CardSection childSection = MetadataHelper.GetSection(this.section.Sections, typeId);

                    // A direct child named like the subsection (culture-sensitive comparison) is
                    // used as is; otherwise the first subsection element that GetNodes finds among
                    // that child's children is used.
                    XmlNode childNode = string.Compare(rootNode.LocalName, childSection.Name) == 0 ? rootNode : MetadataHelper.GetNodes(rootNode.ChildNodes, childSection, Guid.Empty).FirstOrDefault();

                    if (childNode != null)
                    {
                        // A node with child nodes is treated as a container, and each of its
                        // element children becomes a row; only a node without children is taken as
                        // a row itself, and only if it has attributes.
                        if (childNode.ChildNodes.Count > 0)
                        {
                            foreach (XmlNode child in childNode.ChildNodes)
                            {
                                if (child.NodeType == XmlNodeType.Element)
                                {
                                    childObjects.Add(new XmlElementStore((XmlElement)child, childSection));
                                }
                            }
                        }
                        else if (childNode.Attributes.Count > 0)
                        {
                            childObjects.Add(new XmlElementStore((XmlElement)childNode, childSection));
                        }
                    }
                }

                rootNode = rootNode.NextSibling;
            }

            return childObjects.ToArray();
        }

        /// <summary>
        /// Direct children with attributes are wrapped with this store's own section, while
        /// attribute-less elements are resolved against the subsections by PopulateChildren.
        /// </summary>
        public override PropertyStore[] GetChildObjects()
        {
            List<PropertyStore> children = new List<PropertyStore>();

            XmlNode rootNode = element.FirstChild;

            while (rootNode != null)
            {
                if (rootNode.NodeType == XmlNodeType.Element)
                {
                    if (rootNode.Attributes.Count == 0)
                    {
                        this.PopulateChildren(children, rootNode.ChildNodes);
                    }
                    else
                    {
                        children.Add(new XmlElementStore((XmlElement)rootNode, this.section));
                    }
                }

                rootNode = rootNode.NextSibling;
            }

            return children.ToArray();
        }

        public override PropertyStore CreateChildObject(Guid objectTypeId, Guid objectId)
        {
            // When the type is this element's own section, the row is nested directly inside this
            // element, as tree rows are; otherwise the first direct child named after the
            // subsection is used as the container.
            var childSection = this.section.Id == objectTypeId ? section : MetadataHelper.GetSection(this.section.Sections, objectTypeId);

            var rootNode = this.section.Id == objectTypeId ? this.element : null;

            if (rootNode == null)
            {
                for (XmlNode child = this.element.FirstChild; child != null; child = child.NextSibling)
                {
                    if (child.NodeType == XmlNodeType.Element && string.CompareOrdinal(child.LocalName, childSection.Name) == 0)
                    {
                        rootNode = (XmlElement)child;
                        break;
                    }
                }
            }

            if (rootNode == null)
            {
                // No container exists yet, so one is created with the document's prefix and
                // namespace and appended. For a subsection "Files" under a bare row, the result is
                // <Files><FilesRow RowID="…" …/></Files>.
                rootNode = element.OwnerDocument.CreateElement(element.OwnerDocument.Prefix, childSection.Name, element.OwnerDocument.NamespaceURI);

                this.element.AppendChild(rootNode);
            }

            // Named section plus "Row", with a RowID attribute and one empty attribute per field,
            // in the same shape the document store creates.
            XmlNode childNode = rootNode.OwnerDocument.CreateNode(XmlNodeType.Element, childSection.Name + "Row", rootNode.OwnerDocument.NamespaceURI);

            XmlAttribute objAttr = rootNode.OwnerDocument.CreateAttribute("RowID");

            objAttr.Value = objectId.ToString();

            childNode.Attributes.Append(objAttr);

            foreach (var field in childSection.Fields)
            {
                XmlAttribute newAttr = rootNode.OwnerDocument.CreateAttribute(field.Name);

                childNode.Attributes.Append(newAttr);
            }

            return new XmlElementStore((XmlElement)rootNode.AppendChild(childNode), childSection);
        }

        /// <summary>
        /// Uses the same search as GetChildObjects, but stops at the first row whose RowID equals
        /// objectId. Unlike the document store, an error is thrown when nothing matches.
        /// </summary>
        public override void RemoveChildObject(Guid objectTypeId, Guid objectId)
        {
            XmlNode rootNode = this.element.FirstChild;

            while (rootNode != null)
            {
                if (rootNode.NodeType == XmlNodeType.Element)
                {
                    CardSection childSection = MetadataHelper.GetSection(this.section.Sections, objectTypeId);

                    XmlNode childNode = string.Compare(rootNode.LocalName, childSection.Name) == 0 ? rootNode : MetadataHelper.GetNodes(rootNode.ChildNodes, childSection, Guid.Empty).FirstOrDefault();

                    if (childNode != null)
                    {
                        if (childNode.ChildNodes.Count > 0)
                        {
                            foreach (XmlNode child in childNode.ChildNodes)
                            {
                                // Only element children can carry RowID; empty values are skipped
                                // so the Guid constructor never sees an empty string.
                                XmlAttribute attr = child.NodeType == XmlNodeType.Element ? child.Attributes["RowID"] : null;

                                if (attr != null && !string.IsNullOrEmpty(attr.Value) && new Guid(attr.Value) == objectId)
                                {
                                    childNode.RemoveChild(child);

                                    // Returning right after RemoveChild keeps the loop from
                                    // continuing over the ChildNodes list it has just changed.
                                    return;
                                }
                            }
                        }
                        else if (childNode.Attributes.Count > 0)
                        {
                            XmlAttribute attr = childNode.Attributes["RowID"];

                            if (attr != null && !string.IsNullOrEmpty(attr.Value) && new Guid(attr.Value) == objectId)
                            {
                                // This node is itself the row, so it is removed from its own
                                // parent rather than from a container.
                                childNode.ParentNode.RemoveChild(childNode);

                                return;
                            }
                        }
                    }
                }

                rootNode = rootNode.NextSibling;
            }

            // Reached only when no container held a row with the given id.
            throw Error.ArgumentNull("childNode");
        }

        public override void ChangeParent(Guid objectId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// With treeParent, the nearest ancestor named "&lt;own section&gt;Row" is the tree parent
        /// within the same section. Otherwise, or if there is none, the nearest ancestor named
        /// after the parent section plus "Row" is returned, for example MainRow for a FilesRow
        /// nested in it. The result is null when the section has no parent section or no such
        /// ancestor exists.
        /// </summary>
        public override PropertyStore GetParentObject(bool treeParent)
        {
            if (treeParent)
            {
                XmlNode parentNode = this.element.ParentNode;

                while (parentNode != null)
                {
                    if (parentNode.NodeType == XmlNodeType.Element && string.CompareOrdinal(parentNode.LocalName, this.section.Name + "Row") == 0)
                    {
                        return new XmlElementStore((XmlElement)parentNode, this.section);
                    }

                    parentNode = parentNode.ParentNode;
                }
            }

            CardSection parentSection = this.section.GetParent<CardSection>(false);

            if (parentSection != null)
            {
                XmlNode parentNode = this.element.ParentNode;

                while (parentNode != null)
                {
                    if (parentNode.NodeType == XmlNodeType.Element && string.CompareOrdinal(parentNode.LocalName, parentSection.Name + "Row") == 0)
                    {
                        return new XmlElementStore((XmlElement)parentNode, parentSection);
                    }

                    parentNode = parentNode.ParentNode;
                }
            }

            return null;
        }

        public override ObjectLockInfo GetObjectLockInfo()
        {
            // No locking is done; the status is always Free.
            return new ObjectLockInfo(ObjectLockStatus.Free);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Element names match a subsection either exactly or with a "Row" suffix, so a row element
        /// like "FilesRow" with attributes is added directly, and an attribute-less container adds
        /// its element children. Elements matching no subsection are searched recursively.
        /// </summary>
        private void PopulateChildren(List<PropertyStore> children, XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    CardSection section =
                        this.section.Sections.FirstOrDefault(item =>
                        string.CompareOrdinal(item.Name, node.LocalName) == 0
                        || string.CompareOrdinal(item.Name + "Row", node.LocalName) == 0);

                    if (section != null)
                    {
                        if (node.Attributes.Count == 0)
                        {
                            foreach (XmlNode childNode in node.ChildNodes)
                            {
                                if (childNode.NodeType == XmlNodeType.Element)
                                {
                                    children.Add(new XmlElementStore((XmlElement)childNode, section));
                                }
                            }
                        }
                        else
                        {
                            children.Add(new XmlElementStore((XmlElement)node, section));
                        }
                    }
                    else
                    {
                        this.PopulateChildren(children, node.ChildNodes);
                    }
                }
            }
        }
        #endregion
    }
}
