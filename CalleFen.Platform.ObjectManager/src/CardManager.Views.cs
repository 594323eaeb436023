using System;
using System.Linq;

using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager
{
	public sealed partial class CardManager
	{
		/// <summary>The rows of a saved view over the source (ViewGetDataEx).</summary>
		public InfoRowCollection GetViewData(ViewSource source, Guid viewId)
		{
			return GetViewData(source, viewId.ToString("B").ToUpperInvariant());
		}

		/// <summary>
		/// The rows of a view over the source (ViewGetDataEx): <paramref name="view"/> is the id of a
		/// saved view or a view definition (ViewRequest XML).
		/// </summary>
		public InfoRowCollection GetViewData(ViewSource source, string view)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			string sourceText = source.SearchXml ?? (source.SourceId == Guid.Empty ? null : source.SourceId.ToString("B").ToUpperInvariant());
			CursorInfo cursor;
			Session.Server.ViewGetDataEx(Session.Id, (ViewSourceEnum)source.Type, sourceText, view, 0,
				source.GetParameters().GetMethodCallXml(null, null), out cursor);
			return new InfoRowCollection(Session, ServerXml.ReadCursor(Session, cursor), cursor.ID);
		}

		/// <summary>A page of the view the request names (ViewReadData).</summary>
		public InfoRowCollection ReadViewData(ViewReadRequest request)
		{
			if (request == null)
				throw new ArgumentNullException("request");
			CursorInfoEx cursor;
			Session.Server.ViewReadData(Session.Id, request.GetXml(), request.SearchXml, request.GetParameters().GetMethodCallXml(null, null), out cursor);
			// Every page is read, the current one (the page the server gives first) in its place; the
			// cursor stays open on the server for the selection of a later read.
			string rows = String.Empty;
			for (uint page = 0; page < Math.Max(cursor.PageCount, 1); page++)
			{
				string data = cursor.FirstPage ?? String.Empty;
				bool compressed = cursor.UsingCompression;
				if (page != cursor.CurrentPage && page < cursor.PageCount)
					Session.Server.CursorReadPage(Session.Id, cursor.ID, page, out data, out compressed);
				rows += ServerXml.Decompress(data, compressed);
			}
			return new InfoRowCollection(Session, rows, cursor.ID) { CurrentPage = (int)cursor.CurrentPage, CursorOpen = cursor.ID != Guid.Empty };
		}

		/// <summary>The view of a folder's cards.</summary>
		public ViewReadRequest GetViewRequestFromFolder(Guid folderId)
		{
			return new ViewReadRequest(ViewSource.Folder, folderId, null);
		}

		/// <summary>The view of the search results kept for a virtual (search) folder.</summary>
		public ViewReadRequest GetViewRequestFromSearchFolder(Guid folderId)
		{
			return new ViewReadRequest(ViewSource.SearchFolder, folderId, null);
		}

		/// <summary>The view of search results kept under that id.</summary>
		public ViewReadRequest GetViewRequestFromSearchResults(Guid resultsId)
		{
			return new ViewReadRequest(ViewSource.SearchFolder, resultsId, null);
		}

		/// <summary>The view of the results of a search.</summary>
		public ViewReadRequest GetViewRequestFromSearch(string searchXml)
		{
			if (searchXml == null)
				throw new ArgumentNullException("searchXml");
			return new ViewReadRequest(ViewSource.SearchResults, Guid.Empty, searchXml);
		}

		/// <summary>The view of the cards of a card type.</summary>
		public ViewReadRequest GetViewRequestFromCardType(Guid cardTypeId)
		{
			return new ViewReadRequest(ViewSource.CardType, cardTypeId, null);
		}

		/// <summary>The view of one card.</summary>
		public ViewReadRequest GetViewRequestFromInstance(Guid cardId)
		{
			return new ViewReadRequest(ViewSource.Card, cardId, null);
		}

		/// <summary>The view of the deleted cards.</summary>
		public ViewReadRequest GetViewRequestFromRecycleBin()
		{
			return new ViewReadRequest(ViewSource.RecycleBin, Guid.Empty, null);
		}

		/// <summary>The view of every card.</summary>
		public ViewReadRequest GetViewRequestFromCards()
		{
			SearchQuery search = Session.CreateSearchQuery();
			search.AllCards = true;
			return GetViewRequestFromSearch(search.GetXml());
		}

		/// <summary>The view of the cards of the dictionary (reference) card types.</summary>
		public ViewReadRequest GetViewRequestFromReferences()
		{
			return GetViewRequestFromCardTypes(CardTypes.Where(t => (t.Flags & CardTypeFlags.Dictionary) != 0));
		}

		/// <summary>The view of the cards of a card library's types.</summary>
		public ViewReadRequest GetViewRequestFromCardLib(Guid libraryId)
		{
			return GetViewRequestFromCardTypes(CardLibraries[libraryId].CardTypes);
		}

		private ViewReadRequest GetViewRequestFromCardTypes(System.Collections.Generic.IEnumerable<CardType> types)
		{
			SearchQuery search = Session.CreateSearchQuery();
			search.AllCards = true;
			search.Scope.CardTypes.Enabled = true;
			foreach (CardType type in types)
				search.Scope.CardTypes.AddNew(type.Id);
			return GetViewRequestFromSearch(search.GetXml());
		}
	}
}
