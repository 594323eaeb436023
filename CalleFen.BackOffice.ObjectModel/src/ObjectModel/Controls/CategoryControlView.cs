/*
 * Builds the XML view model for a category control whose stored value is the Guid of a category
 * list. Each available category in that list becomes a selected item with its path. The root
 * choices come either from the configured root category or from every top-level category of the
 * categories dictionary, sorted by name. View settings hold only the root category Guid and travel
 * as XML through LoadSettings and SaveSettings, so LoadSettings has to run before GetViewData for
 * a configured root to take effect.
 */
using System;
using System.Linq;
using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    public class CategoryControlView : BaseControlView
    {
        /// <summary>
        /// Настройки представления
        /// </summary>
        public CategoryControlViewSettings ViewSettings { get; private set; } = new CategoryControlViewSettings();

        /// <summary>
        /// A null or empty string keeps the current settings, whose default empty root category
        /// makes GetViewData fall back to all top-level categories.
        /// </summary>
        public override void LoadSettings(string settings)
        {
            if (string.IsNullOrEmpty(settings))
            {
                return;
            }
            ViewSettings = XmlHelper<CategoryControlViewSettings>.Deserialize(settings);
        }

        public override string SaveSettings()
        {
            return XmlHelper<CategoryControlViewSettings>.Serialize(ViewSettings);
        }

        public override string GetViewData(string controlValue)
        {
            // A value that ConvertHelper cannot turn into a Guid is treated like Guid.Empty, so no
            // content is built and null is returned.
            var categoryListId = ConvertHelper.StringToGuid(controlValue) ?? Guid.Empty;
            if (categoryListId == Guid.Empty)
            {
                return null;
            }

            var categoryControlContent = new CategoryControlContent();

            // The list is re-read when its state is not fully completed, so the selected items
            // reflect stored data rather than a partly loaded copy.
            var categoryList = GetAndRefreshCategoryList(categoryListId);
            foreach (var listItem in categoryList.Categories)
            {
                // Selected items carry the category path; AddCategoryItem returns null for missing
                // or unavailable categories, so those are skipped and get no Id.
                var categoryControlItem = AddCategoryItem(categoryControlContent.SelectedCategories, listItem.Category, true);
                if (categoryControlItem != null)
                {
                    // Id holds the reference of the list row itself, while CategoryId holds the
                    // category it points to.
                    categoryControlItem.Id = ObjectContext.GetObjectRef(listItem).Id;
                }
            }

            // берем корневую категорию, если она указана
            if (ViewSettings.RootCategoryId != Guid.Empty)
            {
                var rootCategory = ObjectContext.GetObject<CategoriesCategory>(ViewSettings.RootCategoryId);
                // Root items are added without a path; a missing or unavailable configured root
                // leaves RootCategories empty.
                AddCategoryItem(categoryControlContent.RootCategories, rootCategory, false);
            }
            // корневая категория не указана, берем всех доступных
            else if (Session.CardManager.GetCardState(RefCategories.ID) == Platform.ObjectManager.ObjectState.Completed)
            {
                // The top-level categories are read only when the card manager reports the
                // categories card as Completed; otherwise RootCategories stays empty.
                var categoryCard = ObjectContext.GetObject<Categories>(RefCategories.ID);
                foreach (var rootCategory in categoryCard.CategoryCollection.OrderBy(item => item.Name))
                {
                    AddCategoryItem(categoryControlContent.RootCategories, rootCategory, false);
                }
            }

            return XmlHelper<CategoryControlContent>.Serialize(categoryControlContent);
        }

        public override string SerializeData(object data)
        {
            if (data == null)
            {
                return null;
            }

            // Non-Guid values are parsed from their ToString text, and text that is not a valid
            // Guid makes the Guid constructor throw FormatException.
            if (!(data is Guid))
            {
                data = new Guid(data.ToString());
            }

            // формат guid, используемый в events.xml
            return ConvertHelper.GuidToString((Guid) data);
        }

        public override object DeserializeData(string data)
        {
            return ConvertHelper.StringToGuid(data);
        }

        /// <summary>
        /// Counterpart of GetViewData for consumers; null or empty text gives null rather than an
        /// empty content object.
        /// </summary>
        public static CategoryControlContent DeserializeViewData(string viewData)
        {
            if (string.IsNullOrEmpty(viewData))
            {
                return null;
            }

            return XmlHelper<CategoryControlContent>.Deserialize(viewData);
        }

        private CategoryControlItem AddCategoryItem(System.Collections.Generic.List<CategoryControlItem> categories, 
            CategoriesCategory category, bool addPath)
        {
            // This check keeps both lists free of missing and NotAvailable categories.
            if (category == null || category.NotAvailable)
            {
                return null;
            }

            var controlItem = new CategoryControlItem()
            {
                CategoryId = ObjectContext.GetObjectRef(category).Id,
                Name = category.Name
            };
            if (addPath)
            {
                controlItem.Path = category.Path;
            }
            categories.Add(controlItem);
            return controlItem;
        }

        private CategoryList GetAndRefreshCategoryList(Guid categoryListId)
        {
            var categoryList = ObjectContext.GetObject<CategoryList>(categoryListId);
            var categoryListRef = ObjectContext.GetObjectRef(categoryList);

            // ObjectContext.GetObjectState вернет состояние Completed, если объект есть в кэше
            var service = ObjectContext.GetService<IObjectStateService>();
            var objectState = service.GetObjectState(categoryListRef);

            // A null state leaves the cached object as it is; a refresh happens only when the
            // AllVersionCompleted flags are not all set.
            if (objectState != null && (objectState.Flags & ObjectStateFlags.AllVersionCompleted) != ObjectStateFlags.AllVersionCompleted)
            {
                ObjectContext.RefreshObject(categoryList);
                // The list is fetched again by its reference after RefreshObject, so the returned
                // instance carries the reloaded data.
                return ObjectContext.GetObject<CategoryList>(categoryListRef);
            }

            return categoryList;
        }
    }
}
