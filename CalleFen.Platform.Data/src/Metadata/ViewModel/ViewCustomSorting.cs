/*
 * Holds a list of data sortings for a view and converts it to and from XML. Load deserializes a
 * Sorting through a shared XmlSerializer and hands it to LoadSchema, which appends one
 * ViewDataSorting for each DataSort entry. Save runs the other way through SaveSchema. Accept
 * visits the sortings and then the object itself.
 */
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    public sealed class ViewCustomSorting : ViewObject
    {
        private readonly ViewObjectCollection<ViewDataSorting> sortings;

        public ViewCustomSorting()
        {
            this.sortings = new ViewObjectCollection<ViewDataSorting>(this);
        }

        public ViewObjectCollection<ViewDataSorting> Sortings
        {
            get { return this.sortings; }
        }

        public void Load(XmlReader reader)
        {
            if (reader == null)
                throw Error.ArgumentNull("reader");

            // Deserialize throws InvalidOperationException when the XML cannot be read as a
            // Sorting; loaded entries are appended to any sortings already present.
            Sorting sortingDef = (Sorting)serializer.Deserialize(reader);
            LoadSchema(sortingDef);
        }

        public void Save(XmlWriter writer)
        {
            if (writer == null)
                throw Error.ArgumentNull("writer");

            Sorting sortingDef = SaveSchema();
            serializer.Serialize(writer, sortingDef);
        }

        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // The casts to ViewObject pick the visitor overloads for ViewObject, and a false
            // PreVisit skips the sortings as well.
            if (visitor.PreVisit((ViewObject)this))
            {
                this.sortings.Accept(visitor);
                visitor.Visit((ViewObject)this);
            }
        }

        internal void LoadSchema(Sorting sortingDef)
        {
            if (sortingDef.DataSort != null)
            {
                foreach (SortingDataSort sort in sortingDef.DataSort)
                {
                    var dataSorting = new ViewDataSorting();
                    dataSorting.LoadSchema(sort);
                    this.sortings.Add(dataSorting);
                }
            }
        }

        internal Sorting SaveSchema()
        {
            Sorting sortingDef = new Sorting();
            // With no sortings, DataSort is never assigned and keeps its default.
            if (this.sortings.Count > 0)
            {
                sortingDef.DataSort = new SortingDataSort[this.sortings.Count];
                for (int i = 0; i < this.sortings.Count; i++)
                {
                    sortingDef.DataSort[i] = this.sortings[i].SaveSchema();
                }
            }
            return sortingDef;
        }

        /// <summary>
        /// The serializer is built once for the type and shared by every instance.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Sorting));
    }
}
