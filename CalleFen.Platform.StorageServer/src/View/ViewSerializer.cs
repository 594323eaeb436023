/*
 * Builds a View object from its XML definition and, when a separate sorting XML is given, replaces
 * the view's sortings with the ones read from it. Both texts are parsed through an XmlReader over
 * a StringReader into a new object whose Load fills it.
 */
namespace CalleFen.Platform.StorageServer.View
{
    using System;
    using System.IO;
    using System.Xml;
    using CalleFen.Platform.Data.Metadata.ViewModel;
    using CalleFen.Platform.StorageServer.Helpers;

    internal static class ViewSerializer
    {
        /// <summary>
        /// A null or empty definition is rejected with InvalidViewRequest before any parsing.
        /// </summary>
        public static View Deserialize(string viewDef, string sortingDef)
        {
            if (String.IsNullOrEmpty(viewDef))
                throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidViewRequest);

            View view = DeserializeView(viewDef);

            if (!String.IsNullOrEmpty(sortingDef))
            {
                ViewCustomSorting sortList = DeserializeSorting(sortingDef);
                // The view's own sortings are cleared only when sortingDef is non-empty; each
                // entry is then copied into a new ViewDataSorting with its column, direction and
                // order.
                view.Sortings.Clear();
                foreach (ViewDataSorting sort in sortList.Sortings)
                {
                    view.Sortings.Add(new ViewDataSorting { SortColumn = sort.SortColumn, Ascending = sort.Ascending, Order = sort.Order });
                }
            }

            return view;
        }

        /// <summary>
        /// Passes a null sorting definition, so the view keeps the sortings from its own XML.
        /// </summary>
        public static View Deserialize(string viewDef)
        {
            return Deserialize(viewDef, null);
        }

        private static View DeserializeView(string viewDef)
        {
            View obj = new View();

            using (StringReader stringReader = new StringReader(viewDef))
            {
                using (XmlReader reader = XmlReader.Create(stringReader))
                {
                    obj.Load(reader);
                }
            }

            return obj;
        }

        private static ViewCustomSorting DeserializeSorting(string sortingDef)
        {
            ViewCustomSorting obj = new ViewCustomSorting();

            using (StringReader stringReader = new StringReader(sortingDef))
            {
                using (XmlReader reader = XmlReader.Create(stringReader))
                {
                    obj.Load(reader);
                }
            }

            return obj;
        }
    }
}
