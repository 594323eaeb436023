namespace CalleFen.Platform.StorageServer
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Security.AccessControl;
	using System.Text;
	using System.Threading;
	using System.Xml;

	using CalleFen.Platform.Data;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.Data.Metadata.SearchModel;
	using CalleFen.Platform.Security.AccessControl;
	using CalleFen.Platform.StorageServer.Constants;
	using CalleFen.Platform.StorageServer.Database;
	using CalleFen.Platform.StorageServer.Extensibility;
	using CalleFen.Platform.StorageServer.GroupOperations;
	using CalleFen.Platform.StorageServer.Helpers;
	using CalleFen.Platform.StorageServer.Methods;
	using CalleFen.Platform.StorageServer.Security;
	using CalleFen.Platform.StorageServer.Search;
	using CalleFen.Platform.StorageServer.View;
	using CalleFen.Platform.Xml.Schemas;

	/// <summary>
	/// Storage Server.
	/// </summary>
	public sealed class StorageServer : IStorageServer
	{

		/// <summary>
		/// This is the number of repeats after the first attempt in RetryIfFail, not the total
		/// number of attempts.
		/// </summary>
		private const int DeadlockRetries = 50;
		/// <summary>
		/// This is the pause between deadlock retries, so the worst-case wait is DeadlockRetries
		/// times this value.
		/// </summary>
		private static readonly TimeSpan DeadlockDelay = TimeSpan.FromSeconds(0.5);

		private IApplication application;
		private ViewRequestFactory viewRequestFactory;

		/// <summary>
		/// Создаёт новый экземпляр объекта <see cref="StorageServer"/>.
		/// </summary>
		/// <param name="application">Приложение.</param>
		public StorageServer(IApplication application)
		{
			// The host application is required, since every operation resolves sessions and
			// settings through it.
			if (application == null)
				throw new ArgumentNullException("application");
			this.application = application;

			// The cursor setting is read once at construction, defaults to true, and applies to
			// every view request of this instance.
			var useCursor = AppSettings.GetBooleanSetting(this.application, "ViewCursorType", true);
			viewRequestFactory = new ViewRequestFactory(useCursor);
		}

		/// <summary>
		/// Хост сервера.
		/// </summary>
		public IApplication Application
		{
			get { return application; }
		}

		/// <summary>
		/// Возвращает список библиотек карточек.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cardLibInfo">Список библиотек карточек.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (файл cardlibraries.xsd).</remarks>
		public void CardLibGetList(Guid sessionID, out string cardLibInfo, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					cardLibInfo = CardLibMethods.GetLibrariesList();
					cardLibInfo = CompressHelper.Compress(cardLibInfo, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список типов карточек.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cardLibID">Идентификатор библиотеки карточек.</param>
		/// <param name="infoType">Тип информации, которую нужно получить.</param>
		/// <param name="cardLibInfo">Список библиотек карточек.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (файл cardlibraries.xsd).</remarks>
		public void CardLibGetInfo(Guid sessionID, Guid cardLibID, CardTypeInfoEnum infoType, out string cardLibInfo, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					cardLibInfo = CardLibMethods.GetLibraryInfo(cardLibID, infoType);
					cardLibInfo = CompressHelper.Compress(cardLibInfo, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardLibID, infoType);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список типов карточек.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cardLibID">Идентификатор библиотеки карточек.</param>
		/// <param name="cardLibInfo">Список библиотек карточек.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (файл cardlibraries.xsd).</remarks>
		public void CardLibGetInfoInstall(Guid sessionID, Guid cardLibID, out string cardLibInfo, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					cardLibInfo = CardLibMethods.GetInstallersList(cardLibID);
					cardLibInfo = CompressHelper.Compress(cardLibInfo, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardLibID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список карточек указанного типа.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cardTypeID">Идентификатор типа карточки.</param>
		/// <param name="cardInfo">Список карточек.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (файл cards.xsd).</remarks>
		public void CardGetList(Guid sessionID, Guid cardTypeID, out string cardInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					cardInfo = CardMethods.ListCards(cardTypeID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardTypeID);
				throw;
			}
		}

		/// <summary>
		/// Создаёт новый экземпляр карточки указанного типа.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="cardTypeID">Идентификатор типа карточки.</param>
		/// <param name="newInstanceID">Идентификатор созданной карточки.</param>
		/// <exception cref="StorageServerException" />
		public void CardCreate(Guid sessionID, Guid cardTypeID, ref Guid newInstanceID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.CreateCard(cardTypeID, ref newInstanceID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardTypeID);
				throw;
			}
		}

		/// <summary>
		/// Создаёт новый экземпляр карточки указанного типа.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="cardTypeID">Идентификатор типа карточки.</param>
		/// <param name="newInstanceID">Идентификатор созданной карточки.</param>
		/// <param name="cardInfo">Данные созданной карточки.</param>
		/// <exception cref="StorageServerException" />
		public void CardCreateEx(Guid sessionID, Guid cardTypeID, ref Guid newInstanceID, out string cardInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.CreateCard(cardTypeID, ref newInstanceID);
					cardInfo = CardMethods.GetCardInfo(newInstanceID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardTypeID);
				throw;
			}
		}

		/// <summary>
		/// Удаляет указанную карточку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="instanceID">Идентификатор удаляемой карточки.</param>
		/// <param name="permanent">Флаг того, что карточка должна быть удалена окончательно.</param>
		/// <exception cref="StorageServerException" />
		public void CardDelete(Guid sessionID, Guid instanceID, bool permanent)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.DeleteCard(instanceID, permanent, true);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID, permanent);
				throw;
			}
		}

		/// <summary>
		/// Удаяет указанные карточки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Список карточек на удаление.</param>
		/// <param name="permanent">Признак окончательного удаления.</param>
		/// <param name="failedItems">Список объектов, при удалении которых были ошибки.</param>
		/// <exception cref="StorageServerException" />
		public void CardDeleteGroup(Guid sessionID, string items, bool permanent, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					using (var cardGroupOperation = new CardGroupOperationInfo(items))
					{
						CardMethods.DeleteCards(cardGroupOperation, permanent, true);
						failedItems = cardGroupOperation.GetFailedItemsInfo();
					}
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items, permanent);
				throw;
			}
		}

		/// <summary>
		/// Восстанавливает указанную карточку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="instanceID">Идентификатор восстанавливаемой карточки.</param>
		/// <exception cref="StorageServerException" />
		public void CardRestore(Guid sessionID, Guid instanceID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.RestoreCard(instanceID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID);
				throw;
			}
		}

		/// <summary>
		/// Восстанавливает указанные карточки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Список карточек на удаление.</param>
		/// <param name="failedItems">Список объектов, при удалении которых были ошибки.</param>
		/// <exception cref="StorageServerException" />
		public void CardRestoreGroup(Guid sessionID, string items, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					using (var cardGroupOperation = new CardGroupOperationInfo(items))
					{
						CardMethods.RestoreCards(cardGroupOperation);
						failedItems = cardGroupOperation.GetFailedItemsInfo();
					}
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items);
				throw;
			}
		}

		/// <summary>
		/// Окончательно удаляет карточки указанного типа, которые были удалены раньше указанной даты..
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="cardTypeID">Тип карточек.</param>
		/// <param name="maxDate">Дата/время в формате OLE Automation.</param>
		/// <exception cref="StorageServerException" />
		public void CardPurge(Guid sessionID, Guid cardTypeID, double maxDate)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.PurgeCards(cardTypeID, DateTime.FromOADate(maxDate));
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardTypeID, maxDate);
				throw;
			}
		}

		/// <summary>
		/// Возвращает информацию о карточке.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="cardInfo">Данные карточки.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (файл cardlinks.xsd).</remarks>
		public void CardGetInfo(Guid sessionID, Guid instanceID, out string cardInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					cardInfo = CardMethods.GetCardInfo(instanceID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает информацию о карточке.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="description">Описание карточки.</param>
		/// <param name="template">Признак того, что карточка является шаблоном.</param>
		/// <param name="topic">Тема карточки.</param>
		/// <exception cref="StorageServerException" />
		public void CardSetInfo(Guid sessionID, Guid instanceID, string description, bool template, string topic)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.SetCardInfo(instanceID, description, template, topic);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID, description, template, topic);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает признак прочитанности.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="wasRead">Признак прочитанности.</param>
		/// <exception cref="StorageServerException" />
		public void CardSetReadStatus(Guid sessionID, Guid instanceID, bool wasRead)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.SetCardReadStatus(instanceID, wasRead);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID, wasRead);
				throw;
			}
		}

		/// <summary>
		/// Возвращает расширенную информацию о карточке (Начиная с версии 2.10).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="timestampRequest">Запрос на получение меток времени.</param>
		/// <param name="cardInfo">Данные карточки.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (файл cardlinks2.xsd).</remarks>
		public void CardGetInfoEx(Guid sessionID, Guid instanceID, string timestampRequest, out string cardInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					cardInfo = CardMethods.GetCardExtendedInfo(instanceID, timestampRequest);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, timestampRequest);
				throw;
			}
		}

		/// <summary>
		/// Возвращает расширенную информацию о карточке.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="state">Состояние карточки.</param>
		/// <exception cref="StorageServerException" />
		public void CardGetState(Guid sessionID, Guid instanceID, out CardStateEnum state)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					state = CardMethods.GetState(instanceID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID);
				throw;
			}
		}

		/// <summary>
		/// Копирует указанную карточку (начиная с версии 2.10).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="instanceID">Идентификатор карточки, которую нужно скопировать.</param>
		/// <param name="newInstanceID">Идентификатор созданной карточки.</param>
		/// <exception cref="StorageServerException" />
		public void CardCopy(Guid sessionID, Guid instanceID, out Guid newInstanceID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					newInstanceID = CardMethods.CopyCard(instanceID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID);
				throw;
			}
		}

		/// <summary>
		/// Копирует списка карточек.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Карточки для копирования.</param>
		/// <param name="newItems">Идентификаторы созданных карточек.</param>
		/// <param name="failedItems">Список объектов, при копировании которых были ошибки.</param>
		/// <exception cref="StorageServerException" />
		public void CardCopyGroup(Guid sessionID, string items, out string newItems, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					using (var cardGroupOperation = new CardGroupOperationInfo(items))
					{
						var newInstancesIDs = CardMethods.CopyCards(cardGroupOperation);

						newItems = CardGroupOperationInfo.GetItemsInfo(newInstancesIDs);
						failedItems = cardGroupOperation.GetFailedItemsInfo();
					}
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items);
				throw;
			}
		}

		/// <summary>
		/// Помещает указанную карточку в список тематических ссылок.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="instanceID">Идентификатор карточки, которую нужно поместить в список тематических ссылок.</param>
		/// <param name="addToCardID">Идентификатор карточки, к спискам тематических ссылок которой добавляется карточка.</param>
		/// <exception cref="StorageServerException" />
		public void CardAddToTopicChain(Guid sessionID, Guid instanceID, Guid addToCardID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.AddToTopicChain(instanceID, addToCardID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID, addToCardID);
				throw;
			}
		}

		/// <summary>
		/// Размещает карточку в архив.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="options">Дополнительные опции размещения.</param>
		/// <exception cref="StorageServerException" />
		public void CardArchive(Guid sessionID, Guid instanceID, int options)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.Archive(instanceID, (ArchiveOptionEnum)options);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID, options);
				throw;
			}
		}

		/// <summary>
		/// Размещает список карточек в архив.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Список карточек, которые нужно разместить в архив.</param>
		/// <param name="options">Дополнительные опции размещения.</param>
		/// <param name="failedItems">Список объектов, при размещении которых были ошибки.</param>
		/// <exception cref="StorageServerException" />
		public void CardArchiveGroup(Guid sessionID, string items, int options, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					using (var cardGroupOperation = new CardGroupOperationInfo(items))
					{
						CardMethods.Archive(cardGroupOperation, (ArchiveOptionEnum)options);
						failedItems = cardGroupOperation.GetFailedItemsInfo();
					}
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items, options);
				throw;
			}
		}

		/// <summary>
		/// Восстанавливает карточку из архива.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="options">Дополнительные опции выборки.</param>
		/// <exception cref="StorageServerException" />
		public void CardDearchive(Guid sessionID, Guid instanceID, int options)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					CardMethods.Dearchive(instanceID, (ArchiveOptionEnum)options);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID, options);
				throw;
			}
		}

		/// <summary>
		/// Востанавливает списка карточек из архива.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Карточки для вытсановления из архива</param>
		/// <param name="options">Опции</param>
		/// <param name="failedItems">Список объектов, при восстановлении которых были ошибки.</param>
		/// <exception cref="StorageServerException" />
		public void CardDearchiveGroup(Guid sessionID, string items, int options, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					using (var cardGroupOperation = new CardGroupOperationInfo(items))
					{
						CardMethods.Dearchive(cardGroupOperation, (ArchiveOptionEnum)options);
						failedItems = cardGroupOperation.GetFailedItemsInfo();
					}
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items, options);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список типов карточек.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cardTypeInfo">Список типов карточек.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (файл cardtypes.xsd).</remarks>
		public void CardTypeGetList(Guid sessionID, out string cardTypeInfo, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					cardTypeInfo = CardTypeMethods.GetCardTypeList();
					cardTypeInfo = CompressHelper.Compress(cardTypeInfo, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает информацию о типе карточки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cardTypeID">Идентификатор типа карточки.</param>
		/// <param name="infoType">Тип информации, которую нужно получить.</param>
		/// <param name="cardTypeInfo">Список типов карточек.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (файл cardinfo.xsd).</remarks>
		public void CardTypeGetInfo(Guid sessionID, Guid cardTypeID, CardTypeInfoEnum infoType, out string cardTypeInfo, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					cardTypeInfo = CardTypeMethods.GetCardTypeInfo(cardTypeID, infoType);
					cardTypeInfo = CompressHelper.Compress(cardTypeInfo, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardTypeID, infoType);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает опции для типа карточек.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="cardTypeID">Идентификатор типа карточек.</param>
		/// <param name="options">Опции выборки карточек для роздела.</param>
		/// <exception cref="StorageServerException" />
		public void CardTypeSetOptions(Guid sessionID, Guid cardTypeID, ref int options)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CardProcessing))
				{
					request.Connection.BeginTransaction();
					options = CardTypeMethods.SetCardTypeOptions(cardTypeID, options);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardTypeID);
				throw;
			}
		}

		/// <summary>
		/// Добавляет закодированный объект.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="objectID">Идентификатор объекта хранения.</param>
		/// <param name="accountName">Аккаунт пользователя.</param>
		/// <param name="representUserID">Сотрудник пользователя.</param>
		/// <param name="dataType">Тип данных криптографии.</param>
		/// <param name="certThumbprint">Отпечаток сертификата.</param>
		/// <param name="data">Данные.</param>
		/// <param name="description">Описание для произвольных данных (может быть null).</param>
		/// <param name="cryptoID">Идентификатор новой записи.</param>
		/// <exception cref="StorageServerException" />
		public void CryptoAddObject(Guid sessionID, Guid objectID, string accountName, Guid representUserID, CryptoDataTypeEnum dataType, string certThumbprint, byte[] data, string description, out Guid cryptoID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CryptoProcessing))
				{
					request.Connection.BeginTransaction();
					cryptoID = CryptoMethods.AddObject(objectID, accountName, representUserID, dataType, certThumbprint, data, description);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, objectID, accountName, representUserID, dataType, certThumbprint, data, description);
				throw;
			}
		}

		/// <summary>
		/// Получает закодированный объект.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="objectID">Идентификатор объекта хранения.</param>
		/// <param name="accountName">Аккаунт пользователя.</param>
		/// <param name="dataType">Тип данных криптографии.</param>
		/// <param name="data">Данные.</param>
		/// <remarks>Должно получать ВСЕГДА последний добавленный объект (сортировка по Creation).
		/// <para>200706: Если в БД для данного аккаунта не найдены данные, и аккаунт не системный, 
		/// делается еще один запрос на системный аккаунт, и, если сертификат и данные найдены, 
		/// формируется результат, который включает как данные пользователя, так и данные системного аккаунта.</para></remarks>
		/// <exception cref="StorageServerException" />
		public void CryptoGetObject(Guid sessionID, Guid objectID, string accountName, CryptoDataTypeEnum dataType, out byte[] data)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CryptoProcessing))
				{
					data = CryptoMethods.GetObject(objectID, accountName, dataType);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, objectID, accountName, dataType);
				throw;
			}
		}

		/// <summary>
		/// Получает закодированный объект по Идентификатору. 
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cryptoID">Идентификатор объекта хранения.</param>
		/// <param name="data">Данные.</param>
		/// <exception cref="StorageServerException" />
		public void CryptoGetObjectByID(Guid sessionID, Guid cryptoID, out byte[] data)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CryptoProcessing))
				{
					data = CryptoMethods.GetObjectByID(cryptoID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cryptoID);
				throw;
			}
		}

		/// <summary>
		/// Удаляет закодированный объект.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="objectID">Идентификатор объекта хранения.</param>
		/// <param name="accountName">Аккаунт пользователя.</param>
		/// <param name="deleteAll">Признак, что нужно удалить все объекты с указанным ID.</param>
		/// <param name="dataType">Тип данных.</param>
		/// <exception cref="StorageServerException" />
		public void CryptoDeleteObject(Guid sessionID, Guid objectID, string accountName, bool deleteAll, CryptoDataTypeEnum dataType)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CryptoProcessing))
				{
					request.Connection.BeginTransaction();
					CryptoMethods.DeleteObject(objectID, accountName, deleteAll, dataType);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, objectID, accountName, deleteAll, dataType);
				throw;
			}
		}

		/// <summary>
		/// Удаляет закодированный объект по заданному Идентификатору.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="cryptoID">Идентификатор объекта хранения.</param>
		/// <exception cref="StorageServerException" />
		public void CryptoDeleteObjectByID(Guid sessionID, Guid cryptoID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CryptoProcessing))
				{
					request.Connection.BeginTransaction();
					CryptoMethods.DeleteObjectByID(cryptoID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cryptoID);
				throw;
			}
		}

		/// <summary>
		/// Получает список закодированных объектов.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="objectID">Идентификатор объекта хранения (может быть <c>Guid.Empty</c>).</param>
		/// <param name="dataType">Тип данных.</param>
		/// <param name="representUserID">Идентификатор представительства пользователя.</param>
		/// <param name="certThumbprint">Отпечаток требуемого сертификата для симметричного ключа.</param>
		/// <param name="objectList">Список объектов.</param>
		/// <exception cref="StorageServerException" />
		public void CryptoListObjects(Guid sessionID, Guid objectID, CryptoDataTypeEnum dataType, string representUserID, string certThumbprint, out string objectList)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CryptoProcessing))
				{
					// An empty or null representative id means Guid.Empty, while any other text
					// must parse as a GUID or the call throws.
					objectList = CryptoMethods.ListObjects(objectID, dataType, (!string.IsNullOrEmpty(representUserID)) ? new Guid(representUserID) : Guid.Empty, certThumbprint);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, objectID, dataType, representUserID, certThumbprint);
				throw;
			}
		}

		/// <summary>
		/// Получает информацию о закодированном объекте по указанному идентификатору.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cryptoID">Идентификатор записи объекта хранения.</param>
		/// <param name="objectInfo">Информация об объекте.</param>
		/// <exception cref="StorageServerException" />
		public void CryptoGetObjectInfo(Guid sessionID, Guid cryptoID, out string objectInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CryptoProcessing))
				{
					objectInfo = CryptoMethods.GetObjectInfo(cryptoID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cryptoID);
				throw;
			}
		}

		/// <summary>
		/// Открывает курсор данных карточки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="timestamp">Текущий таймстэмп таблиц без изменений-откатов.</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Ответ выдачи курсора см. в библиотеке схемы (cursor.xsd).</remarks>
		public void CursorOpenCardData(Guid sessionID, Guid instanceID, ref long timestamp, out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CursorProcessing))
				{
					// A lambda cannot capture ref or out parameters, so the values go through
					// locals and are copied back after RetryIfFail succeeds.
					long _timestamp = timestamp;
					var _cursorInfo = default(CursorInfo);
					RetryIfFail(() =>
					{
						 _cursorInfo = CursorMethods.OpenCardDataCursor(instanceID, ref _timestamp);
					});
					timestamp = _timestamp;
					cursorInfo = _cursorInfo;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID);
				throw;
			}
		}

		/// <summary>
		/// Открывает курсор данных раздела.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="objectInfo">Информация о разделе.</param>
		/// <param name="readType">Тип чтения данных.</param>
		/// <param name="timestamp">Текущий таймстэмп таблиц без изменений-откатов.</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Ответ выдачи курсора см. в библиотеке схемы (cursor.xsd).</remarks>
		public void CursorOpenSectionData(Guid sessionID, ObjectInfo objectInfo, ReadTypeEnum readType, ref long timestamp, out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CursorProcessing))
				{
					long _timestamp = timestamp;
					var _cursorInfo = default(CursorInfo);
					RetryIfFail(() =>
					{
						_cursorInfo = CursorMethods.OpenSectionCursor(objectInfo, readType, ref _timestamp);
					});
					timestamp = _timestamp;
					cursorInfo = _cursorInfo;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, objectInfo.InstanceID, objectInfo.SectionTypeID, objectInfo.ParentID, readType);
				throw;
			}
		}

		/// <summary>
		/// Читает страницу курсора.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cursorID">Идентификатор курсору.</param>
		/// <param name="pageNum">Номер страницы.</param>
		/// <param name="data">Данные страницы.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="InvalidPageException" />
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML каждой страницы данных курсоров см. библиотеку схемы.</remarks>
		public void CursorReadPage(Guid sessionID, Guid cursorID, uint pageNum, out string data, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CursorProcessing))
				{
					CursorPage page = CursorMethods.ReadPage(cursorID, pageNum);
					data = page.Data;
					usingCompression = page.Compressed;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cursorID, pageNum);
				throw;
			}
		}

		/// <summary>
		/// Возвращает количество страниц постраничного курсора.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cursorID">Идентификатор курсору.</param>
		/// <param name="count">Количество страниц.</param>
		/// <exception cref="StorageServerException" />
		public void CursorGetPageCount(Guid sessionID, Guid cursorID, out uint count)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CursorProcessing))
				{
					// The cursor's Misc value holds the page count, and it is cast to uint for the
					// caller.
					count = (uint)CursorMethods.GetInfo(cursorID).Misc;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cursorID);
				throw;
			}
		}

		/// <summary>
		/// Закрывает курсор. Не имеет значения, какой это был курсор.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="cursorID">Идентификатор курсора.</param>
		/// <exception cref="InvalidCursorException" />
		/// <exception cref="StorageServerException" />
		public void CursorClose(Guid sessionID, Guid cursorID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.CursorProcessing))
				{
					request.Connection.BeginTransaction();
					CursorMethods.CloseStaticCursor(cursorID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cursorID);
				throw;
			}
		}

		/// <summary>
		/// Проверяет, существует ли указанный файл.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <param name="exists">Возвращает true, если файл существует, иначе false.</param>
		/// <exception cref="StorageServerException" />
		public void FileExists(Guid sessionID, Guid fileID, out bool exists)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					exists = FileMethods.Exists(fileID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает информацию о файле.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <param name="fileInfo">Данные файла.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (files.xsd).</remarks>
		public void FileGetInfo(Guid sessionID, Guid fileID, out string fileInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					fileInfo = FileMethods.GetXmlInfo(fileID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает информацию о файле.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <param name="fileInfoXml">Информация о файле.</param>
		/// <exception cref="StorageServerException" />
		public void FileSetInfo(Guid sessionID, Guid fileID, string fileInfoXml)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					var fileInfo = XmlHelper<CalleFen.Platform.Xml.Schemas.FileInfo>.Deserialize(fileInfoXml);
					FileMethods.SetInfo(fileID, fileInfo);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID, fileInfoXml);
				throw;
			}
		}

		/// <summary>
		/// Открывает указанный файл.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <param name="modify">Признак открытия с целью модификации содержимого файла.</param>
		/// <param name="fileHandleID">Идентификатор файлового потока.</param>
		/// <exception cref="StorageServerException" />
		public void FileOpen(Guid sessionID, Guid fileID, bool modify, out Guid fileHandleID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				// A read-only database rejects only openings that modify, so reading stays
				// possible.
				if (modify && sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					fileHandleID = FileMethods.Open(fileID, modify);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID, modify);
				throw;
			}
		}

		/// <summary>
		/// Открывает указанный файл (расширенная операция).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <param name="modify">Признак открытия с целью модификации содержимого файла.</param>
		/// <param name="optionsXml">Дополнительные опции открытия файла.</param>
		/// <param name="fileHandleID">Идентификатор файлового потока.</param>
		/// <exception cref="StorageServerException" />
		public void FileOpenEx(Guid sessionID, Guid fileID, bool modify, string optionsXml, out Guid fileHandleID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (modify && sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					fileHandleID = FileMethods.Open(fileID, modify, optionsXml);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID, modify, optionsXml);
				throw;
			}
		}

		/// <summary>
		/// Закрывает файл, открытый в режиме модификации.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileHandleID">Идентификатор файлового потока.</param>
		/// <param name="commitWrite">Признак фиксации модифицированного файла в хранилище.</param>
		/// <exception cref="StorageServerException" />
		public void FileClose(Guid sessionID, Guid fileHandleID, bool commitWrite)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					FileMethods.Close(fileHandleID, commitWrite);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileHandleID, commitWrite);
				throw;
			}
		}

		/// <summary>
		/// Создаёт новый файл указанного типа.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="name">Имя файла.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <exception cref="StorageServerException" />
		public void FileCreate(Guid sessionID, string name, out Guid fileID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					fileID = FileMethods.Create(name);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, name);
				throw;
			}
		}

		/// <summary>
		/// Создаёт копию указанного файла.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор копируемого файла.</param>
		/// <param name="newFileID">Идентификатор созданной копии файла.</param>
		/// <exception cref="StorageServerException" />
		public void FileCopy(Guid sessionID, Guid fileID, out Guid newFileID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					newFileID = FileMethods.Copy(fileID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID);
				throw;
			}
		}

		/// <summary>
		/// Удаляет файл.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор файла для удаления.</param>
		/// <exception cref="StorageServerException" />
		public void FileDelete(Guid sessionID, Guid fileID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					FileMethods.Delete(fileID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID);
				throw;
			}
		}

		/// <summary>
		/// Читает данные из потока.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="fileHandleID">Идентификатор файлового потока.</param>
		/// <param name="compressed">Флаг того, что данные сжаты.</param>
		/// <param name="fileData">Данные из потока.</param>
		/// <exception cref="StorageServerException" />
		public void FileRead(Guid sessionID, Guid fileHandleID, out bool compressed, out byte[] fileData)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					bool needCompress;
					fileData = FileMethods.Read(fileHandleID, out needCompress);
					// Compression is applied only when the file layer asks for it. Otherwise the
					// bytes go out as stored, and compressed is set to false.
					if (needCompress)
						fileData = CompressHelper.Compress(fileData, sessionParams.MinCompressSize, sessionParams.UseCompression, out compressed);
					else
						compressed = false;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileHandleID);
				throw;
			}
		}

		/// <summary>
		/// Записывает данные в поток.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileHandleID">Идентификатор файлового потока.</param>
		/// <param name="compressed">Флаг того, что данные сжаты.</param>
		/// <param name="fileData">Данные в потоке.</param>
		/// <exception cref="StorageServerException" />
		public void FileWrite(Guid sessionID, Guid fileHandleID, bool compressed, byte[] fileData)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					// Incoming data is decompressed according to the caller's flag before it is
					// written to the stream.
					fileData = CompressHelper.Decompress(fileData, compressed);
					FileMethods.Write(fileHandleID, fileData);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileHandleID);
				throw;
			}
		}

		/// <summary>
		/// Находит файлы, соответствующие указанным параметрам.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="fileSearchXml">Запрос на поиск файлов в виде XML.</param>
		/// <param name="foundFiles">Информация о найденных файлах.</param>
		/// <exception cref="StorageServerException" />
		public void FileFind(Guid sessionID, string fileSearchXml, out string foundFiles)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					FileSearchQuery fileSearchQuery = new FileSearchQuery();
					using (StringReader sr = new StringReader(fileSearchXml))
					using (XmlReader xs = XmlReader.Create(sr))
						fileSearchQuery.Load(xs);

					foundFiles = FileMethods.Find(fileSearchQuery);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Заменяет указанный файл другим.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор заменяемого файла.</param>
		/// <param name="newFileID">Идентификатор файла, которым выполняется замена.</param>
		/// <exception cref="StorageServerException" />
		public void FileReplace(Guid sessionID, Guid fileID, Guid newFileID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					FileMethods.Replace(fileID, newFileID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID, newFileID);
				throw;
			}
		}

		/// <summary>
		/// Показывает превью.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <param name="previewData">Полная информация о превью файла в XML-формате.</param>
		/// <exception cref="StorageServerException" />
		public void FileGetPreview(Guid sessionID, Guid fileID, out string previewData)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID);
				throw;
			}
		}

		/// <summary>
		/// Архивирует указанный файл.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <param name="delay">Признак отложенного архивирования.</param>
		/// <exception cref="StorageServerException" />
		public void FileArchive(Guid sessionID, Guid fileID, bool delay)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					FileMethods.Archive(fileID, delay);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID, delay);
				throw;
			}
		}

		/// <summary>
		/// Архивирует список файлов.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Сприсок фалов, которые нужно заархивировать.</param>
		/// <param name="delay">Признак отложенного архивирования.</param>
		/// <param name="failedItems">Список объектов, при архивации которых были ошибки.</param>
		/// <exception cref="StorageServerException" />
		public void FileArchiveGroup(Guid sessionID, string items, bool delay, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					using (var fileGroupOperation = new FileGroupOperationInfo(items))
					{
						FileMethods.Archive(fileGroupOperation, delay);
						failedItems = fileGroupOperation.GetFailedItemsInfo();
					}
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items, delay);
				throw;
			}
		}

		/// <summary>
		/// Восстанавливает указанный файл из архива.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <param name="delay">Признак отложенного восстановления из архива.</param>
		/// <exception cref="StorageServerException" />
		public void FileDearchive(Guid sessionID, Guid fileID, bool delay)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					FileMethods.Dearchive(fileID, delay);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID, delay);
				throw;
			}
		}

		/// <summary>
		/// Восстанавливает список файлов из архива.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Список файлов.</param>
		/// <param name="delay">Признак отложенного восстановления из архива.</param>
		/// <param name="failedItems">Список файлов, при архивации которых возникла ошибка.</param>
		/// <exception cref="StorageServerException" />
		public void FileDearchiveGroup(Guid sessionID, string items, bool delay, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					using (var fileGroupOperation = new FileGroupOperationInfo(items))
					{
						FileMethods.Dearchive(fileGroupOperation, delay);
						failedItems = fileGroupOperation.GetFailedItemsInfo();
					}
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items, delay);
				throw;
			}
		}

		/// <summary>
		/// Переводит файл в офлайн-состояние.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор файла.</param>
		/// <param name="autoRestore">Восстанавливать ли автоматически при обращении к нему.</param>
		/// <exception cref="StorageServerException" />
		public void FileTakeOffLine(Guid sessionID, Guid fileID, bool autoRestore)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					FileMethods.TakeOffLine(fileID, autoRestore);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID, autoRestore);
				throw;
			}
		}

		/// <summary>
		/// Переводит файлы из списка в офлайн-состояние.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Список файлов, которые нужно перевести в офлайновое состояние.</param>
		/// <param name="autoRestore">Восстанавливать ли автоматически при обращении к нему.</param>
		/// <param name="failedItems">Список файлов, при изменении состояния которых возникла ошибка.</param>
		/// <exception cref="StorageServerException" />
		public void FileTakeOffLineGroup(Guid sessionID, string items, bool autoRestore, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					using (var fileGroupOperation = new FileGroupOperationInfo(items))
					{
						FileMethods.TakeOffLine(fileGroupOperation, autoRestore);
						failedItems = fileGroupOperation.GetFailedItemsInfo();
					}
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items, autoRestore);
				throw;
			}
		}

		/// <summary>
		/// Снимает файл из офлайн-состояния.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="fileID">Идентификатор файла, который нужно вывести из офлайн-состояния.</param>
		/// <exception cref="StorageServerException" />
		public void FileBringOnLine(Guid sessionID, Guid fileID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					FileMethods.BringOnLine(fileID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, fileID);
				throw;
			}
		}

		/// <summary>
		/// Снимает список файлов из офлайн-состояния.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Файлы, которые нужно вывести из офлайн-состояния.</param>
		/// <param name="failedItems">Список файлов, при изменении состояния которых возникла ошибка.</param>
		/// <exception cref="StorageServerException" />
		public void FileBringOnLineGroup(Guid sessionID, string items, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FileProcessing))
				{
					request.Connection.BeginTransaction();
					using (var fileGroupOperation = new FileGroupOperationInfo(items))
					{
						FileMethods.BringOnLine(fileGroupOperation);
						failedItems = fileGroupOperation.GetFailedItemsInfo();
					}
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items);
				throw;
			}
		}

		/// <summary>
		/// Возвращает количество непрочитанных карточек с учётом вложенных папок.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderID">Идентификатор папки.</param>
		/// <param name="unread">Количество непрочитанных элементов.</param>
		/// <exception cref="StorageServerException" />
		public void FolderGetUnreadCount(Guid sessionID, Guid folderID, out int unread)
		{
			// Archived cards are always counted by this overload.
			this.FolderGetUnreadCountEx(sessionID, folderID, true, out unread);
		}

		/// <summary>
		/// Возвращает количество непрочитанных карточек с учётом вложенных папок (расширенная операция).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderID">Идентификатор папки.</param>
		/// <param name="includeArchived">Если = true, то в число входят и архивные карточки.</param>
		/// <param name="unread">Количество непрочитанных элементов.</param>
		/// <exception cref="StorageServerException" />
		public void FolderGetUnreadCountEx(Guid sessionID, Guid folderID, bool includeArchived, out int unread)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					unread = FolderMethods.GetUnreadCount(folderID, includeArchived);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderID);
				throw;
			}
		}

		/// <summary>
		/// Получает списка папок с указанными параметрами.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderIDs">Идентификаторы папок.</param>
		/// <param name="folderInfoOptions">Необходимая информация о папках.</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Ответ выдачи курсора см. в библиотеке схемы (cursor.xsd).</remarks>
		public void FolderGetInfoGroup(Guid sessionID, string folderIDs, string folderInfoOptions, out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				// The folder list is parsed before the session is resolved, so bad XML fails
				// without starting a request.
				var folders = GetGuidArray(folderIDs);

				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					var folderInfos = FolderMethods.GetInfoGroup(folders, folderInfoOptions);

					cursorInfo = FolderInfo.CreateCursor(folderInfos);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderIDs);
				throw;
			}
		}

		/// <summary>
		/// Находит и создаёт атрибут папки указанной карточки (папку на папку).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="cardID">Идентификатор карточки, атрибут папки которой нужно найти.</param>
		/// <param name="shortcutID">Идентификатор атрибута папки.</param>
		/// <exception cref="StorageServerException" />
		public void FolderMakeHardLink(Guid sessionID, Guid cardID, Guid shortcutID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					request.Connection.BeginTransaction();
					FolderMethods.MakeHardLink(cardID, shortcutID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardID, shortcutID);
				throw;
			}
		}

		/// <summary>
		/// Ищет атрибут папки указанной папки (папка на папку).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderCardID">Идентификатор папки, для которой ищется атрибут папки.</param>
		/// <param name="cardID">Карточка на которую указывает атрибут.</param>
		/// <param name="shortcutID">Идентификатор атрибута папки.</param>
		/// <exception cref="StorageServerException" />
		public void FolderFindHardLink(Guid sessionID, Guid folderCardID, Guid cardID, out Guid shortcutID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					// The folder id is used only for error reporting, and the lookup goes by card
					// alone.
					shortcutID = FolderMethods.FindHardLink(cardID, true);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderCardID, cardID);
				throw;
			}
		}

		/// <summary>
		/// Удаляет карточку из указанной папки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="folderCardID">Карточка папки, из которой удаляется атрибут папки.</param>
		/// <param name="cardID">Карточка, для которой удаляется атрибут папки.</param>
		/// <param name="permanent">Флаг того, что карточка должна быть удалена окончательно.</param>
		/// <exception cref="StorageServerException" />
		public void FolderDeleteCard(Guid sessionID, Guid folderCardID, Guid cardID, bool permanent)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					// This path does not begin its own transaction because RetryIfFail opens and
					// commits one for each attempt.
					RetryIfFail(() =>
					{
						FolderMethods.DeleteCard(cardID, permanent);
					});
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderCardID, cardID, permanent);
				throw;
			}
		}

		/// <summary>
		/// Удаляет указанную папку вместе со списком её сборных карточек.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="folderID">Карточка папки, которую нужно удалить.</param>
		/// <param name="permanent">Флаг того, что папка должна быть удалена окончательно.</param>
		/// <exception cref="StorageServerException" />
		public void FolderDelete(Guid sessionID, Guid folderID, bool permanent)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					RetryIfFail(() =>
					{
						FolderMethods.Delete(folderID, permanent);
					});
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderID, permanent);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает все карточки в указанной папке в состояние прочитано/непрочитано.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderID">Карточка папки.</param>
		/// <param name="read">Признак прочитанности.</param>
		/// <exception cref="StorageServerException" />
		public void FolderMarkAll(Guid sessionID, Guid folderID, bool read)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					request.Connection.BeginTransaction();
					FolderMethods.MarkAll(folderID, read);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderID, read);
				throw;
			}
		}

		/// <summary>
		/// Окончательно удаляет карточки, которые в указанной папке были удалены раньше указанной даты.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderID">Карточка папки.</param>
		/// <param name="recursive">Признак того, что нужно выполнять очистку всех вложенных папок.</param>
		/// <param name="maxDate">Дата.</param>
		/// <exception cref="StorageServerException" />
		public void FolderPurge(Guid sessionID, Guid folderID, bool recursive, double maxDate)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					request.Connection.BeginTransaction();
					FolderCleaner folderCleaner = new FolderCleaner(request);
					// A zero date means now, so purging with 0 covers everything deleted up to the
					// moment of the call.
					folderCleaner.Purge(folderID, recursive, maxDate == 0 ? DateTime.Now : DateTime.FromOADate(maxDate));
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderID, recursive, maxDate);
				throw;
			}
		}

		/// <summary>
		/// Копирует папку, включая все вложенные в неё папки и карточки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderID">Идентификатор копируемой папки.</param>
		/// <param name="newParentFolderID">Идентификатор папки, в которую производится копирование.</param>
		/// <param name="newFolderID">Идентификатор созданной копии папки.</param>
		/// <exception cref="StorageServerException" />
		public void FolderCopy(Guid sessionID, Guid folderID, Guid newParentFolderID, out Guid newFolderID)
		{
			// Passing a null name leaves naming to the copy method, and child folders are not
			// copied on this path.
			this.FolderCopyEx(sessionID, folderID, newParentFolderID, null, out newFolderID);
		}

		/// <summary>
		/// Копирует папку, включая все вложенные в неё папки и карточки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderID">Идентификатор копируемой папки.</param>
		/// <param name="newParentFolderID">Идентификатор папки, в которую производится копирование.</param>
		/// <param name="newFolderName">Название папки.</param>
		/// <param name="newFolderID">Идентификатор созданной копии папки.</param>
		/// <exception cref="StorageServerException" />
		public void FolderCopyEx(Guid sessionID, Guid folderID, Guid newParentFolderID, string newFolderName, out Guid newFolderID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					request.Connection.BeginTransaction();
					newFolderID = FolderMethods.CopyFolderEx(folderID, newParentFolderID, newFolderName, false);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderID, newParentFolderID, newFolderName);
				throw;
			}
		}

		/// <summary>
		/// Копирует папку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderID">Идентификатор копируемой папки.</param>
		/// <param name="newParentFolderID">Идентификатор папки, в которую нужно произвести копирование.</param>
		/// <param name="folderOptions">Опции копирования папки.</param>
		/// <param name="newFolderID">Идентификатор созданной копии папки.</param>
		public void FolderCopyData(Guid sessionID, Guid folderID, Guid newParentFolderID, string folderOptions, out Guid newFolderID)
		{
			SessionParameters sessionParams = null;
			FolderOptions folderParams = null;
			string newFolderName = null;
			// Child folders are included by default unless the options explicitly specify
			// otherwise.
			bool includeChildFolders = true;
			try
			{
				// The options are parsed before the session is resolved, so malformed XML fails
				// before any session work.
				using (StringReader sr = new StringReader(folderOptions))
				{
					folderParams = XmlHelper<FolderOptions>.Deserialize(sr);
					if (folderParams.IncludeChildFoldersSpecified)
						includeChildFolders = folderParams.IncludeChildFolders;

					newFolderName = folderParams.NewFolderName;
				}

				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					request.Connection.BeginTransaction();
					newFolderID = FolderMethods.CopyFolderEx(folderID, newParentFolderID, newFolderName, includeChildFolders);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderID, newParentFolderID, newFolderName);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список атрибутов папок, которые указывают на указанную карточку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="folderCardID">Идентификатор папки, для которой ищуться атрибуты папок.</param>
		/// <param name="cardID">Идентификатор карточки, на которую должны указывать атрибуты папок.</param>
		/// <param name="shortcuts">Данные атрибутов папок.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		public void FolderGetShortcuts(Guid sessionID, Guid folderCardID, Guid cardID, out string shortcuts, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.FolderProcessing))
				{
					shortcuts = FolderMethods.FindShortcuts(cardID);
					shortcuts = CompressHelper.Compress(shortcuts, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, folderCardID, cardID);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает дексриптор доступа карточке.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cardID">Идентификатор карточки.</param>
		/// <param name="descBytes">Новый дескриптор доступа.</param>
		/// <param name="securityInfo">Общий флаг информации о безопасности.</param>
		/// <param name="flags">Простой флаг.</param>
		/// <exception cref="StorageServerException" />
		public void FolderSetCardDescriptor(Guid sessionID, Guid cardID, byte[] descBytes, int securityInfo, int flags)
		{
			Guid descriptorID;
			byte[] newDescBytes;
			// The flags argument is not forwarded, and the security info goes to the extended
			// setter as given.
			this.SecuritySetObjectDescriptorEx(sessionID, SecureObjectEnum.Card, cardID, Guid.Empty, descBytes, securityInfo, out descriptorID, out newDescBytes);
		}

		/// <summary>
		/// Возвращает списка карточек, на которые указывают связи указанной карточки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="instanceID">Идентификатор карточки, связи для которой нужно получить.</param>
		/// <param name="toCard">Указывает, каким типом связей принадлежит карточко переданной в качестве параметра instanceId.</param>
		/// <param name="linkTypes">Типы связей, которые нужно найти.</param>
		/// <param name="maxDistance">Количество линков охвата (если = -1, то неограничено).</param>
		/// <param name="linksData">Информация о найденных связях.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (cardlinks.xsd).</remarks>
		public void LinkGetCardInfo(Guid sessionID, Guid instanceID, bool toCard, int linkTypes, int maxDistance, out string linksData, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LinkProcessing))
				{
					linksData = LinkMethods.GetCardLinks(instanceID, toCard, linkTypes, maxDistance);
					linksData = CompressHelper.Compress(linksData, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID, toCard, linkTypes, maxDistance);
				throw;
			}
		}

		/// <summary>
		/// Удаляет ссылку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="sectionTypeID">Идентификатор секции, содержащей связь.</param>
		/// <param name="rowID">Идентификатор поля, содержащего связь.</param>
		/// <param name="fieldName">Имя поля-связи.</param>
		/// <exception cref="StorageServerException" />
		public void LinkClear(Guid sessionID, Guid sectionTypeID, Guid rowID, string fieldName)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LinkProcessing))
				{
					// The link is cleared with no explicit transaction on this path.
					LinkMethods.ClearLink(rowID, sectionTypeID, fieldName);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID, fieldName);
				throw;
			}
		}

		/// <summary>
		/// Возвращает карточку, на которую указывает связь указанной карточки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="instanceID">Идентификатор карточки, родителя которой нужно получить.</param>
		/// <param name="sourceInstanceID">Идентификатор найденной карточки.</param>
		/// <param name="sourceRowID">Идентификатор найденной строки.</param>
		/// <param name="sourceFieldID">Идентификатор поля-связи.</param>
		/// <param name="sourceSectionID">Идетификатор раздела, содержащего требуемый объект.</param>
		/// <exception cref="StorageServerException" />
		public void LinkGetParent(Guid sessionID, Guid instanceID, out Guid sourceInstanceID, out Guid sourceRowID, out Guid sourceFieldID, out Guid sourceSectionID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LinkProcessing))
				{
					LinkMethods.GetParent(instanceID, out sourceInstanceID, out sourceRowID, out sourceFieldID, out sourceSectionID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает блокировку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="resourceID">Идентификатор ресурса.</param>
		/// <param name="resType">Тип ресурса.</param>
		/// <param name="sectionTypeID">Разедл, содержащий ресурс.</param>
		/// <param name="instanceID">Карточка, содержащая ресурс.</param>
		/// <param name="checkOut">Если true, то карточка будет редактироваться и нужно установить признак редактирования.</param>
		/// <exception cref="StorageServerException" />
		public void LockSet(Guid sessionID, Guid resourceID, ResourceTypeEnum resType, Guid sectionTypeID, Guid instanceID, bool checkOut)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LockProcessing))
				{
					request.Connection.BeginTransaction();
					LockMethods.Lock(resourceID, resType, LockTypeEnum.Exclusive, sectionTypeID, instanceID, checkOut);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, resourceID, resType, sectionTypeID, instanceID, checkOut);
				throw;
			}
		}

		/// <summary>
		/// Снимает блокировку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="resourceID">Идентификатор ресурса.</param>
		/// <param name="forceUnlock">Если True, то нужно устанавливать блокировку независимо от уже установленной.</param>
		/// <exception cref="StorageServerException" />
		public void LockClear(Guid sessionID, Guid resourceID, bool forceUnlock)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LockProcessing))
				{
					request.Connection.BeginTransaction();
					LockMethods.Unlock(resourceID, LockTypeEnum.Exclusive, forceUnlock);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, resourceID, forceUnlock);
				throw;
			}
		}

		/// <summary>
		/// Снимает блокировки с группы карточек.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="items">Ресурсы с карточками, запись в которые которые нужно снять.</param>
		/// <param name="forceUnlock">Если True, то блокировку нужно снимать принудительно.</param>
		/// <param name="failedItems">Ресурсы с карточками, у которых не удалось снять блокировку.</param>
		public void LockClearGroup(Guid sessionID, string items, bool forceUnlock, out string failedItems)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LockProcessing))
				{
					request.Connection.BeginTransaction();
					// The lock list is parsed inside the transaction, and the failed items are
					// collected before the commit.
					var lockGroupOperation = new LockGroupOperationInfo(items);
					LockMethods.UnlockGroup(lockGroupOperation, LockTypeEnum.Exclusive, forceUnlock);
					failedItems = lockGroupOperation.GetFailedItemsInfo();

					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, items, forceUnlock);
				throw;
			}
		}

		/// <summary>
		/// Возвращает статус блокировки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="resourceID">Идентификатор ресурса.</param>
		/// <param name="lockStatus">Тип блокировки.</param>
		/// <param name="ownerName">Имя пользователя, установившего блокировку.</param>
		/// <exception cref="StorageServerException" />
		public void LockGetInfo(Guid sessionID, Guid resourceID, out LockStatusEnum lockStatus, out string ownerName)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LockProcessing))
				{
					LockMethods.GetStatus(resourceID, out lockStatus, out ownerName);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, resourceID);
				throw;
			}
		}

		/// <summary>
		/// Получает список заблокированих ресурсов указанного типа.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="currentUserOnly">Возвращать ли объекты только текущего пользователя.</param>
		/// <param name="allTypes">Возвращать ли все типы объектов.</param>
		/// <param name="resType">Тип объекта.</param>
		/// <param name="lockedObjects">Список объектов.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>
		/// В имени пользователя всегда учитывается его имя, с последующим 
		/// наклонным слешем имя сервера, если пользователь принадлежит серверу.
		/// <para>Формат XML см. библиотеку схемы (lockedobjects.xsd).</para>
		/// </remarks>
		public void LockGetList(Guid sessionID, bool currentUserOnly, bool allTypes, ResourceTypeEnum resType, out string lockedObjects, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LockProcessing))
				{
					lockedObjects = LockMethods.GetObjects(currentUserOnly, allTypes, resType);
					lockedObjects = CompressHelper.Compress(lockedObjects, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, currentUserOnly, allTypes, resType);
				throw;
			}
		}

		/// <summary>
		/// Записывает событие в журнал.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="resourceID">Идентификатор ресурса, с которым связано событие.</param>
		/// <param name="typeID">Идентификатор типа объекта.</param>
		/// <param name="parentID">Идентификатор объекта, с которым связано событие.</param>
		/// <param name="eventType">Тип сообщения.</param>
		/// <param name="operation">Код сообщения.</param>
		/// <param name="eventMsg">Текст сообщения без подстановки параметров.</param>
		/// <param name="eventData">Строка параметров (если их нет, то пустая строка).</param>
		/// <exception cref="StorageServerException" />
		public void LogWrite(Guid sessionID, Guid resourceID, Guid typeID, Guid parentID, EventTypeEnum eventType, uint operation, string eventMsg, string eventData)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LogProcessing))
				{
					request.Connection.BeginTransaction();
					// The numeric operation code is mapped to an operation id, and the event data
					// string is converted before logging.
					LogMethods.LogApplicationMessage(eventType, LogMethods.GetLogOperationId((EventOperationEnum)(int)operation),
						0, typeID, resourceID, parentID, Guid.Empty, eventMsg, LogMethods.ConvertEventData(eventData));
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, resourceID, typeID, parentID, eventType, operation, eventMsg, eventData);
				throw;
			}
		}

		/// <summary>
		/// Записывает событие в журнал (расширенная операция).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="resourceID">Идентификатор ресурса, с которым связано событие.</param>
		/// <param name="typeID">Идентификатор типа объекта.</param>
		/// <param name="parentID">Идентификатор объекта, с которым связано событие.</param>
		/// <param name="eventType">Тип сообщения.</param>
		/// <param name="operationId">Код сообщения.</param>
		/// <param name="eventMsg">Текст сообщения без подстановки параметров.</param>
		/// <param name="eventData">Строка параметров (если их нет, то пустая строка).</param>
		/// <exception cref="StorageServerException" />
		public void LogWriteEx(Guid sessionID, Guid resourceID, Guid typeID, Guid parentID, EventTypeEnum eventType, Guid operationId, string eventMsg, string eventData)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LogProcessing))
				{
					request.Connection.BeginTransaction();
					LogMethods.LogApplicationMessage(eventType, operationId, 0, typeID, resourceID, parentID, Guid.Empty, eventMsg, eventData);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, resourceID, typeID, parentID, eventType, operationId, eventMsg, eventData);
				throw;
			}
		}

		/// <summary>
		/// Возвращает указанное событие из журнала.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="messageID">Идентификатор сообщения.</param>
		/// <param name="messageData">Данные сообщения.</param>
		/// <exception cref="StorageServerException" />
		public void LogRead(Guid sessionID, int messageID, out string messageData)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LogProcessing))
				{
					messageData = LogMethods.GetLogMessage(messageID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, messageID);
				throw;
			}
		}

		/// <summary>
		/// Очищает журнал по шаблону.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="logRequestXml">XML шаблон для очистки журнала.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (log.xsd).</remarks>
		public void LogClear(Guid sessionID, string logRequestXml)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LogProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, logRequestXml);
				throw;
			}
		}

		/// <summary>
		/// Возвращает указанные сообщения из журнала соответствующие переданному шаблону.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="logRequestXml">XML шаблон для поиска событий в журнале.</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (log.xsd).</remarks>
		public void LogFind(Guid sessionID, string logRequestXml, out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LogProcessing))
				{
					cursorInfo = LogMethods.FindLogMessages(logRequestXml);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, logRequestXml);
				throw;
			}
		}

		/// <summary>
		/// Возвращает стратегию управления журналом.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="logStrategy">Стратегия ведения журнала.</param>
		/// <param name="clearLogStrategy">Стратегия очистки журнала.</param>
		/// <param name="clearLogMaxCount">Число записей, превышение которого приводит к активации удаления старых записей.</param>
		/// <param name="clearLogCutCount">Число удаляемых записей журнала, необходимых для активации их удаления, при достижении clearLogMaxCount.</param>
		/// <param name="clearLogCutDays">Число дней недельной давности, при достижении которых активируется удаление записей журнала.</param>
		public void LogGetStrategy(Guid sessionID, out LogStrategyEnum logStrategy, out ClearLogStrategyEnum clearLogStrategy, out int clearLogMaxCount, out int clearLogCutCount, out int clearLogCutDays)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LogProcessing))
				{
					LogMethods.GetLogStrategy(out logStrategy, out clearLogStrategy, out clearLogMaxCount, out clearLogCutCount, out clearLogCutDays);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает стратегию управления журналом. Анализатор событий: если стратегия управления журналом SLS_LogOldRecords, 
		/// то журнал очищается автоматически; если стратегия управления журналом SLS_NoLogging, то журнал не ведется.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="logStrategy">Стратегия ведения журнала.</param>
		/// <param name="clearLogStrategy">Стратегия очистки журнала.</param>
		/// <param name="clearLogMaxCount">Количество записей в журнале, превышение которого приводит к активации удаления старых записей. Если параметр принимает значение = -1, то проверка количества записей в журнале блокируется.</param>
		/// <param name="clearLogCutCount">Количество удаляемых записей журнала, необходимых для активации их удаления, при достижении clearLogMaxCount. Если параметр принимает значение = -1, то проверка количества записей в журнале блокируется.</param>
		/// <param name="clearLogCutDays">Количество дней недельной давности, при достижении которых активируется удаление записей журнала. Если параметр принимает значение = -1, то проверка времени записи событий в журнале блокируется.</param>
		/// <exception cref="StorageServerException" />
		public void LogSetStrategy(Guid sessionID, LogStrategyEnum logStrategy, ClearLogStrategyEnum clearLogStrategy, int clearLogMaxCount, int clearLogCutCount, int clearLogCutDays)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.LogProcessing))
				{
					request.Connection.BeginTransaction();
					LogMethods.SetLogStrategy(logStrategy, clearLogStrategy, clearLogCutCount, clearLogCutDays);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, logStrategy, clearLogStrategy, clearLogMaxCount, clearLogCutCount, clearLogCutDays);
				throw;
			}
		}

		/// <summary>
		/// Возвращает статус номера.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="zoneName">Имя зоны (задается только при numeratorType=SNUMBER_TYPE_PER_ZONE).</param>
		/// <param name="number">Контролируемый номер.</param>
		/// <param name="numberStatus">Статус номера.</param>
		/// <exception cref="StorageServerException" />
		public void NumGetNumberStatus(Guid sessionID, Guid numeratorID, string zoneName, int number, out NumberStatusEnum numberStatus)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					numberStatus = NumeratorMethods.GetNumberStatus(numeratorID, zoneName, number);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, zoneName, number);
				throw;
			}
		}

		/// <summary>
		/// Возвращает статусы набора номеров в текущей зоне.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="zoneName">Имя зоны.</param>
		/// <param name="firstNumber">Первый контролируемый номер.</param>
		/// <param name="lastNumber">Последний контролируемый номер.</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Ответ выдачи курсора см. в библиотеке схемы (cursor.xsd).</remarks>
		public void NumGetNumbersStatus(Guid sessionID, Guid numeratorID, string zoneName, int firstNumber, int lastNumber, out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					cursorInfo = NumeratorMethods.GetNumbersStatus(numeratorID, zoneName, firstNumber, lastNumber);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, zoneName, firstNumber, lastNumber);
				throw;
			}
		}

		/// <summary>
		/// Возвращает номер по ID на указанном нумераторе в текущей зоне.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="zoneName">Имя зоны (задается только при zoneID=GUID_NULL).</param>
		/// <param name="numberID">Идентификатор номера.</param>
		/// <param name="number">Номер.</param>
		/// <exception cref="StorageServerException" />
		public void NumGetNumberByID(Guid sessionID, Guid numeratorID, string zoneName, Guid numberID, out int number)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					number = NumeratorMethods.GetNumberByID(numeratorID, zoneName, numberID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, zoneName, numberID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает ID соответствующего номера.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="zoneID">Идентификатор зоны.</param>
		/// <param name="number">Номер.</param>
		/// <param name="numberID">Идентификатор номера.</param>
		/// <exception cref="StorageServerException" />
		public void NumGetNumberID(Guid sessionID, Guid numeratorID, Guid zoneID, int number, out Guid numberID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					numberID = NumeratorMethods.GetNumberID(numeratorID, zoneID, number);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, zoneID, number);
				throw;
			}
		}

		/// <summary>
		/// Изменяет левую границу диапазона нумератора.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="newLeftBound">Новое значение левой границы.</param>
		/// <param name="forceChange">Значение true, если возможно изменение границ диапазона. Если границы диапазона нельзя изменить (например, есть номера вне нового диапазона), то значение false.</param>
		/// <exception cref="StorageServerException" />
		public void NumChangeLeftBound(Guid sessionID, Guid numeratorID, int newLeftBound, bool forceChange)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					request.Connection.BeginTransaction();
					NumeratorMethods.ChangeLeftBound(numeratorID, newLeftBound, forceChange);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, newLeftBound, forceChange);
				throw;
			}
		}

		/// <summary>
		/// Изменяет правую границу диапазона нумератора.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="newRightBound">Новое значение правой границы.</param>
		/// <param name="forceChange">Значение true, если возможно изменение границ диапазона. Если границы диапазона нельзя изменить (например, есть номера вне нового диапазона), то значение false.</param>
		/// <exception cref="StorageServerException" />
		public void NumChangeRightBound(Guid sessionID, Guid numeratorID, int newRightBound, bool forceChange)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					request.Connection.BeginTransaction();
					NumeratorMethods.ChangeRightBound(numeratorID, newRightBound, forceChange);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, newRightBound, forceChange);
				throw;
			}
		}

		/// <summary>
		/// Находит первый свободный номер из диапазона (в случае номерных групп (нумераторы с ответственными группами)  сначала ищутся номера, 
		/// выделенные текущему пользователю (или группе ответственных за указанный номер)) и возвращает его. 
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="zoneName">Имя зоны (задается только при numeratorType=SNUMBER_TYPE_PER_ZONE).</param>
		/// <param name="userID">Идентификатор сотрудника.</param>
		/// <param name="number">Найденный номер.</param>
		/// <param name="numberID">Идентификатор номера.</param>
		/// <exception cref="StorageServerException" />
		public void NumGetFirstFree(Guid sessionID, Guid numeratorID, string zoneName, Guid userID, out int number, out Guid numberID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					numberID = NumeratorMethods.GetFirstFree(numeratorID, zoneName, userID, out number);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, zoneName, userID);
				throw;
			}
		}

		/// <summary>
		/// Находит последний свободный номер из диапазона (в случае номерных групп (нумераторы с ответственными группами)  сначала ищутся номера, 
		/// выделенные текущему пользователю(или группе ответственных за указанный номер)) и возвращает его.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="zoneName">Имя зоны (задается только при numeratorType=SNUMBER_TYPE_PER_ZONE).</param>
		/// <param name="userID">Идентификатор сотрудника.</param>
		/// <param name="number">Найденный номер.</param>
		/// <param name="numberID">Идентификатор номера.</param>
		/// <exception cref="StorageServerException" />
		public void NumGetLastFree(Guid sessionID, Guid numeratorID, string zoneName, Guid userID, out int number, out Guid numberID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					numberID = NumeratorMethods.GetLastFree(numeratorID, zoneName, userID, out number);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, zoneName, userID);
				throw;
			}
		}

		/// <summary>
		/// Выделяет номер в текущей зоне или проверяет, может ли назначением нумератор номер конкретному пользователю
		/// либо пользователю из другой зоны.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="userID">Идентификатор сотрудника.</param>
		/// <param name="zoneName">Имя зоны (задается только при numeratorType=SNUMBER_TYPE_PER_ZONE).</param>
		/// <param name="number">Выделяемый номер.</param>
		/// <param name="numberID">Идентификатор номера.</param>
		/// <exception cref="StorageServerException" />
		public void NumAllocateNumber(Guid sessionID, Guid numeratorID, Guid userID, string zoneName, int number, out Guid numberID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					request.Connection.BeginTransaction();
					numberID = NumeratorMethods.AllocateNumber(numeratorID, zoneName, userID, number);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, userID, zoneName, number);
				throw;
			}
		}

		/// <summary>
		/// Выделяет набор номеров в текущей зоне.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="userID">Идентификатор сотрудника.</param>
		/// <param name="zoneName">Имя зоны (задается только при numeratorType=SNUMBER_TYPE_PER_ZONE).</param>
		/// <param name="firstNumber">Первый выделяемый номер из набора.</param>
		/// <param name="lastNumber">Последний выделяемый номер из набора.</param>
		/// <exception cref="StorageServerException" />
		public void NumAllocateNumbers(Guid sessionID, Guid numeratorID, Guid userID, string zoneName, int firstNumber, int lastNumber)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					request.Connection.BeginTransaction();
					NumeratorMethods.AllocateNumbers(numeratorID, zoneName, userID, firstNumber, lastNumber);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, userID, zoneName, firstNumber, lastNumber);
				throw;
			}
		}

		/// <summary>
		/// Освобождает номер с заданным номером в текущей зоне.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="zoneName">Имя зоны (задается только при numeratorType=SNUMBER_TYPE_PER_ZONE).</param>
		/// <param name="number">Освобождаемый номер.</param>
		/// <exception cref="StorageServerException" />
		public void NumReleaseNumber(Guid sessionID, Guid numeratorID, string zoneName, int number)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					request.Connection.BeginTransaction();
					NumeratorMethods.ReleaseNumber(numeratorID, zoneName, number);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, zoneName, number);
				throw;
			}
		}

		/// <summary>
		/// Освобождает номер с указанным ID на указанном нумераторе в текущей зоне.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="numberID">Идентификатор номера.</param>
		/// <exception cref="StorageServerException" />
		public void NumReleaseNumberByID(Guid sessionID, Guid numeratorID, Guid numberID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					request.Connection.BeginTransaction();
					NumeratorMethods.ReleaseNumberByID(numeratorID, numberID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, numberID);
				throw;
			}
		}

		/// <summary>
		/// Освобождает набор номеров в текущей зоне.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="numeratorID">Идентификатор нумератора.</param>
		/// <param name="zoneName">Имя зоны.</param>
		/// <param name="firstNumber">Первый освобождаемый номер.</param>
		/// <param name="lastNumbers">Последний освобождаемый номер.</param>
		/// <exception cref="StorageServerException" />
		public void NumReleaseNumbers(Guid sessionID, Guid numeratorID, string zoneName, int firstNumber, int lastNumbers)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.NumeratorProcessing))
				{
					request.Connection.BeginTransaction();
					NumeratorMethods.ReleaseNumbers(numeratorID, zoneName, firstNumber, lastNumbers);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, numeratorID, zoneName, firstNumber, lastNumbers);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список отчётов.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="reportList">Список отчётов.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (reports.xsd).</remarks>
		public void ReportGetList(Guid sessionID, out string reportList)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.ReportProcessing))
				{
					reportList = ReportMethods.ListReports();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает данные отчета.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="reportID">Идентификатор отчета.</param>
		/// <param name="reportInfo">Данные отчета.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (reports.xsd).</remarks>
		public void ReportGetInfo(Guid sessionID, Guid reportID, out string reportInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.ReportProcessing))
				{
					reportInfo = ReportMethods.GetReportInfo(reportID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, reportID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает данные для построения отчёта.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="reportID">Идентификатор отчёта.</param>
		/// <param name="methodCall">Параметры метода, выбирающего данные (не используется).</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Ответ выдачи курсора см. в библиотеке схемы (cursor.xsd).</remarks>
		public void ReportGetData(Guid sessionID, Guid reportID, string methodCall, out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.ReportProcessing))
				{
					// An empty or null method call means no parameters, so null is passed on.
					var methodCallInfo = string.IsNullOrEmpty(methodCall) ? null : new MethodCallInfo(methodCall);

					cursorInfo = ReportMethods.GetReportData(reportID, methodCallInfo);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, reportID, methodCall);
				throw;
			}
		}

		/// <summary>
		/// Создаёт новую строку раздела и при необходимости добавялет её в древовидный реестр.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowID">Идентификатор строки для копирования (может быть Guid.Empty).</param>
		/// <param name="instanceID">Идентификатор карточки, к которой относится раздел.</param>
		/// <param name="parentRowID">Идентификатор родительской строки.</param>
		/// <param name="parentTreeRowID">Идентификатор родительской древовидной строки.</param>
		/// <param name="newRowID">Идентификатор созданной строки.</param>
		public void RowCreate(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid instanceID, Guid parentRowID, Guid parentTreeRowID, out Guid newRowID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					// The out parameter is assigned only after the retried operation commits,
					// because a lambda cannot write to an out parameter directly.
					var _newRowID = Guid.Empty;
					RetryIfFail(() =>
					{
						_newRowID = RowMethods.AddRow(sectionTypeID, rowID, instanceID, parentRowID, parentTreeRowID);
					});
					newRowID = _newRowID;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID, instanceID, parentRowID, parentTreeRowID);
				throw;
			}
		}

		/// <summary>
		/// Удаляет строку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowID">Идентификатор строки.</param>
		public void RowDelete(Guid sessionID, Guid sectionTypeID, Guid rowID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					RetryIfFail(() =>
					{
						RowMethods.DeleteRow(sectionTypeID, rowID, true);
					});
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID);
				throw;
			}
		}

		/// <summary>
		/// Проверяет существование строки в таблице.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowID">Идентификатор строки.</param>
		/// <param name="exists">Возвращает true или false.</param>
		public void RowExists(Guid sessionID, Guid sectionTypeID, Guid rowID, out bool exists)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					exists = RowMethods.Exists(sectionTypeID, rowID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID);
				throw;
			}
		}

		/// <summary>
		/// Перемещает строку в новую, указанную папку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowID">Идентификатор строки.</param>
		/// <param name="newParentRowID">Идентификатор новой родительской строки.</param>
		/// <param name="newParentTreeRowID">Идентификатор нового родительского строки дерева.</param>
		/// <exception cref="StorageServerException" />
		public void RowMove(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid newParentRowID, Guid newParentTreeRowID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					RetryIfFail(() =>
					{
						RowMethods.MoveRow(sectionTypeID, rowID, newParentRowID, newParentTreeRowID);
					});
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID, newParentRowID, newParentTreeRowID);
				throw;
			}
		}

		/// <summary>
		/// Копирует строку.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowID">Идентификатор копируемой строки.</param>
		/// <param name="newRowID">Идентификатор созданной строки.</param>
		/// <param name="newInstanceID">Идентификатор карточки, соответствующий созданному разделу.</param>
		/// <param name="newParentRowID">Идентификатор родительской строки для созданной строки.</param>
		/// <param name="newParentTreeRowID">Идентификатор родительской древовидной строки для созданной строки.</param>
		/// <param name="newServerRowID">Идентификатор строки на сервере.</param>
		/// <exception cref="StorageServerException" />
		public void RowCopy(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid newRowID, Guid newInstanceID, Guid newParentRowID, Guid newParentTreeRowID, out Guid newServerRowID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					var _newServerRowID = Guid.Empty;
					RetryIfFail(() =>
					{
						_newServerRowID = RowMethods.CopyRow(sectionTypeID, rowID, newRowID, newInstanceID, 
							newParentRowID, newParentTreeRowID);
					});
					newServerRowID = _newServerRowID;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID, newRowID, newInstanceID, 
					newParentRowID, newParentTreeRowID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает информацию о строке таблицы.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowID">Строка, данные которой нужно получить.</param>
		/// <param name="instanceID">Карточка секции.</param>
		/// <param name="parentRowID">Идентификатор родительской строки (если -1, то родительская строка для данной карточки отсутствует).</param>
		/// <param name="parentTreeRowID">Идентификатор родительской древовидной строки (если -1, значит, родительская строка дерева для данной карточки отсутствует).</param>
		/// <exception cref="StorageServerException" />
		public void RowGetInfo(Guid sessionID, Guid sectionTypeID, Guid rowID, out Guid instanceID, out Guid parentRowID, out Guid parentTreeRowID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					// The row version comes back from the lookup but is not returned to the
					// caller.
					long version;
					RowMethods.GetRowInfo(sectionTypeID, rowID, out instanceID, out parentRowID, out parentTreeRowID, out version);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает данные указанной строки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowID">Идентификатор строки карточки.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="rowData">Данные строки.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (cardsections.xsd).</remarks>
		public void RowGetData(Guid sessionID, Guid sectionTypeID, Guid rowID, Guid instanceID, out string rowData, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					rowData = RowMethods.GetRowData(sectionTypeID, rowID, instanceID);
					rowData = CompressHelper.Compress(rowData, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID, instanceID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает данные указанной строки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="instanceID">Идентификатор карточки.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowData">Данные строки.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (cardsections.xsd).</remarks>
		public void RowGetDataByInstanceID(Guid sessionID, Guid instanceID, Guid sectionTypeID, out string rowData, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					// The row is located from the card and the section before its data is read.
					Guid rowID = RowMethods.GetInstanceRowID(instanceID, sectionTypeID);
					rowData = RowMethods.GetRowData(sectionTypeID, rowID, instanceID);
					rowData = CompressHelper.Compress(rowData, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID, sectionTypeID);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает данные строки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowID">Идентификатор строки.</param>
		/// <param name="rowData">Данные строки.</param>
		public void RowSetData(Guid sessionID, Guid sectionTypeID, Guid rowID, string rowData)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					// The row data write is retried as a whole on deadlock, inside a transaction
					// managed by RetryIfFail.
					RetryIfFail(() =>
					{
						RowMethods.SetRowData(sectionTypeID, rowID, rowData);
					});
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает цепочку родительских строк указанной строки.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="sectionTypeID">Идентификатор секции.</param>
		/// <param name="rowID">Идентификатор строки.</param>
		/// <param name="hierarchyData">Данные иерархии.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (cardsections.xsd).</remarks>
		public void RowGetHierarchy(Guid sessionID, Guid sectionTypeID, Guid rowID, out string hierarchyData)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.DataProcessing))
				{
					hierarchyData = RowMethods.GetRowHierarchy(sectionTypeID, rowID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, sectionTypeID, rowID);
				throw;
			}
		}

		/// <summary>
		/// Сохраняет пользовательский запрос.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="instanceID">Идентификатор карточки (нужно для проверки прав доступа, может быть Guid.Empty, если проверка прав доступа не требуется).</param>
		/// <param name="sectionTypeID">Раздел, к которому выполняется запрос.</param>
		/// <param name="filter">Пользовательский запрос.</param>
		/// <param name="rows">Список строк.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		public void SearchRows(Guid sessionID, Guid instanceID, Guid sectionTypeID, string filter, out string rows, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					SearchRowsRequest searchRequest = new SearchRowsRequest(filter);
					rows = searchRequest.ExecuteRows(sectionTypeID, instanceID);
					rows = CompressHelper.Compress(rows, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, instanceID, sectionTypeID, filter);
				throw;
			}
		}

		/// <summary>
		/// Получает список карточек по пользовательскому запросу.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="filter">Пользовательский запрос.</param>
		/// <param name="cards">Список карточек.</param>
		/// <param name="usingCompression">Флаг того, что данные сжаты.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (search.xsd).</remarks>
		public void SearchCards(Guid sessionID, string filter, out string cards, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					var searchRequest = new SearchCardsRequest(filter);
					cards = searchRequest.ExecuteCards();
					cards = CompressHelper.Compress(cards, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, filter);
				throw;
			}
		}

		/// <summary>
		/// Ищет публикацию по пользовательскому запросу.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="filter">Пользовательский запрос.</param>
		/// <param name="loadFilter">Загружать ли запрос.</param>
		/// <param name="folderID">Идентификатор папки.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (search.xsd).</remarks>
		public void SearchCardsToFolder(Guid sessionID, string filter, bool loadFilter, Guid folderID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					// Load mode is chosen by the loadFilter flag, and no extra parameters are
					// passed.
					var searchRequest = new SearchCardsRequest(filter, loadFilter ? SearchFlagEnum.Load : SearchFlagEnum.None, null);
					searchRequest.ExecuteCardsToStore(folderID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, filter, loadFilter, folderID);
				throw;
			}
		}

		/// <summary>
		/// Ищет публикации в соответствии с настроенными параметрами контрола.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="query">Пользовательский запрос.</param>
		/// <param name="flags">Дополнительные опции.</param>
		/// <param name="parameters">Дополнительные параметры (на данный момент не используются).</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>
		/// Ответ выдачи курсора см. в библиотеке схемы (cursor.xsd).
		/// <para>Формат XML см. библиотеку схемы (search.xsd).</para>
		/// </remarks>
		public void SearchCardsEx(Guid sessionID, string query, int flags, string parameters, out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					var methodCallInfo = string.IsNullOrEmpty(parameters) ? null : new MethodCallInfo(parameters);

					var searchRequest = new SearchCardsRequest(query, (SearchFlagEnum)flags, methodCallInfo);
					cursorInfo = searchRequest.ExecuteCardsToCursor();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, query, flags, parameters);
				throw;
			}
		}

		/// <summary>
		/// Ищет публикации.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="query">Пользовательский запрос.</param>
		/// <param name="flags">Дополнительные опции.</param>
		/// <param name="parameters">Дополнительные параметры (на данный момент не используются).</param>
		/// <param name="storeID">Идентификатор хранилища.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (search.xsd).</remarks>
		public void SearchCardsToStore(Guid sessionID, string query, int flags, string parameters, Guid storeID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					var methodCallInfo = string.IsNullOrEmpty(parameters) ? null : new MethodCallInfo(parameters);

					var searchRequest = new SearchCardsRequest(query, (SearchFlagEnum)flags, methodCallInfo);
					searchRequest.ExecuteCardsToStore(storeID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, query, flags, parameters, storeID);
				throw;
			}
		}

		/// <summary>
		/// Создаёт запрос на поиск публикаций.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="queryID">Идентификатор запроса на поиск публикаций.</param>
		/// <param name="query">Пользовательский запрос.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы (search.xsd).</remarks>
		public void SearchCreate(Guid sessionID, Guid queryID, string query)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				{
					var searchRequest = new SearchCardsRequest(query, queryID);
					searchRequest.CreateSearch();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, queryID, query);
				throw;
			}
		}

		/// <summary>
		/// Удаляет запрос на поиск публикаций.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="queryID">Идентификатор запроса.</param>
		/// <exception cref="StorageServerException" />
		public void SearchDelete(Guid sessionID, Guid queryID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				{
					var searchRequest = new SearchCardsRequest(queryID);
					searchRequest.DeleteSearch();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, queryID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает схему безопасности, установленную на базу данных.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="securitySchema">Схема безопасности.</param>
		/// <exception cref="StorageServerException" />
		public void SecurityGetSchema(Guid sessionID, out string securitySchema)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.SecurityProcessing))
					securitySchema = sessionParams.Base.SecuritySchema;
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Проверяет, является ли текущий пользователь системным администратором.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="isAdmin">Флаг того, что текущий пользователь является системным администратором.</param>
		/// <exception cref="StorageServerException" />
		public void SecurityIsAdmin(Guid sessionID, out bool isAdmin)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.SecurityProcessing))
					isAdmin = sessionParams.User.IsAdmin;
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Проверяет права доступа.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="objectType">Уровень безопасности, на котором выполняется проверка прав доступа.</param>
		/// <param name="locationID">Идентификатор размещения (может быть Guid.Empty).</param>
		/// <param name="objectID">Идентификатор защищаемого объекта (необходим для проверки привязки к папкам).</param>
		/// <param name="accessMask">Запрашиваегые права доступа.</param>
		/// <param name="allowed">Признак предоставления прав доступа.</param>
		/// <exception cref="StorageServerException" />
		public void SecurityCheckAccess(Guid sessionID, SecureObjectEnum objectType, Guid locationID, Guid objectID, uint accessMask, out bool allowed)
		{
			uint allowedMask;
			// The property id is always Guid.Empty on this path.
			this.SecurityCheckAccessEx(sessionID, objectType, locationID, objectID, Guid.Empty, accessMask, out allowed, out allowedMask);
		}

		/// <summary>
		/// Проверяет права доступа (расширенная операция).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="objectType">Уровень безопасности, на котором выполняется проверка прав доступа.</param>
		/// <param name="locationID">Идентификатор размещения (может быть Guid.Empty).</param>
		/// <param name="objectID">Идентификатор защищаемого объекта (необходим для проверки привязки к папкам).</param>
		/// <param name="propID">Идентификатор свойства (пока не используется и должно быть Guid.Empty).</param>
		/// <param name="accessMask">Запрашиваегые права доступа.</param>
		/// <param name="allowed">Признак предоставления прав доступа.</param>
		/// <param name="allowedMask">Предоставленные права доступа.</param>
		/// <exception cref="StorageServerException" />
		public void SecurityCheckAccessEx(Guid sessionID, SecureObjectEnum objectType, Guid locationID, Guid objectID, Guid propID, uint accessMask, out bool allowed, out uint allowedMask)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.SecurityProcessing))
				{
					var securableObject = new SecureObject(objectType, objectID, locationID);
					AccessRights _allowedMask;
					allowed = SecurityMethods.AccessCheckObject(securableObject, propID, (AccessRights)(int)accessMask, out _allowedMask, false);
					allowedMask = (uint)(int)_allowedMask;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, objectType, locationID, objectID, accessMask);
				throw;
			}
		}

		/// <summary>
		/// Возвращает дескриптор доступа объекта.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="objectType">Тип защищаемого объекта.</param>
		/// <param name="objectID">Идентификатор защищаемого объекта.</param>
		/// <param name="locationID">Идентификатор размещения (если задан, то объект привязывается к папке).</param>
		/// <param name="descBytes">Данные дескриптора доступа объекта.</param>
		/// <exception cref="StorageServerException" />
		public void SecurityGetObjectDescriptor(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, out byte[] descBytes)
		{
			this.SecurityGetObjectDescriptorEx(sessionID, objectType, objectID, locationID, 0, out descBytes);
		}

		/// <summary>
		/// Возвращает дескриптор доступа объекта (расширенная операция).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="objectType">Тип защищаемого объекта.</param>
		/// <param name="objectID">Идентификатор защищаемого объекта.</param>
		/// <param name="locationID">Идентификатор размещения.</param>
		/// <param name="securityInfo">Дополнительная информация о безопасности.</param>
		/// <param name="descBytes">Информация о дескрипторе доступа.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Спецификация: http://msdn.microsoft.com/en-us/library/cc230371.aspx.</remarks>
		public void SecurityGetObjectDescriptorEx(Guid sessionID, SecureObjectEnum objectType, Guid objectID, 
			Guid locationID, int securityInfo, out byte[] descBytes)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.SecurityProcessing))
				{
					var securableObject = new SecureObject(objectType, objectID, locationID);

					AccessControlSections accessSections = SecurityManager.GetAccessControlSections(securityInfo);
					AccessRights accessMask = AccessRights.None;
					// Reading owner, group or access sections requires READ_CONTROL, and reading
					// the audit section requires ACCESS_SYSTEM_SECURITY. Both are checked together
					// before the descriptor is read.
					if ((accessSections & (AccessControlSections.Access | AccessControlSections.Owner | AccessControlSections.Group)) != AccessControlSections.None)
						accessMask |= AccessRights.READ_CONTROL;
					if ((accessSections & AccessControlSections.Audit) != AccessControlSections.None)
						accessMask |= AccessRights.ACCESS_SYSTEM_SECURITY;

					AccessRights tmpRights;
					SecurityMethods.AccessCheckObject(securableObject, Guid.Empty, accessMask, out tmpRights, true);

					SecurityDescriptor descriptor = SecurityMethods.GetObjectSecurityDescriptor(securableObject);

					// Only the sections selected by securityInfo are kept in the returned binary
					// form.
					RawSecurityDescriptor tmpDescriptor = SecurityMethods.ApplySecurityInformation(descriptor.RawSecurityDescriptor, accessSections);
					descBytes = new byte[tmpDescriptor.BinaryLength];
					tmpDescriptor.GetBinaryForm(descBytes, 0);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, objectType, objectID, locationID);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает дескриптор доступа объекта.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="objectType">Тип защищаемого объекта.</param>
		/// <param name="objectID">Идентификатор защищаемого объекта.</param>
		/// <param name="locationID">Идентификатор размещения (если задан, то объект привязывается к папке).</param>
		/// <param name="descBytes">Дескриптор доступа объекта.</param>
		/// <param name="descriptorID">Идентификатор дескриптора доступа объекта.</param>
		/// <param name="newDescBytes">Новый Дескриптор доступа объекта.</param>
		/// <exception cref="StorageServerException" />
		public void SecuritySetObjectDescriptor(Guid sessionID, SecureObjectEnum objectType, Guid objectID, Guid locationID, byte[] descBytes, out Guid descriptorID, out byte[] newDescBytes)
		{
			this.SecuritySetObjectDescriptorEx(sessionID, objectType, objectID, locationID, descBytes, 0, out descriptorID, out newDescBytes);
		}

		/// <summary>
		/// Устанавливает дескриптор доступа объекта (расширенная операция).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="objectType">Тип защищаемого объекта.</param>
		/// <param name="objectID">Идентификатор защищаемого объекта.</param>
		/// <param name="locationID">Идентификатор размещения.</param>
		/// <param name="descBytes">Дескриптор доступа.</param>
		/// <param name="securityInfo">Общая информация о безопасности.</param>
		/// <param name="descriptorID">Идентификатор дескриптора.</param>
		/// <param name="newDescBytes">Новый дескриптор доступа.</param>
		/// <exception cref="StorageServerException" />
		public void SecuritySetObjectDescriptorEx(Guid sessionID, SecureObjectEnum objectType, Guid objectID, 
			Guid locationID, byte[] descBytes, int securityInfo, out Guid descriptorID, out byte[] newDescBytes)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.SecurityProcessing))
				{
					request.Connection.BeginTransaction();
					var securableObject = new SecureObject(objectType, objectID, locationID);

					RawSecurityDescriptor descriptor = SecurityMethods.NormalizeSecurityDescriptor(descBytes, false);

					AccessControlSections accessSections = SecurityManager.GetAccessControlSections(securityInfo);
					AccessControlPropagation propagation = SecurityManager.GetAccessControlPropagation(securityInfo);

					AccessRights accessMask = AccessRights.None;
					// Each section to be written adds its own write right, so the access check
					// covers exactly the parts of the descriptor being changed.
					if ((accessSections & (AccessControlSections.Owner | AccessControlSections.Group)) != AccessControlSections.None)
						accessMask |= AccessRights.WRITE_OWNER;
					if ((accessSections & AccessControlSections.Access) != AccessControlSections.None)
						accessMask |= AccessRights.WRITE_DAC;
					if ((accessSections & AccessControlSections.Audit) != AccessControlSections.None)
						accessMask |= AccessRights.ACCESS_SYSTEM_SECURITY;

					AccessRights tmpRights;
					SecurityMethods.AccessCheckObject(securableObject, Guid.Empty, accessMask, out tmpRights, true);

					var logData = new LogEventData();
					Guid securityClassID = SecurityMethods.GetSecurityClass(securableObject);
					// The invariant culture keeps the logged number independent of the server
					// locale.
					logData.AddDataEntry(new LogEventDataEntry() { Name = "ObjectType", Value = ((int)objectType).ToString(CultureInfo.InvariantCulture) });
					logData.AddDataEntry(new LogEventDataEntry()
					{
						Name = "SecurityClassID",
						Value = securityClassID.ToString()
					});
					// The old descriptor id is read before the update and logged only when the
					// object had one.
					Guid tmpSDID = SecurityMethods.GetObjectSecurityDescriptorId(securableObject);
					if (tmpSDID != Guid.Empty)
						logData.AddDataEntry(new LogEventDataEntry()
						{
							Name = "OldSDID",
							Value = tmpSDID.ToString()
						});

					SecurityDescriptor tmpDescriptor = SecurityMethods.UpdateObjectSecurityDescriptor(securableObject, descriptor, accessSections, propagation);
					descriptorID = tmpDescriptor.ID;

					RawSecurityDescriptor tmpDescriptor2 = SecurityMethods.ApplySecurityInformation(tmpDescriptor.RawSecurityDescriptor, accessSections);
					newDescBytes = new byte[tmpDescriptor2.BinaryLength];
					tmpDescriptor2.GetBinaryForm(newDescBytes, 0);

					logData.AddDataEntry(new LogEventDataEntry()
									{
										Name = "NewSDID",
										Value = descriptorID.ToString()
									});

					var writerBuilder = new StringBuilder();
					using (var writer = XmlWriter.Create(writerBuilder))
						logData.Save(writer);

					// A location id is logged only for the default object type, and Guid.Empty is
					// passed for every other type.
					LogMethods.LogMessage(EventTypeEnum.Information, LogMethods.GetLogOperationId(securableObject.ObjectType),
						0, securableObject.ObjectType == default(SecureObjectEnum) ? locationID : Guid.Empty,
						objectID, Guid.Empty, Guid.Empty, null, writerBuilder.ToString());

					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, objectType, 
					objectID, locationID, descBytes, securityInfo);
				throw;
			}
		}

		/// <summary>
		/// Соединяет сессию.
		/// </summary>
		/// <param name="baseName">Имя базы.</param>
		/// <param name="sessionSettings">Параметры сессии.</param>
		/// <param name="sessionID">Идентификатор сессии.</param>
		/// <param name="userSettings">Настройки пользователя.</param>
		/// <exception cref="StorageServerException" />
		public void SessionLogin(string baseName, string sessionSettings, out Guid sessionID, out string userSettings)
		{
			SessionParameters sessionParams = null;
			try
			{
				// The settings string is deserialized before the session exists, so malformed
				// settings fail without creating any session.
				sessionParams = ApplicationHelper.CreateSessionParams(application, baseName, SessionSettings.Deserialize(sessionSettings));

				sessionParams.Base.LoadLogInfo();

				// Any request still attached to the current context is disposed before the new
				// session starts its own request.
				if (SessionRequest.Current != null)
					SessionRequest.Current.Dispose();
				using (var request = sessionParams.StartRequest())
				{
					sessionID = sessionParams.SessionID;
					userSettings = sessionParams.GetSettings().Serialize();
					LogMethods.LogSecurityMessage(WellKnownLogOperations.Security.Logon.Id, 0, sessionID, Guid.Empty, Guid.Empty, System.Security.AccessControl.AuditFlags.Success, 0, null);
				}
			}
			catch (Exception ex)
			{
				// A failed logon is audited only while a request is still current, since logging
				// needs its context. That request is then disposed so it does not leak into later
				// calls.
				if (SessionRequest.Current != null)
				{
					string eventData = ExceptionHelper.CreateExceptionEventData(ex, sessionParams, baseName, sessionSettings);
					LogMethods.LogSecurityMessage(WellKnownLogOperations.Security.Logon.Id, 0, Guid.Empty, Guid.Empty, Guid.Empty, System.Security.AccessControl.AuditFlags.Failure, 0, eventData);
				}
				if (SessionRequest.Current != null)
					SessionRequest.Current.Dispose();
				
				// Errors that are already StorageServerException pass through unchanged, and all
				// others are wrapped with an error code derived from them.
				var storageServerException = 
					ex as StorageServerException ?? ExceptionHelper.CreateException(ExceptionHelper.GetErrorCode(ex), ex);

				throw storageServerException;
			}
		}

		/// <summary>
		/// Соединяет сессию (расширенная операция).
		/// </summary>
		/// <param name="baseName">Имя базы.</param>
		/// <param name="sessionSettings">Параметры сессии.</param>
		/// <param name="flags">Флаги.</param>
		/// <param name="sessionID">Идентификатор сессии.</param>
		/// <param name="sessionLoginResponse">Ответ логина сессии.</param>
		/// <exception cref="StorageServerException" />
		public void SessionLoginEx(string baseName, string sessionSettings, int flags, out Guid sessionID, out CursorInfo sessionLoginResponse)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.CreateSessionParams(application, baseName, SessionSettings.Deserialize(sessionSettings));

				sessionParams.Base.LoadLogInfo();

				if (SessionRequest.Current != null)
					SessionRequest.Current.Dispose();
				using (var request = sessionParams.StartRequest())
				{
					sessionID = sessionParams.SessionID;
					sessionLoginResponse = SessionMethods.SessionLoginEx((SessionLoginFlags)flags);
					LogMethods.LogSecurityMessage(WellKnownLogOperations.Security.Logon.Id, 0, sessionID, Guid.Empty, Guid.Empty, System.Security.AccessControl.AuditFlags.Success, 0, null);
				}
			}
			catch (Exception ex)
			{
				if (SessionRequest.Current != null)
				{
					string eventData = ExceptionHelper.CreateExceptionEventData(ex, sessionParams, baseName, sessionSettings);
					LogMethods.LogSecurityMessage(WellKnownLogOperations.Security.Logon.Id, 0, Guid.Empty, Guid.Empty, Guid.Empty, System.Security.AccessControl.AuditFlags.Failure, 0, eventData);
				}
				if (SessionRequest.Current != null)
					SessionRequest.Current.Dispose();

				var storageServerException =
					ex as StorageServerException ?? ExceptionHelper.CreateException(ExceptionHelper.GetErrorCode(ex), ex);

				throw storageServerException;
			}
		}

		/// <summary>
		/// Проверяет, жива ли сессия.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии.</param>
		/// <exception cref="StorageServerException" />
		public void SessionKeepAlive(Guid sessionID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Отключает сессию.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии.</param>
		/// <exception cref="StorageServerException" />
		public void SessionLogout(Guid sessionID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					LogMethods.LogSecurityMessage(WellKnownLogOperations.Security.Logout.Id, 0, sessionID, Guid.Empty, Guid.Empty, System.Security.AccessControl.AuditFlags.Success, 0, null);
					ApplicationHelper.DestroySessionParams(application, sessionParams);
				}
			}
			catch(Exception ex)
			{
				// A failed logout is audited only when a request context is available to log
				// through.
				if (SessionRequest.Current != null)
					LogMethods.LogSecurityMessage(WellKnownLogOperations.Security.Logout.Id, 0, sessionID, Guid.Empty, Guid.Empty, System.Security.AccessControl.AuditFlags.Failure, 0, null);

				var storageServerException =
					ex as StorageServerException ?? ExceptionHelper.CreateException(ExceptionHelper.GetErrorCode(ex), ex);
				throw storageServerException;
			}
		}

		/// <summary>
		/// Устанавливает настройки сессии.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="settings">Настройки сессии.</param>
		/// <exception cref="StorageServerException" />
		public void SessionSetSettings(Guid sessionID, string settings)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					sessionParams.SetSettings(SessionSettings.Deserialize(settings));
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, settings);
				throw;
			}
		}

		/// <summary>
		/// Возвращает настройки сессии.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="settings">Настройки сессии.</param>
		/// <exception cref="StorageServerException" />
		public void SessionGetSettings(Guid sessionID, out string settings)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					settings = sessionParams.GetSettings().Serialize();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список активных сессий.
		/// </summary>
		/// <param name="baseName">Имя базы.</param>
		/// <param name="sessions">Список сессий.</param>
		/// <remarks>
		/// Если сессия ссылается на несуществующую запись, делается попытка корректной очистки таков сессий.
		/// <para>В списках сессий в качестве номера рабочей станции указывается IP адрес.</para>
		/// <para>Формат XML см. библиотеку схемы (sessions.xsd).</para>
		/// </remarks>
		public void SessionGetList(string baseName, out string sessions)
		{
			SessionParameters sessionParams = null;
			try
			{
				try
				{
					// These temporary session parameters exist only for the admin check and the
					// listing. The finally block destroys them whatever the outcome.
					sessionParams = ApplicationHelper.CreateSessionParams(application, baseName, null);
					if (!sessionParams.User.IsAdmin)
						throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotAdmin);

					using (var request = sessionParams.StartRequest())
					{
						// Sessions are pruned before the list is read so the result does not
						// include the entries pruned here.
						SessionMethods.PruneSessions();
						sessions = SessionMethods.GetSessions();
					}
				}
				catch (Exception ex)
				{
					ExceptionHelper.ProcessException(ex, sessionParams, baseName);
					throw;
				}
			}
			finally
			{
				// Cleanup errors are swallowed so they cannot replace the exception already
				// propagating from the try block.
				if (sessionParams != null)
				{
					try
					{
						ApplicationHelper.DestroySessionParams(application, sessionParams);
						if (SessionRequest.Current != null)
							SessionRequest.Current.Dispose();
					}
					catch // Здесь скрываем возможные ошибки.
					{ }
				}
			}
		}

		/// <summary>
		/// Удаляет сессию.
		/// </summary>
		/// <param name="baseName">Имя базы.</param>
		/// <param name="sessionID">Идентификатор сессии.</param>
		public void SessionTerminate(string baseName, Guid sessionID)
		{
			SessionParameters sessionParams = null;
			try
			{
				try
				{
					sessionParams = ApplicationHelper.CreateSessionParams(application, baseName, null);
					if (!sessionParams.User.IsAdmin)
						throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotAdmin);

					// The session being terminated is looked up separately from the admin session
					// created above, and its own request is used for the audit entry.
					SessionParameters terminateSessionParams = ApplicationHelper.GetSessionParams(application, sessionID, baseName, true, false);
					using (var request = terminateSessionParams.StartRequest())
					{
						LogMethods.LogSecurityMessage(WellKnownLogOperations.Security.SessionTerminate.Id, 0, sessionID, Guid.Empty, Guid.Empty, System.Security.AccessControl.AuditFlags.Success, 0, null);

						// Удаления сессии.
						ApplicationHelper.DestroySessionParams(application, terminateSessionParams);
					}
				}
				catch (Exception ex)
				{
					// A failure is audited under the target session id even when the admin check
					// itself failed.
					string eventData = ExceptionHelper.CreateExceptionEventData(ex, sessionParams, sessionID);
					LogMethods.LogSecurityMessage(WellKnownLogOperations.Security.SessionTerminate.Id, 0, sessionID, Guid.Empty, Guid.Empty, System.Security.AccessControl.AuditFlags.Failure, 0, eventData);

					var storageServerException =
						ex as StorageServerException ?? ExceptionHelper.CreateException(ExceptionHelper.GetErrorCode(ex), ex);
					throw storageServerException;
				}
			}
			finally
			{
				if (sessionParams != null)
				{
					try
					{
						ApplicationHelper.DestroySessionParams(application, sessionParams);
						if (SessionRequest.Current != null)
							SessionRequest.Current.Dispose();
					}
					catch // Здесь скрываем возможные ошибки.
					{ }
				}
			}
		}

		/// <summary>
		/// Создаёт трансформацию.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="cardTypeID">Идентификатор типа карточки.</param>
		/// <param name="alias">Альтернативное имя трансформации.</param>
		/// <param name="name">Безлокализационное имя трансформации.</param>
		/// <param name="transformType">Тип трансформации.</param>
		/// <param name="contentType">Тип содержимого.</param>
		/// <param name="localeID">Код локали.</param>
		/// <param name="activeTransform">Должна ли трансформация быть активной.</param>
		/// <param name="data">Содержимое трансформации.</param>
		/// <param name="usingCompression">Признак того, что данные сжаты.</param>
		/// <param name="transformID">Идентификатор трансформации.</param>
		public void TransformCreate(Guid sessionID, Guid cardTypeID, string alias, string name, int transformType,
			int contentType, int localeID, bool activeTransform, string data, bool usingCompression, out Guid transformID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.TransformationProcessing))
				{
					request.Connection.BeginTransaction();
					data = CompressHelper.Decompress(data, usingCompression);
					transformID = TransformationMethods.CreateTransform(alias, name, transformType, contentType, cardTypeID, localeID, 
						activeTransform, data);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardTypeID, alias, name, transformType, 
					contentType, localeID, activeTransform);
				throw;
			}
		}

		/// <summary>
		/// Удаляет трансформацию.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="transformID">Идентификатор трансформации.</param>
		public void TransformDelete(Guid sessionID, Guid transformID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.TransformationProcessing))
				{
					request.Connection.BeginTransaction();
					TransformationMethods.DeleteTransform(transformID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, transformID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список трансформаций для типа карточек.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="cardTypeID">Идентификатор типа карточки.</param>
		/// <param name="transformList">Список трансформаций.</param>
		public void TransformGetList(Guid sessionID, Guid cardTypeID, out string transformList)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.TransformationProcessing))
				{
					transformList = TransformationMethods.GetTransformList(cardTypeID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, cardTypeID);
				throw;
			}
		}

		/// <summary>
		/// Устанвливает информацию трансформации.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="transformID">Идентификатор трансформации.</param>
		/// <param name="alias">Альтернативное имя трансформации.</param>
		/// <param name="name">Безлокализационное имя трансформации.</param>
		/// <param name="transformType">Тип трансформации.</param>
		/// <param name="contentType">Тип содержимого.</param>
		/// <param name="localeID">Код локали.</param>
		/// <param name="activeTransform">Должна ли трансформация быть активной.</param>
		public void TransformSetInfo(Guid sessionID, Guid transformID, string alias, string name, int transformType, int contentType,
			int localeID, bool activeTransform)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.TransformationProcessing))
				{
					request.Connection.BeginTransaction();
					TransformationMethods.SetTransformInfo(transformID, alias, name, transformType, contentType, localeID, 
						activeTransform);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, transformID, alias, name, transformType, contentType, 
					localeID, activeTransform);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает данные трансформации.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="transformID">Идентификатор трансформации.</param>
		/// <param name="data">Данные трансформации.</param>
		/// <param name="usingCompression">Данные сжаты.</param>
		public void TransformSetData(Guid sessionID, Guid transformID, string data, bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.TransformationProcessing))
				{
					request.Connection.BeginTransaction();

					if (usingCompression)
						data = CompressHelper.Decompress(data);

					TransformationMethods.SetTransformData(transformID, data);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, transformID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает данные трансформации.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="transformID">Идентификатор трансформации.</param>
		/// <param name="transform">Данные трансформации.</param>
		/// <param name="usingCompression">Данные сжаты.</param>
		public void TransformGetData(Guid sessionID, Guid transformID, out string transform, out bool usingCompression)
		{
			// An empty alias selects the default transform data.
			TransformGetDataEx(sessionID, transformID, string.Empty, out transform, out usingCompression);
		}

		/// <summary>
		/// Возвращает данные трансформации (расширенная операция).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="transformID">Идентификатор трансформации.</param>
		/// <param name="alias">Альтернативное имя данных трансформации.</param>
		/// <param name="data">Данные трансформации.</param>
		/// <param name="usingCompression">Данные сжаты.</param>
		public void TransformGetDataEx(Guid sessionID, Guid transformID, string alias, out string data, out bool usingCompression)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.TransformationProcessing))
				{
					data = TransformationMethods.GetTransformData(transformID, alias);
					data = CompressHelper.Compress(data, sessionParams.MinCompressSize, sessionParams.UseCompression, out usingCompression);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, transformID, alias);
				throw;
			}
		}

		/// <summary>
		/// Получает информацию о пользователе.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="curUserName">Возвращаемое имя пользователя.</param>
		/// <param name="userID">Возвращаемый идентификатор пользователя.</param>
		public void UserProfileGetInfo(Guid sessionID, string userName, out string curUserName, out Guid userID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					UserProfileMethods.GetInfo(userName, out curUserName, out userID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, userName);
				throw;
			}
		}

		/// <summary>
		/// Устанавливает информацию о пользователе.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="userID">Идентификатор пользователя.</param>
		public void UserProfileSetInfo(Guid sessionID, string userName, Guid userID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					request.Connection.BeginTransaction();
					UserProfileMethods.SetInfo(userName, userID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, userName, userID);
				throw;
			}
		}

		/// <summary>
		/// Получает имя пользователя системы безопасности по сотруднику.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="userID">Идентификатор сотрудкника.</param>
		/// <param name="userAccount">Имя учётной записи пользователя.</param>
		public void UserProfileGetAccount(Guid sessionID, Guid userID, out string userAccount)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				{
					userAccount = UserProfileMethods.GetAccount(userID);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, userID);
				throw;
			}
		}

		/// <summary>
		/// Создаёт представление.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="viewID">Идентификатор представления.</param>
		/// <param name="viewDef">Определение представления.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Формат XML см. библиотеку схемы layout.xsd.</remarks>
		public void ViewCreate(Guid sessionID, Guid viewID, string viewDef)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.ViewProcessing))
				{
					request.Connection.BeginTransaction();
					// Creating and deleting views reads no data, so the default cursor type is
					// enough.
					IViewRequest viewMethods = viewRequestFactory.Create(default(ViewReadRequestCursorType));
					viewMethods.CreateView(viewID, ViewSerializer.Deserialize(viewDef));
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, viewID, viewDef);
				throw;
			}
		}

		/// <summary>
		/// Удаляет представление.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="viewID">Идентификатор представления.</param>
		/// <exception cref="StorageServerException" />
		public void ViewDelete(Guid sessionID, Guid viewID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.ViewProcessing))
				{
					request.Connection.BeginTransaction();
					IViewRequest viewMethods = viewRequestFactory.Create(default(ViewReadRequestCursorType));
					viewMethods.DeleteView(viewID);
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, viewID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает курсор для получения данных.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="viewSource">Источник данных.</param>
		/// <param name="source">Строка-источник.</param>
		/// <param name="view">Представление.</param>
		/// <param name="flags">Флаги.</param>
		/// <param name="cursorInfo">Информация о выдачи курсора.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Ответ выдачи курсора см. в библиотеке схемы (cursor.xsd).
		/// <para>Формат XML источника данных зависит от типа этого источника и задаётся структурой запроса.</para>
		/// <para>Формат XML представления см. библиотеку схемы (layout.xsd).</para></remarks>
		public void ViewGetData(Guid sessionID, ViewSourceEnum viewSource, string source, string view, int flags, out CursorInfo cursorInfo)
		{
			ViewGetDataEx(sessionID, viewSource, source, view, flags, null, out cursorInfo);
		}

		/// <summary>
		/// Возвращает курсор для получения данных (расширенная операция).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="viewSource">Источник данных.</param>
		/// <param name="source">Строка-источник.</param>
		/// <param name="view">Представление.</param>
		/// <param name="flags">Флаги.</param>
		/// <param name="parameters">Дополнительные параметры.</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		/// <exception cref="StorageServerException" />
		public void ViewGetDataEx(Guid sessionID, ViewSourceEnum viewSource, string source, string view, int flags, string parameters, out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.ViewProcessing))
				{
					request.Connection.BeginTransaction();
					// The cursor type is taken from the parsed parameters, so each call can pick
					// its own view request implementation.
					ViewParameters viewParams = new ViewParameters(view, source, viewSource, (ViewFlagEnum)flags, parameters);
					IViewRequest viewMethods = viewRequestFactory.Create(viewParams.CursorType);
					cursorInfo = viewMethods.Execute(viewParams).ToCursorInfo();
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, viewSource, source, view, flags, parameters);
				throw;
			}
		}

		/// <summary>
		/// Чтение представления.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="viewReadRequest">Представление в XML.</param>
		/// <param name="searchXml">Условия отбора в XML.</param>
		/// <param name="paramXml">Дополнительные параметры чтения представления в XML.</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		public void ViewReadData(Guid sessionID, string viewReadRequest, string searchXml, string paramXml, out CursorInfoEx cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.ViewProcessing))
				{
					request.Connection.BeginTransaction();
					ViewParameters viewParams = new ViewParameters(viewReadRequest, searchXml, paramXml);
					IViewRequest viewMethods = viewRequestFactory.Create(viewParams.CursorType);
					cursorInfo = viewMethods.Execute(viewParams).ToCursorInfoEx();
					request.Connection.CommitTransaction();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, viewReadRequest, searchXml, paramXml);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список запущенных процессов.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="processList">Список запущенных процессов (при правах только чтения возвращает только список свои запущенных процессов).</param>
		public void WorkflowGetProcessList(Guid sessionID, out string processList)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает список запущенных процессов (расширенная операция).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="states">Отображаемые состояния текущего пользователя.</param>
		/// <param name="processList">Список запущенных процессов (при правах только чтения возвращает только список свои запущенных процессов).</param>
		public void WorkflowGetProcessListEx(Guid sessionID, int states, out string processList)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, states);
				throw;
			}
		}

		/// <summary>
		/// Возвращает информацию о процессе.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="processID">Идентификатор процесса.</param>
		/// <param name="processInfo">Данные процесса.</param>
		public void WorkflowGetProcessInfo(Guid sessionID, Guid processID, out string processInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID);
				throw;
			}
		}

		/// <summary>
		/// Подготавливает процесс(ы).
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="processID">Идентификатор процесса.</param>
		public void WorkflowPrepareProcess(Guid sessionID, Guid processID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID);
				throw;
			}
		}

		/// <summary>
		/// Запускает процесс на выполнение.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="processID">Идентификатор процеса.</param>
		public void WorkflowStartProcess(Guid sessionID, Guid processID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID);
				throw;
			}
		}

		/// <summary>
		/// Останавливает процесс.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="processID">Идентификатор процесса.</param>
		public void WorkflowStopProcess(Guid sessionID, Guid processID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID);
				throw;
			}
		}

		/// <summary>
		/// Приостанавливает процесс.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="processID">Идентификатор процесса.</param>
		public void WorkflowPauseProcess(Guid sessionID, Guid processID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID);
				throw;
			}
		}

		/// <summary>
		/// Продолжает выполнение процесса.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="processID">Идентификатор процесса.</param>
		public void WorkflowResumeProcess(Guid sessionID, Guid processID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID);
				throw;
			}
		}

		/// <summary>
		/// Выполняет шаг процесса.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="processID">Идентификатор процесса.</param>
		public void WorkflowStepProcess(Guid sessionID, Guid processID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID);
				throw;
			}
		}

		/// <summary>
		/// Возвращает курсор на активные процессы в MsmqFileCache.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="serviceID">Идентификатор сервиса.</param>
		/// <param name="priority">Приоритет, с которым нужно извлекать процессы из MsmqFileCache.</param>
		/// <param name="changeDateTime">Время последнего запроса в формате OLE Automation.</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		/// <exception cref="StorageServerException" />
		/// <remarks>Ответ выдачи курсора см. в библиотеке схемы (cursor.xsd).</remarks>
		public void WorkflowGetActiveProcesses(Guid sessionID, string serviceID, int priority, double changeDateTime,
			out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, serviceID, priority, changeDateTime);
				throw;
			}
		}

		/// <summary>
		/// Получает процессы из кеша с индексом 0 и помещает их в кеш с указаным индексом.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="serviceID">Идентификатор сервиса.</param>
		/// <param name="priority">Приоритет, с которым нужно извести процессы из кеша.</param>
		/// <param name="promoteProcessesWithLowerPriority">Перенести ли в кеш требуемого индекса процессы с приоритетом равным или более низким, чем к указанному priority.</param>
		/// <exception cref="StorageServerException" />
		public void WorkflowPromoteProcesses(Guid sessionID, string serviceID, int priority, bool promoteProcessesWithLowerPriority)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, serviceID, priority, promoteProcessesWithLowerPriority);
				throw;
			}
		}

		/// <summary>
		/// Получает процесс из кеша и помещает его в кеш с указанным индексом.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="processID">Идентификатор процесса.</param>
		/// <exception cref="StorageServerException" />
		public void WorkflowPromoteProcess(Guid sessionID, string processID)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID);
				throw;
			}
		}

		/// <summary>
		/// Записывает сообщение в журнал процессов.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение.</param>
		/// <param name="processID">Идентификатор процесса.</param>
		/// <param name="actionType">Тип действия.</param>
		/// <param name="action">Имя действия.</param>
		/// <param name="priority">Приоритет процесса.</param>
		/// <param name="functionName">Название функции.</param>
		/// <param name="changeState">Состояние, проставленное в процессе.</param>
		/// <param name="inputData">Входные параметры.</param>
		/// <param name="outputData">Выходные параметры.</param>
		/// <param name="details">Дополнительная информация.</param>
		/// <exception cref="StorageServerException" />
		public void WorkflowLogMessage(Guid sessionID, Guid processID, int actionType, string action, int priority,
			string functionName, string changeState, string inputData, string outputData, string details)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID, actionType, action, priority, 
					functionName, changeState, inputData, outputData, details);
				throw;
			}
		}

		/// <summary>
		/// Задаёт приоритет процесса.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="processID">Идентификатор процесса.</param>
		/// <param name="priority">Устанавливаемый приоритет процесса.</param>
		/// <exception cref="StorageServerException" />
		public void WorkflowSetProcessPriority(Guid sessionID, Guid processID, int priority)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, processID, priority);
				throw;
			}
		}

		/// <summary>
		/// Задаёт состояние сервиса.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="serviceID">Идентификатор сервиса.</param>
		/// <param name="state">Устанавливаемое состояние сервиса.</param>
		/// <exception cref="StorageServerException" />
		public void WorkflowSetServiceState(Guid sessionID, string serviceID, WorkflowServiceStateEnum state)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				using (request.StartCounter(SessionRequest.Counters.WorkflowProcessing))
					throw new NotImplementedException();
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, serviceID, state);
				throw;
			}
		}

		/// <summary>
		/// Выполняет метод расширения HostServer.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="methodCall">Параметры вызова метода.</param>
		/// <param name="compressed">Флаг того, что данные сжаты.</param>
		/// <param name="result">Результат выполнения метода.</param>
		public void ExtensionExecuteMethod(Guid sessionID, string methodCall, bool compressed, out string result)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);

				// The session is resolved first so the outer handler can report errors with its
				// parameters even when the extension call fails.
				object returnValue = ExtensionExecuteMethod(sessionParams, methodCall, compressed);

				result = MethodParameterInfo.SerializeMethodParameter(returnValue);
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// Выполняет метод расширения HostServer, возвращающий результат – курсор.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="methodCall">Параметры вызова метода.</param>
		/// <param name="compressed">Флаг того, что данные сжаты.</param>
		/// <param name="cursorInfo">Информация о курсоре.</param>
		public void ExtensionExecuteCursorMethod(Guid sessionID, string methodCall, bool compressed, out CursorInfo cursorInfo)
		{
			SessionParameters sessionParams = null;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);


				object returnValue = ExtensionExecuteMethod(sessionParams, methodCall, compressed);

				// The cast fails when the extension method returns something other than a
				// CursorInfo, and the outer handler then reports it.
				cursorInfo = (CursorInfo)returnValue;
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID);
				throw;
			}
		}

		/// <summary>
		/// This helper is shared by the plain and cursor variants. It decompresses the call text
		/// only when the flag says so, parses it and dispatches to the extension named by
		/// ObjectName. Both the request and the extension instance are disposed before the result
		/// leaves.
		/// </summary>
		private object ExtensionExecuteMethod(SessionParameters sessionParams, string methodCall, bool compressed)
		{
			using (var request = sessionParams.StartRequest())
			{
				methodCall = CompressHelper.Decompress(methodCall, compressed);
				MethodCallInfo callInfo = new MethodCallInfo(methodCall);

				using (var ext = ApplicationHelper.GetExtension(application, callInfo.ObjectName))
				{
					return ext.ExecuteMethod(callInfo.MethodName, callInfo.GetParameterValues());
				}
			}
		}

		/// <summary>
		/// Возвращает текущую дату и время сервера.
		/// </summary>
		/// <param name="curDateTime">Текущая дата и время сервера в формате OLE Automation.</param>
		public void GetServerDateTime(out double curDateTime)
		{
			// Local server time is converted to OLE Automation days so legacy clients can read it.
			curDateTime = DateTime.Now.ToOADate();
		}

		/// <summary>
		/// Выполняет пакетное обновление.
		/// </summary>
		/// <param name="sessionID">Идентификатор сессии на чтение и запись.</param>
		/// <param name="batchXml">XML описание операций.</param>
		/// <param name="compressed">Данные сжаты.</param>
		public void BatchUpdate(Guid sessionID, string batchXml, bool compressed)
		{
			SessionParameters sessionParams = null;
			// This starts empty so the error report has a value even when the failure happens
			// before or outside the batch loop.
			string failedOperation = string.Empty;
			try
			{
				sessionParams = ApplicationHelper.GetSessionParams(application, sessionID);
				if (sessionParams.Base.BaseReadOnly)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.DatabaseIsReadOnly);
				using (var request = sessionParams.StartRequest())
				{
					batchXml = CompressHelper.Decompress(batchXml, compressed);
					// The whole batch runs inside one retried transaction, so a failure in any
					// operation rolls back all earlier ones, and a deadlock reruns the batch from
					// its first operation.
					RetryIfFail(() =>
					{
						// The reader is created inside the lambda so each retry reads the batch
						// again from the start, not from where the failed attempt stopped.
						BatchUpdateReader reader = new BatchUpdateReader(batchXml);
						while (reader.Read())
						{
							try
							{
								// Operation names that match no case are skipped without error.
								switch (reader.Operation)
								{
									case "AddRow":
										RowMethods.AddRow(reader.GetGuid("SectionTypeID"), reader.GetGuid("RowID"), reader.GetGuid("InstanceID"),
											reader.GetGuid("ParentRowID"), reader.GetGuid("ParentTreeRowID"));
										break;
									case "DeleteRow":
										RowMethods.DeleteRow(reader.GetGuid("SectionTypeID"), reader.GetGuid("RowID"), true);
										break;
									case "CopyRow":
										RowMethods.CopyRow(reader.GetGuid("SectionTypeID"), reader.GetGuid("RowID"), reader.GetGuid("NewRowID"),
											reader.GetGuid("InstanceID"), reader.GetGuid("ParentRowID"), reader.GetGuid("ParentTreeRowID"));
										break;
									case "MoveRow":
										RowMethods.MoveRow(reader.GetGuid("SectionTypeID"), reader.GetGuid("RowID"), reader.GetGuid("ParentRowID"), reader.GetGuid("ParentTreeRowID"));
										break;
									case "UpdateRow":
										RowMethods.SetRowData(reader.GetGuid("SectionTypeID"), reader.GetGuid("RowID"), reader.GetString("RowData"));
										break;
									case "DeleteCard":
										CardMethods.DeleteCard(reader.GetGuid("InstanceID"), reader.GetBool("Permanent"), true);
										break;
									case "SetCardInfo":
										CardMethods.SetCardInfo(reader.GetGuid("InstanceID"), reader.GetString("Description"), 
											reader.GetBool("Template"), reader.GetString("Topic"));
										break;
								}
							}
							catch
							{
								// This records the raw data of the operation that threw so the
								// outer handler can report which one failed. On a deadlock retry
								// it keeps the value from the last failed attempt.
								failedOperation = reader.Data;
								throw;
							}
						}
					});
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.ProcessException(ex, sessionParams, sessionID, failedOperation, batchXml);
				throw;
			}
		}

		/// <summary>
		/// Runs the operation in its own transaction on the current request's connection and
		/// repeats it after a rollback when the failure maps to a deadlock. Counting starts at
		/// zero, so with DeadlockRetries at 50 there are at most 51 attempts, about 25 seconds of
		/// sleeping in all at 0.5 s each. Any other error, or a deadlock after the last retry, is
		/// rethrown as the StorageServerException built from it. The operation must be safe to
		/// repeat, because every retry runs it again from the beginning.
		/// </summary>
		private static void RetryIfFail(Action requestOperation)
		{
			// The loop has no upper bound of its own and ends only on break after a commit or on
			// the throw below.
			for (int i = 0; ; i++)
			{
				try
				{
					SessionRequest.Current.Connection.BeginTransaction();
					requestOperation();
					SessionRequest.Current.Connection.CommitTransaction();
					break;
				}
				catch (Exception ex)
				{
					// The rollback comes before classifying the error, so the next attempt starts
					// without the partial work of the failed one.
					SessionRequest.Current.Connection.RollbackTransaction();
					StorageServerException serverException = ExceptionHelper.ProcessException(ex, null);
					// A deadlock with retries left sleeps and loops, while every other case ends
					// the loop by throwing.
					if (serverException.ErrorCode == (int)ErrorCodeEnum.StorageServerDeadlock && i < DeadlockRetries)
					{
						StorageServerTrace.Runtime.TraceInformation("Deadlock occured, performing {0} retry...", i);
						Thread.Sleep(DeadlockDelay);
					}
					else
					{
						throw serverException;
					}
				}
			}
		}

		/// <summary>
		/// Deserializes a group operation list into GUIDs, keeping the item order. An item id that
		/// is not a valid GUID throws a FormatException.
		/// </summary>
		private static Guid[] GetGuidArray(string folderIDs)
		{
			GroupOperation folders = XmlHelper<GroupOperation>.Deserialize(folderIDs);
			Guid[] foldersGuidsArray = new Guid[folders.Item.Length];
			for (int i = 0; i < folders.Item.Length; i++)
			{
				foldersGuidsArray[i] = new Guid(folders.Item[i].ID);
			}
			return foldersGuidsArray;
		}
	}
}
