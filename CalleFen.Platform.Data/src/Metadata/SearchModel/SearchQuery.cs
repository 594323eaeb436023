using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Schemas = CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	/// <summary>
	/// Represents a search xml query.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "PedanticChecker bag")]
	public sealed class SearchQuery : SearchObject
	{
		private readonly SearchObjectCollection<SearchParameter> queryParameters;

		/// <summary>
		/// Initializes a new instance of the <see cref="SearchQuery"/> class.
		/// </summary>
		public SearchQuery()
		{
			// MaxLimit defaults to 100, so a query loaded without a limit gets 100 rows rather
			// than unlimited.
			this.queryParameters = new SearchObjectCollection<SearchParameter>(this);
			this.MaxLimit = 100;
		}

		/// <summary>
		/// Loads search query.
		/// </summary>
		/// <param name="reader"><see cref="XmlReader"/>xml reader.</param>
		/// <exception cref="ArgumentNullException">reader is null reference.</exception>
		public void Load(XmlReader reader)
		{
			if (reader == null)
				throw Error.ArgumentNull("reader");

			// The cast assumes the XML root maps to Schemas.Search; any other root makes
			// Deserialize or the cast throw.
			Schemas.Search schema = (Schemas.Search)serializer.Deserialize(reader);
			this.LoadSchema(schema);
		}
		
		/// <summary>
		/// Contains results search query constraints.
		/// </summary>
		// QueryParams element
		public SearchObjectCollection<SearchParameter> QueryParameters
		{
			get { return this.queryParameters; }
		}

		/// <summary>
		/// Specifies which key field - value pairs should satisfy in results cards of search.
		/// </summary>
		// AttributiveSearch element
		public AttributiveSearch AttributiveSearch
		{
			get; set;
		}
		/// <summary>
		/// Specifies which terms and sentences should contain in results cards of search.
		/// </summary>
		// FulltextSearch element
		public FullTextSearch FullTextSearch
		{
			get; set;
		}
		/// <summary>
		/// Defines search scopes.
		/// </summary>
		public Scope Scope
		{
			get; set;
		}
		/// <summary>
		/// Flags that allow to consider all ranges when search of data is performed.
		/// </summary>
		// AllCards element
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool", Justification = "PedanticChecker bag")]
		public bool AllCards
		{
			get; set;
		}
		/// <summary>
		/// Flags that to get xml in direct format.
		/// </summary>
		// DirectXML element
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool", Justification = "PedanticChecker bag")]
		public bool DirectXML
		{
			get; set;
		}
		/// <summary>
		/// Sets limit for search results count. if value is 0, limit is not applied.
		/// </summary>
		// Limit element
		public Int32 Limit
		{
			get; set;
		}
		/// <summary>
		/// Number of rows, per which search is limited
		/// </summary>
		/// <remarks>This property is actual on server side only.</remarks>
		public Int32 MaxLimit
		{
			get; set;
		}
		/// <summary>
		/// Flag that shows whether search is to include archived documents
		/// </summary>
		// Archived element
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool", Justification = "PedanticChecker bag")]
		public bool IncludeArchived
		{
			get; set;
		}
		/// <summary>
		/// Flag that shows whether search is to include deleted documents
		/// </summary>
		// Deleted element
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool", Justification = "PedanticChecker bag")]
		public bool IncludeDeleted
		{
			get; set;
		}
		/// <summary>
		/// Flag that defines how search result cards list should combine if both attributive and full text searches performed
		/// </summary>
		// CombineResults element
		public SearchCombineResults CombineResults
		{
			get; set;
		}
		/// <summary>
		/// Level of search
		/// </summary>
		// TopicHops element
		public int IncludeTopicCards
		{
			get; set;
		}
		/// <summary>
		/// Level of search
		/// </summary>
		// LinkedHops element
		public int IncludeLinkedCards
		{
			get; set;
		}
		/// <summary>
		/// Types of search
		/// </summary>
		// LinkTypes element
		public LinkType LinkType
		{
			get; set;
		}
		/// <summary>
		/// Direction of search
		/// </summary>
		// LinkDirections
		public LinkDirection LinkDirection
		{
			get; set;
		}

		/// <summary>
		/// Calls <see cref="SearchQuery"/> methods for object tree traversal.
		/// </summary>
		/// <param name="visitor"><see cref="SearchObjectVisitor"/> objects-visitor.</param>
		/// <exception cref="ArgumentNullException">visitor is null reference.</exception>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "PedanticChecker bag")]
		public override void Accept(SearchObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// When PreVisit returns false nothing below this query is visited. Otherwise the order
			// is parameters, attributive search, full-text search, scope, then the query itself.
			if (visitor.PreVisit(this))
			{
				this.queryParameters.Accept(visitor);

				if (this.AttributiveSearch != null)
				{
					this.AttributiveSearch.Accept(visitor);
				}
				if (this.FullTextSearch != null)
				{
					this.FullTextSearch.Accept(visitor);
				}
				if (this.Scope != null)
				{
					this.Scope.Accept(visitor);
				}
				visitor.Visit(this);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "PedanticChecker bag")]
		private void LoadSchema(Schemas.Search searchQuery)
		{
			if (searchQuery.Params != null)
			{
				foreach (Schemas.SearchParam searchParam in searchQuery.Params)
				{
					SearchParameter searchParameter = new SearchParameter();
					searchParameter.LoadSchema(searchParam);
					this.queryParameters.Add(searchParameter);
				}
			}

			if (searchQuery.AttributiveSearch != null)
			{
				this.AttributiveSearch = new AttributiveSearch();
				this.AttributiveSearch.LoadSchema(searchQuery.AttributiveSearch);
			}

			if (searchQuery.FulltextSearch != null)
			{
				this.FullTextSearch = new FullTextSearch();
				this.FullTextSearch.LoadSchema(searchQuery.FulltextSearch);
			}

			if (searchQuery.Scope != null)
			{
				this.Scope = new Scope();
				this.Scope.LoadSchema(searchQuery.Scope);
			}

			// MaxLimit must be set before loading, because a missing limit falls back to it and a
			// larger one is clamped to it. For example, with MaxLimit 100, Limit 500 becomes 100
			// and a missing limit becomes 100. A limit of 0 or a negative limit, which would mean no
			// limit, becomes MaxLimit too.
			this.Limit = (searchQuery.LimitSpecified) ? searchQuery.Limit : this.MaxLimit;
			if (this.Limit > this.MaxLimit || this.Limit <= 0)
				this.Limit = this.MaxLimit;

			if (searchQuery.ArchivedSpecified)
			{
				this.IncludeArchived = searchQuery.Archived;
			}
			if (searchQuery.DeletedSpecified)
			{
				this.IncludeDeleted = searchQuery.Deleted;
			}
			if (searchQuery.CombineResultsSpecified)
			{
				this.CombineResults = SchemaHelper.ConvertSearchCombineResults(searchQuery.CombineResults);
			}
			if (searchQuery.AllCardsSpecified)
			{
				this.AllCards = searchQuery.AllCards;
			}
			if (searchQuery.DirectXMLSpecified)
			{
				this.DirectXML = searchQuery.DirectXML;
			}
			if (searchQuery.SearchLinkedHopsSpecified)
			{
				this.IncludeLinkedCards = searchQuery.SearchLinkedHops;
			}
			if (searchQuery.SearchTopicHopsSpecified)
			{
				this.IncludeTopicCards = searchQuery.SearchTopicHops;
			}
			if (searchQuery.LinkTypesSpecified)
			{
				// The integer is cast straight to the enum without a range check, so undefined
				// values are kept as they are.
				this.LinkType = (CardModel.LinkType)searchQuery.LinkTypes;
			}
			if (searchQuery.LinkDirectionsSpecified)
			{
				this.LinkDirection = (CardModel.LinkDirection)searchQuery.LinkDirections;
			}
		}

		private static readonly System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Schemas.Search));

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "PedanticChecker bag")]
		internal Schemas.Search SaveSchema()
		{
			Schemas.Search searchQuery = new Schemas.Search();

			if (this.queryParameters.Count > 0)
			{
				searchQuery.Params = new Schemas.SearchParam[this.queryParameters.Count];
				for (int i = 0; i < this.queryParameters.Count; i++)
				{
					searchQuery.Params[i] = this.queryParameters[i].SaveSchema();
				}
			}

			if (this.AttributiveSearch != null)
			{
				searchQuery.AttributiveSearch = this.AttributiveSearch.SaveSchema();
			}

			if (this.FullTextSearch != null)
			{
				searchQuery.FulltextSearch = this.FullTextSearch.SaveSchema();
			}

			if (this.Scope != null)
			{
				searchQuery.Scope = this.Scope.SaveSchema();
			}

			// Limit is written only when it differs from MaxLimit, which a missing limit falls back
			// to on load.
			if (this.Limit != this.MaxLimit)
			{
				searchQuery.LimitSpecified = true;
				searchQuery.Limit = this.Limit;
			}
			// The Specified flag is tied to the value, so false is never written and a missing
			// element loads as the default false.
			searchQuery.ArchivedSpecified = searchQuery.Archived = this.IncludeArchived;
			searchQuery.DeletedSpecified = searchQuery.Deleted = this.IncludeDeleted;

			// CombineResults, LinkTypes and LinkDirections are always written, even when they hold
			// enum defaults.
			searchQuery.CombineResultsSpecified = true;
			searchQuery.CombineResults = SchemaHelper.ConvertSearchCombineResults(this.CombineResults);

			searchQuery.AllCardsSpecified = searchQuery.AllCards = this.AllCards;
			searchQuery.DirectXMLSpecified = searchQuery.DirectXML = this.DirectXML;
			// Zero hop counts are omitted; on load, a missing element leaves the property at its
			// default of 0.
			if (this.IncludeLinkedCards != 0)
			{
				searchQuery.SearchLinkedHopsSpecified = true;
				searchQuery.SearchLinkedHops = this.IncludeLinkedCards;
			}
			if (this.IncludeTopicCards != 0)
			{
				searchQuery.SearchTopicHopsSpecified = true;
				searchQuery.SearchTopicHops = this.IncludeTopicCards;
			}
			searchQuery.LinkTypesSpecified = true;
			searchQuery.LinkTypes = (int)this.LinkType;
			searchQuery.LinkDirectionsSpecified = true;
			searchQuery.LinkDirections = (int)this.LinkDirection;
			return searchQuery;
		}
	}
}
