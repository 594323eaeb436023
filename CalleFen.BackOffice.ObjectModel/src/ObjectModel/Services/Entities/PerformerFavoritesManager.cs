using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет менеджер избранных исполнителей пользователя.
	/// </summary>
	public static class PerformerFavoritesManager
	{
		/// <summary>
		/// One serializer is built once and reused for every load and save, because building an
		/// XmlSerializer is costly.
		/// </summary>
		private static XmlSerializer favoritePerformersSerializer = new XmlSerializer(typeof(FavoritePerformers));
		/// <summary>
		/// Keyed by card kind id. An entry is created on the first read of a stored setting or on
		/// the first add, and lives as long as the process.
		/// </summary>
		private static Dictionary<Guid, Favorites> cachedFavorites = new Dictionary<Guid, Favorites>();
		
		private const int SettingId = 0;
		/// <summary>
		/// This is the upper bound on stored favourites. When the list is full, adding a new one
		/// drops the oldest from the tail.
		/// </summary>
		private const int MaxPerformersCount = 10;

		private class Favorites
		{
			private List<Guid> performers;
			/// <summary>
			/// Insert and RemoveAt set this flag and a save clears it. SaveFavoritePerformers
			/// writes only while it is set.
			/// </summary>
			private bool changed;
			
			public Favorites(IEnumerable<Guid> employees)
			{
				performers = new List<Guid>(employees);
			}

			public List<Guid> Performers { get { return performers; } }

			public bool Changed
			{
				get { return changed; }
				set { changed = value; }
			}

			public void Insert(int index, Guid performer)
			{
				performers.Insert(0, performer);
				changed = true;
			}

			public void RemoveAt(int index)
			{
				performers.RemoveAt(index);
				changed = true;
			}
		}

		/// <summary>
		/// Возвращает список избранных исполнителей пользователя.
		/// </summary>
		/// <param name="context">Контекст ObjectContext.</param>
		/// <param name="objectId">Идентификатор типа карточки вводимого документа.</param>
		/// <returns>Список избранных исполнителей пользователя.</returns>
		public static IEnumerable<Guid> GetFavoritePerformersIds(ObjectContext context, Guid objectId)
		{
			if (context == null)
				throw ServiceError.ArgumentNull("context");

			if (objectId == Guid.Empty)
				throw ServiceError.ArgumentNull("cardKindId");

			// The profile setting is read only once per card kind. Later calls are served from the
			// cache.
			if (!cachedFavorites.ContainsKey(objectId))
			{
				object favorites = context.GetService<IUserProfileCardService>().GetSetting(SettingId, null, objectId);
				// When no setting is stored, the cache gets no entry and the caller receives an
				// empty list.
				if (favorites != null)
				{
					using (var reader = XmlReader.Create(new StringReader(favorites.ToString())))
					{
						var data = (FavoritePerformers)favoritePerformersSerializer.Deserialize(reader);

						// Only entries of employee type are kept. Other performer types in the
						// stored XML are dropped.
						cachedFavorites.Add(objectId,
							new Favorites(data.FavoritePerformer.Where(item => item.PerformerType == (int)PerformerType.Employee).Select(item => item.PerformerId)));
					}
				}
			}

			if (!cachedFavorites.ContainsKey(objectId))
				return new List<Guid>();

			// This returns the cached list itself, not a copy, so later adds show through it.
			return cachedFavorites[objectId].Performers;
		}

		/// <summary>
		/// Возвращает список избранных исполнителей пользователя.
		/// </summary>
		/// <param name="context">Контекст ObjectContext.</param>
		/// <param name="objectId">Идентификатор типа карточки вводимого документа.</param>
		/// <returns>Список избранных исполнителей пользователя.</returns>
		public static IEnumerable<StaffEmployee> GetFavoritePerformers(ObjectContext context, Guid objectId)
		{
			return GetFavoritePerformersIds(context, objectId).Select(item => context.GetObject<StaffEmployee>(item));
		}

		/// <summary>
		/// Добавляет список сотрудников в список избранных.
		/// Список хранится до конца сессии пользователя.
		/// </summary>
		/// <param name="context">Контекст ObjectContext.</param>
		/// <param name="performers">Список добавляемых в избранное сотрудников.</param>
		/// <param name="objectId">Идентификатор типа карточки вводимого документа.</param>
		public static void AddPerformersToFavorites(ObjectContext context, IEnumerable<StaffEmployee> performers, Guid objectId)
		{
			if (performers == null)
				throw ServiceError.ArgumentNull("performers");

			if (objectId == Guid.Empty)
				throw ServiceError.ArgumentNull("cardKindId");

			foreach (var performer in performers)
			{
				AddPerformerToFavorites(context, performer, objectId);
			}
		}

		/// <summary>
		/// Добавляет сотрудников в список избранных.
		/// Список хранится до конца сессии пользователя.
		/// </summary>
		/// <param name="context">Контекст ObjectContext.</param>
		/// <param name="performer">Добавляемый в избранное сотрудник.</param>
		/// <param name="objectId">Идентификатор типа карточки вводимого документа.</param>
		public static void AddPerformerToFavorites(ObjectContext context, StaffEmployee performer, Guid objectId)
		{
			if (performer == null)
				throw ServiceError.ArgumentNull("performer");

			if (objectId == Guid.Empty)
				throw ServiceError.ArgumentNull("cardKindId");
			
			// This call only loads the stored favourites into the cache before they are changed.
			// Its result is discarded.
			GetFavoritePerformers(context, objectId);

			if (!cachedFavorites.ContainsKey(objectId))
			{
				cachedFavorites.Add(objectId, new Favorites(new List<Guid>(MaxPerformersCount)));
			}

			var performerId = context.GetObjectRef(performer).Id;
			// Duplicates are skipped, so adding an existing favourite again does not move it to
			// the front.
			if (!cachedFavorites[objectId].Performers.Contains(performerId))
			{
				if (cachedFavorites[objectId].Performers.Count < MaxPerformersCount)
				{
					cachedFavorites[objectId].Insert(0, performerId);
				}
				else
				{
					// The new id is inserted at the front before removing index 10. With 10 items
					// the list briefly holds 11, and the eleventh, the oldest, is dropped.
					cachedFavorites[objectId].Insert(0, performerId);
					cachedFavorites[objectId].RemoveAt(MaxPerformersCount);
				}
			}
		}

		/// <summary>
		/// Сохраняет список избранных сотрудников.
		/// Список хранится до конца сессии пользователя.
		/// Сотрудники добавленные с помощью методов AddPerformersToFavorites, AddPerformerToFavorites
		/// будут сохранены на сервер при вызове данного суррогатного метода.
		/// </summary>
		/// <param name="context">Контекст ObjectContext.</param>
		/// <param name="objectId">Идентификатор типа карточки вводимого документа.</param>
		public static void SaveFavoritePerformers(ObjectContext context, Guid objectId)
		{
			if (context == null)
				throw ServiceError.ArgumentNull("context");

			if (objectId == Guid.Empty)
				throw ServiceError.ArgumentNull("cardKindId");

			// Nothing is written when the entry is missing or unchanged since the last save.
			if (cachedFavorites.ContainsKey(objectId) && cachedFavorites[objectId].Changed)
			{
				var data = new FavoritePerformers();
				data.FavoritePerformer = new FavoritePerformer[MaxPerformersCount];

				for (int i = 0; i < cachedFavorites[objectId].Performers.Count; i++)
				{
					data.FavoritePerformer[i] = new FavoritePerformer() { PerformerType = (int)PerformerType.Employee, PerformerId = cachedFavorites[objectId].Performers[i] };
				}

				var sb = new StringBuilder();

				using (var writer = XmlWriter.Create(sb))
				{
					favoritePerformersSerializer.Serialize(writer, data);
				}

				var value = sb.ToString();

				// Changed is cleared only after the setting is written, so a failed write leaves
				// the list pending for the next save.
				context.GetService<IUserProfileCardService>().SetSetting(SettingId, objectId, value);
				cachedFavorites[objectId].Changed = false;
			}
		}
	}
}
