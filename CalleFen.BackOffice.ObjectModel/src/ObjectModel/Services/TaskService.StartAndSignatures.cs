using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.BackOffice.Localization;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Реализует сервис работы с заданием.
	/// </summary>
	internal sealed partial class TaskService : ContextService, ITaskService
	{
		#region Methods
		/// <summary>
		/// Запускает процесс выполнения задания.
		/// </summary>
		/// <param name="task"></param>
		public void StartTask(Task task)
		{
			if (task == null)
				throw Error.ArgumentNull("task");

			if (!StateService.IsOperationAllowedFull(Task.StartOperation, task))
				throw ServiceError.OperationAccessDenied(Task.StartOperation.LocalizedName);

			// добавление исполнителей
			task.MainInfo.PostponementCount = 0;
			// Starting or restarting resets the progress fields and the delegation lists. Any
			// delegation chain from an earlier run does not carry over into the new run.
			task.MainInfo.StartTaskDate = DateTime.Now;
			task.MainInfo.StartDateActual = null;
			task.MainInfo.EndDateActual = null;
			task.MainInfo.PercentCompleted = 0;
			task.MainInfo.CompletedUser = null;
			task.Preset.AllowDelegateManual = GetAllowDelegateManual(task);
			// очищаем список полномочий
			task.ActualDelegates.Clear();
			task.Delegates.Clear();

			// Performers are rebuilt from the selected performers each time, with duplicates
			// removed by GetPerformers. For example, an employee chosen directly and also through
			// a group is added only once.
			task.MainInfo.Performers.Clear();
			foreach (StaffEmployee performer in GetPerformers(task))
				AddPerformer(task, performer);

			// Current performers are set from the performers list that has just been filled, so
			// this call must come after AddPerformer has run for everyone.
			DefineCurrentPerformers(task, task.MainInfo.Performers.Select(item => item.Employee));
			task.MainInfo.CreateMessages = true;

			LogItemDetailsCollection details = new LogItemDetailsCollection();
			// The log text lists the current performers, so it must be built after
			// DefineCurrentPerformers.
			details.Add(LocalizationManager.GetLibraryId(), "TaskService_StartTask", CurrentUser.DisplayName, GetCurrentPerformersDescription(task));
			LogService.AddLogMessage(task, Task.StartOperation, details);
		}

		/// <summary>
		/// Отзывает задание, не закрывая его.
		/// </summary>
		/// <param name="task"></param>
		public void RecallTask(Task task)
		{
			if (task == null)
				throw Error.ArgumentNull("task");

			if (!StateService.IsOperationAllowedFull(Task.RecallOperation, task))
				throw ServiceError.OperationAccessDenied(Task.RecallOperation.LocalizedName);

			// Child tasks are recalled before the log entry is written, so a failure during the
			// recall leaves no "recalled" entry.
			RecallAlsoChildTasks(task);

			LogItemDetailsCollection details = new LogItemDetailsCollection();
			details.Add(LocalizationManager.GetLibraryId(), "TaskService_RecallTaskComplete", CurrentUser.DisplayName);
			LogService.AddLogMessage(task, Task.RecallOperation, details);
		}

		/// <summary>
		/// Создает объект в памяти для списка подписей состояния карточки.
		/// </summary>
		/// <returns>Список подписей.</returns>
		public SignatureList CreateSignatureList()
		{
			SignatureList signatures = new SignatureList();

			// The list is saved at once so that it has an identity before it is attached to a task
			// card.
			Context.AddObject(signatures);
			Context.SaveObject(signatures);
			return signatures;
		}

        /// <summary>
		/// Добавляет подпись состояния карточки.
		/// </summary>
		/// <param name="task">Карточка задания.</param>
		/// <param name="certificate">Сертификат подписанта.</param>
		/// <param name="operation">Операция, в ходе которой выполняется наложение подписи.</param>
		/// <param name="signatureType">Идентификатор типа подписи.</param>
		/// <param name="fields">Атрибуты состояния карточки, входящие в подписываемые данные.</param>
		/// <returns>Подпись состояния карточки.</returns>
		public BaseCardSignature AddSignature(Task task, X509Certificate2 certificate, StatesOperation operation, Guid signatureType, IEnumerable<CardFieldSetting> fields)
        {
			return AddSignature(task, certificate, operation, signatureType, fields, DigitalSignatureKind.Auto, false);
		}

        /// <summary>
        /// Добавляет подпись состояния карточки.
        /// </summary>
        /// <param name="task">Карточка задания.</param>
        /// <param name="certificate">Сертификат подписанта.</param>
        /// <param name="operation">Операция, в ходе которой выполняется наложение подписи.</param>
        /// <param name="signatureType">Идентификатор типа подписи.</param>
        /// <param name="fields">Атрибуты состояния карточки, входящие в подписываемые данные.</param>
        /// <param name="signatureKind">Способ подписания</param>
        /// <param name="skipOCSPCheck">Пропустить проверку сертификата на OCSP последовательно-многократной подписи.</param>
        /// <returns>Подпись состояния карточки.</returns>
        public BaseCardSignature AddSignature(Task task, X509Certificate2 certificate, StatesOperation operation,
            Guid signatureType, IEnumerable<CardFieldSetting> fields, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
		{
			if (task == null)
				throw Error.ArgumentNull("task");

			if (operation == null)
				throw Error.ArgumentNull("operation");

			// The signature list is created lazily on the first signature. CreateSignatureList
			// also adds it to the context and saves it, so the reference set here points to a
			// saved object.
			if (task.MainInfo.SignatureList == null)
				task.MainInfo.SignatureList = CreateSignatureList();

			// Добавляем подпись состояния.
			BaseCardSignature signature = BaseCardService.AddSignature(task.MainInfo.SignatureList, certificate, task.Description, task.SystemInfo.State, operation, signatureKind, skipOCSPCheck);
			// If computing the field signature fails, the signature already added to the list is
			// removed and the exception is rethrown. The list then holds only signatures whose
			// parts were fully computed.
			try
			{
				signature.SignatureType = signatureType;

				// Вычитываем необходимые данные и формируем подпись состояния.
				ComputeFieldsSignature(task, signature, certificate, fields, signatureKind, skipOCSPCheck);
			}
			catch 
			{
				if (signature != null)
					BaseCardService.RemoveSignature(task.MainInfo.SignatureList, signature);
				throw;
			}
			return signature;
		}

		/// <summary>
        /// Добавляет подпись состояния карточки.
		/// </summary>
		/// <param name="task">Карточка задания.</param>
		/// <param name="certificate">Сертификат подписанта.</param>
		/// <param name="operation">Операция, в ходе которой выполняется наложение подписи.</param>
		/// <param name="signatureType">Идентификатор типа подписи.</param>
		/// <param name="fields">Атрибуты состояния карточки, входящие в подписываемые данные.</param>
		/// <param name="documents">Коллекция документов, прибавленных к заданию.</param>
		/// <returns>Подпись состояния карточки.</returns>
		public BaseCardSignature AddSignature(Task task, X509Certificate2 certificate, StatesOperation operation, Guid signatureType, 
			IEnumerable<CardFieldSetting> fields, IEnumerable<Document> documents)
		{
			return AddSignature(task, certificate, operation, signatureType, fields, documents, DigitalSignatureKind.Auto, false);
		}

		/// <summary>
		/// Добавляет подпись состояния карточки.
		/// </summary>
		/// <param name="task">Карточка задания.</param>
		/// <param name="certificate">Сертификат подписанта.</param>
		/// <param name="operation">Операция, в ходе которой выполняется наложение подписи.</param>
		/// <param name="signatureType">Идентификатор типа подписи.</param>
		/// <param name="fields">Атрибуты состояния карточки, входящие в подписываемые данные.</param>
		/// <param name="documents">Коллекция документов, прибавленных к заданию.</param>
        /// <param name="signatureKind">Способ подписания</param>
        /// <param name="skipOCSPCheck">Пропустить проверку сертификата на OCSP последовательно-многократной подписи.</param>
		/// <returns>Подпись состояния карточки.</returns>
        public BaseCardSignature AddSignature(Task task, X509Certificate2 certificate, StatesOperation operation,
            Guid signatureType, IEnumerable<CardFieldSetting> fields, IEnumerable<Document> documents,
            DigitalSignatureKind signatureKind, bool skipOCSPCheck)
        {
			if (task == null)
				throw Error.ArgumentNull("task");

			if (operation == null)
				throw Error.ArgumentNull("operation");

			// The nested AddSignature call below also creates the list when it is missing, so this
			// check only makes sure the task holds a list before the state signature is added.
			if (task.MainInfo.SignatureList == null)
				task.MainInfo.SignatureList = CreateSignatureList();

			// Добавляем подпись состояния.
			BaseCardSignature signature = AddSignature(task, certificate, operation, signatureType, fields, signatureKind, skipOCSPCheck);
			try
			{
				// Подписываем документы.
				if (documents != null)
				{
					foreach (Document doc in documents)
					{
						// Documents without a card kind, or whose kind has no DocumentSetting, are
						// skipped without error. Their content is not covered by the signature,
						// and the signature is still returned.
						if (doc.SystemInfo.CardKind != null)
						{
							DocumentSetting documentSettings = DocumentService.GetKindSettings(doc.SystemInfo.CardKind);

							if (documentSettings != null)
							{
                                DocumentService.ComputeFieldsSignature(doc, signature, certificate, documentSettings.DocumentSignature.Fields, signatureKind, skipOCSPCheck);
                                DocumentService.ComputeMainFileSignature(doc, signature, certificate, signatureKind, skipOCSPCheck);

								// Attachments are signed only when the kind settings ask for it.
								// The main file and the configured fields are always signed for a
								// document that has settings.
								if (documentSettings.DocumentSignature.SignAttachments)
                                    DocumentService.ComputeAttachmentSignature(doc, signature, certificate, signatureKind, skipOCSPCheck);
							}
						}
					}
				}
			}
			catch 
			{
				if (signature != null)
					BaseCardService.RemoveSignature(task.MainInfo.SignatureList, signature);
				throw;
			}
			return signature;
		}

		/// <summary>
		/// Проверяет подпись состояния карточки.
		/// </summary>
		/// <param name="task">Карточка задания.</param>
		/// <param name="signature">Подпись состояния карточки.</param>
		/// <param name="certificate">Сертификат.</param>
		/// <param name="signDocument">Признак подписания документа.</param>
		/// <param name="fields">Атрибуты задания, для которых вычитывается значение.</param>
		/// <returns>Результат проверки подписи.</returns>
		public BaseCardSignatureVerification VerifySignature(Task task, BaseCardSignature signature, X509Certificate2 certificate, bool signDocument, IEnumerable<CardFieldSetting> fields)
		{
			if (task == null)
				throw Error.ArgumentNull("task");

			if (signature == null)
				throw Error.ArgumentNull("signature");

			IDictionary<BaseCardSignaturePart, Stream> signParts = new Dictionary<BaseCardSignaturePart, Stream>();
			Dictionary<Guid, List<BaseCardSignaturePart>> docParts = new Dictionary<Guid, List<BaseCardSignaturePart>>();

			// Вычитываем необходимые данные.
			foreach (BaseCardSignaturePart part in signature.Parts)
			{
				// Если часть подписи информации о состояние карточки.
				if (part.Type == FieldsSignaturePartType)
				{
					// A fields part gets a data stream only when fields are configured. With an
					// empty field set the part gets no stream in signParts, so how it verifies
					// depends on BaseCardService. A null fields argument throws here, because
					// Count() is called on it.
					if (fields.Count() > 0)
						signParts.Add(part, GetFieldsStream(task, fields));
				}
				// Если часть подписи информации о документе или о его основном файле или приложениях.
				else if (part.Type == Services.DocumentService.MainFileSignaturePartType || part.Type == Services.DocumentService.AttachmentsSignaturePartType || part.Type == Services.DocumentService.FieldsSignaturePartType)
				{
					List<BaseCardSignaturePart> parts;
					if (!docParts.TryGetValue(part.Object, out parts))
					{
						parts = new List<BaseCardSignaturePart>();
						docParts.Add(part.Object, parts);
					}
					parts.Add(part);
				}
			}

			// Обрабатываем информацию о файлах и атрибутах документов.
			if (docParts.Count > 0)
			{
				foreach (Guid objectId in docParts.Keys)
				{
					Document document = Context.GetObject<Document>(objectId);
					// A document that can no longer be loaded, or that has no kind or no settings,
					// adds nothing to signParts. Its parts are left for BaseCardService to judge.
					if (document != null && document.SystemInfo.CardKind != null)
					{
						DocumentSetting documentSetting = DocumentService.GetKindSettings(document.SystemInfo.CardKind);
						if (documentSetting != null)
							DocumentService.PrepareToVerifySignature(document, signParts, docParts[objectId], true, documentSetting.DocumentSignature.SignAttachments, documentSetting.DocumentSignature.Fields);
					}
				}
			}

			return BaseCardService.VerifySignature(signature, signParts, certificate);
		}

		/// <summary>
		/// Возвращает поток с хэшем, соответствующий атрибутов подписи.
		/// </summary>
		/// <param name="task">Карточка задания.</param>
		/// <param name="signaturePart">Атрибут части подписи состояния карточки.</param>
		/// <param name="fields">Атрибуты состояния карточки, для которых вычитывается значение.</param>
		/// <returns>Поток с хэшем значений атрибутов.</returns>
		public Stream GetSignaturePartStream(Task task, BaseCardSignaturePart signaturePart, IEnumerable<CardFieldSetting> fields)
		{
			if (task == null)
				throw new ArgumentNullException("task");

			if (signaturePart == null)
				throw new ArgumentNullException("signaturePart");

			if (fields == null)
				throw new ArgumentNullException("fields");

			// Only the task fields part can be rebuilt from the task card. Document parts must go
			// through DocumentService.
			if (!IsTaskSignaturePartFields(signaturePart))
				throw new Exception("BaseCardSignaturePart is not task part");

			// Returns null when no fields are configured. Callers must handle a null stream.
			if (fields.Count() > 0)
				return GetFieldsStream(task, fields);

			return null;
		}
        /// <summary>
        /// Возвращает информацию об отдельно взятой части подписи состояния карточки задания.
        /// </summary>
        /// <param name="task">Карточка задания.</param>
        /// <param name="signaturePart">Часть подписи состояния карточки "Карточка задания".</param>
        /// <param name="certificate">Сертификат.</param>
        /// <returns>Информация о подписи части.</returns>
        public SignatureInfo GetPartSignatureInfo(Task task, BaseCardSignaturePart signaturePart, X509Certificate2 certificate)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            if (signaturePart == null)
                throw new ArgumentNullException("signaturePart");

            Stream hashStream = GetSignaturePartContentStream(task, signaturePart);
            return BaseCardService.GetPartSignatureInfo(signaturePart, hashStream, certificate);
        }

		/// <summary>
        /// Возвращает поток с данными подписи.
		/// </summary>
		/// <param name="task">Карточка задания.</param>
		/// <param name="signaturePart">Атрибут части подписи состояния карточки.</param>
		/// <returns>Поток с данными подписи</returns>
        public Stream GetSignaturePartContentStream(Task task, BaseCardSignaturePart signaturePart)
		{
			BaseCardSignature signature = signaturePart.GetParent<BaseCardSignature>();
            // The matching operation signature setting is chosen by parsing each setting's Name as
            // a Guid and comparing it with the signature's type. A Name that is not a Guid makes
            // new Guid throw. If the card kind is null, GetKindSettings throws.
            TaskOperationSignatureSetting signatureSetting = GetKindSettings(task.SystemInfo.CardKind).OperationSignatures.FirstOrDefault((s) => { return new Guid(s.Name) == signature.SignatureType; });
			// A signature type with no matching setting gives a null stream instead of an error.
			if (signatureSetting == null)
				return null;

			return GetSignaturePartStream(task, signaturePart, signatureSetting.Fields);
		}

		/// <summary>
		/// Определяет, что часть подписи содержит подписанный хеш от значений настроенных атрибутов карточки.
		/// </summary>
		/// <param name="part"> Проверяемая часть подписи.</param>
		/// <returns>Да - часть подписи является подписью значений атрибутов карточки,
		/// нет - часть подписи не является подписью значений атрибутов карточки.</returns>
		public bool IsTaskSignaturePartFields(BaseCardSignaturePart part)
		{
			if (part == null)
				throw ServiceError.ArgumentNull("part");

			return (part.Type == FieldsSignaturePartType);
		}
        /// <summary>
        /// Возвращает признак, что карточка срока согласования завершилась с одинаковым результатом, как и задание обработки сверочного листа.
        /// </summary>
        /// <param name="task">Карточка задания.</param>
        /// <returns>True, если состояние по карточке срока согласовани совпадает с состоянием карточки задания; иначе false.</returns>
        public bool HasTaskCompletionOptionFromReconcileStageCardEqualsWithTaskCompletionResult(Task task)
        {
            if (task == null)
                throw ServiceError.ArgumentNull("task");

            BaseCardSectionRow reconciliationSectionRow = GetReconciliationSectionRowFromCardTask(task);
            if (reconciliationSectionRow == null)
                return false;

            BaseCard reconcileStageCard = GetReconcileStageCardFromCardTask(reconciliationSectionRow);
            if (reconcileStageCard == null)
                return false;

            // Without a reconcile log card the comparison is pointless, so false is returned here,
            // just as for the other missing pieces.
            if (GetReconcileLogCardFromCardTask(reconciliationSectionRow) == null)
                return false;

            BaseCardSectionRow mainInfoSectionRowFromReconcileStage = GetMainInfoSectionRowFromReconcileStageCard(reconcileStageCard);
            if (mainInfoSectionRowFromReconcileStage == null)
                return false;

            Guid optionFromReconcileStage = GetTaskCompletionOptionFromReconcileStageCard(mainInfoSectionRowFromReconcileStage);
            // An empty completion option on the stage card counts as "not equal", even when the
            // task result is also empty.
            if (optionFromReconcileStage == Guid.Empty)
                return false;

            Guid taskCompletionResult = GetTaskCompletionResultFromCardTask(task);
            return optionFromReconcileStage == taskCompletionResult;
        }
        /// <summary>
        /// Добавляет подпись в историю подписаний карточки сверочного листа.
        /// </summary>
        /// <param name="task">Карточка задания.</param>
        /// <param name="certificate">Сертификат подписанта.</param>
        public void AddSignatureToCardReconcileLog(Task task, X509Certificate2 certificate)
        {
            AddSignatureToCardReconcileLog(task, certificate, DigitalSignatureKind.Auto, false);
        }
        /// <summary>
        /// Добавляет подпись в историю подписаний карточки сверочного листа.
        /// </summary>
        /// <param name="task">Карточка задания.</param>
        /// <param name="certificate">Сертификат подписанта.</param>
        /// <param name="signatureKind">Способ подписания</param>
        /// <param name="skipOCSPCheck">Пропустить проверку сертификата на OCSP последовательно-многократной подписи.</param>
        public void AddSignatureToCardReconcileLog(Task task, X509Certificate2 certificate, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
        {
            if (task == null)
                throw ServiceError.ArgumentNull("task");

            // Each missing link in the chain (reconciliation row, stage card, log card, stage main
            // info, files to sign, signature list) ends the method silently, and no signature is
            // added.
            BaseCardSectionRow reconciliationSectionRow = GetReconciliationSectionRowFromCardTask(task);
            if (reconciliationSectionRow == null)
                return;

            BaseCard reconcileStageCard = GetReconcileStageCardFromCardTask(reconciliationSectionRow);
            if (reconcileStageCard == null)
                return;

            BaseCard reconcileLogCard = GetReconcileLogCardFromCardTask(reconciliationSectionRow);
            if (reconcileLogCard == null)
                return;

            BaseCardSectionRow mainInfoSectionRowFromReconcileStage = GetMainInfoSectionRowFromReconcileStageCard(reconcileStageCard);
            if (mainInfoSectionRowFromReconcileStage == null)
                return;

            // The files map is copied, so later signing works on its own snapshot rather than on
            // the collection returned by the log card.
            Dictionary<Guid, Guid> mainFilesIdsForSignature = new Dictionary<Guid, Guid>(GetMainFilesIdsForSignatureFromReconcileLogCard(reconcileLogCard));
            // When there are no main files to sign, nothing is signed and no history entry is
            // written.
            if (mainFilesIdsForSignature.Count == 0)
                return;

            SignatureLabel taskSignatureLabel = GetTaskSignatureLabelFromCardReconcileStage(mainInfoSectionRowFromReconcileStage);
            SignatureList signatureListToReconcileLogCard = FindOrCreateSignatureListInReconcileLogCard(reconcileLogCard);
            if (signatureListToReconcileLogCard == null)
                return;

            BaseCardSignature signature =
                Context.GetService<IBaseCardService>().AddSignature(signatureListToReconcileLogCard, certificate, task.MainInfo.Name, task.SystemInfo.State, taskSignatureLabel, null, string.Empty, signatureKind, skipOCSPCheck);

            // The file hashes are computed after the signature has been added to the log card's
            // list. Unlike AddSignature on the task, there is no rollback here if this step
            // throws.
            ComputeFilesSignature(signature, certificate, reconcileLogCard, mainFilesIdsForSignature, signatureKind, skipOCSPCheck);

            int reconcileCycle = GetReconcileCycleFromCardTask(reconciliationSectionRow);
            // The history entry records the reconcile cycle taken from the task's reconciliation
            // row, so signatures from different cycles stay apart.
            AddDataToSignaturesHistory(reconcileLogCard, signature, reconcileStageCard, reconcileCycle);
        }

		/// <summary>
		/// Возвращает настройки заданий по типу карточки.
		/// </summary>
		/// <param name="kind">Тип карточки.</param>
		/// <returns>Настройки.</returns>
		public TaskSetting GetKindSettings(KindsCardKind kind)
		{
			if (kind == null)
				throw ServiceError.ArgumentNull("kind");

			return SettingsService.GetKindPropertyObject<TaskSetting>(kind, GetExtensionName());
		}

		/// <summary>
		/// Возвращает имя сборки с типом Extension, который сконфигурирован под
		/// карточки Задание.
		/// </summary>
		/// <returns>Имя сборки с типом Extension.</returns>
		public string GetExtensionName()
		{
			return CardTaskExtensionTypeName;
		}

		/// <summary>
		/// Подготавливает файлы задания к отправке по почте.
		/// </summary>
		/// <returns>Список путей к вложениям.</returns>
		public List<string> PrepareTaskAttachments(Task task, string folderPath)
		{
			List<string> attachments = new List<string>();

			string cardPath = Path.Combine(folderPath, "D8F95463.xml");
			using (FileStream stream = new FileStream(cardPath, FileMode.Create))
				SaveCardXml(Context.GetObjectRef(task).Id, stream);
			attachments.Add(cardPath);
			attachments.Add(PrepareTaskSettings(task, folderPath));
			PrepareParentAttachments(task, folderPath, attachments);
			return attachments;
		}

		/// <summary>
		/// Подготавливает файл с опросником задания к отправке по почте.
		/// </summary>
		/// <returns>Путь к файлу с опросником.</returns>
		public string PrepareTaskSurveyAttachment(Task task, StaffEmployee employee, string folderPath)
		{
			// A survey is offered only when the task's parent is a Document. For any other parent,
			// null is returned.
			Document document = GetTaskParent(Context.GetObjectRef(task).Id) as Document;
			if (document == null)
				return null;

			List<RoleModelRole> roles = new List<RoleModelRole>(Context.GetService<IAccessCheckingService>().GetUserRoles(document, employee));
			List<LayoutsLayout> layouts = new List<LayoutsLayout>(Context.GetService<ILayoutService>().GetAvailableLayouts(document.SystemInfo.CardKind, document.SystemInfo.State, roles));
			if (!layouts.Any())
				return null;

			SurveyListInfo surveyList = null;
			// Only the first available layout that has survey info is used. Later layouts are
			// ignored.
			foreach (LayoutsLayout layout in layouts)
				if (!string.IsNullOrEmpty(layout.SurveyListInfo))
				{
					using (XmlReader reader = XmlReader.Create(new StringReader(layout.SurveyListInfo)))
						surveyList = (SurveyListInfo)serializer.Deserialize(reader);
					break;
				}
			if (surveyList == null)
				return null;

			if (surveyList.Questions == null || surveyList.Questions.Length == 0)
				return null;

			// If every question has an unsupported type, no file is produced, so a survey with no
			// questions is never sent.
			if (surveyList.Questions.All(question => GetSurveyQuestionType((SurveyListSurveyQuestionDataType)question.DataType) == FieldType.None))
				return null;

			XmlDocument xml = new XmlDocument();
			XmlElement xmlSurvey = xml.CreateElement("Survey");
			xmlSurvey.SetAttribute("DocumentId", GuidToString(Context.GetObjectRef(document).Id));
			xmlSurvey.SetAttribute("SurveyName", surveyList.Name);
			xmlSurvey.SetAttribute("EmployeeId", GuidToString(Context.GetObjectRef(employee).Id));
			xml.AppendChild(xmlSurvey);

			foreach (Question question in surveyList.Questions)
			{
				FieldType questionType = GetSurveyQuestionType((SurveyListSurveyQuestionDataType)question.DataType);
				if (questionType == FieldType.None)
					continue;

				XmlElement xmlQuestion = xml.CreateElement("Question");
				xmlQuestion.SetAttribute("DataType", ((int)questionType).ToString());
				xmlQuestion.SetAttribute("Name", question.Name);
				xmlQuestion.SetAttribute("Text", question.Text);

				// Enum values are added based on the source data type, not on the mapped
				// FieldType.
				if ((SurveyListSurveyQuestionDataType)question.DataType == SurveyListSurveyQuestionDataType.Enum)
					PrepareSurveyEnumValues(question, xmlQuestion);

				xmlSurvey.AppendChild(xmlQuestion);
			}

			// survey.xml is a fixed name, so a second call with the same folder overwrites the
			// earlier file.
			string surveyFile = Path.Combine(folderPath, "survey.xml");
			xml.Save(surveyFile);
			return surveyFile;
		}
        #endregion

        #region Helpers
        private bool CheckReportTypeReferences(IEnumerable<TaskReferenceLinkTypeSetting> reportLinkTypes, ReferenceList referenceList)
        {
            if (referenceList == null || referenceList.References == null ||
                reportLinkTypes == null || reportLinkTypes.Count() == 0)
                return false;

            foreach (ReferenceListReference reference in referenceList.References)
            {
                // References are matched to report link types by object id, not by object
                // reference.
                if (reportLinkTypes.FirstOrDefault(item => Context.GetObjectRef(item.LinkType).Id == Context.GetObjectRef(reference.Type).Id) != null)
                    return true;
            }

            return false;
        }

		private string GetCurrentPerformersDescription(Task task)
		{
			if (task == null)
				throw Error.ArgumentNull("task");

			StringBuilder description = new StringBuilder();
			foreach (TaskCurrentPerformer cp in task.CurrentPerformers)
			{
				if (description.Length > 0) description.Append(", ");
				description.Append(cp.Employee.DisplayName);
			}
			return description.ToString();
		}

		/// <summary>
		/// Возвращает исполнителей задания по выбранным исполнителям.
		/// </summary>
		/// <param name="task">карточка задания</param>
		/// <returns>список сотрудников-исполнителей</returns>
		private IEnumerable<StaffEmployee> GetPerformers(Task task)
		{
			List<StaffEmployee> employees = new List<StaffEmployee>();

			foreach (TaskSelectedPerformer performer in task.MainInfo.SelectedPerformers)
			{
				// заполняется исполнителями
				if (performer.Employee != null && !employees.Contains(performer.Employee))
				{
					employees.Add(performer.Employee);
					continue;
				}

				// заполняется по подразделению
				if (performer.Unit != null)
				{
					foreach (StaffEmployee staffEmployee in StaffService.GetUnitEmployees(performer.Unit, true, false))
						if (!employees.Contains(staffEmployee))
							employees.Add(staffEmployee);
					continue;
				}

				// заполняется по группе
				if (performer.Group != null)
				{
					foreach (StaffEmployee staffEmployee in StaffService.GetGroupEmployees(performer.Group))
						if (!employees.Contains(staffEmployee))
							employees.Add(staffEmployee);
					continue;
				}

				// заполняется по роли
				if (performer.Role != null)
				{
					foreach (StaffEmployee staffEmployee in StaffService.GetRoleEmployees(performer.Role))
						if (!employees.Contains(staffEmployee))
							employees.Add(staffEmployee);
					continue;
				}

				// заполняется по формуле
				if (performer.SearchWord != Guid.Empty)
				{
					foreach (StaffEmployee staffEmployee in PerformerSearchWordsManager.GetEmployeesSearchWord(Context, task.MainInfo.Author, performer.SearchWord))
						if (!employees.Contains(staffEmployee))
							employees.Add(staffEmployee);
				}
			}

			return employees;
		}

		/// <summary>
		/// Определяет, делегирует ли полномочия исполнителя текущему
		/// пользователю. 
		/// </summary>
		/// <remarks>Если да, возвращает персональную карточку исполнителя
		/// полномочия, если нет - возвращает переданный уведомляемый.</remarks>
		/// <param name="noticeable">Уведомляемый.</param>
		/// <returns>Объект, которого необходимо уведомить.</returns>
		private StaffEmployee GetDelegatePerformer(Task task, StaffEmployee noticeable)
		{
			return GetDelegatePerformer(task, noticeable, CurrentUser);
		}

		private StaffEmployee GetDelegatePerformer(Task task, StaffEmployee noticeable, StaffEmployee delegatedUser)
		{
			IEnumerable<StaffEmployee> delegatedPerformers = ResolveDelegatePerformer(task, delegatedUser);

			// The delegated performer is used only when exactly one is found. With zero or several
			// matches, the original noticeable employee is returned.
			if (delegatedPerformers.Count() == 1)
				return delegatedPerformers.First();

			return noticeable;
		}

		/// <summary>
		/// Добавляет полномочия исполнителя.
		/// </summary>
		/// <param name="date">Дата и время делегирования.</param>
		/// <param name="performer">Исполнитель, делегирующий полномочия.</param>
		/// <param name="reason">Причина делегирования.</param>
		/// <param name="delegatedEmployee">Сотрудник, который фактически выполняет задание.</param>
		/// <param name="returnFlag">Полномочия для выполнения задания приостанавливаются до исчерпания запаса времени или до тех пор, пока новый исполнитель не сделает отметку о выполнении задания, и затем исходный исполнитель должен сделать отметку о выполнении задания.</param>
		/// <param name="completeFlag">Фактический руководитель выполнил задание, полномочия больше не действуют.</param>
		/// <param name="taskDelegatedPerformers">Колеекция сотрудников, которые делегируют полномочия.</param>
		/// <param name="delegatedTo">Коллекция сотрудников, которым делегируются полномочия.</param>
		/// <returns>Возвращает сделанное полномочие.</returns>
		private TaskDelegate AddTaskDelegate(Task task, DateTime? date, StaffEmployee performer, TaskDelegateReason reason, StaffEmployee delegatedEmployee, bool returnFlag, bool completeFlag, IEnumerable<StaffEmployee> taskDelegatedPerformers, IEnumerable<StaffEmployee> delegatedTo)
		{
			TaskDelegate residualDelegate = new TaskDelegate();

			// заполнение основных свойств
			if (date != null)
				residualDelegate.Date = (DateTime)date;
			// A null performer means the delegation is made by the current user.
			residualDelegate.Performer = performer != null ? performer : CurrentUser;
			residualDelegate.Reason = reason;
			residualDelegate.DelegatedEmployee = delegatedEmployee;
			residualDelegate.Return = returnFlag;
			residualDelegate.Returned = completeFlag;

			//присвоение значений для сотрудников, которые делегируют полномочия
			foreach (StaffEmployee taskDelegatedPerformer in taskDelegatedPerformers)
			{
				TaskDelegatedPerformer delegatedPerformers = new TaskDelegatedPerformer();
				delegatedPerformers.Employee = taskDelegatedPerformer;
				residualDelegate.DelegatedPerformers.Add(delegatedPerformers);
			}

			// если полномочия являются звеном какой-либо цепочки, то
			// начальное полномочие является ее звеном
			TaskDelegate startingDelegate = GetLastDelegate(task, TaskDelegateReason.Delegation);
			if (startingDelegate == null)
				task.Delegates.Add(residualDelegate);
			else
				startingDelegate.Delegates.Add(residualDelegate);

			// очищаем список фактических делегатов,
			// т.к. в формировании фактических делегатов учитываются полномочия из данного списка
			if (reason != TaskDelegateReason.Automatic)
				task.ActualDelegates.Clear();

			foreach (StaffEmployee taskDelegatedTo in delegatedTo)
			{
				// полномочия, назначаемые вручную участвуют в формировании цепочки фактических полномочий
				if (reason != TaskDelegateReason.Automatic)
				{
					TaskActualDelegate actualDelegate = new TaskActualDelegate();
					actualDelegate.Employee = taskDelegatedTo;
					task.ActualDelegates.Add(actualDelegate);					
				}

				TaskDelegatedTo delegateTo = new TaskDelegatedTo();
				delegateTo.Employee = taskDelegatedTo;
				residualDelegate.DelegatedTo.Add(delegateTo);
			}

			return residualDelegate;
		}

		/// <summary>
		/// Определяет, какие полномочия к выполнению задания использует текущий
		/// пользователь.
		/// </summary>
		/// <returns>Полномочие к выполнению задания.</returns>
		private TaskDelegate GetDelegatedPerformer(Task task)
		{
			if (task == null)
				throw Error.ArgumentNull("task");

			Stack<TaskDelegate> allDelegates = new Stack<TaskDelegate>();

			// FillAllDelegates pushes the delegations level by level, so the top of the stack is
			// the deepest, most recently listed delegation.
			FillAllDelegates(task.Delegates, allDelegates);

			return GetDelegatedPerformer(task, allDelegates, CurrentUser, new List<Guid>());
		}

		/// <summary>
		/// Определяет последнее делегирование указанного типа.
		/// </summary>
		/// <param name="reason">Причина делегирования.</param>
		/// <returns>Последнее делегирование с указанным типом.</returns>
		private TaskDelegate GetLastDelegate(Task task, TaskDelegateReason reason)
		{
			Stack<TaskDelegate> allDelegates = new Stack<TaskDelegate>();

			FillAllDelegates(task.Delegates, allDelegates);

			// Popping from the top finds the deepest delegation of the requested reason first.
			while (allDelegates.Count > 0)
			{
				TaskDelegate taskDelegate = allDelegates.Pop();
				if (taskDelegate.Reason == reason)
				{
					return taskDelegate;
				}
			}

			return null;
		}

        /// <summary>
        /// Определяет, какие полномочия к выполнению задания использует текущий
        /// пользователь.
        /// </summary>
        /// <param name="allDelegates"> Делегированные полномочия задания.</param>
        /// <param name="processedCurrrentEmployees"> Сотрудники, уже обработанные штатным расписанием.</param>
        /// <param name="currentEmployee"> Текущий сотрудник.</param>
        /// <returns>Полномочие к выполнению задания.</returns>
        private TaskDelegate GetDelegatedPerformer(Task task, Stack<TaskDelegate> allDelegates, StaffEmployee currentEmployee, List<Guid> processedCurrrentEmployees)
		{
			// Employees already handled are recorded so that the recursion through deputies stops
			// when deputies refer back to each other in a cycle.
			processedCurrrentEmployees.Add(currentEmployee.GetObjectId());

			// Реверсируем отображение, чтобы была возможность отобрать первого делегата верхнего уровня.
			Stack<TaskDelegate> taskDelegates = new Stack<TaskDelegate>(allDelegates.Reverse());

			TaskDelegate delegateInfo = null;
			while (taskDelegates.Count > 0)
			{
				delegateInfo = taskDelegates.Pop();

				// если делегированный сотрудник является текущим пользователем
				// и полномочия не возвращены, возвращаем полномочия
				if (delegateInfo.Performer == currentEmployee && delegateInfo.Return && !delegateInfo.Returned)
				{
					return delegateInfo;
				}

				// проверяем, является ли текущий пользователь заместителем одного из текущих исполнителей
				var isCurrentPerformer = task.CurrentPerformers.FirstOrDefault(item => item.Employee.Deputies.FirstOrDefault(item2 => item2.Employee == currentEmployee) != null);

				// проверяем, является ли пользователь замом для одного из полномочий
				var isCurDeputiOfDelegated = IsCurrentUserDeputyOfAnyDelegatedPerformer(task.Delegates);

				// если текущий пользователь является исполнителем, замещающим текущего, заменяем текущего пользователя
				if (isCurrentPerformer != null && isCurDeputiOfDelegated && isCurrentPerformer.Employee != null && !processedCurrrentEmployees.Contains(isCurrentPerformer.Employee.GetObjectId()))
					return GetDelegatedPerformer(task, new Stack<TaskDelegate>(allDelegates), isCurrentPerformer.Employee, processedCurrrentEmployees);

				// если текущий пользователь еще не является исполнителем,
				// определяем его полномочия в цепочке делегированных исполнителей
				if (!IsCurrentUserCurrentPerformer(task) && isCurrentPerformer == null && !isCurDeputiOfDelegated)
				{
					// The search climbs the parent delegations looking for the nearest one that
					// still expects a return.
					for (delegateInfo = delegateInfo.GetParent<TaskDelegate>(); delegateInfo != null; delegateInfo = delegateInfo.GetParent<TaskDelegate>())
						if (!delegateInfo.Returned && delegateInfo.Return)
							return delegateInfo;
				}
			}

			// Для случая, когда текущий пользователь не текущий исполнитель, но на него делегированы полномочия, возвращаем соотвествующее делегирование в качестве полномочия.
			Stack<TaskDelegate> curDelegateStack = new Stack<TaskDelegate>(allDelegates.Reverse());
			while (curDelegateStack.Count > 0)
			{
				delegateInfo = curDelegateStack.Pop();
				if (delegateInfo.Returned == false && delegateInfo.Return == true)
					return delegateInfo;
			}

			return delegateInfo;
		}

		/// <summary>
		/// Заполняет полномочия рекурсивно, начиная от начальных полномочий
		/// до полномочий последнего уровня.
		/// </summary>
		/// <param name="taskDelegates">Полномочия.</param>
		/// <param name="allDelegates">Все полномочия.</param>
		private void FillAllDelegates(IEnumerable<TaskDelegate> taskDelegates, Stack<TaskDelegate> allDelegates)
		{			
			// производим отображение от первого до последнего
			foreach (TaskDelegate taskDelegate in taskDelegates)
				allDelegates.Push(taskDelegate);

			// рекурсивная валидация полномочий
			foreach (TaskDelegate taskDelegate in taskDelegates)
				FillAllDelegates(taskDelegate.Delegates, allDelegates);
		}

		/// <summary>
		/// Проверяет, все ли возвращены полномочия.
		/// </summary>
		/// <param name="taskDelegates">Полномочия задания.</param>
		/// <returns>True, не все возвращены, иначе - False, все возвращены.</returns>
		private bool NeedAnyDelegateReturnTask(IEnumerable<TaskDelegate> taskDelegates)
		{
			if (taskDelegates == null)
				throw Error.ArgumentNull("taskDelegates");

			// Nested delegations are checked recursively, so one open return anywhere in the tree
			// gives true.
			return taskDelegates.Any(
				(TaskDelegate taskDelegate) => (taskDelegate.Return && !taskDelegate.Returned) || NeedAnyDelegateReturnTask(taskDelegate.Delegates));
		}

		/// <summary>
		/// Определяет исполнителей, которые должны выполнить задание.
		/// </summary>
		/// <param name="performers">Исполнители.</param>
		private void DefineCurrentPerformers(Task task, IEnumerable<StaffEmployee> performers)
		{
			if (task == null)
				throw Error.ArgumentNull("task");

			task.CurrentPerformers.Clear();

			// единственный исполнитель
			if (performers.Count() == 1)
			{
				task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = performers.First() });
				return;
			}

			// заполняем исполнителей
			foreach (StaffEmployee performer in performers)
				task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = performer });
		}

	    #endregion
	}
}
