/*
 * Builds the search query behind a category's saved search. It matches cards whose category is the
 * category itself or one of its linked categories, plus all descendant categories when
 * SearchChildren is set. Two kinds of cards are covered. The first is card types with a Categories
 * section holding a CategoryID field, found once from metadata and cached. The second is instances
 * reached through the links table and the category list card. Every section query gets the same Or
 * condition on the joined category row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using FieldType = CalleFen.Platform.ObjectManager.Metadata.FieldType;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	internal class CategorySearchBuilder
	{
		/// <summary>
		/// Table and alias names used by the joins; the category conditions refer to the joined
		/// category section through categoryTableAlias.
		/// </summary>
		private const string linksTableName = "dvsys_links";
		private const string linksTableAlias = "tLinks";
		private const string catListCategoriesTableAlias = "tCatList";
		private const string categoryTableAlias = "tCat";
		private const string categorySectionName = "Categories";
		private const string categoryFieldName = "CategoryID";

		private readonly ObjectContext objectContext;
		private readonly UserSession session;
		/// <summary>
		/// Filled on first use of CategorySections and kept for the life of this builder.
		/// </summary>
		private List<CategorySection> categorySections;
		private readonly Guid instancesCardTypeFakeId = new Guid("{00000000-0000-0000-0000-000000000001}");
		private readonly Guid instancesSectionTypeFakeId = new Guid("{00000000-0000-0000-0000-000000000002}");
		
		public CategorySearchBuilder(ObjectContext objectContext, UserSession session)
		{
			this.objectContext = objectContext;
			this.session = session;
		}

		private IMetadataProvider MetadataProvider
		{
			get { return this.objectContext.GetService<IMetadataProvider>(); }
		}

		private List<CategorySection> CategorySections
		{
			get
			{
				if (this.categorySections == null)
				{
					this.categorySections = this.GetCategorizedCardTypes();
				}
				return this.categorySections;
			}
		}

		public SearchQuery GetSearchQuery(CategoriesCategory category)
		{
			var searchQuery = this.session.CreateSearchQuery();
			// Ids go into the query as strings. The set always holds the category's own id, so it
			// is never empty.
			var categoriesIds = this.CollectCategoryIds(category).Select(id => id.ToString()).ToArray();

			this.AddOldCardsSearch(category, searchQuery, categoriesIds);
			this.AddNewCardsSearch(category, searchQuery, categoriesIds);

			return searchQuery;
		}

		private void AddOldCardsSearch(CategoriesCategory category, SearchQuery searchQuery, string[] categoriesIds)
		{
			foreach (var categorySection in this.CategorySections)
			{
				// Adds one card-type query per categorized section, each with its own join and
				// condition.
				var cardSectionQuery = searchQuery.AttributiveSearch.CardTypeQueries.AddNew(categorySection.CardTypeId).SectionQueries.AddNew(categorySection.SectionId);
				// Joins the categories reference section as tCat, matching its RowID to this
				// section's CategoryID. JoinWith is empty here, while the instance joins name the
				// alias they chain from.
				var js = cardSectionQuery.JoinSections.AddNew("cat");
				js.Alias = categoryTableAlias;
				js.Id = RefCategories.Categories.ID;
				js.SectionField = "RowID";
				js.WithField = categoryFieldName;
				js.JoinWith = String.Empty;

				this.AddCategoryCondition(category, categoriesIds, cardSectionQuery);
			}
		}

		private SearchQuery AddNewCardsSearch(CategoriesCategory category, SearchQuery searchQuery, string[] categoriesIds)
		{
			// Builds a single query over instances with three chained joins. The links table
			// matches SourceCardID to InstanceID. The category list matches its InstanceID to the
			// link's DestinationCardID. Categories match RowID to the list's CategoryID.
			var cardSectionQuery = searchQuery.AttributiveSearch.CardTypeQueries.AddNew(this.instancesCardTypeFakeId).SectionQueries.AddNew(this.instancesSectionTypeFakeId);

			var jsLink = cardSectionQuery.JoinSections.AddNew("links");
			jsLink.Alias = linksTableAlias;
			jsLink.TableName = linksTableName;
			jsLink.SectionField = "SourceCardID";
			jsLink.WithField = "InstanceID";
			jsLink.JoinWith = String.Empty;

			var jsCatList = cardSectionQuery.JoinSections.AddNew("catList");
			jsCatList.Alias = catListCategoriesTableAlias;
			jsCatList.Id = CardCategoryList.Categories.ID;
			jsCatList.SectionField = "InstanceID";
			jsCatList.WithField = "DestinationCardID";
			jsCatList.JoinWith = linksTableAlias;

			var jsCat = cardSectionQuery.JoinSections.AddNew("cat");
			jsCat.Alias = categoryTableAlias;
			jsCat.Id = RefCategories.Categories.ID;
			jsCat.SectionField = "RowID";
			jsCat.WithField = categoryFieldName;
			jsCat.JoinWith = catListCategoriesTableAlias;

			this.AddCategoryCondition(category, categoriesIds, cardSectionQuery);

			// Only InstanceID is returned for these matches.
			cardSectionQuery.ReturnFields = new[] { "InstanceID" };

			return searchQuery;
		}

		private void AddCategoryCondition(CategoriesCategory category, string[] categoriesIds, SectionQuery sectionQuery)
		{
			// No condition is added for a null or empty id list.
			if (categoriesIds != null && categoriesIds.Length > 0)
			{
				var conditionGroup = sectionQuery.ConditionGroup.ConditionGroups.AddNew();
				// A card matches if its category is in either list. Example: category A, linked to
				// B, has children C and D, and D has child E; with SearchChildren this gives OneOf
				// [A, B] or OneOf [C, D, E].
				conditionGroup.Operation = ConditionGroupOperation.Or;

				conditionGroup.Conditions.AddNew("RowID", FieldType.RefCardId, ConditionOperation.OneOf, categoriesIds).SectionAlias = CategorySearchBuilder.categoryTableAlias;

				if (category.SearchChildren)
				{
					var childCategoryIds = new List<string>();
					this.CollectChildCategoryIds(childCategoryIds, category.Categories);
					if (childCategoryIds.Count > 0)
					{
						conditionGroup.Conditions.AddNew("RowID", FieldType.RefCardId, ConditionOperation.OneOf, childCategoryIds.ToArray()).SectionAlias = CategorySearchBuilder.categoryTableAlias;
					}
				}
			}
		}

		/// <summary>
		/// Collects descendants at every depth, each before its own children; duplicates are not
		/// removed.
		/// </summary>
		private void CollectChildCategoryIds(List<string> categoryIds, ObjectCollection<CategoriesCategory> categories)
		{
			foreach (var category in categories)
			{
				categoryIds.Add(this.GetId(category).ToString());
				this.CollectChildCategoryIds(categoryIds, category.Categories);
			}
		}

		/// <summary>
		/// The HashSet drops a linked category that repeats another linked category or the category
		/// itself.
		/// </summary>
		private HashSet<Guid> CollectCategoryIds(CategoriesCategory category)
		{
			var categoryIds = new HashSet<Guid>();
			categoryIds.Add(this.GetId(category));
			categoryIds.UnionWith(category.LinkedCategories.Select(linkedCategory => this.GetId(linkedCategory.Category)));
			return categoryIds;
		}

		private Guid GetId(CategoriesCategory category)
		{
			return this.objectContext.GetObjectRef<CategoriesCategory>(category).Id;
		}

		private List<CategorySection> GetCategorizedCardTypes()
		{
			var result = new List<CategorySection>();

			foreach (var card in this.MetadataProvider.Cards)
			{
				// Skips the category list card type itself, which the instance query reaches
				// through its catList join.
				if (card.Id != CardCategoryList.ID)
				{
					foreach (CardSection section in card.Sections)
					{
						// A section qualifies only by an exact, case-sensitive name match and a
						// CategoryID field.
						if (string.Compare(section.Name, CategorySearchBuilder.categorySectionName) == 0 && section.FindField(CategorySearchBuilder.categoryFieldName) != null)
						{
							result.Add(new CategorySection(card.Id, section.Id));
						}
					}
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Card type id and section id of one categorized section, as found by GetCategorizedCardTypes.
	/// </summary>
	internal class CategorySection
	{
		public CategorySection(Guid cardTypeId, Guid sectionId)
		{
			this.CardTypeId = cardTypeId;
			this.SectionId = sectionId;
		}

		public Guid CardTypeId { get; private set; }
		public Guid SectionId { get; private set; }
	}

}
