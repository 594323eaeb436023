#region Использование директив

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel.Persistence.ObjectManager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using CardType = CalleFen.Platform.ObjectManager.Metadata.CardType;

#endregion

namespace CalleFen.Platform.ObjectModel.Persistence
{
	/// <summary>
	/// Implements the read, change and cache-reset contracts over one session; lookups are cached
	/// per instance, while the card-type-by-section/field/library index is shared through
	/// metadataInfos.
	/// </summary>
	internal sealed class CalleFenMetadataProvider : IMetadataProvider, IDynamicMetadata, IMetadataCacheManager
	{
		/// <summary>
		/// Shared by every provider instance and keyed by connect address plus base name, so
		/// providers on the same server and database share one index; access is locked on this
		/// dictionary.
		/// </summary>
		private static readonly Dictionary<string, CalleFenMetadataInfo> metadataInfos;

		private readonly ISessionProvider sessionProvider;
		/// <summary>
		/// Per-instance caches; loadedCards is keyed by card type id, and the same Card objects are
		/// edited in place by the Add/Remove/Update methods.
		/// </summary>
		private readonly Dictionary<Guid, CardSection> loadedSections = new Dictionary<Guid, CardSection>();
		private readonly Dictionary<Guid, SectionField> loadedFields = new Dictionary<Guid, SectionField>();
		private readonly Dictionary<Guid, Card> loadedCards = new Dictionary<Guid, Card>();

		private List<CardLibrary> cardLibraries;
		private List<Card> cards;
		private CalleFenMetadataInfo metadataInfo;

		#region Конструкторы 

		static CalleFenMetadataProvider()
		{
			metadataInfos = new Dictionary<string, CalleFenMetadataInfo>();
		}

		public CalleFenMetadataProvider(ISessionProvider sessionProvider)
		{
			if (sessionProvider == null)
			{
				throw Error.ArgumentNull("sessionProvider");
			}

			this.sessionProvider = sessionProvider;
		}

		#endregion

		#region IMetadataProvider Members

		public ReadOnlyCollection<CardLibrary> Libraries
		{
			get
			{
				// Built once per instance and reused until ResetMetadataCache sets the list back
				// to null.
				if (cardLibraries == null)
				{
					this.cardLibraries = new List<CardLibrary>();
					foreach (var library in this.sessionProvider.Session.CardManager.CardLibraries)
					{
						var result = new CardLibrary
						{
							DisplayName = new LocalizedString(),
							Id = library.Id,
							Name = library.Alias,
						};

						// Only the current UI culture gets a display name, so a later culture
						// change is not reflected until the cache is reset.
						result.DisplayName.AddLocalization(CultureInfo.CurrentCulture, library.Name);

						if (library.Icon != null)
						{
							using (var stream = new MemoryStream())
							{
								library.Icon.Save(stream);
								result.Icon = stream.ToArray();
							}
						}

						foreach (var type in library.CardTypes)
						{
							// Cards already loaded through GetCard/GetSection/GetField are reused
							// so that every lookup returns the same instance; a type whose
							// definition can't be loaded is skipped.
							Card card;

							// Загружаем типы карточек
							if (!loadedCards.TryGetValue(type.Id, out card))
							{
								card = LoadCard(type);

								if (card != null)
								{
									this.loadedCards.Add(card.Id, card);
								}
							}

							if (card != null)
							{
								result.Cards.Add(card);
							}
						}

						this.cardLibraries.Add(result);
					}
				}

				return this.cardLibraries.AsReadOnly();
			}
		}

		public ReadOnlyCollection<Card> Cards
		{
			get
			{
				// Flattens Libraries, so the first call here also loads every card of every
				// library.
				if (cards == null)
				{
					cards = new List<Card>();
					foreach (var source in this.Libraries)
					{
						cards.AddRange(source.Cards);
					}
				}

				return cards.AsReadOnly();
			}
		}

		public CardLibrary GetLibrary(Guid libraryId)
		{
			return this.Libraries.FirstOrDefault(item => item.Id == libraryId);
		}

