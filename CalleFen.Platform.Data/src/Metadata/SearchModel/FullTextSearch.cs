/*
 * Holds a full-text search query string and its mode, copies them to and from the XML schema type,
 * and hands itself to a search visitor.
 */
namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	/// <summary>
	/// Полнотекстовый поисковой запрос.
	/// </summary>
	public sealed class FullTextSearch : SearchObject
	{
		public FullTextSearch()
		{
		}

		/// <summary>
		/// Строка полнотекстового поискового запроса.
		/// </summary>
		public string QueryString { get; set; }

		/// <summary>
		/// Режим полнотекстового поискового запроса.
		/// </summary>
		public FullTextSearchMode Mode { get; set; }

		#region Visitors

		public override void Accept(SearchObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			if (visitor.PreVisit(this))
				visitor.Visit(this);
		}

		#endregion Visitors

		#region XML

		internal void LoadSchema(Xml.Schemas.FulltextSearchType fullTextSearch)
		{
			QueryString = fullTextSearch.QueryString;

			// The mode is read only when the XML marks it as specified; otherwise Mode keeps its
			// current value, the enum default for a new instance.
			if (fullTextSearch.ModeSpecified)
				Mode = SchemaHelper.ConvertFullTextSearchMode(fullTextSearch.Mode);
		}

		internal Xml.Schemas.FulltextSearchType SaveSchema()
		{
			// Saving always marks the mode as specified, so a later load restores it even if it
			// was never set explicitly.
			return new Xml.Schemas.FulltextSearchType
			{
				QueryString = QueryString, ModeSpecified = true, Mode = SchemaHelper.ConvertFullTextSearchMode(Mode)
			};
		}		

		#endregion XML
	}
}
