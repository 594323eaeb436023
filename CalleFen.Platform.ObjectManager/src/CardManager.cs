using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// The cards of a session: the card types and libraries of the database, the data of cards (one
	/// <see cref="CardData"/> per card and session), their state, creation, deletion and search, and
	/// the batch that saves the changes of cards in update.
	/// </summary>
	public sealed partial class CardManager
	{
		private readonly Dictionary<Guid, CardData> cards = new Dictionary<Guid, CardData>();
		private CardTypeCollection cardTypes;
		private CardLibraryCollection cardLibraries;

		internal CardManager(UserSession session)
		{
			Session = session;
		}

		public UserSession Session { get; private set; }

		/// <summary>The card types of the database (CardTypeGetList).</summary>
		public CardTypeCollection CardTypes
		{
			get
			{
				if (cardTypes == null)
				{
					string xml;
					bool compressed;
					Session.Server.CardTypeGetList(Session.Id, out xml, out compressed);
					CardTypeCollection types = new CardTypeCollection(this);
					foreach (XmlElement row in ServerXml.Rows(ServerXml.Decompress(xml, compressed)))
					{
						string alias = ServerXml.Value(row, "Alias");
						types.Add(new CardType(types, ServerXml.GuidValue(row, "CardTypeID"), alias, ServerXml.Value(row, "Name") ?? alias,
							ServerXml.GuidValue(row, "LibraryID"), ServerXml.Value(row, "XMLSchema")));
					}
					cardTypes = types;
				}
				return cardTypes;
			}
		}

		/// <summary>The card libraries of the database (CardLibGetList), each with its card types.</summary>
		public CardLibraryCollection CardLibraries
		{
			get
			{
				if (cardLibraries == null)
				{
					string xml;
					bool compressed;
					Session.Server.CardLibGetList(Session.Id, out xml, out compressed);
					CardLibraryCollection libraries = new CardLibraryCollection();
					foreach (XmlElement row in ServerXml.Rows(ServerXml.Decompress(xml, compressed)))
					{
						Guid id = ServerXml.GuidValue(row, "ID");
						CardTypeCollection types = new CardTypeCollection(this);
						foreach (CardType type in CardTypes.Where(t => t.LibraryId == id))
							types.Add(type);
						string alias = ServerXml.Value(row, "Alias");
						libraries.Add(new CardLibrary(this, id, alias, ServerXml.Value(row, "Name") ?? alias, types));
					}
					cardLibraries = libraries;
				}
				return cardLibraries;
			}
		}

		/// <summary>The data of a card, read from the server the first time.</summary>
		public CardData GetCardData(Guid cardId)
		{
			return GetCardData(cardId, false);
		}

		/// <summary>
		/// The data of a card; with <paramref name="refresh"/> the card is read from the server again
		/// (a card in update keeps its changes and is not read again).
		/// </summary>
		public CardData GetCardData(Guid cardId, bool refresh)
		{
			CardData card;
			if (cards.TryGetValue(cardId, out card))
			{
				if (refresh && !card.InUpdate)
					card.Refresh(true);
				return card;
			}
			return AddCard(new CardData(Session, cardId, null));
		}

		/// <summary>
		/// The data of the card that holds an object: the card itself when <paramref name="typeId"/> is
		/// its card type; the card that holds the row when it is a section (a card read already, or the
		/// one RowGetInfo names), the dictionary for a section of a dictionary type.
		/// </summary>
		public CardData GetCardData(Guid objectId, Guid typeId)
		{
			CardData card;
			if (CardTypes.Contains(typeId))
			{
				if (cards.TryGetValue(objectId, out card))
					return card;
				return AddCard(new CardData(Session, objectId, CardTypes[typeId]));
			}

			CardType owner = CardTypes.FirstOrDefault(t => t.AllSections.Contains(typeId));
			if (owner == null)
				throw new ObjectManagerException(ObjectManagerException.InvalidSection, "No card type has section " + typeId + ".");
			if ((owner.Flags & CardTypeFlags.DictionaryType) != 0)
				return GetDictionaryData(owner.Id);

			// A card read already that holds the row (a row added or copied here, too) answers first.
			card = cards.Values.FirstOrDefault(c => c.IsLoaded && c.Type.Id == owner.Id && c.Sections[typeId].RowExists(objectId));
			if (card != null)
				return card;

			Guid cardId, parentRowId, parentTreeRowId;
			Session.Server.RowGetInfo(Session.Id, typeId, objectId, out cardId, out parentRowId, out parentTreeRowId);
			return cards.TryGetValue(cardId, out card) ? card : AddCard(new CardData(Session, cardId, owner));
		}

		/// <summary>The data of a dictionary: the one card of a dictionary type, whose id is the type's.</summary>
		public CardData GetDictionaryData(Guid cardTypeId)
		{
			return GetDictionaryData(cardTypeId, false);
		}

		public CardData GetDictionaryData(Guid cardTypeId, bool refresh)
		{
			CardData card;
			if (!cards.TryGetValue(cardTypeId, out card))
				return GetCardData(cardTypeId, cardTypeId);
			if (refresh && !card.InUpdate)
				card.Refresh(true);
			return card;
		}

		/// <summary>
		/// A dictionary as the object its card type has (a system card), or its <see cref="CardData"/>
		/// when the type has none.
		/// </summary>
		public object GetDictionary(Guid cardTypeId)
		{
			return GetDictionary(cardTypeId, false);
		}

		public object GetDictionary(Guid cardTypeId, bool refresh)
		{
			return Wrap(GetDictionaryData(cardTypeId, refresh));
		}

		/// <summary>A card as the object its card type has (a system card), or its <see cref="CardData"/>.</summary>
		public object GetCard(Guid cardId)
		{
			return Wrap(GetCardData(cardId));
		}

		/// <summary>The data of every card of the type (CardGetList).</summary>
		public CardDataCollection GetCards(Guid cardTypeId)
		{
			string xml;
			Session.Server.CardGetList(Session.Id, cardTypeId, out xml);
			return new CardDataCollection(ServerXml.Rows(xml).Select(row => GetCardData(ServerXml.GuidValue(row, "InstanceID"), cardTypeId)));
		}

		/// <summary>The cards whose links point at the card, directly (LinkGetCardInfo).</summary>
		public CardDataCollection GetLinksToCard(Guid cardId)
		{
			string xml;
			bool compressed;
			Session.Server.LinkGetCardInfo(Session.Id, cardId, true, -1, 1, out xml, out compressed);
			return new CardDataCollection(ServerXml.Rows(ServerXml.Decompress(xml, compressed))
				.Select(row => ServerXml.GuidValue(row, "SourceCardID"))
				.Where(id => id != Guid.Empty && id != cardId)
				.Distinct()
				.Select(id => GetCardData(id)));
		}

		/// <summary>Creates a card of the type on the server (CardCreate); it has no rows yet.</summary>
		public CardData CreateCardData(Guid cardTypeId)
		{
			CardType type = CardTypes[cardTypeId];
			// The server gives the card its id (a dictionary's is its type's); only an administrator may choose one.
			Guid cardId = Guid.Empty;
			Session.Server.CardCreate(Session.Id, cardTypeId, ref cardId);
			CardData card = AddCard(new CardData(Session, cardId, type));
			card.SetCreated();
			return card;
		}

		/// <summary>Creates a card of the type, as the object its card type has.</summary>
		public object CreateCard(Guid cardTypeId)
		{
			return Wrap(CreateCardData(cardTypeId));
		}

		/// <summary>Deletes the card for good (CardDelete).</summary>
		public void DeleteCard(Guid cardId)
		{
			Session.Server.CardDelete(Session.Id, cardId, true);
			cards.Remove(cardId);
		}

		/// <summary>Whether the card exists, is deleted, or is not there (CardGetState).</summary>
		public ObjectState GetCardState(Guid cardId)
		{
			CardStateEnum state;
			Session.Server.CardGetState(Session.Id, cardId, out state);
			return (ObjectState)(int)state;
		}

		/// <summary>The cards a search (its XML) finds, one row of card information each (SearchCards).</summary>
		public InfoRowCollection FindCardsInfo(string searchXml)
		{
			string xml;
			bool compressed;
			Session.Server.SearchCards(Session.Id, searchXml, out xml, out compressed);
			return new InfoRowCollection(Session, ServerXml.Decompress(xml, compressed));
		}

		/// <summary>The data of the cards a search finds.</summary>
		public CardDataCollection FindCards(string searchXml)
		{
			return new CardDataCollection(FindCardsInfo(searchXml)
				.Select(row => row.GetGuid("InstanceID"))
				.Where(id => id.HasValue)
				.Select(id => GetCardData(id.Value)));
		}

		/// <summary>
		/// Saves the pending changes of the cards in update in one batch (BatchUpdate); the cards stay
		/// in update.
		/// </summary>
		public void BatchUpdate(Guid[] cardIds)
		{
			if (cardIds == null)
				throw new ArgumentNullException("cardIds");

			List<CardData> changed = new List<CardData>();
			StringBuilder batch = new StringBuilder("<Batch>");
			foreach (Guid cardId in cardIds.Distinct())
			{
				CardData card;
				if (cards.TryGetValue(cardId, out card) && card.AppendPending(batch))
					changed.Add(card);
			}
			batch.Append("</Batch>");

			if (changed.Count > 0)
			{
				Session.Server.BatchUpdate(Session.Id, batch.ToString(), false);
				foreach (CardData card in changed)
					card.ClearPending();
			}
		}

		/// <summary>
		/// Drops the card types and libraries read so far, so the next use reads them again from the
		/// server (after their metadata changed); the argument names no part, all are read again.
		/// </summary>
		public void UpdateMetadata(string metadata)
		{
			cardTypes = null;
			cardLibraries = null;
		}

		internal string GetCardTypeInfo(Guid cardTypeId, CardTypeInfoEnum infoType)
		{
			string info;
			bool compressed;
			Session.Server.CardTypeGetInfo(Session.Id, cardTypeId, infoType, out info, out compressed);
			return ServerXml.Decompress(info, compressed);
		}

		internal System.Collections.ObjectModel.ReadOnlyCollection<Transformation> GetTransformations(Guid cardTypeId)
		{
			string xml;
			Session.Server.TransformGetList(Session.Id, cardTypeId, out xml);
			return ServerXml.Rows(xml).Select(row => new Transformation(Session,
				ServerXml.GuidValue(row, ServerXml.Value(row, "TransformID") != null ? "TransformID" : "ID"),
				ServerXml.Value(row, "Alias"), ServerXml.Value(row, "Name"),
				Int32.Parse(ServerXml.Value(row, "LocaleID") ?? "0", System.Globalization.CultureInfo.InvariantCulture),
				ServerXml.Value(row, "Default") == "1")).ToList().AsReadOnly();
		}

		internal string GetCardLibraryInfo(Guid libraryId, CardTypeInfoEnum infoType)
		{
			string info;
			bool compressed;
			Session.Server.CardLibGetInfo(Session.Id, libraryId, infoType, out info, out compressed);
			return ServerXml.Decompress(info, compressed);
		}

		private CardData AddCard(CardData card)
		{
			cards[card.Id] = card;
			return card;
		}

		private object Wrap(CardData cardData)
		{
			object card = null;
			CreateSystemCard(cardData, ref card);
			return card ?? cardData;
		}

		/// <summary>
		/// Gives the typed object of a system card (SystemCards) for its card data; leaves
		/// <paramref name="card"/> null for other card types.
		/// </summary>
		partial void CreateSystemCard(CardData cardData, ref object card);
	}
}
