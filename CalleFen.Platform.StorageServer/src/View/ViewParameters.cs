namespace CalleFen.Platform.StorageServer.View
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CalleFen.Platform.StorageServer.Constants;
    using CalleFen.Platform.StorageServer.Helpers;
    using CalleFen.Platform.Xml.Schemas;

    /// <summary>
    /// Контейнер для передачи параметров представлений.
    /// </summary>
    internal class ViewParameters
    {
        // Коллекция пользовательских параметров для вставки в SQL-запрос
        private readonly List<MethodParameterInfo> parameters;
        private readonly ViewReadRequestCursorType cursorType;
        private readonly bool useKeyset;
        private readonly List<int> selectionItemIds;
        private int rowLimit;
        private int keysetRowLimit;

        /// <summary>
        /// Создает новый экземпляр <see cref="ViewParameters"/>.
        /// </summary>
        public ViewParameters()
        {
            parameters = new List<MethodParameterInfo>();
            selectionItemIds = new List<int>();

            this.SourceId = Guid.Empty;

            rowLimit = AppSettings.GetInt32Setting(SessionRequest.Current.Session.Application, "ResultLimit", 2000);
            keysetRowLimit = AppSettings.GetInt32Setting(SessionRequest.Current.Session.Application, "ViewKeysetLimit", -1);
            useKeyset = AppSettings.GetBooleanSetting(SessionRequest.Current.Session.Application, "ViewCursorType", true);
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="ViewParameters"/> для запроса простого представления
        /// </summary>
        public ViewParameters(string view, string source, ViewSourceEnum viewSource, ViewFlagEnum flags, string paramXml)
            : this()
        {
            this.cursorType = ViewReadRequestCursorType.Static;
            // A view string that is not a GUID is taken as an inline view definition and gets a
            // fresh random ID.
            try
            {
                if (!string.IsNullOrEmpty(view))
                    this.ViewId = new Guid(view);
            }
            catch
            {
                this.ViewXml = view;
                this.ViewId = Guid.NewGuid();
            }

            try
            {
                // A source that is not a GUID is ignored here; for search views it is kept below
                // as search XML.
                if (!string.IsNullOrEmpty(source))
                    this.SourceId = new Guid(source);
            }
            catch
            {
            }

            this.ViewSource = viewSource;
            this.Flags = flags;

            if (SourceId == Guid.Empty && viewSource == ViewSourceEnum.Search)
                this.SearchXml = source;

            InitParameters(paramXml);
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="ViewParameters"/> для запроса многоярусного представления
        /// </summary>
        public ViewParameters(string viewXml, string searchXml, string paramXml)
            : this()
        {
            ViewReadRequest viewRequest = XmlHelper<ViewReadRequest>.Deserialize(viewXml);
            cursorType = viewRequest.CursorType;
            if (!string.IsNullOrEmpty(viewRequest.ViewID))
            {
                ViewId = new Guid(viewRequest.ViewID);
            }

            ViewSource = (ViewSourceEnum)viewRequest.ViewSource;
            if (viewRequest.FlagsSpecified)
                this.Flags = (ViewFlagEnum)viewRequest.Flags;
            if (!string.IsNullOrEmpty(viewRequest.SourceID))
                this.SourceId = new Guid(viewRequest.SourceID);

            // The client limit can only lower the server limits, e.g. server 2000 and client 500
            // give 500.
            if (viewRequest.RowLimitSpecified)
            {
                rowLimit = GetLimit(rowLimit, viewRequest.RowLimit);
                keysetRowLimit = GetLimit(keysetRowLimit, viewRequest.RowLimit);
            }

            // The requested page size, else 40 rows in keyset mode and 64 otherwise.
            if (viewRequest.PageSizeSpecified)
                this.PageSize = viewRequest.PageSize;
            else
                this.PageSize = useKeyset ? 40 : 64;

            if (viewRequest.CurrentPageSpecified)
                this.CurrentPage = viewRequest.CurrentPage;

            this.SearchXml = searchXml;

            // Selection items are only taken for keyset reads, including forward reads in keyset
            // mode.
            if (cursorType == ViewReadRequestCursorType.Keyset || (cursorType == ViewReadRequestCursorType.FORWARD && useKeyset))
            {
                if (viewRequest.SelectionItems != null)
                {
                    if (!String.IsNullOrEmpty(viewRequest.SelectionItems.CursorID))
                        SelectionCursorId = new Guid(viewRequest.SelectionItems.CursorID);

                    selectionItemIds.AddRange(viewRequest.SelectionItems.SelectionItem.Select(item => item.ID));
                }
            }

            InitParameters(paramXml);
        }

        /// <summary>
        /// Возвращает или задает значение идентификатора представления
        /// </summary>
        public Guid ViewId { get; set; }

        /// <summary>
        /// Возвращает или задает значение определения представления
        /// </summary>
        public string ViewXml { get; set; }

        /// <summary>
        /// Возвращает или задает значение источника представления
        /// </summary>
        public ViewSourceEnum ViewSource { get; set; }

        /// <summary>
        /// Возвращает или задает значение флагов представления
        /// </summary>
        public ViewFlagEnum Flags { get; set; }

        /// <summary>
        /// Возвращает или задает значение идентификатора основной карточки дерева
        /// </summary>
        public Guid SourceId { get; set; }

        /// <summary>
        /// Возвращает или задает значение определения поискового запроса
        /// </summary>
        public string SearchXml { get; set; }

        /// <summary>
        /// Возвращает значение ограничения количества записей
        /// </summary>
        public int RowLimit
        {
            get
            {
                // Keyset reads use the keyset limit, which may be -1 for unlimited; all others use
                // the result limit.
                return CursorType == ViewReadRequestCursorType.Keyset ||
                       (CursorType == ViewReadRequestCursorType.FORWARD && useKeyset)
                    ? keysetRowLimit
                    : rowLimit;
            }
        }

        /// <summary>
        /// Возвращает или задает размер страницы
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Возвращает или задает номер страницы
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Возвращает коллекцию постоянных параметров
        /// </summary>
        public List<MethodParameterInfo> UserParams
        {
            get
            {
                return parameters;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, упрощенной вьюхи или нет(по многоярусной схеме).
        /// </summary>
        public bool IsSimpleView { get; set; }

        /// <summary>
        /// Возвращает тип выборки записей в представлении.
        /// </summary>
        public ViewReadRequestCursorType CursorType
        {
            get { return cursorType; }
        }

        /// <summary>
        /// Идентификатор промежуточного кэша со значениями ключей для загрузки записей представления.
        /// </summary>
        public Guid? SelectionCursorId { get; set; }

        /// <summary>
        /// Идентификаторы записей.  
        /// </summary>
        public List<int> SelectionItemIds
        {
            get
            {
                return selectionItemIds;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, является ли представление не постоянным.
        /// </summary>
        public bool Immediate
        {
            get
            {
                return !String.IsNullOrEmpty(ViewXml);
            }
        }

        /// <summary>
        /// Must run after Flags and ViewXml are set, because both decide IsSimpleView.
        /// </summary>
        private void InitParameters(string paramXml)
        {
            parameters.Clear();
            this.IsSimpleView = true;

            bool simpleQuery = ((Flags & ViewFlagEnum.DeclareOnly) == ViewFlagEnum.DeclareOnly);
            if (simpleQuery)
                this.IsSimpleView = false;

            if (!String.IsNullOrEmpty(this.ViewXml))
                this.IsSimpleView = false;

            MethodCallInfo mci = string.IsNullOrEmpty(paramXml) ? null : new MethodCallInfo(paramXml);
            if (mci != null)
            {
                foreach (var mpi in mci.Parameters)
                {
                    // RowLimit is consumed here and not passed to the SQL query; it can only
                    // tighten the limits.
                    if (mpi.Name == "RowLimit")
                    {
                        int newRowLimit = (int)mpi.Value;

                        rowLimit = GetLimit(rowLimit, newRowLimit);
                        keysetRowLimit = GetLimit(keysetRowLimit, newRowLimit);
                    }
                    else
                    {
                        // Any folder or link level other than 1 needs the multi-tier scheme.
                        if (mpi.Name == "FolderLevel" || mpi.Name == "LinkLevel")
                            if ((int)mpi.Value != 1)
                                this.IsSimpleView = false;

                        parameters.Add(mpi);
                    }
                }
            }
        }

        private bool IsKeysetCursor()
        {
            return CursorType == ViewReadRequestCursorType.Keyset ||
                   (CursorType == ViewReadRequestCursorType.FORWARD && useKeyset);
        }

        /// <summary>
        /// A negative value means no limit, so the other value wins; with both set the smaller is
        /// used, e.g. -1 and 300 give 300.
        /// </summary>
        private static int GetLimit(int defaultLimit, int clientLimit)
        {
            if (defaultLimit < 0)
                return clientLimit;
            if (clientLimit < 0)
                return defaultLimit;

            return Math.Min(defaultLimit, clientLimit);
        }
    }
}
