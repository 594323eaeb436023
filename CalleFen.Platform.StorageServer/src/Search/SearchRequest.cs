/*
 * Runs card searches against the storage database. An XML query, or a saved query loaded by its
 * id, is parsed into a search model, and the search builder translates it into SQL commands. Those
 * commands fill the temporary table #dvsys_search with InstanceID and SDID pairs. Rows that fail a
 * per-instance READ access check are then removed, and the rest are returned as XML or a cursor,
 * or stored under a parent id. A request with a non-empty id runs through a generated stored
 * procedure, which is created on first use. Every method reads SessionRequest.Current, so all
 * calls need an active session request, and Execute must run before any results are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using CalleFen.Platform;
using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.Tools;


namespace CalleFen.Platform.StorageServer.Search
{
	using CalleFen.Platform.StorageServer.Database;


	// The class represents search request to StorageServer object. The request is created with query as XML string.
	// It also tries to make mapping between local query parameters and pre-defined methods parameters.
	//
	internal class SearchRequest
	{
		#region Fields

		/// <summary>
		/// Translates the parsed search model into SQL commands, configured from the current
		/// session's base and application settings in the constructor.
		/// </summary>
		protected SearchBuilder m_searchBuilder;

		/// <summary>
		/// Guid.Empty means an ad hoc query; any other value makes Execute use the stored procedure
		/// named from this id, and DeleteSearch drops that procedure.
		/// </summary>
		protected Guid m_id;
		/// <summary>
		/// Set by each executed command's scalar result and possibly cleared again by the security
		/// filtering.
		/// </summary>
		protected bool m_hasResults;

		protected bool m_trace;

		#endregion

		#region Constructors

		/// <summary>
		/// Requires SessionRequest.Current with its session, base and connection already set,
		/// because every value here is read from it.
		/// </summary>
		public SearchRequest()
		{
			m_hasResults = false;
			m_id = Guid.Empty;

			m_searchBuilder = new SearchBuilder(SessionRequest.Current.Base);
			// The ResultLimit application setting caps the rows the builder asks for, with 2000
			// passed as the fallback.
			m_searchBuilder.TopNumber = CalleFen.Platform.StorageServer.Constants.AppSettings.GetInt32Setting(SessionRequest.Current.Session.Application, 
				"ResultLimit", 2000);
			m_searchBuilder.FulltextEnabled = SessionRequest.Current.Base.FullTextEnabled;
			// Inflection is only turned on when the session locale is the same as the base's
			// full-text language.
			m_searchBuilder.UseInflection = SessionRequest.Current.Session.LocaleID == SessionRequest.Current.Base.FullTextLanguage;

			m_trace = CalleFen.Platform.StorageServer.Constants.AppSettings.GetBooleanSetting(SessionRequest.Current.Session.Application, "WriteSearchToLog");
		}

		#endregion

		#region Finalization

		#endregion

		#region Methods

		/// <summary>
		/// Binds every search parameter by its alias as an input parameter, so each alias must
		/// match a variable used in the command text.
		/// </summary>
		protected virtual DatabaseCommand InitDbCommand(SearchCommand searchCmd)
		{
			TraceQuery(searchCmd.Text);
			DatabaseCommand dbCmd = SessionRequest.Current.Connection.PrepareCommand(searchCmd.Text, searchCmd.Type);

			foreach (SearchParameter p in searchCmd.Parameters)
			{
				dbCmd.SetParameter(p.Alias, p.DbType, ParameterDirection.Input, p.Size, p.Value);
			}

			return dbCmd;
		}


		/// <summary>
		/// Runs the commands in list order; because each one may overwrite m_hasResults, the last
		/// command that returns a non-null scalar decides whether there are results.
		/// </summary>
		protected void Run(IList<SearchCommand> cmds)
		{
			for (int i = 0; i < cmds.Count; i++)
			{
				Run(cmds[i]);
			}
		}


		protected void Run(SearchCommand searchCmd)
		{
			using (DatabaseCommand dbCmd = InitDbCommand(searchCmd))
			{
				// A null scalar leaves m_hasResults as it was, so a command that returns nothing
				// does not reset an earlier positive count.
				int? execRes = (int?)dbCmd.ExecuteScalar();
				if (execRes != null)
					m_hasResults = execRes.Value > 0;
			}
		}

		protected void CreateSearchTable()
		{

			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchRun))
			{
				using (DatabaseCommand dbCmd = SessionRequest.Current.Connection.PrepareStatement(SqlResources.GetStatements("CREATE_SEARCH_TABLE")))
				{
					dbCmd.ExecuteNonQuery();
				}
			}
		}

		protected void TraceQuery(string text)
		{
			// When WriteSearchToLog is on, the text is written as a verbose trace event between
			// two lines of asterisks.
			if (m_trace)
				StorageServerTrace.Runtime.TraceEvent(TraceEventType.Verbose, 0, "*******{0}{1}{0}*******", Environment.NewLine, text);
		}

		#endregion
	}



	// The request that returns list of cards.
	//
	internal sealed class SearchCardsRequest : SearchRequest
	{
		#region Fields

		/// <summary>
		/// Parsed and validated search model; stays null when the request was built from an id
		/// alone.
		/// </summary>
		private CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery m_search;

		/// <summary>
		/// Parameters of the calling method, added by name to every command in the override of
		/// InitDbCommand.
		/// </summary>
		private List<CalleFen.Platform.StorageServer.Helpers.MethodParameterInfo> m_params;

		#endregion

		#region Constructors

		public SearchCardsRequest(string query)
			:	this(query, SearchFlagEnum.None, null)
		{}

		/// <summary>
		/// No query is parsed here, so Execute must find an existing procedure for this id; if the
		/// procedure is missing, CreateSearch throws InvalidSearchQuery because m_search is null.
		/// </summary>
		public SearchCardsRequest(Guid id) : this(null, SearchFlagEnum.None, null)
		{
			m_id = id;
		}

		public SearchCardsRequest(string query, Guid id)
			: this(query, SearchFlagEnum.None, null)
		{
			// Set after the chained constructor, so this id replaces any id taken from the query.
			m_id = id;
		}

		public SearchCardsRequest(string query, SearchFlagEnum flags, CalleFen.Platform.StorageServer.Helpers.MethodCallInfo paramInfo)
		{
			if (!string.IsNullOrEmpty(query))
			{
				// With the SavedQuery flag the query string is the saved query's GUID; a string
				// that is not a GUID makes the Guid constructor throw before anything is loaded.
				if ((flags & SearchFlagEnum.SavedQuery) == SearchFlagEnum.SavedQuery)
				{
					m_id = new Guid(query);
					query = LoadSavedQuery(m_id);
				}

				TranslateQuery(query);
			}

			if (paramInfo != null)
			{
				// The parameters are copied into a new list, so later changes to the list in
				// paramInfo do not reach this request.
				m_params = new List<CalleFen.Platform.StorageServer.Helpers.MethodParameterInfo>(paramInfo.Parameters);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Publishes the search as a stored procedure: it drops any previous procedure for m_id,
		/// translates the model, and executes the generated CREATE PROCEDURE script.
		/// </summary>
		public void CreateSearch()
		{
			if (null == m_search)
				throw CalleFen.Platform.StorageServer.Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSearchQuery);

			// CREATE PROCEDURE fails if a procedure of the same name exists, so the old one is
			// dropped first.
			DeleteSearch();
			SearchImpl search;
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchTranslation))
			{
				search = m_searchBuilder.GetSqlScript(m_search);
			}

			string s = string.Empty;
			try
			{
				s = GenerateProcScript(search);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchRun))
				{
					using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareStatement(s))
					{
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception err)
			{
				// The failing script is traced before the error is rethrown as
				// ErrorPublishingSearch with the original exception inside.
				StorageServerTrace.Runtime.TraceInformation(Resources.Trace_InvalidSearchScript, s);
				throw CalleFen.Platform.StorageServer.Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.ErrorPublishingSearch, err);
			}
		}

		/// <summary>
		/// Drop failures are only traced as warnings and not thrown, so CreateSearch can call this
		/// even when no procedure exists yet.
		/// </summary>
		public void DeleteSearch()
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchRun))
			{
				try
				{
					using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_search_drop"))
					{
						cmd.SetParameter("SearchID", m_id);
						cmd.ExecuteNonQuery();
					}
				}
				catch (Exception err)
				{
					StorageServerTrace.Runtime.TraceEvent(TraceEventType.Warning, 0, Resources.Trace_ErrDeleteSearch, m_id, err.Message);
				}
			}
		}

		/// <summary>
		/// Recreates the search table, runs either the stored procedure or the translated commands,
		/// filters the results by access rights when rows were found, and returns whether any rows
		/// are left.
		/// </summary>
		public bool Execute()
		{
			m_hasResults = false;

			CreateSearchTable();

			// A non-empty id takes priority over a parsed query.
			if (m_id != Guid.Empty)
			{
				Run(PrepareSearchProc(m_id));
			}
            else if (null != m_search)
			{
				SearchImpl search;
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchTranslation))
				{
					// Unlike CreateSearch, this path passes the session id to the builder.
					search = m_searchBuilder.GetSqlScript(m_search, SessionRequest.Current.Session.SessionID);
				}
				Run(search.Commands);
			}

			if (m_hasResults)
				ProcessResults();

			return m_hasResults;
		}

		public string ExecuteCards()
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchProcessResults))
			{
				if (Execute())
				{
					// A limit of zero or less means no limit; for example, Limit 50 passes 50,
					// while Limit 0 passes Int32.MaxValue.
					int limit = (m_search != null && m_search.Limit > 0) ? m_search.Limit : Int32.MaxValue;

					using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_search_get_cards"))
					{
						cmd.SetParameter("Limit", limit);
						return cmd.ExecuteXml(false);
					}
				}
			}

			// Also reached when Execute finds no rows left after security filtering.
			return "<Root/>";
		}

		public CursorInfo ExecuteCardsToCursor()
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchProcessResults))
			{
				// The builder is created before Execute, so a search without results still returns
				// an empty cursor object.
				CursorBuilder builder = new CursorBuilder();
				if (Execute())
				{
					int limit = (m_search != null && m_search.Limit > 0) ? m_search.Limit : Int32.MaxValue;

					using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_search_get_cards"))
					{
						cmd.SetParameter("Limit", limit);
						DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
						builder.AppendSchema(reader.GetXmlSchema());

						while (reader.Read())
						{
							builder.AppendRow(reader.GetXmlData(true));
						}
					}
				}

				return builder.CreateCursorObject();
			}
		}

		/// <summary>
		/// Stores the current session's results under parentID; on any failure, or when the search
		/// finds nothing, the stored results for that parent are cleared.
		/// </summary>
		public void ExecuteCardsToStore(Guid parentID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchProcessResults))
			{
				var success = false;
				try
				{
					if (Execute())
					{
						using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_search_store_results"))
						{
							cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
							cmd.SetParameter("ParentID", parentID);
							cmd.ExecuteNonQuery();
						}
						// Set only after the rows are stored, so an empty search also reaches
						// ClearResults in the finally block.
						success = true;
					}
				}
				finally
				{
					if (!success)
					{
						// Errors from clearing are swallowed, so any exception from the search
						// itself is still the one that propagates.
						try
						{
							// Trying to clear all results we possible have
							ClearResults(parentID);
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same procedure as storing, with Clear set to true, for the current session and
		/// parent.
		/// </summary>
		public static void ClearResults(Guid parentID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchProcessResults))
			{
				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_search_store_results"))
				{
					cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
					cmd.SetParameter("ParentID", parentID);
					cmd.SetParameter("Clear", true);
					cmd.ExecuteNonQuery();
				}
			}
		}

		#region InitDbCommand override

		/// <summary>
		/// Method call parameters are bound after the search parameters and by their own names, on
		/// top of the aliases set by the base method.
		/// </summary>
		protected override DatabaseCommand InitDbCommand(SearchCommand searchCmd)
		{
			DatabaseCommand cmd = base.InitDbCommand(searchCmd);

			if (m_params != null)
			{
				foreach (var param in m_params)
				{
					cmd.SetParameter(param.Name, param.DbType, ParameterDirection.Input, param.Size, param.Value);
				}
			}

			return cmd;
		}

		#endregion

		/// <summary> 
		/// In every InstanceID we have SDID to know it's access rights and check security
		/// </summary>
		/// <returns>InstanceID, SDID pairs</returns>
		private KeyValuePair<Guid, Guid>[] GetSdids()
		{
			// Reads every InstanceID and SDID pair that the search left in the temporary table.
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchProcessResults))
			{
				var list = new List<KeyValuePair<Guid, Guid>>();
				using (var cmd = SessionRequest.Current.Connection.PrepareStatement(@"SELECT [InstanceID], [SDID] FROM [dbo].[#dvsys_search]"))
				{
					var reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					while (reader.Read())
						list.Add(new KeyValuePair<Guid, Guid>(reader.GetGuid(0), reader.GetGuid(1)));
				}
				return list.ToArray();
			}
		}

		/// <summary> 
		/// In every InstanceID we have SDID to know it's access rights and check security
		/// </summary>
		/// <returns>InstanceID, SDID pairs</returns>
		private KeyValuePair<Guid, Guid>[] GetAllowedSdids(KeyValuePair<Guid, Guid>[] pairs)
		{
			// Keeps the pairs whose instance passes a READ access check; the false argument
			// carries the existing note about metadata deadlocks.
			var list = new List<KeyValuePair<Guid, Guid>>(pairs.Length);
			foreach (var sdid in pairs)
			{
				var secObj = new CalleFen.Platform.StorageServer.Security.SecureObject(SecureObjectEnum.Instance, sdid.Key, Guid.Empty);
				if (CalleFen.Platform.StorageServer.Methods.SecurityMethods.AccessCheckObject(secObj, Guid.Empty, 
					CalleFen.Platform.StorageServer.Security.AccessRights.READ, false /*Important for preventing metadate deadlocks*/))
				{
					list.Add(new KeyValuePair<Guid, Guid>(sdid.Key, sdid.Value));
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// The complement of GetAllowedSdids: keeps the pairs whose instance fails the same READ
		/// check.
		/// </summary>
		private KeyValuePair<Guid, Guid>[] GetDisallowedSdids(KeyValuePair<Guid, Guid>[] pairs)
		{
			var list = new List<KeyValuePair<Guid, Guid>>(pairs.Length);
			foreach (var pair in pairs)
			{
				var secObj = new CalleFen.Platform.StorageServer.Security.SecureObject(SecureObjectEnum.Instance, pair.Key, Guid.Empty);
				var can = CalleFen.Platform.StorageServer.Methods.SecurityMethods.AccessCheckObject(secObj, Guid.Empty,
					CalleFen.Platform.StorageServer.Security.AccessRights.READ, false /*Important for preventing metadate deadlocks*/);
				if (!can)
					list.Add(new KeyValuePair<Guid, Guid>(pair.Key, pair.Value));
			}
			return list.ToArray();
		}

		/// <summary>
		/// Builds a script that keeps at most maxNumber rows, newest ChangeDateTime first, taken
		/// only from allowed SDIDs, deletes all other rows, and selects 1 or 0 for whether any rows
		/// remain.
		/// </summary>
		private string GetLimitAllowedScript(int maxNumber)
		{
			var script = string.Empty;

			var sdids = GetSdids();
			var allowedSdids = GetAllowedSdids(sdids);

			if (allowedSdids.Length > 0)
			{
				var sb = new StringBuilder();
				sb.AppendLine("DELETE [dbo].[#dvsys_search]");
				sb.AppendLine("FROM [dbo].[#dvsys_search]");
				sb.AppendLine("WHERE [InstanceID] NOT IN (");
				{
					sb.AppendFormat("SELECT TOP {0} {1}.[InstanceID]", maxNumber, "tSearch");
					sb.AppendLine();
					sb.AppendFormat("FROM [dbo].[#dvsys_search] {0}", "tSearch");
					sb.AppendLine();
					sb.AppendFormat("JOIN [dbo].[dvsys_instances_date] {0} WITH(NOLOCK) ON {0}.[InstanceID] = {1}.[InstanceID]", "tDate", "tSearch");
					sb.AppendLine();
					// The SDID filter is only written when some pairs are disallowed; when all
					// pairs are allowed, the top-N selection alone is enough.
					if (allowedSdids.Length != sdids.Length)
					{
						sb.AppendFormat("WHERE {0}.[SDID] IN (", "tSearch");
						var guids = new Guid[allowedSdids.Length];
						for(var i = 0; i < allowedSdids.Length; i++)
							guids[i] = allowedSdids[i].Value;
						SearchQuery.SerializeGuids(sb, guids);
						sb.AppendLine(")");
					}
					sb.AppendFormat("ORDER BY {0}.[ChangeDateTime] DESC", "tDate");
					sb.AppendLine();
				}
				sb.AppendLine(")");
				sb.AppendLine();
				sb.AppendLine("SELECT CASE WHEN EXISTS(SELECT [InstanceID] FROM [dbo].[#dvsys_search]) THEN 1 ELSE 0 END");
				script = sb.ToString();
			}
			else
			{
				// With no allowed rows the whole table is emptied and the script reports 0.
				script = "TRUNCATE TABLE [dbo].[#dvsys_search] SELECT 0";
			}

			return script;
		}

		/// <summary>
		/// Three cases: if every pair is disallowed, or the table is empty (0 == 0), the table is
		/// truncated; if some pairs are disallowed, those SDIDs are deleted; if none are
		/// disallowed, an empty script is returned. For example, with 10 rows, 3 denied gives a
		/// DELETE, 10 denied gives TRUNCATE, and 0 denied gives "".
		/// </summary>
		private string GetRemoveDisallowedScript()
		{
			var script = string.Empty;

			var sdids = GetSdids();
			var disallowedSdids = GetDisallowedSdids(sdids);

			if (disallowedSdids.Length == sdids.Length)
			{
				script = "TRUNCATE TABLE [dbo].[#dvsys_search] SELECT 0";
			}
			else if (disallowedSdids.Length > 0)
			{
				var sb = new StringBuilder();
				sb.AppendLine("DELETE [dbo].[#dvsys_search]");
				sb.AppendLine("FROM [dbo].[#dvsys_search]");
				// Rows are deleted by SDID, so any other row sharing a denied row's SDID is
				// removed as well.
				sb.Append("WHERE [SDID] IN (");
				var guids = new Guid[disallowedSdids.Length];
				for (var i = 0; i < disallowedSdids.Length; i++)
					guids[i] = disallowedSdids[i].Value;
				SearchQuery.SerializeGuids(sb, guids);
				sb.AppendLine(")");
				sb.AppendLine();
				sb.AppendLine("SELECT CASE WHEN EXISTS(SELECT [InstanceID] FROM [dbo].[#dvsys_search]) THEN 1 ELSE 0 END");
				script = sb.ToString();
			}
			return script;
		}

		/// <summary>
		/// An empty script means nothing was removed, so m_hasResults stays true.
		/// </summary>
		private void ProcessResults()
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchSecurityCheck))
			{
				var script = GetRemoveDisallowedScript();
				if (script.Length > 0)
				{
					using (var cmd = SessionRequest.Current.Connection.PrepareStatement(script))
						m_hasResults = (int)cmd.ExecuteScalar() > 0;
				}
			}
		}

		/// <summary>
		/// Collects all parameters defined in search proc. Uses unique parameter names (aliases)
		/// </summary>
		private Dictionary<string, SearchParameter> CollectSearchParameters(IList<SearchCommand> cmds)
		{
			// When two commands use the same alias, the first parameter found is kept.
			var inputParams = new Dictionary<string, SearchParameter>();

			foreach (SearchCommand sc in cmds)
			{
				foreach (SearchParameter param in sc.Parameters)
				{
					if (!inputParams.ContainsKey(param.Alias))
					{
						inputParams.Add(param.Alias, param);
					}
				}
			}

			return inputParams;
		}

		/// <summary>
		/// Query parameters become procedure parameters with defaults, matched by name to a
		/// collected alias, which throws KeyNotFoundException if no command defines it. The
		/// remaining parameters become local DECLARE and SET variables, followed by the command
		/// texts in order.
		/// </summary>
		private string GenerateProcScript(SearchImpl impl)
		{
			//-- Search has variable definition --//

			Dictionary<string, SearchParameter> inputParams = CollectSearchParameters(impl.Commands);


			//-- Build Sql Script --//

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("CREATE PROCEDURE [dbo].[{0}]", GetSearchProcName(m_id));
			sb.AppendLine();

			if (m_search.QueryParameters.Count > 0)
			{
				sb.AppendLine("(");
				for (int i = 0; i < m_search.QueryParameters.Count; i++)
				{
					SearchParameter outPar = inputParams[m_search.QueryParameters[i].Name];
					// The first parameter is indented with a space and later ones with a leading
					// comma, so the list needs no trailing comma.
					sb.Append(i > 0 ? "\t," : "\t ");
					sb.AppendFormat("@{0} {1} = {2}", outPar.Alias, outPar.Type, outPar.ToString());
					sb.AppendLine();

					// Removed so the same parameter is not declared again as a local variable
					// below.
					inputParams.Remove(outPar.Alias);
				}
				sb.AppendLine(")");
			}

			sb.AppendLine("AS");
			sb.AppendLine("BEGIN");
			sb.AppendLine("SET NOCOUNT ON");
			// The build version is written into the procedure body as an SQL comment.
			sb.AppendFormat("--{0}", CalleFen.Platform.StorageServer.Helpers.AssemblyHelper.GetBuildVersion());
			sb.AppendLine();
			sb.AppendLine();

			//-- declare custom parameters --//

			foreach (SearchParameter p in inputParams.Values)
			{
				sb.AppendFormat("DECLARE @{0} {1}", p.Alias, p.Type);
				sb.AppendLine();
				sb.AppendFormat("SET @{0} = {1}", p.Alias, p.ToString());
				sb.AppendLine();
			}
			sb.AppendLine();

			//-- commands --//
			{
				int i;
				for (i = 0; i < impl.Commands.Count; i++)
				{
					sb.AppendLine(impl.Commands[i].Text);
					sb.AppendLine();
				}

				sb.AppendLine("END");

				return sb.ToString();
			}
		}


		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Need to return reader")]
		private string LoadSavedQuery(Guid queryID)
		{
			// Loads the Text column of the saved query's row in the search card's Queries section;
			// if no row exists, InvalidSearchQuery is thrown.
			using (DatabaseCommand dbCmd = CalleFen.Platform.StorageServer.Methods.RowMethods.PrepareGetRowDataCommand
				(CalleFen.Platform.StorageServer.Constants.SystemSections.SearchCard.Queries, queryID, Guid.Empty))
			{
				DataReader reader = dbCmd.ExecuteReader(CommandBehavior.SingleResult);
				if (!reader.Read())
					throw CalleFen.Platform.StorageServer.Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSearchQuery);

				return reader.GetString("Text");
			}
		}

		/// <summary>
		/// Parses the XML definition into a new SearchQuery and validates it; an invalid query
		/// throws InvalidSearchQuery, so m_search is never used unvalidated.
		/// </summary>
		private void TranslateQuery(string searchDef)
		{
			TraceQuery(searchDef);

			m_search = new CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery();
			// Set max allowed limit
			int limitResults = CalleFen.Platform.StorageServer.Constants.AppSettings.GetInt32Setting(SessionRequest.Current.Session.Application, 
				"ResultLimit", 2000);
			// MaxLimit is only set when ResultLimit is positive; otherwise the model keeps its own
			// default.
			if (limitResults > 0)
				m_search.MaxLimit = limitResults;

			// Start loading object
			using (StringReader stringReader = new StringReader(searchDef))
			using (XmlReader reader = XmlReader.Create(stringReader))
			{
				m_search.Load(reader);
			}

			//-- Validate search def --//

			if (!SearchValidator.ValidateSearchQuery(m_search))
				throw CalleFen.Platform.StorageServer.Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSearchQuery);
		}

		/// <summary>
		/// Checks whether the procedure for searchID exists, publishes it from m_search if it does
		/// not, and returns a stored-procedure command that calls it by name.
		/// </summary>
		private SearchCommand PrepareSearchProc(Guid searchID)
		{
			bool isCreated = false;

			// Check search proc
			string searchProcName = GetSearchProcName(searchID); 
			// OBJECT_ID returns NULL for a missing object, and ISNULL turns that into 0 so the int
			// cast below works.
			string cmdText = string.Format("SELECT ISNULL(OBJECT_ID('[dbo].[{0}]'), 0)", searchProcName);

			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareStatement(cmdText))
			{
				isCreated = (int)cmd.ExecuteScalar() != 0;
			}

			if (!isCreated)
				CreateSearch();

			return new SearchCommand(searchProcName, CommandType.StoredProcedure); 
		}

		private string GetSearchProcName(Guid id)
		{
			// Format "B" writes the GUID inside braces, and it is uppercased; the braces are why
			// the name is always bracket-quoted in the generated SQL.
			return string.Format("dv_search_{0}", id.ToString("B").ToUpper());
		}
		#endregion
	}
}
