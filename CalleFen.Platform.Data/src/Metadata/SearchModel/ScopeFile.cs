/*
 * Holds the file filter of a search scope and copies it between this object and the ScopeTypeFiles
 * schema object. The filter is a name mask, a date limit with optional start and end dates, and
 * optional size bounds. LoadSchema fills the properties from the schema, SaveSchema builds a new
 * schema object that holds only the parts that are set, and Accept passes the object to a visitor.
 */
namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	using System;

    using CalleFen.Platform.Xml.Schemas;

    public sealed class ScopeFile : SearchObject
    {
        public ScopeFile()
            : base()
        {
        }

        public string Mask { get; set; }

        public FileDateLimit DateLimit { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int? Max { get; set; }

        public int? Min { get; set; }

        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // Visit runs only when PreVisit returns true.
            if (visitor.PreVisit(this))
            {
                visitor.Visit(this);
            }
        }

        /// <summary>
        /// Only the elements and values present in the schema are copied, and anything absent
        /// leaves its property unchanged. So loading into an instance that is already in use does
        /// not clear an earlier DateLimit, StartDate, EndDate, Max or Min.
        /// </summary>
        internal void LoadSchema(ScopeTypeFiles scopeFile)
        {
            this.Mask = scopeFile.Mask;

            if (scopeFile.Date != null)
            {
                this.DateLimit = SchemaHelper.ConvertFileDateLimit(scopeFile.Date.LimitType);

                if (scopeFile.Date.AfterSpecified)
                {
                    this.StartDate = scopeFile.Date.After;
                }

                if (scopeFile.Date.BeforeSpecified)
                {
                    this.EndDate = scopeFile.Date.Before;
                }
            }

            if (scopeFile.Size != null)
            {
                if (scopeFile.Size.MaxSpecified)
                {
                    this.Max = scopeFile.Size.Max;
                }

                if (scopeFile.Size.MinSpecified)
                {
                    this.Min = scopeFile.Size.Min;
                }
            }
        }

        internal ScopeTypeFiles SaveSchema()
        {
            var res = new ScopeTypeFiles();
            res.Mask = this.Mask;

            // The Date element is written only when it carries information: a start or end date,
            // or a limit other than None. A limit of None with no dates saves no Date element, and
            // loading that restores nothing.
            if (this.StartDate.HasValue || this.EndDate.HasValue || this.DateLimit != FileDateLimit.None)
            {
                res.Date = new FileTypeDate();
                if (this.StartDate.HasValue)
                {
                    res.Date.AfterSpecified = true;
                    res.Date.After = this.StartDate.Value;
                }

                if (this.EndDate.HasValue)
                {
                    res.Date.BeforeSpecified = true;
                    res.Date.Before = this.EndDate.Value;
                }

                res.Date.LimitType = SchemaHelper.ConvertFileDateLimit(this.DateLimit);
            }

            // The Size element is written only when a bound is set. For example, Max = 100 and Min
            // = null gives MaxSpecified true and MinSpecified false, and loading that back
            // restores Max 100 with Min null.
            if (this.Max.HasValue || this.Min.HasValue)
            {
                res.Size = new FileTypeSize();
                if (this.Max.HasValue)
                {
                    res.Size.MaxSpecified = true;
                    res.Size.Max = this.Max.Value;
                }

                if (this.Min.HasValue)
                {
                    res.Size.MinSpecified = true;
                    res.Size.Min = this.Min.Value;
                }
            }

            return res;
        }
    }
}
