using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;

using CalleFen.BackOffice.Attributes;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.SystemCards.ObjectModel;
using CalleFen.Workflow.Objects;
using CalleFen.Workflow.Attributes;
using CalleFen.Workflow.Enums;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Управляет общими для всех карточек свойствами.
	/// </summary>
	/// <remarks>Интерфейс предназначен для выполнения системной настройки карточек и не требует большого внимания при
	/// проектировании прикладного решения. Все выполняемые интерфейсом действия используются при настройке карточек через пользовательский интерфейс,
	/// поэтому возникает необходимость выполнения их из кода прикладной задачи. Данный интерфейс вызывается из интерфейсов
	/// <see cref="ICardCreatingService{TCard}"/> и <see cref="ICardSavingService{TCard}"/>.</remarks>
	public interface IBaseCardService
	{
		#region Задачи

		#region События.
		/// <summary>
		/// Генерируется перед стартом задачи и предназначено для проверки возможности старта задачи. 
		/// Если в обработчике события свойство <see cref="System.ComponentModel.CancelEventArgs.Cancel"/> получит значение true,
		/// то старт задачи будет отменен.
		/// </summary>
		/// <value>Делегат <see cref="EventHandler"/>, представляющий метод, который будет вызван перед стартом задачи.
		/// В метод будут передаваться параметры события — экземпляр класса <see cref="BusinessProcessCancelEventArgs"/>.</value>
		event EventHandler<BusinessProcessCancelEventArgs> BeforeBusinessProcessStart;

		/// <summary>
		/// Генерируется при инициализации переменных задачи, связанных с кодами таблицы. 
		/// </summary>
		/// <remarks>
		/// Если на карточке найдено более одного поля с искомым кодом, 
		/// в обработчике события можно определить конкретное из найденных полей на свое усмотрение.
		/// </remarks>
		/// <value>Делегат <see cref="EventHandler"/>, представляющий метод, который будет вызван при загрузке переменной задачи.
		/// В метод будут передаваться параметры события — экземпляр класса <see cref="BusinessProcessVariableEventArgs"/>.</value>
		event EventHandler<BusinessProcessVariableEventArgs> ResolveProcessVariableBindedElement;

		/// <summary>
		/// Raised once a process variable bound to a table code has received its value. It is the
		/// counterpart of ResolveProcessVariableBindedElement, which fires while the bound field is
		/// still being chosen. A handler here sees the final value and can adjust it before the
		/// process uses it.
		/// </summary>
		event EventHandler<BusinessProcessVariableEventArgs> BusinessProcessVariableInitialized;
		#endregion

		/// <summary>
		/// Инициализирует параметры системы для карточки.
		/// </summary>
		/// <param name="baseCard">Карточка.</param>
		/// <param name="cardKind">Вид карточки.</param>
		[ResDescription("InitializeSystemInfo"), ResName("InitializeSystemInfo")]
		void InitializeSystemInfo(
            [ResDescription("InitializeSystemInfo_Card"), ResName("InitializeSystemInfo_Card")] BaseCard baseCard, 
            [ResDescription("InitializeSystemInfo_CardKind"), ResName("InitializeSystemInfo_CardKind")] KindsCardKind cardKind);

        /// <summary>
        /// Генерирует строку дайджеста карточки.
        /// </summary>
        /// <param name="baseCard">Карточка.</param>
        /// <param name="cardData">Данные карточки.</param>
        /// <param name="defaultDigest">Значение дайджеста по умолчанию. Если NULL, дайджест генерируется.</param>
        /// <returns>Дайджест.</returns>
		string GenerateDigest(BaseCard baseCard,  IXmlExportable cardData, string defaultDigest);

		/// <summary>
		/// Возвращает иконку для типа карточки.
		/// </summary>
		/// <param name="cardTypeId">Типа карточки.</param>
		Image GetCardTypeIcon(Guid cardTypeId);

        /// <summary>
        /// Возвращает иконку для вида карточки.
        /// </summary>
        /// <param name="cardKind">Вид карточки.</param>
        Image GetCardTypeIcon(KindsCardKind cardKind);

		/// <summary>
		/// Возвращает самую глубокую группу в структуре карточки задачи, доступную для внесения информации о группе аккордеонов.
		/// </summary>
		/// <param name="card">Карточка процесса.</param>
		/// <param name="section">Секция (группа аккордеонов) карточки процесса.</param>
		/// <returns>Глубочайшая группа, доступная для заполнения.</returns>
		/// <remarks>Если метод возвращает null, значит, необходимо добавить новую строку в секцию, иначе строка недоступна для редактирования.</remarks>
		BaseCardSectionRow GetBaseCardSectionRow(BaseCard card, CardSection section);

		/// <summary>
		/// Возвращает самую глубокую группу в структуре карточки задачи, доступную для внесения информации о группе аккордеонов.
		/// </summary>
		/// <param name="card">Карточка процесса.</param>
		/// <param name="sections">Стек последовательности Идентификаторов вложенных групп. Последний Id это самый глубокий уровень!</param>
		/// <returns>Глубочайшая группа, доступная для заполнения.</returns>
		/// <remarks>Если метод возвращает null, значит, необходимо добавить новую строку в секцию, иначе строка недоступна для редактирования.</remarks>
		/// <exception cref="ArgumentNullException">Передан null вместо коллекции вложенных групп.</exception>
		/// <exception cref="MemberAccessException">Переданный id секции не является id секцией процесса.</exception>
		/// <exception cref="MemberAccessException">Переданный id группы, не является id вложенной группой в одну из секций.</exception>
		BaseCardSectionRow GetBaseCardSectionRow(BaseCard card, Stack<Guid> sections);

		/// <summary>
		/// Возвращает все группы в структуре карточки задачи, доступную для внесения информации о группе аккордеонов.
		/// </summary>
		/// <param name="card">Карточка процесса.</param>
		/// <param name="section">Секция (группа аккордеонов) карточки процесса.</param>
		/// <returns>Группы, доступные для заполнения.</returns>
		/// <remarks>Если метод возвращает null, значит, необходимо добавить новую строку в секцию, иначе строка недоступна для редактирования.</remarks>
		IEnumerable<BaseCardSectionRow> GetBaseCardSectionRows(BaseCard card, CardSection section);

		/// <summary>
		/// Возвращает все группы в структуре карточки задачи, доступную для внесения информации о группе аккордеонов.
		/// </summary>
		/// <param name="card">Карточка процесса.</param>
		/// <param name="sections">Стек последовательности Идентификаторов вложенных групп. Последний Id это самый глубокий уровень!</param>
		/// <returns>Группы, доступные для заполнения.</returns>
		/// <remarks>Если метод возвращает null, значит, необходимо добавить новую строку в секцию, иначе строка недоступна для редактирования.</remarks>
		/// <exception cref="ArgumentNullException">Передан null вместо коллекции вложенных групп.</exception>
		/// <exception cref="MemberAccessException">Переданный id секции не является id секцией процесса.</exception>
		/// <exception cref="MemberAccessException">Переданный id группы, не является id вложенной группой в одну из секций.</exception>
		IEnumerable<BaseCardSectionRow> GetBaseCardSectionRows(BaseCard card, Stack<Guid> sections);

		/// <summary>
		/// Находит карточки по уникальным полям карточки
		/// </summary>
		/// <param name="cardKindId">Идентификатор вида карточки</param>
		/// <param name="searchParametersInfo">Информациия о параметрах поиска</param>
		/// <returns>Найденные карточки</returns>
		IEnumerable<Guid> FindCardsByUniqueAttributes(Guid cardKindId, SearchParametersInfo searchParametersInfo);

		/// <summary>
		/// Возвращает процессы, которые необходимо запускать при запуске работы с карточкой.
		/// </summary>
		/// <param name="baseCard">Карточка.</param>
		/// <returns>Вид карточки и задача, которую необходимо запускать.</returns>
		[ResDescription("GetBusinessProcessesToStart"), ResName("GetBusinessProcessesToStart")]
		[return: ResDescription("GetBusinessProcessesToStart_CollectionKindsCardProcess"), ResName("GetBusinessProcessesToStart_CollectionKindsCardProcess")]
		IEnumerable<KindsCardProcess> GetBusinessProcessesToStart([ResDescription("GetBusinessProcessesToStart_Card"), ResName("GetBusinessProcessesToStart_Card")] BaseCard baseCard);
			
		/// <summary>
		/// Возвращает задачи, указанные в виде действия для состояния, в котором находится карточка.
		/// </summary>
		/// <param name="baseCard">Карточка.</param>
		/// <param name="operation">Действия, доступные для состояния, в котором находится карточка.</param>
		/// <returns>Список задач.</returns>
		[ResDescription("GetBusinessProcessesToStart"), ResName("GetBusinessProcessesToStart")]
		[return: ResDescription("GetBusinessProcessesToStart_CollectionKindsCardProcess"), ResName("GetBusinessProcessesToStart_CollectionKindsCardProcess")]
		IEnumerable<KindsCardProcess> GetBusinessProcessesToStart([ResDescription("GetBusinessProcessesToStart_Card"), ResName("GetBusinessProcessesToStart_Card")] BaseCard baseCard, 
																	[ResDescription("GetBusinessProcessesToStart_Operation"), ResName("GetBusinessProcessesToStart_Operation")] StatesOperation operation);

		/// <summary>
		/// Возвращает задачи, указанные в виде действия, устанавливающего ветку для состояния, в котором находится карточка.
		/// </summary>
		/// <param name="baseCard">Карточка.</param>
		/// <param name="branch">Ветка, устанавливаемая действием состояния, в котором находится карточка.</param>
		/// <returns>Список задач.</returns>
		[ResDescription("GetBusinessProcessesToStart"), ResName("GetBusinessProcessesToStart")]
		[return: ResDescription("GetBusinessProcessesToStart_CollectionKindsCardProcess"), ResName("GetBusinessProcessesToStart_CollectionKindsCardProcess")]
		IEnumerable<KindsCardProcess> GetBusinessProcessesToStart([ResDescription("GetBusinessProcessesToStart_Card"), ResName("GetBusinessProcessesToStart_Card")] BaseCard baseCard,
																	[ResDescription("GetBusinessProcessesToStart_Branch"), ResName("GetBusinessProcessesToStart_Branch")] StatesStateMachineBranch branch);

        /// <summary>
        /// Определяет, можно ли запустить задачу на выполнение.
        /// </summary>
        /// <param name="baseCard">Карточка.</param>
        /// <param name="processSettings">Настройки задачи.</param>
        /// <param name="errorMessage">Сообщение об ошибке.</param>
        /// <returns>Возвращает true, если можно запустить задачу на выполнение.</returns>
        [ResDescription("CanStartBusinessProcess"), ResName("CanStartBusinessProcess")]
        [return: ResDescription("CanStartBusinessProcess_Boolean"), ResName("CanStartBusinessProcess_Boolean")]
        bool CanStartBusinessProcess(
            [ResDescription("CanStartBusinessProcess_Card"), ResName("CanStartBusinessProcess_Card")] BaseCard baseCard, 
            [ResDescription("CanStartBusinessProcess_ProcessSettings"), ResName("CanStartBusinessProcess_ProcessSettings")] KindsCardProcess processSettings, 
            [ResDescription("CanStartBusinessProcess_ErrorMessage"), ResName("CanStartBusinessProcess_ErrorMessage")] out string errorMessage);

		/// <summary>
		/// Проверяет, возможно ли запуск задач из предоставленного списка kindsCardProcesses для указанной карточки карточки baseCard.
		/// </summary>
		/// <param name="baseCard">Карточка, в которой проверяется запуск задач.</param>
		/// <param name="kindsCardProcesses">Список задач, для которых проверяется возможность запуска в карточке baseCard.</param>
		/// <returns>
		/// Результат массовой проверки возможностей запусков.
		/// </returns>
		/// <exception cref="ArgumentNullException">Если baseCard или kindsCardProcesses - null.</exception>
		IEnumerable<StartBusinessProcessErrorInfo> CanStartBusinessProcesses(
            BaseCard baseCard,
            IEnumerable<KindsCardProcess> kindsCardProcesses);

		/// <summary>
		/// Проверяет возможность запуска задачи kindsCardProcesses для указанной карточкарточки baseCard.
		/// </summary>
		/// <param name="baseCard">Карточка, в которой проверяется запуск задачи.</param>
		/// <param name="processSettings">Задача, для которой проверяется запуск в карточке baseCard.</param>
		/// <returns>Резульата проверки возможности запуска.</returns>
		/// <exception cref="ArgumentNullException">Если baseCard или kindsCardProcesses - null.</exception>
		StartBusinessProcessErrorInfo CanStartBusinessProcess(
            BaseCard baseCard,
            KindsCardProcess processSettings);

        /// <summary>
        /// Возвращает задачи, указанные для останова на карточке.
        /// </summary>
        /// <param name="baseCard">Карточка, которая проверяется на необходимость остановки задач.</param>
        /// <returns>Список задач.</returns>
		[ResDescription("GetBusinessProcessesToStop"), ResName("GetBusinessProcessesToStop")]
		[return: ResDescription("GetBusinessProcessesToStop_CollectionKindsCardProcess"), ResName("GetBusinessProcessesToStop_CollectionKindsCardProcess")]
		IEnumerable<KindsCardProcess> GetBusinessProcessesToStop([ResDescription("GetBusinessProcessesToStop_Card"), ResName("GetBusinessProcessesToStop_Card")] BaseCard baseCard);

		/// <summary>
		/// Возвращает задачи, из списка запускаемых и составленного из задач, указанных в виде действия для состояния, в котором находится карточка, и задач, указанных для запуска на карточке.
		/// </summary>
		/// <param name="baseCard">Карточка, которая проверяется на необходимость запуска задач.</param>
		/// <returns>Список задач.</returns>
		[ResDescription("GetBusinessProcessesToView"), ResName("GetBusinessProcessesToView")]
		[return: ResDescription("GetBusinessProcessesToView_CollectionKindsCardProcess"), ResName("GetBusinessProcessesToView_CollectionKindsCardProcess")]
		IEnumerable<KindsCardProcess> GetBusinessProcessesToView([ResDescription("GetBusinessProcessesToView_Card"), ResName("GetBusinessProcessesToView_Card")] BaseCard baseCard);

        /// <summary>
        /// Возвращает все экземпляры задачи.
        /// </summary>
        /// <param name="baseCard">Карточка.</param>
        /// <param name="kindsCardProcess">Задача.</param>
        /// <returns>Экземпляры задачи.</returns>
        IEnumerable<Process> GetAllBusinessProcessInstances(BaseCard baseCard, KindsCardProcess kindsCardProcess);

        /// <summary>
        /// Возвращает все запущенные экземпляры задачи.
        /// </summary>
        /// <param name="baseCard">Карточка.</param>
        /// <param name="kindsCardProcess">Задача.</param>
        /// <returns>Экземпляры задачи.</returns>
        IEnumerable<Process> GetActiveBusinessProcessInstances(BaseCard baseCard, KindsCardProcess kindsCardProcess);

        /// <summary>
        /// Добавляет запись о задаче и возвращает добавленную запись.
        /// </summary>
        /// <param name="baseCard">Карточка.</param>
        /// <param name="processId">Идентификатор задачи.</param>
        /// <param name="kindProcessSettings">Вид карточки и настройки задачи.</param>
        /// <returns>Добавленная запись.</returns>
		BaseCardProcess AddBusinessProcess(BaseCard baseCard, Guid processId, KindsCardProcess kindProcessSettings);

        /// <summary>
        /// Запускает задачу.
        /// </summary>
        /// <param name="baseCard">Карточка.</param>
        /// <param name="kindsCardProcess">Настройки задачи.</param>
        /// <returns>Объект задачи, порожденный запуском задачи.</returns>		
		Process StartBusinessProcess(BaseCard baseCard, KindsCardProcess kindsCardProcess);

		/// <summary>
		/// Запускает задачу используя переданную политику защиты от многократного запуска.
		/// </summary>
		/// <param name="baseCard">Карточка.</param>
		/// <param name="kindsCardProcess">Настройки задачи.</param>
        /// <param name="policy">Тип разрешенного экземпляра.</param>
		/// <returns>Объект задачи, порожденный запуском задачи.</returns>
        Process StartBusinessProcess(BaseCard baseCard, KindsCardProcess kindsCardProcess, KindsCardProcessPolicy policy);

        /// <summary>
        /// Останавливает задачу.
        /// </summary>
        /// <param name="baseCard">Карточка.</param>
        /// <param name="processInstance">Экземпляр задачи.</param>
		void StopBusinessProcess(BaseCard baseCard, Process processInstance);

        /// <summary>
        /// Обновляет значения, переданные в переменные задач.
        /// </summary>
        /// <param name="baseCard">Карточка.</param>
        [ResDescription("UpdateBusinessProcessActiveInstancesVariables"), ResName("UpdateBusinessProcessActiveInstancesVariables")]
        void UpdateBusinessProcessActiveInstancesVariables([ResDescription("UpdateBusinessProcessActiveInstancesVariables_Card"), ResName("UpdateBusinessProcessActiveInstancesVariables_Card")] BaseCard baseCard);
        
		/// <summary>
		/// Обновляет значения, переданные в свойства задач.
		/// </summary>
		/// <param name="baseCard">Карточка.</param>
		[ResDescription("UpdateBusinessProcessActiveInstancesProperties"), ResName("UpdateBusinessProcessActiveInstancesProperties")]
		void UpdateBusinessProcessActiveInstancesProperties([ResDescription("UpdateBusinessProcessActiveInstancesProperties_Card"), ResName("UpdateBusinessProcessActiveInstancesProperties_Card")] BaseCard baseCard);

		/// <summary>
		/// Отправляет почтовые сообщения в очередь на отправку.
		/// </summary>
		/// <param name="mailNotificationInfos">Список требуемых почтовых сообщений.</param>
		void SendMailNotification(IEnumerable<MailNotificationInfo> mailNotificationInfos);

		/// <summary>
		/// Инициализирует переменные задачи значениями из словаря.
		/// </summary>
		/// <param name="process">Экземпляр задачи.</param>
		/// <param name="variablesKeyValuePairs">Значения переменных задачи.</param>
		void InitializeBusinessProcessVariables(Process process, Dictionary<string, object> variablesKeyValuePairs);
		#endregion

		#region Категории

		/// <summary>
		/// Устанавливает категории
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="category">Категория</param>
		void AddCategory(BaseCard baseCard, CategoriesCategory category);

		/// <summary>
		/// Устанавливает категории
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="category">Категория</param>
		void RemoveCategory(BaseCard baseCard, CategoriesCategory category);

		#endregion

		#region Файлы

		/// <summary>
		/// Добавляет файл
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="filePath">Путь к файлу</param>
		void AddFile(BaseCard baseCard, string filePath);

		/// <summary>
		/// Добавляет файл
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="filePath">Путь к файлу</param>
		/// <param name="linkType">Тип связи</param>
		void AddFile(BaseCard baseCard, string filePath, LinksLinkType linkType);

		/// <summary>
		/// Добавляет файл
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="filePath">Путь к файлу</param>
		/// <param name="linkType">Тип связи</param>
		/// <param name="kind">Вид карточки файла</param>
		void AddFile(BaseCard baseCard, string filePath, LinksLinkType linkType, KindsCardKind kind);

		/// <summary>
		/// Добавляет файл
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="fileStream">Поток содержимого файла</param>
		void AddFile(BaseCard baseCard, Stream fileStream);

		/// <summary>
		/// Добавляет файл
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="fileStream">Поток содержимого файла</param>
		/// <param name="linkType">Тип связи</param>
		void AddFile(BaseCard baseCard, Stream fileStream, LinksLinkType linkType);

		/// <summary>
		/// Добавляет файл
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="fileStream">Поток содержимого файла</param>
		/// <param name="linkType">Тип связи</param>
		/// <param name="kind">Вид карточки файла</param>
		void AddFile(BaseCard baseCard, Stream fileStream, LinksLinkType linkType, KindsCardKind kind);

		/// <summary>
		/// Добавляет файлы
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="filePaths">Пути к файлам</param>
		void AddFiles(BaseCard baseCard, string[] filePaths);

		/// <summary>
		/// Добавляет файлы
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="filePaths">Пути к файлам</param>
		/// <param name="linkType">Тип связи</param>
		void AddFiles(BaseCard baseCard, string[] filePaths, LinksLinkType linkType);

		/// <summary>
		/// Добавляет файлы
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="filePaths">Пути к файлам</param>
		/// <param name="linkType">Тип связи</param>
		/// <param name="kind">Вид карточки файла</param>
		void AddFiles(BaseCard baseCard, string[] filePaths, LinksLinkType linkType, KindsCardKind kind);
		#endregion

		#region Связанные карточки

		/// <summary>
		/// Добавляет связанную карточку
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="cardId">Идентификатор карточки</param>
		void AddCard(BaseCard baseCard, Guid cardId);

		/// <summary>
		/// Добавляет связанную карточку
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="cardId">Идентификатор карточки</param>
		/// <param name="linkType">Тип связи</param>
		void AddCard(BaseCard baseCard, Guid cardId, LinksLinkType linkType);

		/// <summary>
		/// Добавляет связанные карточки
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="cardIds">Идентификаторы карточек</param>
		void AddCards(BaseCard baseCard, Guid[] cardIds);

		/// <summary>
		/// Добавляет связанные карточки
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="cardIds">Идентификаторы карточек</param>
		/// <param name="linkType">Тип связи</param>
		void AddCards(BaseCard baseCard, Guid[] cardIds, LinksLinkType linkType);
		#endregion

		#region Папки

		/// <summary>
		/// Добавляет папку
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="folder">Папка</param>
		void AddFolder(BaseCard baseCard, FoldersFolder folder);

		/// <summary>
		/// Добавляет папку
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="folder">Папка</param>
		/// <param name="linkType">Тип связи</param>
		void AddFolder(BaseCard baseCard, FoldersFolder folder, LinksLinkType linkType);

		/// <summary>
		/// Добавляет папки
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="folders">Папки</param>
		void AddFolder(BaseCard baseCard, FoldersFolder[] folders);

		/// <summary>
		/// Добавляет папку
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="folders">Папки</param>
		/// <param name="linkType">Тип связи</param>
		void AddFolder(BaseCard baseCard, FoldersFolder[] folders, LinksLinkType linkType);
		#endregion

		#region Гиперссылки

		/// <summary>
		/// Добавляет гиперссылку
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="url">URL</param>
		/// <param name="description">Описание</param>
		void AddHyperlink(BaseCard baseCard, string url, string description);

		/// <summary>
		/// Добавляет гиперссылку
		/// </summary>
		/// <param name="baseCard">Карточка</param>
		/// <param name="url">URL</param>
		/// <param name="description">Описание</param>
		/// <param name="linkType">Тип связи</param>
		void AddHyperlink(BaseCard baseCard, string url, string description, LinksLinkType linkType);

		#endregion

		#region Электронные подписи карточек

		/// <summary>
		/// Добавляет для карточки её первую электронную подпись
		/// </summary>
		/// <param name="signatureList">Список рассылки карточки</param>
		/// <param name="certificate">Сертификат, которым подписывают карточку</param>
		/// <param name="cardDescription">Описание карточки</param>
		/// <param name="cardState">Состояние карточки</param>
		/// <returns></returns>
		BaseCardSignature AddSignature(SignatureList signatureList, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, string cardDescription, StatesState cardState);

		/// <summary>
		/// Добавляет для карточки её первую электронную подпись
		/// </summary>
		/// <param name="signatureList">Список рассылки карточки</param>
		/// <param name="certificate">Сертификат, которым подписывают карточку</param>
		/// <param name="cardDescription">Описание карточки</param>
		/// <param name="cardState">Состояние карточки</param>
        /// <param name="signatureKind">Вид цифровой подписи.</param>
        /// <param name="skipOCSPCheck">Пропустить проверку сертификата с использованием OCSP.</param>
		/// <returns></returns>
		BaseCardSignature AddSignature(SignatureList signatureList, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, string cardDescription, StatesState cardState,
										DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Добавляет для карточки её первую электронную подпись
		/// </summary>
		/// <param name="signatureList">Список рассылки карточки</param>
		/// <param name="certificate">Сертификат, которым подписывают карточку</param>
		/// <param name="cardDescription">Описание карточки</param>
		/// <param name="cardState">Состояние карточки</param>
		/// <param name="label">Метка подписи</param>
		/// <param name="signFrom">Кто ставил подпись</param>
		/// <param name="signFromConfirmation">Подтверждение права подписывать от имени</param>
		/// <returns></returns>
		BaseCardSignature AddSignature(SignatureList signatureList, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, string cardDescription, StatesState cardState,
										SignatureLabel label, StaffEmployee signFrom, string signFromConfirmation);

		/// <summary>
		/// Добавляет для карточки её первую электронную подпись
		/// </summary>
		/// <param name="signatureList">Список рассылки карточки</param>
		/// <param name="certificate">Сертификат, которым подписывают карточку</param>
		/// <param name="cardDescription">Описание карточки</param>
		/// <param name="cardState">Состояние карточки</param>
		/// <param name="label">Метка подписи</param>
		/// <param name="signFrom">Кто ставил подпись</param>
		/// <param name="signFromConfirmation">Подтверждение права подписывать от имени</param>
        /// <param name="signatureKind">Вид цифровой подписи.</param>
        /// <param name="skipOCSPCheck">Пропустить проверку сертификата с использованием OCSP.</param>
		/// <returns></returns>
		BaseCardSignature AddSignature(SignatureList signatureList, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, string cardDescription, StatesState cardState,
										SignatureLabel label, StaffEmployee signFrom, string signFromConfirmation, DigitalSignatureKind signatureKind,
										bool skipOCSPCheck);

		/// <summary>
		/// Добавляет для карточки её первую электронную подпись
		/// </summary>
		/// <param name="signatureList">Список рассылки карточки</param>
		/// <param name="certificate">Сертификат, которым подписывают карточку</param>
		/// <param name="cardDescription">Описание карточки</param>
		/// <param name="cardState">Состояние карточки</param>
		/// <param name="operation">Действие, после которого создается подпись</param>
		BaseCardSignature AddSignature(SignatureList signatureList, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, string cardDescription, StatesState cardState, StatesOperation operation);

		/// <summary>
		/// Adds the first signature of the card tied to the state operation after which it is
		/// created, with an explicit signature kind. When skipOCSPCheck is true, the certificate is
		/// not checked over OCSP. Callers that cannot reach an OCSP responder may pass true, at the
		/// cost of that revocation check.
		/// </summary>
		BaseCardSignature AddSignature(
			SignatureList signatureList, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, string cardDescription, StatesState cardState,
			StatesOperation operation, DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Копирует подписи между списками рассылки
		/// </summary>
		/// <param name="sourceSignatureList">Список рассылки с подписями, который должен быть скопирован</param>
		/// <param name="destinationSignatureList">Целевой список рассылки</param>
		void CopySignatures(SignatureList sourceSignatureList, SignatureList destinationSignatureList);

		/// <summary>
		/// Копирует подписи между списками рассылки
		/// </summary>
		/// <param name="sourceSignatures">Коллекция подписей, которые должны быть скопированы</param>
		/// <param name="destinationSignatureList">Целевой список рассылки</param>
		void CopySignatures(IEnumerable<BaseCardSignature> sourceSignatures, SignatureList destinationSignatureList);

		/// <summary>
		/// Удаляет существующую в карточке подпись
		/// </summary>
		/// <param name="signatureList">Список рассылки карточки</param>
		/// <param name="signature">Подпись</param>
		void RemoveSignature(SignatureList signatureList, BaseCardSignature signature);

		/// <summary>
		/// Добавляет паспорт к подписи
		/// </summary>
		/// <param name="signature">Подпись</param>
		/// <param name="typeId">Идентификатор типа паспорта подписи</param>
		/// <param name="signatureData">Данные в паспорте подписи</param>
		/// <param name="description">Описание файла</param>
		/// <param name="fileId">Идентификатор файла</param>
		/// <param name="fileVersionId">Идентификатор версии файла</param>
		/// <param name="partObject">Карточка, являющаяся источником информации о подписанном файле</param>
		/// <returns></returns>
		BaseCardSignature AddSignaturePart(BaseCardSignature signature, Guid typeId, byte[] signatureData, string description, Guid fileId, Guid fileVersionId, BaseCard partObject);

		/// <summary>
		/// Добавляет паспорт к подписи
		/// </summary>
		/// <param name="signature">Подпись</param>
		/// <param name="typeId">Идентификатор типа паспорта подписи</param>
		/// <param name="signatureData">Данные в паспорте подписи</param>
		/// <param name="description">Описание файла</param>
		/// <param name="fileId">Идентификатор файла</param>
		/// <param name="fileVersionId">Идентификатор версии файла</param>
		/// <param name="partObject">Карточка, являющаяся источником информации о подписанном файле</param>
		/// <param name="expireDate">Дата окончания действия подписи</param>
		/// <param name="status">Состояние паспорта подписи</param>
		/// <returns></returns>
		BaseCardSignature AddSignaturePart(BaseCardSignature signature, Guid typeId, byte[] signatureData, string description, Guid fileId, Guid fileVersionId, BaseCard partObject, DateTime? expireDate, BaseCardSignaturePartStatus status);

		/// <summary>
		/// Получает поток с исходным содержимым, соответствующим паспорту подписи
		/// </summary>
		/// <param name="part">Паспорт подписи</param>
		/// <returns></returns>
		Stream GetSignaturePartContentStream(BaseCardSignaturePart part);

		/// <summary>
		/// Удаляет паспорт подписи
		/// </summary>
		/// <param name="signaturePart">Паспорт подписи</param>
		void RemoveSignaturePart(BaseCardSignaturePart signaturePart);

		/// <summary>
		/// Получает данные паспорта подписи
		/// </summary>
		/// <param name="singaturePart">Паспорт подписи</param>
		/// <returns></returns>
		byte[] GetSignaturePartData(BaseCardSignaturePart singaturePart);

		#region Операции, связанных с созданием подписи

		/// <summary>
		/// Создает электронную подпись
		/// </summary>
		/// <param name="contentStream">Поток с подписываемым содержимым</param>
		/// <param name="certificate">Сертификат подписчика</param>
		/// <returns>Данные подписи в формате, указанном в спецификации CADES/CMS</returns>
		byte[] ComputeSignature(Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate);

		/// <summary>
		/// Создает электронную подпись
		/// </summary>
		/// <param name="contentStream">Поток с подписываемым содержимым</param>
		/// <param name="certificate">Сертификат подписчика</param>
        /// <param name="signatureKind">Вид цифровой подписи.</param>
        /// <param name="skipOCSPCheck">Пропустить проверку сертификата с использованием OCSP.</param>
		/// <returns>Данные подписи в формате, указанном в спецификации CADES/CMS</returns>
		byte[] ComputeSignature(Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Создает электронную подпись
		/// </summary>
		/// <param name="contentStream">Поток с подписываемым содержимым</param>
		/// <param name="certificate">Сертификат подписчика</param>
		/// <param name="signedAttributes">Атрибуты, включаемые в подпись</param>
		/// <returns>Данные подписи в формате, указанном в спецификации CADES/CMS</returns>
		byte[] ComputeSignature(Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, System.Security.Cryptography.Pkcs.Pkcs9AttributeObject[] signedAttributes);

		/// <summary>
		/// Создает электронную подпись
		/// </summary>
		/// <param name="contentStream">Поток с подписываемым содержимым</param>
		/// <param name="certificate">Сертификат подписчика</param>
		/// <param name="signedAttributes">Атрибуты, включаемые в подпись</param>
        /// <param name="signatureKind">Вид цифровой подписи.</param>
        /// <param name="skipOCSPCheck">Пропустить проверку сертификата с использованием OCSP.</param>
		/// <returns>Данные подписи в формате, указанном в спецификации CADES/CMS</returns>
		byte[] ComputeSignature(Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, System.Security.Cryptography.Pkcs.Pkcs9AttributeObject[] signedAttributes,
			DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Создает электронную подпись
		/// </summary>
		/// <param name="contentStream">Поток с подписываемым содержимым</param>
		/// <param name="certificate">Сертификат подписчика</param>
		/// <param name="signedAttributes">Атрибуты, включаемые в подпись</param>
		/// <param name="detached">Признак отсоединенной подписи</param>
		/// <returns>Данные подписи в формате, указанном в спецификации CADES/CMS</returns>
		byte[] ComputeSignature(Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate,
			System.Security.Cryptography.Pkcs.Pkcs9AttributeObject[] signedAttributes, bool detached);

		/// <summary>
		/// Создает электронную подпись
		/// </summary>
		/// <param name="contentStream">Поток с подписываемым содержимым</param>
		/// <param name="certificate">Сертификат подписчика</param>
		/// <param name="signedAttributes">Атрибуты, включаемые в подпись</param>
		/// <param name="detached">Признак отсоединенной подписи</param>
        /// <param name="signatureKind">Вид цифровой подписи.</param>
        /// <param name="skipOCSPCheck">Пропустить проверку сертификата с использованием OCSP.</param>
		/// <returns>Данные подписи в формате, указанном в спецификации CADES/CMS</returns>
		byte[] ComputeSignature(Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate,
			System.Security.Cryptography.Pkcs.Pkcs9AttributeObject[] signedAttributes, bool detached, DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		/// <summary>
		/// Создает электронную подпись
		/// </summary>
		/// <param name="contentStream">Поток с подписываемым содержимым</param>
		/// <param name="certificate">Сертификат подписчика</param>
		/// <param name="signedAttributes">Атрибуты, включаемые в подпись</param>
		/// <param name="encodedMessage">Часть сообщения</param>
		/// <returns>Данные подписи в формате, указанном в спецификации CADES/CMS</returns>
		byte[] ComputeSignature(Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate,
			System.Security.Cryptography.Pkcs.Pkcs9AttributeObject[] signedAttributes, byte[] encodedMessage);

		/// <summary>
		/// Создает электронную подпись
		/// </summary>
		/// <param name="contentStream">Поток с подписываемым содержимым</param>
		/// <param name="certificate">Сертификат подписчика</param>
		/// <param name="signedAttributes">Атрибуты, включаемые в подпись</param>
		/// <param name="encodedMessage">Часть сообщения</param>
		/// <returns>Данные подписи в формате, указанном в спецификации CADES/CMS</returns>
		byte[] ComputeSignature(Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate,
			System.Security.Cryptography.Pkcs.Pkcs9AttributeObject[] signedAttributes, byte[] encodedMessage, bool detached);
		#endregion

		/// <summary>
		/// Проверяет подпись карточки
		/// </summary>
		/// <param name="signature">Подпись карточки</param>
		/// <param name="contentStreams">Потоки с подписанными элементами карточки. Поток карточки идет под ключом BaseCardSignaturePart.Root</param>
		/// <param name="certificate">Сертификат</param>
		/// <returns></returns>
		BaseCardSignatureVerification VerifySignature(BaseCardSignature signature, IDictionary<BaseCardSignaturePart, Stream> contentStreams, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate);

		/// <summary>
		/// Извлекает сертификат из паспорта подписи
		/// </summary>
		/// <param name="signaturePart">Паспорт подписи</param>
		/// <returns></returns>
		System.Security.Cryptography.X509Certificates.X509Certificate2 ExtractCertificate(BaseCardSignaturePart signaturePart);

		/// <summary>
		/// Получает метку подписи
		/// </summary>
		/// <param name="signature">Подпись</param>
		/// <returns></returns>
		SignatureLabel GetSignatureLabel(BaseCardSignature signature);

		/// <summary>
		/// Является ли указанная подпись операцией
		/// </summary>
		/// <param name="part">Паспорт подписи</param>
		/// <returns></returns>
		bool IsSignaturePartOperation(BaseCardSignaturePart part);

        /// <summary>
        /// Picks the strongest signature kind the certificate can produce. The out flag reports
        /// whether the OCSP check ran into problems, so the caller can pass skipOCSPCheck to
        /// AddSignature or ComputeSignature. If the flag is true, the returned kind may be weaker
        /// than one that would need a working OCSP check.
        /// </summary>
        DigitalSignatureKind BestAvailableSignatureKind(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, out bool ocspHasProblems);

        /// <summary>
        /// Returns the signature kind the system settings demand for this certificate. The out flag
        /// tells whether an OCSP check is required for that kind. Compare the result with
        /// BestAvailableSignatureKind to find out whether the certificate can meet the requirement.
        /// </summary>
        DigitalSignatureKind SignatureKindRequiredBySystemSettings(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, out bool ocspRequired);

        /// <summary>
        /// Builds signature information for a single signature part, checked against its content
        /// stream and the given certificate. It differs from VerifySignature, which takes streams
        /// for every part of a signature at once.
        /// </summary>
        SignatureInfo GetPartSignatureInfo(BaseCardSignaturePart signaturePart, Stream contentStream, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate);
		#endregion
	}
}