		public Card GetCard(Guid cardTypeId)
		{
			// A miss with no matching card type returns null, and a null result is not cached, so
			// the lookup is repeated on each call.
			Card result;
			// Searching in cache
			// ReSharper disable once InvertIf
			if (!loadedCards.TryGetValue(cardTypeId, out result))
			{
				// Card type not in the loaded cards, need to load
				var cardType = this.FindCardTypeByCardTypeId(cardTypeId);

				// Loading cards from database
				// ReSharper disable once InvertIf
				if (cardType != null)
				{
					result = LoadCard(cardType);
					// Adding result to cache
					if (result != null)
					{
						this.loadedCards.Add(result.Id, result);
						return result;
					}
				}
			}
			return result;
		}

		public CardSection GetSection(Guid sectionId)
		{
			CardSection result = null;
			// Searching in cache
			if (!this.loadedSections.TryGetValue(sectionId, out result))
			{
				// Section not in the loaded sections, need to load
				CardType cardType = this.FindCardTypeBySectionId(sectionId);

				// ReSharper disable once InvertIf
				if (cardType != null)
				{
					// Searching for card in the cache
					Card card;
					// Sections reached here are only cached once FindCardSection walks the card; a
					// found card is cached even if the section is absent.
					if (!this.loadedCards.TryGetValue(cardType.Id, out card))
					{
						// Searching card wasn't find, need to load it from the database
						card = LoadCard(cardType);

						// Adding card to cache
						if (card != null)
						{
							this.loadedCards.Add(card.Id, card);
						}
					}

					// Looking for section among the cards
					// ReSharper disable once InvertIf
					if (card != null)
					{
						// Searches nested sections too, so a section id from any depth resolves to
						// its card.
						return FindCardSection(card.Sections, sectionId);
					}
				}
			}

			return result;
		}

