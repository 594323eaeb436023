/*
 * Models a file search: a file name mask, a full-text filter and optional bounds on creation date
 * and file size. Load deserializes a FileSearch element with a shared serializer and hands it to
 * LoadSchema, which copies only the values the schema marks as present. SaveSchema builds a
 * FileSearch back, creating the date and size parts only when at least one bound is set. Nullable
 * properties mark unset bounds on the object side, and the Specified flags mark them on the schema
 * side.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform.Xml;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    public sealed class FileSearchQuery : SearchObject
    {
        /// <summary>
        /// XmlSerializer instances are costly to construct, so one is built per type when the class
        /// loads and is reused by every Load call.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(FileSearch));

        #region contructors

        public FileSearchQuery()
        {
        }

        #endregion

        /// <summary>
        /// Values absent in the XML keep whatever this object already held, because LoadSchema does
        /// not reset them.
        /// </summary>
        public void Load(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            var fileSearch = (FileSearch)serializer.Deserialize(reader);
            LoadSchema(fileSearch);
        }

        #region properties

        public string FileMask { get; set; }

        public string FullTextFilter { get; set; }

        public DateTime? CreatedAfter { get; set; }

        public DateTime? CreatedBefore { get; set; }

        public int? MinimumSize { get; set; }

        public int? MaximumSize { get; set; }

        #endregion

        #region SearchObject overrides

        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));

            if (visitor.PreVisit(this))
            {
                visitor.Visit(this);
            }
        }

        #endregion

        #region private members

        internal void LoadSchema(FileSearch fileSearch)
        {
            FileMask = fileSearch.Mask;
            FullTextFilter = fileSearch.FullTextQuery;

            //
            // Created date
            //
            if (fileSearch.Date != null)
            {
                // A missing Date element or an unspecified bound leaves CreatedAfter or
                // CreatedBefore unchanged.
                if (fileSearch.Date.AfterSpecified)
                    CreatedAfter = fileSearch.Date.After;
                if (fileSearch.Date.BeforeSpecified)
                    CreatedBefore = fileSearch.Date.Before;
            }

            //
            // File size
            //
            if (fileSearch.Size != null)
            {
                // Max and Min are read independently, so the schema may give one size bound
                // without the other.
                if (fileSearch.Size.MaxSpecified)
                    MaximumSize = fileSearch.Size.Max;
                if (fileSearch.Size.MinSpecified)
                    MinimumSize = fileSearch.Size.Min;
            }

        }

        internal FileSearch SaveSchema()
        {
            var fileSearch = new FileSearch();

            fileSearch.Mask = FileMask;
            fileSearch.FullTextQuery = FullTextFilter;

            //
            // Дата создания
            //
            if (CreatedAfter != null || CreatedBefore != null)
            {
                // The Date part is created only when a bound is set. For example, CreatedAfter set
                // and CreatedBefore null gives a Date with AfterSpecified true and BeforeSpecified
                // false.
                fileSearch.Date = new FileSearchDate();
                if (CreatedAfter != null)
                {
                    fileSearch.Date.AfterSpecified = true;
                    fileSearch.Date.After = CreatedAfter.Value;
                }
                if (CreatedBefore != null)
                {
                    fileSearch.Date.BeforeSpecified = true;
                    fileSearch.Date.Before = CreatedBefore.Value;
                }
            }
            //
            // Размер файла
            //
            if (MaximumSize != null || MinimumSize != null)
            {
                // Size works the same way: with both bounds null, Size stays null and no size
                // element is written.
                fileSearch.Size = new FileSearchSize();
                if (MinimumSize != null)
                {
                    fileSearch.Size.MinSpecified = true;
                    fileSearch.Size.Min = MinimumSize.Value;
                }
                if (MaximumSize != null)
                {
                    fileSearch.Size.MaxSpecified = true;
                    fileSearch.Size.Max = MaximumSize.Value;
                }
            }
            return fileSearch;
        }


        #endregion
    }
}
