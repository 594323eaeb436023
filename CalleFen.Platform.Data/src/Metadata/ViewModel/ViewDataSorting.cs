/*
 * Holds one sort key of a view request: the column name, the direction and the position among sort
 * keys. LoadSchema and SaveSchema copy them field for field to and from
 * Xml.Schemas.ViewRequestDataSort. Accept only offers the object itself to the visitor.
 */
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Selection sorting.
    /// </summary>
    public sealed class ViewDataSorting : ViewObject
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ViewDataSorting()
        {
        }

        /// <summary>
        /// Sorting column.
        /// </summary>
        public string SortColumn { get; set; }

        /// <summary>
        /// Sorting direction.
        /// </summary>
        public bool Ascending { get; set; }

        /// <summary>
        /// Sorting order.
        /// </summary>
        public int Order { get; set; }

        /// <inheritdoc/>
        public override void Accept(ViewObjectVisitor visitor)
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

        #region Schema loading

        internal void LoadSchema(Xml.Schemas.ViewRequestDataSort viewDataSortingDef)
        {
            // All three values are copied unconditionally. There is no specified flag, so false
            // and 0 are read and written like any other value.
            Ascending = viewDataSortingDef.Ascending;
            Order = viewDataSortingDef.Order;
            SortColumn = viewDataSortingDef.SortColumn;
        }

        internal Xml.Schemas.ViewRequestDataSort SaveSchema()
        {
            Xml.Schemas.ViewRequestDataSort viewDataSortingDef = new Xml.Schemas.ViewRequestDataSort()
            {
                Ascending = Ascending,
                Order = Order,
                SortColumn = SortColumn
            };
            return viewDataSortingDef;
        }

        #endregion
    }
}
