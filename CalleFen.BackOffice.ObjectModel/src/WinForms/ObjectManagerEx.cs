/*
 * Wraps CardManager card loads with a cache that lives only between nested BeginTrack and EndTrack
 * calls. When the outermost EndTrack runs, the cache is flushed. Outside tracking every request
 * goes straight to CardManager, except the card given to Initialize, which is always returned
 * directly. Change information supplied through LoadObjectsInfo lets a refresh request skip the
 * forced server reload unless the server copy is newer than both the loaded copy and what this
 * session has already seen. That per-session record is kept in a static map. GetState and
 * LoadState save and restore the cached ids.
 */
namespace CalleFen.BackOffice.WinForms
{
	using System;
	using System.Collections.Generic;

	using CalleFen.BackOffice.ObjectModel;
	using CalleFen.BackOffice.ObjectModel.Services;
    using CalleFen.BackOffice.ObjectModel.Services.Entities;
	using CalleFen.Platform;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Persistence.ObjectManager;
	using ObjectState = CalleFen.Platform.ObjectManager.ObjectState;


	internal sealed class ObjectManagerService : IObjectManagerService, IDisposable
	{
		#region Fields.ConstField

		private const string ExtensionName = "BackOfficeExtension";
		private const string GetAccessInfoMethod = "GetAccessInfo";
		private const string CardId = "cardId";
		private const string KindId = "kindId";
		private const string StateId = "stateId";

		#endregion

		#region Fields.Private

		private UserSession session;
		private CardData cardData;
		/// <summary>
		/// Nesting depth of BeginTrack calls. Tracking is on while it is above zero.
		/// </summary>
		private int trackCount;

		#region Fields.Private.Collections
		/// <summary>
		/// Copies loaded without refresh. GetCardData checks refreshedCards first, so a refreshed
		/// copy always wins over one stored here.
		/// </summary>
		private readonly Dictionary<Guid, CardData> cards = new Dictionary<Guid, CardData>();
		private readonly Dictionary<Guid, CardData> refreshedCards = new Dictionary<Guid, CardData>();
		/// <summary>
		/// Not cleared by Flush, so it survives tracking scopes and Dispose.
		/// </summary>
		private readonly Dictionary<Guid, ObjectInfo> objectsInfo = new Dictionary<Guid, ObjectInfo>();
		/// <summary>
		/// Ids known to exist, so GetCardState can answer without asking the server.
		/// </summary>
		private readonly HashSet<Guid> existingCards = new HashSet<Guid>();

		#endregion

		#endregion

		#region Properties.Public

		public bool Tracking => this.trackCount > 0;

		#endregion

		/// <summary>
		/// Must be called before any other member that uses the session.
		/// </summary>
		public void Initialize(UserSession session, CardData cardData)
		{
			if (session == null)
				throw Error.ArgumentNull("session");

			this.session = session;
			this.cardData = cardData;

			if (this.cardData != null)
				this.refreshedCards.Add(cardData.Id, cardData);
		}

		public ObjectManagerServiceState GetState()
		{
			return new ObjectManagerServiceState() {
				Cards = new List<Guid>(this.cards.Keys),
				RefreshedCards = new List<Guid>(this.refreshedCards.Keys),
				ExistingCards = new List<Guid>(this.existingCards)
			};
		}

		/// <summary>
		/// Each id is reloaded from CardManager without refresh, and ids whose load throws are
		/// dropped silently. A null state leaves all caches as they are.
		/// </summary>
		public void LoadState(ObjectManagerServiceState state)
		{
			if (state != null)
			{
				cards.Clear();
				foreach (Guid cardId in state.Cards)
				{
					try
					{
						cards.Add(cardId, session.CardManager.GetCardData(cardId, false));
					} catch {}
				}

				refreshedCards.Clear();
				foreach (Guid cardId in state.RefreshedCards)
				{
					try
					{
						refreshedCards.Add(cardId, session.CardManager.GetCardData(cardId, false));
					} catch {}
				}

				existingCards.Clear();
				foreach (Guid cardId in state.ExistingCards)
				{
					existingCards.Add(cardId);
				}
			}
		}

