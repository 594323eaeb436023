/*
 * Holds one linked field of card metadata: an alias, the name of the field it is taken from and a
 * system-field flag. The field is read from and written back to the XML schema type
 * FieldTypeRefField, and Clone makes a copy that is detached from the source.
 */
using System;
using System.Xml.Serialization;
using CalleFen.Platform.Xml;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    public sealed class LinkedField : CardObject, ICloneable
    {

        #region contructors

        public LinkedField()
        {
        }

        #endregion

        #region properties

        public String Name { get; set; }

        public String SourceName { get; set; }

        public Boolean IsSystemField { get; set; }
        
        #endregion

        #region CardObject overrides

        /// <summary>
        /// A linked field has no children, so a visitor that passes PreVisit gets only Visit for
        /// this object.
        /// </summary>
        public override void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));

            if (visitor.PreVisit(this))
            {
                visitor.Visit(this);
            }
        }

        #endregion

        #region ICloneable members

        /// <summary>
        /// MemberwiseClone gives a shallow copy. Clearing UserData and Parent leaves the copy
        /// unattached to the source's parent and data.
        /// </summary>
        public LinkedField Clone()
        {
            var copy = (LinkedField)MemberwiseClone();

            copy.UserData = null;
            copy.Parent = null;

            return copy;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion ICloneable members

        #region private members

        internal void LoadSchema(FieldTypeRefField linkedFieldDef)
        {
            Name = linkedFieldDef.Alias;
            SourceName = linkedFieldDef.Value;
            IsSystemField = linkedFieldDef.SysField;
        }

        internal FieldTypeRefField SaveSchema()
        {
            var schema = new FieldTypeRefField();

            schema.Alias = Name;
            schema.Value = SourceName;
            // SysFieldSpecified is always set, so a false flag is written out explicitly rather
            // than left out.
            schema.SysFieldSpecified = true;
            schema.SysField = IsSystemField;

            return schema;
        }

        #endregion
    }
}
