/*
 * Presents a whole XmlDocument as the root PropertyStore of one card. Attributes of the root
 * element are the card's values, and elements named after the card type's sections hold its rows,
 * which are handed out wrapped in XmlElementStore over the same document nodes. A section element
 * without attributes acts as a container whose element children are rows, while one with
 * attributes is itself a row. New rows are appended as "<Section>Row" elements carrying a RowID
 * and one empty attribute per field. Edits stay in memory until BeginUpdate followed by Commit
 * writes the document into the store directory, and CancelUpdate instead drops the temporary file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.ObjectModel.Persistence
{
    internal sealed class XmlDocStore : PropertyStore
    {
        /// <summary>
        /// Key into cardType.UserData whose value Commit casts to string and uses as the target
        /// directory.
        /// </summary>
        internal const string StorePathData = "StorePath";

        /// <summary>
        /// Every XmlElementStore returned by this class wraps nodes of this document, so edits made
        /// through the children change it too and are written by Commit.
        /// </summary>
        private XmlDocument document;
        /// <summary>
        /// Supplies the sections that element names are matched against, and the id used for both
        /// TypeId and ObjectId.
        /// </summary>
        private Card cardType;
        /// <summary>
        /// Set by BeginUpdate and reset to an empty string by FreeBuffer; Commit writes to whatever
        /// path it holds at the time.
        /// </summary>
        private string tempFilePath;

        public XmlDocStore(XmlDocument document, Card cardType)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            this.document = document;
            this.cardType = cardType;
        }

        #region PropertyStore members

        public override Guid TypeId
        {
            get { return this.cardType.Id; }
        }

        /// <summary>
        /// The document is identified by its card type id, which is also the file name Commit
        /// writes, so one document exists per card type.
        /// </summary>
        public override Guid ObjectId
        {
            get { return this.cardType.Id; }
        }

        /// <summary>
        /// Being the root, this store has no parent, and GetParentObject throws
        /// NotSupportedException.
        /// </summary>
        public override bool IsRoot
        {
            get { return true; }
        }

        /// <summary>
        /// Reads an attribute of the XML document's root element. A missing or empty attribute gives null,
        /// and values come back as raw strings without any type conversion.
        /// </summary>
        public override object GetValue(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            XmlAttribute attr = this.document.DocumentElement.Attributes[name];

            if (attr == null || string.IsNullOrEmpty(attr.Value))
            {
                return null;
            }
            else
            {
                return attr.Value;
            }
        }

        /// <summary>
        /// Only attributes already present on the root element change; an unknown name is ignored
        /// and no attribute is added. Null is stored as an empty string, which GetValue reads back
        /// as null, so SetValue("Name", null) followed by GetValue("Name") returns null.
        /// </summary>
        public override void SetValue(string name, object value)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            XmlAttribute attr = this.document.DocumentElement.Attributes[name];

            if (attr != null)
            {
                attr.Value = value != null ? value.ToString() : string.Empty;
            }
        }

        /// <summary>
        /// checkCache is not used; the answer comes from a fresh scan of every child of the given
        /// type, comparing each RowID value with objectId.
        /// </summary>
        public override bool ChildObjectExists(Guid objectId, Guid objectTypeId, bool checkCache)
        {
            PropertyStore[] children = this.GetChildObjects(objectTypeId);

            return children != null ? children.FirstOrDefault(item => (Guid) item.GetValue("RowID") == objectId) != null : false;
        }

        public override PropertyStore GetChildObject(Guid objectId, Guid objectTypeId)
        {
            PropertyStore[] children = this.GetChildObjects(objectTypeId);

            if (children == null)
            {
                return null;
            }

            return children.FirstOrDefault(item => (Guid)item.GetValue("RowID") == objectId);
        }

        /// <summary>
        /// Takes the first row in document order of the section; it expects at least one such row
        /// to exist.
        /// </summary>
        public override PropertyStore GetFirstChild(Guid typeId)
        {
            return this.GetChildObjects(typeId)[0];
        }

        /// <summary>
        /// Only nodes directly under the document are walked, and non-element nodes such as the XML
        /// declaration or comments are skipped, so in practice the rows are looked up under the
        /// root element.
        /// </summary>
        public override PropertyStore[] GetChildObjects(Guid typeId)
        {
            List<PropertyStore> childObjects = new List<PropertyStore>();

            XmlNode rootNode = document.FirstChild;

            while (rootNode != null)
            {
                if (rootNode.NodeType == XmlNodeType.Element)
                {
                    // Passing the card type id itself collects the rows of every section, in the
                    // order of cardType.Sections; any other id resolves to that one section.
                    if (typeId == this.cardType.Id)
                    {
                        foreach (CardSection section in this.cardType.Sections)
                        {
                            PopulateChildren(childObjects, section, rootNode);
                        }
                    }
                    else
                    {
                        CardSection section = MetadataHelper.GetSection(this.cardType.Sections, typeId);
                        PopulateChildren(childObjects, section, rootNode);
                    }
                }

                rootNode = rootNode.NextSibling;
            }

            return childObjects.ToArray();
        }

        /// <summary>
        /// Needs no type id: rows are found by matching element names against section names through
        /// the recursive overload.
        /// </summary>
        public override PropertyStore[] GetChildObjects()
        {
            List<PropertyStore> children = new List<PropertyStore>();

            XmlNode rootNode = document.FirstChild;

            while (rootNode != null)
            {
                if (rootNode.NodeType == XmlNodeType.Element)
                {
                    PopulateChildren(children, rootNode.ChildNodes);
                }

                rootNode = rootNode.NextSibling;
            }

            return children.ToArray();
        }

        public override PropertyStore CreateChildObject(Guid objectTypeId, Guid objectId)
        {
            // The new row goes into the first element MetadataHelper.GetNodes reports for the
            // section; if the document has no such element, an error is thrown and no container is
            // created.
            var childSection = MetadataHelper.GetSection(this.cardType.Sections, objectTypeId);

            var childNodes = MetadataHelper.GetNodes(this.document.ChildNodes, childSection, Guid.Empty);

            if (childNodes == null || childNodes.Length == 0)
            {
                throw Error.ArgumentNull("childElement");
            }

            // The element name is the section name plus "Row", so for a section named "Files" the
            // result is <FilesRow RowID="…" …/> appended under the first <Files> element.
            var childNode = childNodes[0].OwnerDocument.CreateNode(XmlNodeType.Element, childSection.Name + "Row", childNodes[0].OwnerDocument.NamespaceURI);

            var objAttr = childNodes[0].OwnerDocument.CreateAttribute("RowID");

            objAttr.Value = objectId.ToString();

            childNode.Attributes.Append(objAttr);

            // One empty attribute per field, in field order, so later SetValue calls on the
            // returned store find every field attribute.
            foreach (var field in childSection.Fields)
            {
                XmlAttribute newAttr = childNodes[0].OwnerDocument.CreateAttribute(field.Name);

                childNode.Attributes.Append(newAttr);
            }

            return new XmlElementStore((XmlElement)childNodes[0].AppendChild(childNode), childSection);
        }

        /// <summary>
        /// Removes the rows of this section whose RowID is the given id. Nothing happens when none
        /// match.
        /// </summary>
        public override void RemoveChildObject(Guid objectTypeId, Guid objectId)
        {
            var childSection = MetadataHelper.GetSection(this.cardType.Sections, objectTypeId);

            // Every element in the document that has a RowID attribute is considered; it must be
            // named either after the section or after the section plus "Row". ToArray finishes the
            // query before any node is removed, and all matches are removed, duplicates included.
            var childNode = this.document.SelectNodes("//*[@RowID]").Cast<XmlNode>()
                .Where(node => (node.LocalName == childSection.Name || node.LocalName == childSection.Name + "Row") && new Guid(node.Attributes["RowID"].Value) == objectId)
                .ToArray();

            if (childNode != null)
            {
                foreach (var node in childNode)
                {
                    node.ParentNode.RemoveChild(node);
                }
            }
        }

        public override void ChangeParent(Guid objectId)
        {
            throw new NotSupportedException();
        }

        public override PropertyStore GetParentObject(bool treeParent)
        {
            throw new NotSupportedException();
        }

        public override ObjectLockInfo GetObjectLockInfo()
        {
            // No locking is done; the status is always Free.
            return new ObjectLockInfo(ObjectLockStatus.Free);
        }

        #endregion

        /// <summary>
        /// Saves the current in-memory document to a new temporary file, which Commit overwrites with
        /// the edited document.
        /// </summary>
        public void BeginUpdate()
        {
            this.tempFilePath = Path.GetTempFileName();

            this.document.Save(this.tempFilePath);
        }

        /// <summary>
        /// Only the temporary file is discarded; edits already made to the in-memory document
        /// remain.
        /// </summary>
        public void CancelUpdate()
        {
            this.FreeBuffer();
        }

        /// <summary>
        /// Writes the document to the temporary file and copies it over "&lt;card type id&gt;.xml" in
        /// the directory stored under StorePathData in the card type's UserData, overwriting any
        /// existing file. BeginUpdate must run first so that tempFilePath names a file; the temp
        /// file is deleted afterwards.
        /// </summary>
        public void Commit()
        {
            this.document.Save(this.tempFilePath);

			// docName is a Guid, so the file name uses its standard hyphenated text form.
			var docName = this.cardType.Id;

			// If UserData["StorePath"] is "C:\Store", the target becomes "C:\Store\<card type
			// id>.xml".
			var xmlDocPath = Path.Combine((string)this.cardType.UserData[StorePathData], docName + ".xml");

            File.Copy(this.tempFilePath, xmlDocPath, true);

            this.FreeBuffer();
        }

        /// <summary>
        /// Exact ordinal match on the element name: a section-named element with no attributes
        /// contributes its element children as rows, and one with attributes is a row itself.
        /// Elements under a matched element are not searched further, while an element matching no
        /// section, such as "FilesRow", is searched recursively.
        /// </summary>
        private void PopulateChildren(List<PropertyStore> children, XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    CardSection section = this.cardType.Sections.FirstOrDefault(item => string.CompareOrdinal(item.Name, node.LocalName) == 0);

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

        /// <summary>
        /// MetadataHelper.GetNodes finds the section's elements among the root's children;
        /// Guid.Empty is passed as the id argument. A node with neither attributes nor children
        /// contributes nothing.
        /// </summary>
        private void PopulateChildren(List<PropertyStore> childObjects, CardSection section, XmlNode rootNode)
        {
            XmlNode[] nodes = MetadataHelper.GetNodes(rootNode.ChildNodes, section, Guid.Empty);

            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    if (node.Attributes.Count == 0 && node.ChildNodes.Count > 0)
                    {
						// Tree sections nest rows inside rows, so every descendant with attributes
						// is collected, not only the direct children.
						if (section.SectionType == SectionType.Tree)
						{
							this.PopulateTreeChildren(childObjects, node.ChildNodes, section);
						}
						else 
						{
							foreach (XmlNode childNode in node.ChildNodes)
							{
								// Only elements that have attributes are treated as rows; bare
								// elements in the container are skipped.
								if (childNode.NodeType == XmlNodeType.Element && childNode.Attributes.Count > 0)
								{
									childObjects.Add(new XmlElementStore((XmlElement)childNode, section));
								}
							}
						}
                    }
                    else if (node.Attributes.Count > 0)
                    {
                        childObjects.Add(new XmlElementStore((XmlElement)node, section));
                    }
                }
            }
        }

        /// <summary>
        /// File.Exists returns false for an empty or null path, so calling this before BeginUpdate
        /// or a second time only resets the field.
        /// </summary>
        private void FreeBuffer()
        {
            if (File.Exists(this.tempFilePath))
            {
                File.Delete(this.tempFilePath);
            }

            this.tempFilePath = string.Empty;
        }

        /// <summary>
        /// Depth-first, pre-order: a row is added before its nested rows, so a row A containing row
        /// B gives [A, B], all under the same section.
        /// </summary>
        private void PopulateTreeChildren(List<PropertyStore> childObjects, XmlNodeList childNodes, CardSection section)
        {
            foreach (XmlNode childNode in childNodes)
            {
                if (childNode.NodeType == XmlNodeType.Element && childNode.Attributes.Count > 0)
                {
                    childObjects.Add(new XmlElementStore((XmlElement)childNode, section));
                }

                this.PopulateTreeChildren(childObjects, childNode.ChildNodes, section);
            }
        }
    }
}
