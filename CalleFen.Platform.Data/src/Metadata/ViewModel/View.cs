/*
 * Models a view request: columns, elements, parameters and sortings held in four owned
 * collections, plus a version number. Load deserializes a ViewRequest from XML through a shared
 * serializer, and LoadSchema fills the collections from it. Save runs SaveSchema and serializes
 * the result, so loading saved output into a new View gives the same items in the same order.
 * Accept walks all four collections before visiting the view itself.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform.Xml;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    public sealed class View : ViewObject
    {
        #region fields

        [SuppressMessage("Microsoft.Security", "CA2104")]
        private readonly ViewObjectCollection<ViewColumn> columns;
        [SuppressMessage("Microsoft.Security", "CA2104")]
        private readonly ViewObjectCollection<ViewElement> elements;

        private readonly ViewObjectCollection<ViewParameter> parameters;
        private readonly ViewObjectCollection<ViewDataSorting> sortings;

        /// <summary>
        /// Built once for the ViewRequest type and shared by Load and Save across all View
        /// instances.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ViewRequest));

        #endregion

        #region constructors

        /// <summary>
        /// The collections are created here and never replaced, so references taken from the
        /// properties stay valid for the life of the view.
        /// </summary>
        public View()
        {
            columns = new ViewObjectCollection<ViewColumn>(this);
            elements = new ViewObjectCollection<ViewElement>(this);
            parameters = new ViewObjectCollection<ViewParameter>(this);
            sortings = new ViewObjectCollection<ViewDataSorting>(this);
        }

        #endregion

        #region properties

        public ViewObjectCollection<ViewColumn> Columns
        {
            get { return columns; }
        }

        public ViewObjectCollection<ViewElement> Elements
        {
            get { return elements; }
        }

        public ViewObjectCollection<ViewParameter> Parameters
        {
            get { return parameters; }
        }

        public ViewObjectCollection<ViewDataSorting> Sortings
        {
            get { return sortings; }
        }

        public int Version { get; set; }

        #endregion

        /// <summary>
        /// LoadSchema adds to the collections without clearing them. A second Load on the same View
        /// therefore keeps the first load's items and appends the new ones.
        /// </summary>
        public void Load(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            var viewDef = (ViewRequest)serializer.Deserialize(reader);
            LoadSchema(viewDef);
        }

        /// <summary>
        /// SaveSchema builds the whole ViewRequest in memory before anything is written to the
        /// writer.
        /// </summary>
        public void Save(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            var viewDef = SaveSchema();
            serializer.Serialize(writer, viewDef);
        }

        #region ViewObject overrides

        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));

            // Visit order is columns, elements, parameters, sortings, then the view, so a visitor
            // sees all children first. A false PreVisit skips them all.
            if (visitor.PreVisit(this))
            {
                Columns.Accept(visitor);
                Elements.Accept(visitor);
                Parameters.Accept(visitor);
                Sortings.Accept(visitor);
                visitor.Visit(this);
            }
        }


        #endregion

        #region private members

        internal void LoadSchema(ViewRequest viewDef)
        {
            // Version is copied as is, with no check against any expected value.
            Version = viewDef.Version;

            // Each null array means an empty part of the request. Items are built one by one
            // through their own LoadSchema and added in document order.
            if (viewDef.Columns != null)
            {
                foreach (ViewRequestColumn columnDef in viewDef.Columns)
                {
                    var column = new ViewColumn();
                    column.LoadSchema(columnDef);
                    Columns.Add(column);
                }
            }

            if (viewDef.Elements != null)
            {
                foreach (ViewRequestElement elementDef in viewDef.Elements)
                {
                    var element = new ViewElement();
                    element.LoadSchema(elementDef);
                    Elements.Add(element);
                }
            }

            if (viewDef.Params != null)
            {
                foreach (Param paramDef in viewDef.Params)
                {
                    var param = new ViewParameter();
                    param.LoadSchema(paramDef);
                    Parameters.Add(param);
                }
            }

            if (viewDef.Sorting != null)
            {
                foreach (ViewRequestDataSort dataSortDef in viewDef.Sorting)
                {
                    var dataSorting = new ViewDataSorting();
                    dataSorting.LoadSchema(dataSortDef);
                    Sortings.Add(dataSorting);
                }
            }
        }

        internal ViewRequest SaveSchema()
        {
            var viewDef = new ViewRequest();

            viewDef.Version = Version;

            // An empty collection leaves its array null, so the element is omitted, and LoadSchema
            // maps that back to an empty collection. For example, a view with three columns and no
            // sortings saves Columns as an array of 3 and Sorting as null.
            if (Columns.Count > 0)
            {
                viewDef.Columns = new ViewRequestColumn[Columns.Count];
                for (int i = 0; i < Columns.Count; i++)
                {
                    viewDef.Columns[i] = Columns[i].SaveSchema();
                }
            }

            if (Elements.Count > 0)
            {
                viewDef.Elements = new ViewRequestElement[Elements.Count];
                for (int i = 0; i < Elements.Count; i++)
                {
                    viewDef.Elements[i] = Elements[i].SaveSchema();
                }
            }

            if (Parameters.Count > 0)
            {
                viewDef.Params = new Param[Parameters.Count];
                for (int i = 0; i < Parameters.Count; i++)
                {
                    viewDef.Params[i] = Parameters[i].SaveSchema();
                }
            }

            if (Sortings.Count > 0)
            {
                viewDef.Sorting = new ViewRequestDataSort[Sortings.Count];
                for (int i = 0; i < Sortings.Count; i++)
                {
                    viewDef.Sorting[i] = Sortings[i].SaveSchema();
                }
            }

            return viewDef;
        }


        #endregion
    }
}
