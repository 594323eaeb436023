/*
 * Describes one joined section of a search and copies its seven properties to and from the XML
 * schema type one for one. As a leaf it has no children to pass a visitor on to.
 */
using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    /// <summary>
    /// A section joined to a section query under the alias Name: its WithField matches the
    /// SectionField of the section named by JoinWith (the main section when empty).
    /// </summary>
    public sealed class JoinSection : SearchObject
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public string TableName { get; set; }

        public string JoinWith { get; set; }

        public string WithField { get; set; }

        public string SectionField { get; set; }

        public string[] ReturnFields { get; set; }

        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // This is a leaf, so PreVisit alone decides whether Visit runs, and nothing is visited
            // in between.
            if (visitor.PreVisit(this))
                visitor.Visit(this);
        }

        internal void LoadSchema(JoinSectionType joinSectionDef)
        {
            ID = SchemaHelper.GetGuid(joinSectionDef.ID);
            Name = joinSectionDef.Name;
            TableName = joinSectionDef.TableName;
            JoinWith = joinSectionDef.JoinWith;
            WithField = joinSectionDef.WithField;
            SectionField = joinSectionDef.SectionField;
            // The array is assigned, not copied, so this object and the schema object share it. A
            // change to the elements of one shows in the other, and SaveSchema shares it the same
            // way.
            ReturnFields = joinSectionDef.ReturnFields;
        }

        internal JoinSectionType SaveSchema()
        {
            return new JoinSectionType
            {
                ID = SchemaHelper.GetGuid(ID),
                Name = Name,
                TableName = TableName,
                JoinWith = JoinWith,
                WithField = WithField,
                SectionField = SectionField,
                ReturnFields = ReturnFields,
            };
        }
    }
}
