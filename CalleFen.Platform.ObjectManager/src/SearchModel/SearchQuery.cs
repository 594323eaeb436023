using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using Schema = CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.ObjectManager.SearchModel
{
	/// <summary>
	/// A search of cards: queries by card type, each with queries of its sections. <see cref="GetXml()"/>
	/// gives the &lt;Search&gt; document of the search schema, which the server (SearchCards) and
	/// part 010's SearchQuery read.
	/// </summary>
	public sealed class SearchQuery
	{
		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Schema.Search));

		public SearchQuery()
		{
			AttributiveSearch = new AttributiveSearch();
			Scope = new Scope();
			Limit = 100;
		}

		public AttributiveSearch AttributiveSearch { get; private set; }

		/// <summary>Where the search looks: card types it keeps to.</summary>
		public Scope Scope { get; private set; }

		/// <summary>Whether the search gives every card of the queried types.</summary>
		public bool AllCards { get; set; }

		/// <summary>The most cards to find (the server's default, 100, is not written).</summary>
		public int Limit { get; set; }

		public bool IncludeArchived { get; set; }

		public bool IncludeDeleted { get; set; }

		public string GetXml()
		{
			return GetXml(null, false);
		}

		/// <summary>
		/// The search's XML, written with the settings given (null: indented UTF-16 text), without the
		/// XML declaration when <paramref name="omitXmlDeclaration"/> is true.
		/// </summary>
		public string GetXml(XmlWriterSettings settings, bool omitXmlDeclaration)
		{
			Schema.Search schema = new Schema.Search
			{
				AllCards = AllCards,
				AllCardsSpecified = AllCards,
				Archived = IncludeArchived,
				ArchivedSpecified = IncludeArchived,
				Deleted = IncludeDeleted,
				DeletedSpecified = IncludeDeleted,
				Limit = Limit,
				LimitSpecified = Limit != 100,
			};
			if (Scope.CardTypes.Enabled || Scope.CardTypes.Count > 0)
			{
				schema.Scope = new Schema.ScopeType
				{
					CardTypes = new Schema.ScopeTypeCardTypes
					{
						Enabled = Scope.CardTypes.Enabled,
						EnabledSpecified = true,
						CardType = Scope.CardTypes.Select(id => new Schema.CardTypeType { Value = id.ToString("B").ToUpperInvariant() }).ToArray(),
					},
				};
			}
			if (AttributiveSearch.CardTypeQueries.Count > 0)
				schema.AttributiveSearch = new Schema.SearchAttributiveSearch { CardTypeQuery = AttributiveSearch.CardTypeQueries.Select(q => q.ToSchema()).ToArray() };
			return SectionQuery.Write(Serializer, schema, settings, omitXmlDeclaration);
		}
	}

	/// <summary>The scope of a search.</summary>
	public sealed class Scope
	{
		internal Scope()
		{
			CardTypes = new ScopeCardTypeCollection();
		}

		/// <summary>The card types the search keeps to (when enabled).</summary>
		public ScopeCardTypeCollection CardTypes { get; private set; }
	}

	public sealed class ScopeCardTypeCollection : Collection<Guid>
	{
		public bool Enabled { get; set; }

		public Guid AddNew(Guid cardTypeId)
		{
			Add(cardTypeId);
			return cardTypeId;
		}
	}

	/// <summary>The search by card attributes: a query for each card type.</summary>
	public sealed class AttributiveSearch
	{
		internal AttributiveSearch()
		{
			CardTypeQueries = new CardTypeQueryCollection();
		}

		public CardTypeQueryCollection CardTypeQueries { get; private set; }
	}

	/// <summary>The query of the cards of one type: the queries of its sections.</summary>
	public sealed class CardTypeQuery
	{
		internal CardTypeQuery(Guid cardTypeId)
		{
			CardTypeId = cardTypeId;
			SectionQueries = new SectionQueryCollection();
		}

		public Guid CardTypeId { get; set; }

		public bool AllCards { get; set; }

		public SectionQueryCollection SectionQueries { get; private set; }

		internal Schema.CardTypeQueryType ToSchema()
		{
			return new Schema.CardTypeQueryType
			{
				CardTypeID = CardTypeId.ToString("B").ToUpperInvariant(),
				AllCards = AllCards,
				AllCardsSpecified = AllCards,
				SectionQuery = SectionQueries.Count > 0 ? SectionQueries.Select(q => q.ToSchema()).ToArray() : null,
			};
		}
	}

	public sealed class CardTypeQueryCollection : Collection<CardTypeQuery>
	{
		public CardTypeQuery AddNew(Guid cardTypeId)
		{
			CardTypeQuery query = new CardTypeQuery(cardTypeId);
			Add(query);
			return query;
		}
	}

	public sealed class SectionQueryCollection : Collection<SectionQuery>
	{
		public SectionQuery AddNew(Guid sectionId)
		{
			SectionQuery query = new SectionQuery(sectionId);
			Add(query);
			return query;
		}
	}
}
