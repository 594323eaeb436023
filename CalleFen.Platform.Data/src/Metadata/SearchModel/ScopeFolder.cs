using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	/// <summary>
	/// Represents a folder searching area of the full-text search query model.
	/// </summary>
	public sealed class ScopeFolder : SearchObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScopeFolder"/> class.
		/// </summary>
		public ScopeFolder()
		{}

        /// <summary>
        /// Gets or sets a value that determines whether to include results from the subfolders of this query folder.
        /// </summary>
        public bool IncludeSubFolders { get; set; }

        /// <summary>
        /// Gets or sets a value whether the folder should be searched withing the search results or not.
        /// </summary>
        public bool HasSearchResults { get; set; }

        /// <summary>
        /// Gets or sets the identifier of a folder from searching area.
        /// </summary>
        public Guid FolderId { get; set; }

		/// <summary>
		/// Accepts the specified visitor.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		/// <exception cref="ArgumentNullException"><c>visitor</c> is a null reference.</exception>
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

		internal void LoadSchema(FolderType scopeFolder)
		{
			// The folder id is always overwritten; the two flags keep their current values unless
			// the schema specifies them.
			FolderId = SchemaHelper.GetGuid(scopeFolder.Value);

			if (scopeFolder.IncludeSubFoldersSpecified)
			{
				IncludeSubFolders = scopeFolder.IncludeSubFolders;
			}

			if (scopeFolder.HasSearchResultsSpecified)
			{
				HasSearchResults = scopeFolder.HasSearchResults;
			}
		}

		internal FolderType SaveSchema()
		{
			FolderType folderType = new FolderType();

            folderType.Value = SchemaHelper.GetGuid(FolderId);
            // Each flag is marked specified only when it is true, so false values are left out of
            // the XML and load back as false.
            folderType.IncludeSubFoldersSpecified = folderType.IncludeSubFolders = IncludeSubFolders;
            folderType.HasSearchResultsSpecified = folderType.HasSearchResults = HasSearchResults;

			return folderType;
		}
	}
}
