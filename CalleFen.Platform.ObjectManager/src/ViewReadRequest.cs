using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.StorageServer;
using Schema = CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// What a view reads: the kind of source (the @Type of the database's view procedures: a
	/// folder's shortcuts 0, the cards of a card type 1, search results 2 and 4, deleted cards 3, one
	/// card 8), its id, or the search XML whose results it reads, and whether deleted, hidden and
	/// archived cards are shown.
	/// </summary>
	public class ViewSource
	{
		internal const int Folder = 0;
		internal const int CardType = 1;
		internal const int SearchResults = 2;
		internal const int RecycleBin = 3;
		internal const int SearchFolder = 4;
		internal const int Card = 8;

		internal ViewSource(int type, Guid sourceId, string searchXml)
		{
			Type = type;
			SourceId = sourceId;
			SearchXml = searchXml;
		}

		internal int Type { get; private set; }

		internal Guid SourceId { get; private set; }

		/// <summary>The search whose results the view reads; null for a stored source.</summary>
		internal string SearchXml { get; private set; }

		public bool ShowDeleted { get; set; }

		public bool ShowHidden { get; set; }

		public bool ShowArchived { get; set; }

		/// <summary>The cards of a card type.</summary>
		public static ViewSource FromCardType(Guid cardTypeId)
		{
			return new ViewSource(CardType, cardTypeId, null);
		}

		/// <summary>The cards of a folder (its shortcuts).</summary>
		public static ViewSource FromFolder(Guid folderId)
		{
			return new ViewSource(Folder, folderId, null);
		}

		/// <summary>The deleted cards.</summary>
		public static ViewSource FromRecycleBin()
		{
			return new ViewSource(RecycleBin, Guid.Empty, null);
		}

		/// <summary>The results of a saved search (the row of a saved search query).</summary>
		public static ViewSource FromSearch(Guid savedQueryId)
		{
			return new ViewSource(SearchResults, savedQueryId, null);
		}

		/// <summary>The results of a search.</summary>
		public static ViewSource FromSearch(string searchXml)
		{
			if (searchXml == null)
				throw new ArgumentNullException("searchXml");
			return new ViewSource(SearchResults, Guid.Empty, searchXml);
		}

		/// <summary>
		/// The view's reading parameters (a MethodCall document): ShowDeleted, ShowHidden and
		/// ShowArchived, which the server hands to the view procedure.
		/// </summary>
		internal virtual MethodParameterCollection GetParameters()
		{
			MethodParameterCollection parameters = new MethodParameterCollection();
			parameters.AddNew("ShowDeleted", ParameterValueType.Bool, ShowDeleted);
			parameters.AddNew("ShowHidden", ParameterValueType.Bool, ShowHidden);
			parameters.AddNew("ShowArchived", ParameterValueType.Bool, ShowArchived);
			return parameters;
		}
	}

	/// <summary>
	/// A request to read a view page by page (<see cref="CardManager.ReadViewData"/>): its source,
	/// the saved view, the page, the cursor, the folder and link levels, the sorting the client
	/// keeps, and the rows selected in the cursor read before.
	/// </summary>
	public sealed class ViewReadRequest : ViewSource
	{
		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Schema.ViewReadRequest));

		internal ViewReadRequest(int type, Guid sourceId, string searchXml)
			: base(type, sourceId, searchXml)
		{
			FolderLevel = 1;
			LinkLevel = 1;
			Sortings = new ViewDataSortingCollection();
		}

		/// <summary>The saved view to read; Guid.Empty for the source's default columns.</summary>
		public Guid ViewId { get; set; }

		public CursorType CursorType { get; set; }

		/// <summary>Rows a page; 0 for the server's default.</summary>
		public int PageSize { get; set; }

		public int CurrentPage { get; set; }

		/// <summary>How many levels of subfolders a folder's view shows.</summary>
		public int FolderLevel { get; set; }

		/// <summary>How many levels of linked cards a view shows.</summary>
		public int LinkLevel { get; set; }

		/// <summary>The cursor the selected rows were read from.</summary>
		public Guid SelectionCursorId { get; set; }

		/// <summary>The orders (row numbers) of the selected rows in that cursor.</summary>
		public int[] SelectionItemIds { get; set; }

		/// <summary>
		/// The sorting the client keeps for the view; the server's request has no place for it (a
		/// view's sorting is the one stored with the view), so it is not sent.
		/// </summary>
		public ViewDataSortingCollection Sortings { get; private set; }

		/// <summary>The server's ViewReadRequest document.</summary>
		internal string GetXml()
		{
			Schema.ViewReadRequest request = new Schema.ViewReadRequest
			{
				ViewID = ViewId == Guid.Empty ? null : ViewId.ToString("B").ToUpperInvariant(),
				ViewSource = Type,
				SourceID = SourceId == Guid.Empty ? null : SourceId.ToString("B").ToUpperInvariant(),
				CursorType = ToServer(CursorType),
				PageSize = PageSize,
				PageSizeSpecified = PageSize > 0,
				CurrentPage = CurrentPage,
				CurrentPageSpecified = true,
			};
			if (SelectionCursorId != Guid.Empty && SelectionItemIds != null)
			{
				request.SelectionItems = new Schema.ViewReadRequestSelectionItems
				{
					CursorID = SelectionCursorId.ToString("B").ToUpperInvariant(),
					SelectionItem = SelectionItemIds.Select(id => new Schema.ViewReadRequestSelectionItemsSelectionItem { ID = id }).ToArray(),
				};
			}
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				Serializer.Serialize(writer, request);
				return writer.ToString();
			}
		}

		/// <summary>The reading parameters with the folder and link levels.</summary>
		internal override MethodParameterCollection GetParameters()
		{
			MethodParameterCollection parameters = base.GetParameters();
			parameters.AddNew("FolderLevel", ParameterValueType.Int, FolderLevel);
			parameters.AddNew("LinkLevel", ParameterValueType.Int, LinkLevel);
			return parameters;
		}

		private static Schema.ViewReadRequestCursorType ToServer(CursorType type)
		{
			switch (type)
			{
				case CursorType.Static:
					return Schema.ViewReadRequestCursorType.Static;
				case CursorType.Keyset:
					return Schema.ViewReadRequestCursorType.Keyset;
				case CursorType.Step:
					return Schema.ViewReadRequestCursorType.FORWARD;
				default:
					return Schema.ViewReadRequestCursorType.Auto;
			}
		}
	}

	/// <summary>How the server keeps the rows of a view between pages.</summary>
	public enum CursorType
	{
		/// <summary>The server's choice.</summary>
		Auto = 0,
		/// <summary>All rows are read at once.</summary>
		Static = 1,
		/// <summary>The keys of the rows are kept and each page is read when asked for.</summary>
		Keyset = 2,
		/// <summary>The pages are read one after another.</summary>
		Step = 3,
	}

	/// <summary>A sorting of a view by one column.</summary>
	public sealed class ViewDataSorting
	{
		internal ViewDataSorting(string columnName)
		{
			ColumnName = columnName;
			Ascending = true;
		}

		public string ColumnName { get; private set; }

		public bool Ascending { get; set; }

		/// <summary>The place of this sorting among the view's sortings.</summary>
		public int Order { get; set; }
	}

	/// <summary>The sortings of a view request, by column name.</summary>
	public sealed class ViewDataSortingCollection : KeyedCollection<string, ViewDataSorting>
	{
		internal ViewDataSortingCollection()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		public ViewDataSorting AddNew(string columnName)
		{
			ViewDataSorting sorting = new ViewDataSorting(columnName) { Order = Count };
			Add(sorting);
			return sorting;
		}

		protected override string GetKeyForItem(ViewDataSorting item)
		{
			return item.ColumnName;
		}
	}
}