		public SectionField GetField(Guid fieldId)
		{
			SectionField result = null;
			// Searching for field in the cache
			if (!this.loadedFields.TryGetValue(fieldId, out result))
			{
				// Field not in the loaded fields, need to load
				var cardType = this.FindCardTypeByFieldId(fieldId);

				// ReSharper disable once InvertIf
				if (cardType != null)
				{
					// Searching for card in the cache
					Card card;
					if (!this.loadedCards.TryGetValue(cardType.Id, out card))
					{
						// Searching card wasn't find, need to load it from the database
						card = LoadCard(cardType);

						// Adding card to cache
						if (card != null)
						{
							this.loadedCards.Add(card.Id, card);
						}
					}

					// Looking for field among the card sections
					// ReSharper disable once InvertIf
					if (card != null)
					{
						// Finds the field in any section or subsection of the card, not only the
						// one the index pointed at.
						return FindSectionField(card.Sections, fieldId);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Вставить элемент в коллекцию
		/// </summary>
		/// <param name="sectionId">Идентификатор секции</param>
		/// <param name="field">Поле</param>
		public void AddField(Guid sectionId, SectionField field)
		{
			// Вставляем поле в метаданные
			// ReSharper disable once InvertIf
			var section = this.GetSection(sectionId);
			// When the section can't be resolved the field is silently dropped and the shared
			// index is not touched.
			if (section != null)
			{
				section.Fields.Add(field);

				// The field must already be attached to a card through section.Fields.Add before
				// GetParent is called, so this order is required.
				this.GetMetadataInfo().AddCardTypeIdByFieldId(field.Id, field.GetParent<Card>().Id);
			}
		}

		/// <summary>
		/// Добавить секцию в метаданные
		/// </summary>
		/// <param name="parentId">Идентификатор родительской секции</param>
		/// <param name="cardSection">Добавляемая секция</param>
		public void AddSection(Guid parentId, CardSection cardSection)
		{
			// Fetched first so the shared index is created before the card tree is changed.
			var metadataInfo = this.GetMetadataInfo();

			// Пробуем найти родительскую секцию среди карточек
			var parentCard = this.GetCard(parentId);

			// Вставляем в карточку
			if (parentCard != null)
			{
				parentCard.Sections.Add(cardSection);

				metadataInfo.AddCardTypeIdBySectionId(cardSection.Id, parentCard.Id);
			}
			else
			{
				// Ищем среди секций
				CardSection parentSection = this.GetSection(parentId);

				// Вставляем в найденную секцию
				// ReSharper disable once InvertIf
				if (parentSection != null)
				{
					parentSection.Sections.Add(cardSection);

					metadataInfo.AddCardTypeIdBySectionId(cardSection.Id, parentSection.GetParent<Card>().Id);
				}
			}
		}

		/// <summary>
		/// Удалить элемент
		/// </summary>
		/// <param name="sectionId"> Идентификатор секции</param>
		/// <param name="fieldId">Идентификатор элемента</param>
		public void RemoveField(Guid sectionId, Guid fieldId)
		{
			// Удаляем метаданные
			var topParent = this.GetSection(sectionId);
			// ReSharper disable once InvertIf
			if (topParent != null)
			{
				topParent.Fields.Remove(fieldId);

				this.GetMetadataInfo().RemoveCardTypeIdByFieldId(fieldId);
			}
		}

		/// <summary>
		/// Удалить элемент
		/// </summary>
		/// <param name="sectionId">Идентификатор секции</param>
		/// <param name="field">Удаляемое поле</param>
		public void RemoveField(Guid sectionId, SectionField field)
		{
			// Удаляем метаданные
			var topParent = this.GetSection(sectionId);
			// ReSharper disable once InvertIf
			if (topParent != null)
			{
				// Falls back to a case-insensitive name match when the id isn't found; the matched
				// field's id is copied into the argument so the index entry removed below is the
				// right one.
				if (!topParent.Fields.Remove(field.Id))
				{
					for (var i = 0; i < topParent.Fields.Count; i++)
					{
						// ReSharper disable once InvertIf
						if (string.Compare(topParent.Fields[i].Name, field.Name, StringComparison.OrdinalIgnoreCase) == 0)
						{
							field.Id = topParent.Fields[i].Id;
							topParent.Fields.Remove(topParent.Fields[i]);
							break;
						}
					}
				}

				this.GetMetadataInfo().RemoveCardTypeIdByFieldId(field.Id);
			}
		}

		/// <summary>
		/// Удалить секцию из метаданных
		/// </summary>
		/// <param name="cardSection">Удаляемая секция</param>
		public void RemoveSection(CardSection cardSection)
		{
			// The looked-up section is the one being removed; its name reads as a parent but it is
			// the cached instance of cardSection.
			CardSection parentSection = GetSection(cardSection.Id);
			if (parentSection != null)
			{
				var card = parentSection.GetParent<Card>(true);
				var section = parentSection.GetParent<CardSection>(false);

				// A top-level section has no section parent, so it is removed from the card
				// instead.
				if (section != null)
				{
					section.Sections.Remove(parentSection);
				}
				else
				{
					card.Sections.Remove(parentSection);
				}

				this.GetMetadataInfo().RemoveCardTypeIdBySectionId(cardSection.Id);
			}
		}

		/// <summary>
		/// Обновить поле
		/// </summary>
		/// <param name="sectionId"> Идентификатор секции</param>
		public void UpdateField(Guid sectionId, SectionField field)
		{
			// Only name, type and link targets are copied; the field's id and other properties
			// stay as they were.
			SectionField result = null;
			var cardSection = this.GetSection(sectionId);
			// ReSharper disable once InvertIf
			if (cardSection != null)
			{
				// Обновляем метаданные
				result = cardSection.Fields[field.Id];
				if (result != null)
				{
					result.Name = field.Name;
					result.FieldType = field.FieldType;
					result.LinkedCardTypeId = field.LinkedCardTypeId;
					result.LinkedSectionId = field.LinkedSectionId;
				}
			}
		}

		/// <summary>
		/// Обновить секцию в метаданных
		/// </summary>
		/// <param name="cardSection">Обновляемая секция</param>
		public void UpdateSection(CardSection cardSection)
		{
			// Обновляем метаданные
			CardSection section = GetSection(cardSection.Id);

			// ReSharper disable once InvertIf
			if (section != null)
			{
				// Subsections and fields of the cached section are kept; only its name and type
				// are replaced.
				section.Name = cardSection.Name;
				section.SectionType = cardSection.SectionType;
			}
		}

		#endregion

		#region IMetadataCacheManager Members

		/// <summary>
		///  Сбросить кэш метаданных
		/// </summary>
		public void ResetMetadataCache()
		{
			// The shared index is rebuilt first so that later lookups in this or other providers
			// for the same database see fresh data.
			this.GetMetadataInfo().ResetMetadataCache(this.sessionProvider.Session);

			// Setting these to null makes Libraries and Cards rebuild on their next read.
			this.cardLibraries = null;
			this.cards = null;

			this.loadedCards.Clear();
			this.loadedSections.Clear();
			this.loadedFields.Clear();

			// Always refresh metadata for current session
			this.sessionProvider.Session.CardManager.UpdateMetadata(string.Empty);
		}

		#endregion

		#region Support members

		// ищем карточу по ID    
		private CardType FindCardTypeByCardTypeId(Guid cardTypeId)
		{
			// Ищем среди карточек
			// ReSharper disable once InvertIf
			if (cardTypeId != Guid.Empty)
			{
				var libraryId = this.GetMetadataInfo().FindCardLibraryIdByCardTypeId(cardTypeId);

				// Обязательное преобразование для получения значения из nullable переменной
				if (libraryId != null && libraryId != Guid.Empty)
				{
					return this.sessionProvider.Session.CardManager.CardLibraries[libraryId.Value].CardTypes[cardTypeId];
				}
				
				var cardTypes = this.sessionProvider.Session.CardManager.CardTypes;
				if (cardTypes.Contains(cardTypeId))
				{
					return cardTypes[cardTypeId];
				}
			}

			return null;
		}

		// ищем тип карточки по ID поля
		private CardType FindCardTypeByFieldId(Guid fieldId)
		{
			// ReSharper disable once InvertIf
			if (fieldId != Guid.Empty)
			{
				var metadataInfo = this.GetMetadataInfo();

				var cardTypeId = metadataInfo.FindCardTypeIdByFieldId(fieldId);

				// Обязательное преобразование для получения значения из nullable переменной
				if (cardTypeId == null || cardTypeId == Guid.Empty)
				{
					// Если краткая информация не была найдена, заполняем информацию по всем карточкам - возможно на запрашиваемую секцию подписались уже после того,
					// как была создана сессия, значит её нет в кэше
					this.EnsureAllLibrariesInCache(metadataInfo);
					cardTypeId = metadataInfo.FindCardTypeIdByFieldId(fieldId);
				}

				if (cardTypeId != null && cardTypeId != Guid.Empty)
				{
					return FindCardTypeByCardTypeId(cardTypeId.Value);
				}
			}

			return null;
		}

		private CardType FindCardTypeBySectionId(Guid sectionId)
		{
			// ReSharper disable once InvertIf
			if (sectionId != Guid.Empty)
			{
				var metadataInfo = this.GetMetadataInfo();

				var cardTypeId = metadataInfo.FindCardTypeIdBySectionId(sectionId);

				// Обязательное преобразование для получения значения из nullable переменной
				if (cardTypeId == null || cardTypeId == Guid.Empty)
				{
					// Если краткая информация не была найдена, заполняем информацию по всем карточкам - возможно на запрашиваемую секцию подписались уже после того,
					// как была создана сессия, значит её нет в кэше
					this.EnsureAllLibrariesInCache(metadataInfo);
					cardTypeId = metadataInfo.FindCardTypeIdBySectionId(sectionId);
				}

				if (cardTypeId != null && cardTypeId != Guid.Empty)
				{
					return FindCardTypeByCardTypeId(cardTypeId.Value);
				}
			}

			return null;
		}

		// Если в метаданных не содержатся ссылки на все библиотеки, запрашиваем метаданные заново
		private void EnsureAllLibrariesInCache(CalleFenMetadataInfo metadata)
		{
			// ReSharper disable once InvertIf
			if (!metadata.CheckAllLibrariesInCache(this.sessionProvider.Session))
			{
				metadata.ResetMetadataCache(this.sessionProvider.Session);
			}
		}

		#region Методы для структур (обертки над внутренним представлением)
		/// <summary>
		/// Загрузить метаданные для карточки
		/// </summary>
		/// <param name="cardType">Тип карты</param>
		/// <returns>Метаданные</returns>
		private static Card LoadCard(CardType cardType)
		{
			try
			{
				var card = new Card();
				// A null XmlResolver stops the definition from pulling in external entities or
				// DTDs; only significant whitespace is kept.
				using (var reader = new XmlTextReader(new StringReader(cardType.Definition))
				{
					WhitespaceHandling = WhitespaceHandling.Significant,
					Normalization = true,
					XmlResolver = null,
				})
				{
					// We now load the card from the card definition.
					card.Load(reader);
				}

				// An icon that fails to load is traced and skipped so the card is still returned.
				try
				{
					var icon = cardType.Icon;
					if (icon != null)
					{
						using (var stream = new MemoryStream())
						{
							icon.Save(stream);
							card.Icon = stream.ToArray();
						}
					}
				}
				catch (Exception ex)
				{
					// We can't get icon
					Trace.TraceError(ex.ToString());
				}

				return card;
			}
			catch (NotSupportedException)
			{
				return null;
			}
		}

		/// <summary>
		///  Найти секцию в карточке
		/// </summary>
		/// <param name="sections">Коллекция секций</param>
		/// <param name="sectionId">Идентификатор секци</param>
		/// <returns>Секция или null</returns>
		private CardSection FindCardSection(IEnumerable<CardSection> sections, Guid sectionId)
		{
			foreach (var section in sections)
			{
				// При нахождении вносим секцию в кэш
				if (section.Id == sectionId)
				{
					// An indexer is used instead of Add, so finding a section again overwrites its
					// cache entry rather than throwing.
					this.loadedSections[section.Id] = section;
					return section;
				}

				// Ищем в подсекциях
				var result = FindCardSection(section.Sections, sectionId);
				// ReSharper disable once InvertIf
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// Найти поле секции карточки
		/// </summary>
		/// <param name="sections">Коллекция секций</param>
		/// <param name="fieldId">Идентификатор поля</param>
		/// <returns>Поле секции</returns>
		private SectionField FindSectionField(IEnumerable<CardSection> sections, Guid fieldId)
		{
			foreach (var section in sections)
			{
				// Ищем поле среди найденной секции
				// При нахождении вносим поле в кэш
				foreach (var field in section.Fields)
				{
					// ReSharper disable once InvertIf
					if (field.Id == fieldId)
					{
						this.loadedFields[field.Id] = field;
						return field;
					}
				}

				// Ищем в подсекциях
				var result = FindSectionField(section.Sections, fieldId);

				// ReSharper disable once InvertIf
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}
		#endregion

		private CalleFenMetadataInfo GetMetadataInfo()
		{
			// Read outside the lock; once set, the instance keeps its entry even if the session
			// later switches to another database.
			if (metadataInfo != null)
			{
				return metadataInfo;
			}

			lock (metadataInfos)
			{
				var session = sessionProvider.Session;
				// The two properties are joined without a separator, so the key depends only on
				// the concatenated text.
				var key = (string)session.Properties["ConnectAddress"].Value + (string)session.Properties["BaseName"].Value;
				// ReSharper disable once InvertIf
				if (!metadataInfos.TryGetValue(key, out var metadata))
				{
					metadata = new CalleFenMetadataInfo(session);
					metadataInfos.Add(key, metadata);
				}

				metadataInfo = metadata;
				// ReSharper disable once InconsistentlySynchronizedField
				return metadataInfo;
			}
		}

		#endregion
	}
}
