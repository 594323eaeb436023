/*
 * Executes a static view and wraps its rows in a Cursor. For a CardsStore source, a card search
 * first stores its results under a fresh ID, and that ID then replaces the source. The command
 * comes either from the view's stored procedure name or, for immediate views, from a SQL script
 * generated from the view XML. Fields set at the start of Execute carry the user parameters, row
 * limit and simple-view flag into the helper methods. The finally block drops the temporary view
 * and the stored search results even when execution throws.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;

using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Scripting;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Methods;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.StorageServer.Search;
using CalleFen.Platform.StorageServer.Constants;
using CalleFen.Platform.Security;
using CalleFen.Platform.StorageServer;

#endregion

namespace CalleFen.Platform.StorageServer.View
{
    internal sealed class ViewStaticRequest : ViewRequestBase
	{	
        #region . Fields .

        /// <summary>
        /// These fields are overwritten on every Execute and read later by ReadDataToCursor and
        /// GetViewProcName.
        /// </summary>
        private List<MethodParameterInfo> m_params;
        private int m_rowLimit;
        private bool isSimpleView;

        #endregion

        #region . Constructors .

        public ViewStaticRequest()
		{
		}

        #endregion

		public override Cursor Execute(ViewParameters viewParameters)
		{
            Guid viewId = viewParameters.ViewId;
            Guid sourceId = viewParameters.SourceId;
            m_params = viewParameters.UserParams;
            m_rowLimit = viewParameters.RowLimit;
            this.isSimpleView = viewParameters.IsSimpleView;

            Guid resultsID = Guid.Empty;

            try
            {

                if (viewParameters.ViewSource == ViewSourceEnum.CardsStore)
                {
                    // With no search XML, the source ID is run as a saved query; otherwise the
                    // supplied XML is run as the search.
                    SearchCardsRequest request = String.IsNullOrEmpty(viewParameters.SearchXml) ? 
                        new SearchCardsRequest(viewParameters.SourceId.ToString(), SearchFlagEnum.SavedQuery, null) : 
                        new SearchCardsRequest(viewParameters.SearchXml, SearchFlagEnum.None, null);

					resultsID = Guid.NewGuid();
                    // The view then reads from the stored search results instead of the original
                    // source.
                    sourceId = resultsID;
                    request.ExecuteCardsToStore(resultsID);
                }

                // Only immediate requests deserialize the view. Non-immediate requests pass null,
                // so GetCommand validates an existing procedure instead of creating a view.
                CalleFen.Platform.Data.Metadata.ViewModel.View view = viewParameters.Immediate ? ViewSerializer.Deserialize(viewParameters.ViewXml) : null;

                ScriptInfo command = viewParameters.Immediate ? 
                    GetImmediateCommand(view, viewId) : GetCommand(view, viewId, viewParameters.Flags);

                return ReadDataToCursor(viewId, sourceId, command, viewParameters.ViewSource, viewParameters.Flags);
            }
            finally
            {
                // View deletion depends on whether ViewXml is non-empty, not on the Immediate
                // flag.
                if (!string.IsNullOrEmpty(viewParameters.ViewXml))
                    DeleteView(viewId);
               
                // resultsID is non-empty only on the CardsStore path, so stored results are
                // cleared only when a search was actually run.
                if (resultsID != Guid.Empty)
                    SearchCardsRequest.ClearResults(resultsID);
            }
		}

        protected override CalleFen.Platform.Data.Scripting.IViewGenerator CreateViewGenerator(CalleFen.Platform.Data.Metadata.ViewModel.View view)
        {
            return CreateViewGenerator(ViewGeneratorTypeEnum.Standard);
        }

        private ScriptInfo GetCommand(CalleFen.Platform.Data.Metadata.ViewModel.View view, Guid viewId, ViewFlagEnum flags)
        {
            bool fullCheckArchiveCard = (flags & ViewFlagEnum.FullCheckArchiveCard) == ViewFlagEnum.FullCheckArchiveCard;

            string procName = GetViewProcName(viewId, fullCheckArchiveCard);

            // With a deserialized view, the view is created; otherwise the existing procedure is
            // checked against the view ID.
            if (view != null)
                CreateView(viewId, view);
            else 
                ValidateViewProc(procName, viewId);

            return new ScriptInfo() { 
				Text = procName, CommandType = CommandType.StoredProcedure 
			};
        }

        private ScriptInfo GetImmediateCommand(CalleFen.Platform.Data.Metadata.ViewModel.View view, Guid viewId)
        {
            IViewGenerator viewGenerator = CreateViewGenerator(ViewGeneratorTypeEnum.Standard);
            StringBuilder viewText = new StringBuilder();
            using (StringWriter writer = new StringWriter(viewText))
            {
                // The script is generated without stored procedures, so the final statement can be
                // run directly as text.
                viewGenerator.GenerateScript(writer, view, viewId, ViewGenerationOptions.NoProcs);
            }
            string viewScript = viewText.ToString();

            string[] viewScripts = ParseViewText(viewScript);

			if (viewScript.Length > 1) // createViewScript
            {
                // Every statement except the last is passed to ViewMethods.CreateView. The last
                // statement is the query returned as a text command.
                List<string> createViewScript = new List<string>();
                for (int i = 0; i < viewScripts.Length - 1; i++)
                    createViewScript.Add(viewScripts[i]);

                ViewMethods.CreateView(createViewScript.ToArray());
            }

            return new ScriptInfo()
            {
                Text = viewScripts[viewScripts.Length - 1],
                CommandType = CommandType.Text
            };
        }

        private Cursor ReadDataToCursor(Guid viewID, Guid sourceID, ScriptInfo scriptInfo, ViewSourceEnum viewSource, ViewFlagEnum flags)
        {
            // selectArchive is either true or null and is never false; an unset flag leaves the
            // choice to ExecuteViewProc.
            bool? selectArchive = null;
            if ((flags & ViewFlagEnum.SelectArchivedCards) == ViewFlagEnum.SelectArchivedCards)
                selectArchive = true;

            bool? fullCheckArchive = null;
            // Simple views pass null here, while hierarchical views always pass an explicit true
            // or false.
            if (!this.isSimpleView)
                fullCheckArchive = (flags & ViewFlagEnum.FullCheckArchiveCard) == ViewFlagEnum.FullCheckArchiveCard;

            bool disableFullTextSearch = (flags & ViewFlagEnum.DisableFullTextSearch) == ViewFlagEnum.DisableFullTextSearch;
            return new Cursor(ViewMethods.ExecuteViewProc(sourceID, scriptInfo, m_rowLimit, viewSource, selectArchive, fullCheckArchive, disableFullTextSearch, m_params));
        }

        private string GetViewProcName(Guid viewID, bool includeArchived)
        {
            // The ID is formatted with braces, giving names such as
            // [dvsp_view_{…}_standart_simple]. The suffix is "simple" or "hierarchy" depending on
            // isSimpleView.
            return string.Format("[dvsp_view_{0}_standart_{1}]", viewID.ToString("B"), this.isSimpleView ? "simple" : "hierarchy");
        }
    }
}
