/*
 * Describes a named, typed search parameter with a value and flags, and copies it to and from the
 * SearchParam schema object. Accept passes it to a visitor when PreVisit allows.
 */
namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	using System;

    using CalleFen.Platform.Xml.Schemas;

    public sealed class SearchParameter : SearchObject
    {
        public SearchParameter() : base()
        {
        }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public CardModel.DataType Type { get; set; }

        public string Value { get; set; }

        public SearchParameterFlags Flags { get; set; }

        public override void Accept(SearchObjectVisitor visitor)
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

        /// <summary>
        /// The schema Alias becomes Name and the schema Name becomes DisplayName, and SaveSchema
        /// maps them back the same way.
        /// </summary>
        internal void LoadSchema(SearchParam searchParam)
        {
            this.Name = searchParam.Alias;
            this.DisplayName = searchParam.Name;
            this.Value = searchParam.Value;
            this.Type = SchemaHelper.ConvertDataType(searchParam.Type);
            // Flags are read only when FlagsSpecified is set, and otherwise they keep their
            // current value. The integer is cast straight to the enum, with no check that it names
            // a defined flag.
            if (searchParam.FlagsSpecified)
            {
                this.Flags = (SearchParameterFlags)searchParam.Flags;
            }
        }

        internal SearchParam SaveSchema()
        {
            // FlagsSpecified follows the flags, so non-zero flags are written and None is left out.
            var res = new SearchParam
                       {
                           Alias = this.Name,
                           Name = this.DisplayName,
                           Value = this.Value,
                           Type = SchemaHelper.ConvertDataType(this.Type),
                           Flags = (int) this.Flags,
                           FlagsSpecified = this.Flags != SearchParameterFlags.None
                       };

            return res;
        }
    }
}
