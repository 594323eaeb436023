/*
 * Turns a user's column filters into section-query XML and lists the columns a given view can be
 * filtered on. The query is built with an And/Or tree: conditions on the same column are Or'ed
 * together, and those per-column groups are joined by the root operation. Filterable columns come
 * from two sources: the navigator card supplies visibility, order and captions, and the saved-view
 * card supplies data types and elements. The session is fetched from the context on every access
 * rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Localization;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectManager.ViewModel;
using CalleFen.Platform.ObjectModel;
using DataType = CalleFen.Platform.ObjectManager.ViewModel.DataType;

namespace CalleFen.Platform.SystemCards.ObjectModel.Services
{
    /// <summary>
    /// Предоставляет операции с представлениями в карточке "Представления".
    /// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Services\ViewService.cs"/>
    internal class ViewService : ContextService, IViewService
	{
		/// <summary>
		/// Sentinel id checked in GetViewColumnsForFiltering; a match returns the fixed digest
		/// column set without reading any view.
		/// </summary>
		private static readonly Guid ViewDigestId = new Guid("03000000-0000-0000-0000-000000000000");

        private UserSession UserSession
        {
            // Resolved from the context on each call, so every use sees whatever session the
            // context holds at that moment.
            get { return Context.GetService<UserSession>(); }
        }

        /// <summary>
        /// Возвращает карточку навигатора.
        /// </summary>
        protected CalleFen.Platform.ObjectManager.SystemCards.NavigatorCard NavigatorCard
        {
            // The explicit cast throws InvalidCastException if the dictionary returned is of
            // another type.
            get { return (CalleFen.Platform.ObjectManager.SystemCards.NavigatorCard)UserSession.CardManager.GetDictionary(CalleFen.Platform.Cards.Constants.NavigatorCard.ID, false); }
        }

        /// <summary>
        /// Возвращает карточку сохраненных представлений.
        /// </summary>
        protected ViewCard ViewCard
        {
            get { return (ViewCard)UserSession.CardManager.GetDictionary(SavedViewCard.ID, false); }
        }

		/// <summary>
		/// Возвращает строку запроса по полям в соответствии с условиями фильтрации.
		/// </summary>
		/// <param name="filterConditions">Условия фильтрации по полям.</param>
		/// <returns>Строка запроса по полям.</returns>
		/// <exception cref="System.ArgumentNullException">Если параметр <paramref name="filterConditions"/> имеет значение <see langword="null"/>.</exception>
		public string GetFilterQuery(FilterConditionCollection filterConditions)
		{
			// Defaults the join between per-column groups to And, so a row must satisfy every
			// column that has conditions.
			return GetFilterQuery(filterConditions, ConditionJoinOperation.And);
		}

		/// <summary>
		/// Возвращает строку запроса по полям в соответствии с условиями фильтрации.
		/// </summary>
		/// <param name="filterConditions">Условия фильтрации по полям.</param>
		/// <param name="rootOperation">Логическая операция между группами условий (по полям) для формирования основной части.</param>
		/// <returns>Строка запроса по полям.</returns>
		/// <exception cref="System.ArgumentNullException">Если параметр <paramref name="filterConditions"/> имеет значение <see langword="null"/>.</exception>
		public string GetFilterQuery(FilterConditionCollection filterConditions, ConditionJoinOperation rootOperation)
		{
			// Checked before any session work, so a null collection fails without creating a
			// query.
			if (filterConditions == null)
			{
				throw new ArgumentNullException("filterConditions");
			}

			SectionQuery searchQuery = UserSession.CreateSectionQuery();
			// The enum is converted by its numeric value, so the two enums' members must line up.
			searchQuery.ConditionGroup.Operation = (ConditionGroupOperation)rootOperation;

			// Example: conditions A>1, A<5 and B=x give two groups, (A>1 Or A<5) and (B=x), joined
			// by the root operation; an empty collection gives a root group with no children.
			IEnumerable<IGrouping<string, FilterCondition>> columnGroups = filterConditions.GroupBy(x => x.Column.Alias);
			foreach (IGrouping<string, FilterCondition> columnGroup in columnGroups)
			{
				ConditionGroup conditionGroup = searchQuery.ConditionGroup.ConditionGroups.AddNew();
                // Conditions on one column are alternatives, so any one of them matching satisfies
                // that column.
                conditionGroup.Operation = ConditionGroupOperation.Or;

				foreach (FilterCondition condition in columnGroup)
				{
					// The field type comes from the column's filter type, not from the condition
					// itself.
					conditionGroup.Conditions.AddNew(condition.Column.Alias, condition.Column.Type.ConditionFieldType, condition.Operation.SearchQueryOperation, condition.Value);
				}
			}

			return searchQuery.GetXml();
		}

		/// <summary>
		/// Возвращает коллекцию колонок по представлению, доступных для фильтрации.
		/// </summary>
		/// <param name="viewId">Идентификатор представления.</param>
		/// <returns>Коллекция колонок, доступных для фильтрации.</returns>
		public IEnumerable<FilterColumn> GetViewColumnsForFiltering(Guid viewId)
		{
			// Digest columns are fixed and need no view settings or view card.
			if (viewId == ViewDigestId)
			{
				return GetDigestColumns();
			}

			List<FilterColumn> columns = new List<FilterColumn>();

			// An empty id returns an empty list, without even the card-type column.
			if (viewId != Guid.Empty)
			{
				// The indexer lookup must find settings for this id, and the view card must hold a
				// view with it.
				ViewSettings viewSettings = this.NavigatorCard.ViewSettings[viewId];
				View view = this.ViewCard.GetView(viewId).Export();
				// The card-type column always comes first, ahead of any view column.
				columns.Add(GetCardTypeColumn(view));
				
				// Hidden columns are dropped and the rest follow their configured Order.
				foreach (ViewColumnSettings viewColumnSettings in viewSettings.Columns.Where(x => !x.Hidden).OrderBy(x => x.Order))
				{
					// Both checks are needed: settings may name a column the exported view lacks,
					// and computed fields are excluded even when present.
					if (ColumnCanBeFiltered(view, viewColumnSettings.ColumnName) && view.Columns.Contains(viewColumnSettings.ColumnName))
					{
						// The data type picks the filter type; Boolean columns also get a fixed
						// true/false choice list.
						DataType dataType = view.Columns[viewColumnSettings.ColumnName].DataType;
						FilterColumn column = new FilterColumn
							{
								Alias = viewColumnSettings.ColumnName,
								DisplayName = viewColumnSettings.Caption,
								Type = FilterColumnType.WellKnownColumnTypes[dataType],
								DistinctValues = dataType == DataType.Boolean ? GetBoolDistinctValues() : null
							};

						column.Type.DateFormat = viewColumnSettings.DateFormat;

						columns.Add(column);
					}
				}
			}

			return columns;
		}

		/// <summary>
		/// Card type first, then creation date, change date and description, under fixed
		/// underscore-prefixed aliases.
		/// </summary>
		private IEnumerable<FilterColumn> GetDigestColumns()
		{
			return new List<FilterColumn>
                {
                    GetDigestCardTypeColumn(),
                    new FilterColumn
                        {
                            Alias = "_CreationDateTime",
                            DisplayName = Resources.FilterColumn_Created,
                            Type = FilterColumnType.WellKnownColumnTypes[DataType.DateTime],
                        },
                    new FilterColumn
                        {
                            Alias = "_ChangeDateTime",
                            DisplayName = Resources.FilterColumn_Modified,
                            Type = FilterColumnType.WellKnownColumnTypes[DataType.DateTime],
                        },
                    new FilterColumn
                        {
                            Alias = "_Description",
                            DisplayName = Resources.FilterColumn_Digest,
                            Type = FilterColumnType.WellKnownColumnTypes[DataType.String],
                        },
                };
		}

		/// <summary>
		/// Booleans are offered as two fixed choices, false first, with localized captions.
		/// </summary>
		private IEnumerable<ColumnValue> GetBoolDistinctValues()
		{
			return new List<ColumnValue>
				{
					new ColumnValue 
					{
						Value = (object)false,
						DisplayValue = Resources.Bool_False,
					},
					new ColumnValue 
					{
						Value = true,
						DisplayValue = Resources.Bool_True,
					}
				};
		}

		private FilterColumn GetDigestCardTypeColumn()
		{
			List<ColumnValue> distinctValues = new List<ColumnValue>();
			foreach (CardType cardType in UserSession.CardManager.CardTypes)
			{
				// Card types with the Hidden flag bit set are left out of the choice list.
				if ((cardType.Flags & CardTypeFlags.Hidden) == 0)
				{
					distinctValues.Add(new ColumnValue
						{
							DisplayValue = cardType.Name,
							Value = cardType.Id,
						});
				}
			}

			return new FilterColumn
				{
					Alias = "_CardTypeID",
					DisplayName = Resources.FilterColumn_CardType,
					Type = FilterColumnType.WellKnownColumnTypes[DataType.Reference],
					DistinctValues = distinctValues
				};
		}

		/// <summary>
		/// Offers as choices the card types behind the view's elements, one entry per element, so
		/// two elements on sections of the same card both add that card.
		/// </summary>
		private FilterColumn GetCardTypeColumn(View view)
		{
			IMetadataProvider metadataProvider = Context.GetService<IMetadataProvider>();
			List<ColumnValue> distinctValues = new List<ColumnValue>();
			
			foreach (ViewElement viewElement in view.Elements)
			{
				CardSection cardSection = metadataProvider.GetSection(viewElement.SectionId);
				// Elements whose section is unknown to the metadata provider, or whose card cannot
				// be found, add no entry.
				if (cardSection != null)
				{
					Card cardMetadata = GetCardMetadata(cardSection);
					if (cardMetadata != null)
					{
						distinctValues.Add(new ColumnValue
							{
								DisplayValue = cardMetadata.DisplayName.GetLocalization(CultureInfo.CurrentUICulture),
								Value = cardMetadata.Id
							});
					}
				}
			}

			return new FilterColumn
				{
					Alias = "_CardTypeID",
					DisplayName = Resources.FilterColumn_CardType,
					Type = FilterColumnType.WellKnownColumnTypes[DataType.Reference],
					DistinctValues = distinctValues
				};
		}

		private Card GetCardMetadata(CardSection cardSection)
		{
			// Walks up from the section and returns the nearest ancestor that is a Card; the
			// section itself is never tested.
			for (CardObject parent = cardSection; parent.Parent != null; parent = parent.Parent)
			{
				if (parent.Parent is Card)
				{
					return parent.Parent as Card;
				}
			}

			// Reached when the parent chain ends without a Card.
			return null;
		}

		private bool ColumnCanBeFiltered(View view, string columnAlias)
		{
			// A column counts as computed if any element lists it, even when other elements do
			// not.
			foreach (ViewElement viewElement in view.Elements)
			{
				if (viewElement.ComputedFields.Contains(columnAlias))
				{
					return false;
				}
			}

			return true;
		}
    }
}