		public void LoadObjectsInfo(IEnumerable<ObjectInfo> objectsInfo)
		{
			if (objectsInfo != null)
			{
				foreach (ObjectInfo objectInfo in objectsInfo)
				{
					// A later entry with the same id overwrites the earlier one.
					this.objectsInfo[objectInfo.Id] = objectInfo;
				}
			}
		}
		#region Methods.Public


		#region Methods.Public.IObjectManagerService.Members

		public void BeginTrack()
		{
			trackCount++;
		}

		public void EndTrack()
		{
			// Clamped at zero, so an unmatched EndTrack cannot drive the count negative. Every
			// call that leaves it at zero flushes the caches.
			trackCount = Math.Max(0, trackCount - 1);
			if (this.trackCount == 0)
			{
				Flush();
			}
		}

		/// <summary>
		/// Example while tracking: when card X is only in cards, GetCardData(X, false) returns the
		/// cached copy. GetCardData(X) drops that copy, reloads it and stores it in refreshedCards,
		/// so every later call returns that copy whatever the flag. Any exception yields null.
		/// </summary>
		public CardData GetCardData(Guid cardId, bool refresh = true)
		{
			if (cardData != null && cardId == cardData.Id)
			{
				return cardData;
			}
			else
			{
				try
				{
					if (Tracking)
					{
						if (refreshedCards.ContainsKey(cardId))
						{
							return refreshedCards[cardId];
						}
						else
						{
							if (cards.ContainsKey(cardId))
							{
								if (refresh)
								{
									cards.Remove(cardId);
								}
								else
								{
									return cards[cardId];
								}
							}

							CardData saveData = GetCardDataWithSmartRefresh(cardId, refresh);
							if (refresh)
							{
								refreshedCards[cardId] = saveData;
							}
							else
							{
								cards[cardId] = saveData;
							}
							return saveData;
						}
					}
					else
					{
						return GetCardDataWithSmartRefresh(cardId, refresh);
					}
				}
				catch {}
				return null;
			}
		}

		public ObjectState GetCardState(Guid cardId)
		{
			if (Tracking)
			{
				if (cards.ContainsKey(cardId) || refreshedCards.ContainsKey(cardId) || existingCards.Contains(cardId))
				{
					return ObjectState.Exists;
				}
				else
				{
					// This call also caches the card, so the next query hits the dictionaries.
					if (GetCardData(cardId, true) != null)
					{
						return ObjectState.Exists;
					}

					var state = session.CardManager.GetCardState(cardId);
					if (state == ObjectState.Exists)
					{
						// Only Exists is remembered; other states are asked of the server again
						// each time.
						existingCards.Add(cardId);
					}
					return state;
				}
			}
			else
			{
				return session.CardManager.GetCardState(cardId);
			}
		}

		/// <summary>
		/// Also marks the id as existing, so later GetCardState calls succeed without a server
		/// call.
		/// </summary>
		public void AddCardData(CardData cardData, bool refreshed)
		{
			if (refreshed)
			{
				refreshedCards[cardData.Id] = cardData;
			}
			else
			{
				cards[cardData.Id] = cardData;
			}

			if (!existingCards.Contains(cardData.Id))
			{
				existingCards.Add(cardData.Id);
			}
		}

		public void RemoveCard(Guid cardId)
		{
			if (refreshedCards.ContainsKey(cardId))
			{
				refreshedCards.Remove(cardId);
			}
			if (cards.ContainsKey(cardId))
			{
				cards.Remove(cardId);
			}
			if (existingCards.Contains(cardId))
			{
				existingCards.Remove(cardId);
			}
		}

		public AccessInfo GetAccessinfo(Guid cardId, Guid kindId, Guid stateId)
		{
			AccessInfo retval = new AccessInfo();

			var ext = this.session.ExtensionManager.GetExtensionMethod(ExtensionName, GetAccessInfoMethod);
			ext.Parameters.AddNew(CardId, ParameterValueType.Guid, cardId);
			ext.Parameters.AddNew(KindId, ParameterValueType.Guid, kindId);
			ext.Parameters.AddNew(StateId, ParameterValueType.Guid, stateId);

            try
            {
                // An empty or non-string result leaves the AccessInfo empty.
                string res = ext.Execute() as string;
                if (!string.IsNullOrEmpty(res))
                {
                    using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(res)))
                    {
                        retval.Load(reader);
                    }
                }
            }
            catch // В случае отсутвия бэкофиса в системе
            {
            }

