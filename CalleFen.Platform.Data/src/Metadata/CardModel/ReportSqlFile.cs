using System;
using System.Text;
using System.IO;

using SchemaType = CalleFen.Platform.Xml.Schemas.ReportType;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    /// <summary>
    /// Represents SQL file's model for a business report.
    /// </summary>
    public sealed class ReportSqlFile : CardObject, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSqlFile"/> class.
        /// </summary>
        public ReportSqlFile()
        {
        }

        /// <summary>
        /// Gets or sets the name of the DBMS, for which file is used.
        /// </summary>
        public SqlServerType ServerType { get; set; }

        /// <summary>
        /// Gets or sets the version of the DBMS.
        /// </summary>
        public Version ServerVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of file with SQL query.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public string Body { get; set; }

        /// <inheritdoc/>
        public override void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            if (visitor.PreVisit(this))
                visitor.Visit(this);
        }

        /// <summary>
        /// Creates a copy of current instance.
        /// </summary>
        /// <returns>A copy of the instance.</returns>
        public ReportSqlFile Clone()
        {
            // A shallow copy. The strings and the Version are shared, and clearing Parent allows
            // the clone to be inserted elsewhere.
            ReportSqlFile clone = (ReportSqlFile)this.MemberwiseClone();

            clone.UserData = null;
            clone.Parent = null;

            return clone;
        }

        /// <summary>
        /// Loads this instance from the schema object.
        /// </summary>
        /// <param name="fileName">File name to load.</param>
        /// <param name="resolver">Defines if the resolver will be using to load sql file content.</param>
        internal void LoadSchema(string fileName, FileReferenceResolver resolver)
        {
            // ServerType is always reset to MsSql on load, because the schema input is only a file
            // name.
            this.ServerType = SqlServerType.MsSql;
            this.FileName = fileName;

            // Without a resolver or a file name, Body is left unchanged rather than cleared.
            if (resolver != null && !string.IsNullOrEmpty(this.FileName))
            {
                // The resolver may return null to signal a missing file, and in that case Body is
                // not touched.
                using (Stream stream = resolver(this.FileName, FileAccess.Read))
                {
                    if (stream != null)
                    {
                        // UTF-8 is the default, but detectEncodingFromByteOrderMarks lets a BOM
                        // override it.
                        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
                        {
                            this.Body = reader.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves current instance to the schema object.
        /// </summary>
        /// <param name="resolver">Defines if the resolver will be using to save sql file content.</param>
        /// <returns>The destination schema object.</returns>
        internal string SaveSchema(FileReferenceResolver resolver)
        {
            // Nothing is written for an empty Body, so an existing external file is left as it is.
            // The file name is returned in every case.
            if (resolver != null && !string.IsNullOrEmpty(this.FileName) && !string.IsNullOrEmpty(this.Body))
            {
                using (Stream stream = resolver(this.FileName, FileAccess.Write))
                {
                    if (stream != null)
                    {
                        // StreamWriter defaults to UTF-8 without a BOM. Disposing it also disposes
                        // the resolver's stream.
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            writer.Write(this.Body);
                        }
                    }
                }
            }

            return this.FileName;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
