/*
 * Holds the settings of a tree-shaped query view: key and parent key column names, the key type
 * and a parent expansion flag. LoadSchema and SaveSchema copy them to and from
 * Xml.Schemas.TreeInfo.
 */
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Tree query view information.
    /// </summary>
    public sealed class TreeInfo : ViewObject
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeInfo()
        {
        }

        /// <summary>
        /// Key column.
        /// </summary>
        public string KeyField { get; set; }

        /// <summary>
        /// Parent key column.
        /// </summary>
        public string ParentKeyField { get; set; }

        /// <summary>
        /// Key field type.
        /// </summary>
        public DataType KeyFieldType { get; set; }

        /// <summary>
        /// A flag to expand a tree to the parent nodes.
        /// </summary>
        public bool IsParentExpansion { get; set; }

        /// <inheritdoc/>
        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            if (visitor.PreVisit(this))
            {
                visitor.Visit(this);
            }
        }

        #region Schema loading

        internal void LoadSchema(Xml.Schemas.TreeInfo treeInfo)
        {
            KeyField = treeInfo.KeyField;
            ParentKeyField = treeInfo.ParentKeyField;
            // The key type goes through SchemaHelper in both directions, so loading and saving use
            // the same mapping.
            KeyFieldType = SchemaHelper.ConvertTypeInfo(treeInfo.KeyFieldType);
            // An unspecified flag keeps its current value, which is false on a new object.
            if (treeInfo.IsParentExpansionSpecified)
            {
                IsParentExpansion = treeInfo.IsParentExpansion;
            }
        }

        internal Xml.Schemas.TreeInfo SaveSchema()
        {
            Xml.Schemas.TreeInfo treeInfo = new Xml.Schemas.TreeInfo();
            treeInfo.KeyField = KeyField;
            treeInfo.ParentKeyField = ParentKeyField;
            treeInfo.KeyFieldType = SchemaHelper.ConvertTypeInfo(KeyFieldType);
            // Specified follows the value, so the flag is written only when true. A missing flag
            // reloads as false, so the round trip keeps the value.
            treeInfo.IsParentExpansion = treeInfo.IsParentExpansionSpecified = IsParentExpansion;
            return treeInfo;
        }

        #endregion
    }
}