			return retval;
		}

		/// <summary>
		/// Clears the session references and the caches. objectsInfo and the static per-session map
		/// are kept.
		/// </summary>
		void IDisposable.Dispose()
		{
			session = null;
			cardData = null;
			Flush();
		}
		#endregion

		#endregion

		#region Methods.Private

		private void Flush()
		{
			cards.Clear();
			refreshedCards.Clear();
			existingCards.Clear();
		}

		private CardData GetCardDataWithSmartRefresh(Guid cardId, bool refresh)
		{
			CardData cardData = null;
			ObjectInfo objectInfo = null;
			ObjectInfo knownObjectInfo = null;
			// The smart path needs both a refresh request and known change info. Otherwise it
			// falls through to a plain load with the caller's flag.
			if (refresh && objectsInfo.TryGetValue(cardId, out objectInfo))
			{
				cardData = session.CardManager.GetCardData(cardId, false);
				knownObjectInfo = GetKnownObjectInfo(cardId);
				// Example: the loaded copy changed at T1, the info says T2 later than T1, and the
				// session already recorded T2. No reload happens and the T1 copy is returned. The
				// reload only happens when the session's record is missing or older than T2.
				if (cardData.ChangeDate < objectInfo.ChangeDate && (knownObjectInfo == null || knownObjectInfo.ChangeDate < objectInfo.ChangeDate))
				{
					cardData = session.CardManager.GetCardData(cardId, true);
					SetKnownObjectInfo(objectInfo);
				}
			}
			else
			{
				cardData = session.CardManager.GetCardData(cardId, refresh);
			}
			return cardData;
		}

		private ObjectInfo GetKnownObjectInfo(Guid cardId)
		{
			var objectsInfo = GetSessionObjectsInfo();
			ObjectInfo objectInfo = null;
			objectsInfo.TryGetValue(cardId, out objectInfo);
			return objectInfo;
		}

		private void SetKnownObjectInfo(ObjectInfo objectInfo)
		{
			GetSessionObjectsInfo()[objectInfo.Id] = objectInfo;
		}

		private Dictionary<Guid, ObjectInfo> GetSessionObjectsInfo()
		{
			// The check is repeated under the lock so two threads cannot both create the session's
			// dictionary. The inner dictionary is a plain Dictionary.
			if (!objectsInfoCache.ContainsKey(session.Id))
			{
				lock (objectsInfoCache)
				{
					if (!objectsInfoCache.ContainsKey(session.Id))
					{
						objectsInfoCache[session.Id] = new Dictionary<Guid, ObjectInfo>();
					}
				}
			}
			return objectsInfoCache[session.Id];
		}
		#endregion

		#region Поля

		/// <summary>
		/// Static, so it is shared by every service instance and keyed by session id.
		/// </summary>
		private static System.Collections.Concurrent.ConcurrentDictionary<Guid, Dictionary<Guid, ObjectInfo>>
			objectsInfoCache = new System.Collections.Concurrent.ConcurrentDictionary<Guid, Dictionary<Guid, ObjectInfo>>();

		#endregion

		/// <summary>
		/// Holds ids only. Card contents are fetched again by LoadState.
		/// </summary>
		internal class ObjectManagerServiceState
		{
			public List<Guid> Cards;

			public List<Guid> RefreshedCards;

			public List<Guid> ExistingCards;
		}
	}

	internal sealed class ObjectManagerServiceFactory : ServiceFactory
	{
		private ObjectManagerService service = new ObjectManagerService();

		/// <summary>
		/// The concrete type and the interface both resolve to this factory's single instance. Any
		/// other type gives null.
		/// </summary>
		protected override object GetService(Type serviceType)
		{
			if (serviceType == typeof(ObjectManagerService))
				return this.service;

			if (serviceType == typeof(IObjectManagerService))
				return this.service;

			return null;
		}
	}
}
