/*
 * Prepares the files a task carries with it and reads reconciliation data from task cards.
 * PrepareParentAttachments finds the task's parent card, writes its raw XML to doc.xml and an HTML
 * rendering to doc.htm, and for a document parent calls PrepareDocumentFiles, which downloads
 * chosen files and writes docfiles.xml describing them and the file operations. Every path written
 * is appended to the caller's taskAttachments list, so that list and the target folder together
 * are the output. Other helpers copy fields and references from a parent task, serialize chosen
 * fields and sign them, and read stage, log, cycle, completion and signature-label values from the
 * Reconciliation and MainInfo sections. The shared XML formatters write GUIDs in upper-case "D"
 * form, dates in the sortable "s" form and booleans as "1"/"0".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Xsl;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectModel;
using ExportFlags = CalleFen.Platform.ObjectManager.ExportFlags;
using ObjectState = CalleFen.Platform.ObjectManager.ObjectState;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Сервис для работы с объектами Task
	/// </summary>
	internal sealed partial class TaskService : ContextService, ITaskService
	{
        #region Методы

        /// <summary>
        /// Заполнить значения перечисления для элемента параметра
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="itemTypeId"></param>
        /// <param name="paramElement"></param>
        /// <returns>Добавлено ли хотя бы одно значение</returns>
        private bool PrepareFieldEnumValues(Guid fieldId, Guid itemTypeId, XmlElement paramElement)
        {
            // The whole body sits in a try, so any exception thrown while reading metadata or
            // building elements yields false, the same answer as "no values".
            try
            {
                var hasValues = false;
                // The field's metadata picks the value source: the field's own enum values, or the
                // items of a universal-directory item type.
                var field = Context.GetService<IMetadataProvider>().GetField(fieldId);
                if (field.FieldType == CalleFen.Platform.Data.Metadata.CardModel.FieldType.Enum)
                {
                    // Each enum value becomes an EnumValue child whose name is localized to the
                    // current culture and whose id is the enum's raw value as text.
                    foreach (var enumValue in field.EnumValues)
                    {
                        var valueElement = paramElement.OwnerDocument.CreateElement("EnumValue");
                        valueElement.SetAttribute("EnumValueName", enumValue.DisplayName.GetLocalization(CultureInfo.CurrentCulture));
                        valueElement.SetAttribute("EnumValueId", enumValue.Value.ToString());
                        paramElement.AppendChild(valueElement);
                        hasValues = true;
                    }
                    // EnumInt is written as "1" only in the field-enum branch and only when at
                    // least one value was appended; the item-type branch never sets it.
                    if (hasValues)
                    {
                        paramElement.SetAttribute("EnumInt", BoolToString(true));
                    }
                }
                else if (itemTypeId != Guid.Empty && field.LinkedSectionId == RefBaseUniversal.ItemTypes.ID)
                {
                    // This branch runs only when an item type id was passed and the field links to
                    // the item types section; an unknown item type adds nothing and returns false.
                    var itemType = Context.GetObject<BaseUniversalItemType>(itemTypeId);
                    if (itemType != null)
                    {
                        foreach (var item in itemType.Items)
                        {
                            var valueElement = paramElement.OwnerDocument.CreateElement("EnumValue");
                            valueElement.SetAttribute("EnumValueName", item.Name);
                            // Directory items are identified by their object reference id in
                            // upper-case form, unlike enum values, which use their numeric value.
                            valueElement.SetAttribute("EnumValueId", GuidToString(Context.GetObjectRef(item).Id));
                            paramElement.AppendChild(valueElement);
                            hasValues = true;
                        }
                    }
                }
                // True means at least one EnumValue element was appended by either branch.
                return hasValues;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Получить тип поля по типу данных вопроса анкеты
        /// </summary>
        /// <param name="dataType"></param>
        private static FieldType GetSurveyQuestionType(SurveyListSurveyQuestionDataType dataType)
        {
            // Maps each listed survey data type to one field type; Double maps to Float, and any
            // value not listed falls back to Unistring.
            switch (dataType)
            {
                case SurveyListSurveyQuestionDataType.Boolean:
                    return FieldType.Bool;
                case SurveyListSurveyQuestionDataType.Date:
                    return FieldType.Date;
                case SurveyListSurveyQuestionDataType.DateTime:
                    return FieldType.DateTime;
                case SurveyListSurveyQuestionDataType.Double:
                    return FieldType.Float;
                case SurveyListSurveyQuestionDataType.Enum:
                    return FieldType.Enum;
                case SurveyListSurveyQuestionDataType.Integer:
                    return FieldType.Int;
                case SurveyListSurveyQuestionDataType.String:
                    return FieldType.String;
                case SurveyListSurveyQuestionDataType.Time:
                    return FieldType.Time;
                default:
                    return FieldType.Unistring;
            }
        }

		/// <summary>
		/// Подготовить вложения задачи из родительской карточки
		/// </summary>
		/// <param name="task"></param>
		/// <param name="folderPath"></param>
		/// <param name="taskAttachments"></param>
		private void PrepareParentAttachments(Task task, string folderPath, List<string> taskAttachments)
        {
            // Exceptions from any step are traced and swallowed, so attachments added before a
            // failure stay in taskAttachments and the files already written stay in the folder.
            try
            {
                // The first source is the link chain through a task list card; GetTaskParent
                // returns null when that chain is absent or the linked card is not in a normal
                // state.
                var parentCard = GetTaskParent(Context.GetObjectRef(task).Id);
                // The reference list is consulted only when the link chain gave no parent.
                if (parentCard == null && task.MainInfo.ReferenceList != null)
                {
                    var mainLinkTypes = task.Preset.MainLinkTypes;
                    if (mainLinkTypes != null)
                    {
                        // First choice: a reference to a document card whose link type is one of
                        // the preset's main link types; the first match in list order wins.
                        var reference = task.MainInfo.ReferenceList.References.FirstOrDefault(reference1 => reference1.CardType == CardDocument.ID && mainLinkTypes.Any(mainLinkType => mainLinkType.LinkType == reference1.Type));
                        if (reference != null)
                        {
                            parentCard = Context.GetObject<Document>(reference.Card);
                        }
                    }
                    if (parentCard == null)
                    {
                        // Second choice: any reference to a document card, whatever its link type;
                        // this is also the only choice when the preset has no main link types.
                        var reference = task.MainInfo.ReferenceList.References.FirstOrDefault(reference1 => reference1.CardType == CardDocument.ID);
                        if (reference != null)
                        {
                            parentCard = Context.GetObject<Document>(reference.Card);
                        }
                    }
                }

                // Если родительскую карточку определить не можем - вложений из неё не будет
                if (parentCard == null)
                {
                    return;
                }

                // Прикрепляем выгрузку карточки в xml
                var xmlFilePath = Path.Combine(folderPath, "doc.xml");
                // FileMode.Create replaces an existing doc.xml, so a second call with the same
                // folder overwrites the file instead of appending to it.
                using (var xmlFileStream = new FileStream(xmlFilePath, FileMode.Create))
                {
                    SaveCardXml(Context.GetObjectRef(parentCard).Id, xmlFileStream);
                }
                // The XML export is listed unconditionally once written, unlike the HTML rendering
                // below.
                taskAttachments.Add(xmlFilePath);

                // Добавляем трансформированное представление карточки
                var htmlFilePath = Path.Combine(folderPath, "doc.htm");
                // doc.htm is created before it is known whether a transform exists; when
                // SaveCardDefaultTransform returns false the file remains in the folder but is not
                // added to the list.
                using (var htmlFileStream = new FileStream(htmlFilePath, FileMode.Create))
                {
                    if (SaveCardDefaultTransform(parentCard, htmlFileStream))
                    {
                        taskAttachments.Add(htmlFilePath);
                    }
                }
                // Если родительская карточка - документ, прикладываем его файлы
                var document = parentCard as Document;
                // Only a Document parent contributes its files; task and task group parents found
                // through GetTaskParent stop after the XML and HTML.
                if (document != null)
                {
                    // The settings that choose which document files to send come from the task's
                    // own card kind, resolved through extended settings, not from the document's
                    // kind.
                    var cardKind = KindService.GetPreferredCardKindByExtendedSettings(task.SystemInfo.CardKind);
                    var taskSetting = GetKindSettings(cardKind);
                    // Without kind settings for the task, no document files and no docfiles.xml
                    // are produced.
                    if (taskSetting != null)
                    {
                        PrepareDocumentFiles(taskSetting, document, folderPath, taskAttachments);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Подготовить файлы документа и сведения об операциях над ними
        /// </summary>
        /// <param name="taskSetting"></param>
        /// <param name="document"></param>
        /// <param name="folderPath"></param>
        /// <param name="taskAttachments"></param>
        void PrepareDocumentFiles(TaskSetting taskSetting, Document document, string folderPath, List<string> taskAttachments)
        {
            // Failures are traced and swallowed; docfiles.xml is written only if every step
            // succeeds, yet files downloaded before a failure are already in taskAttachments.
            try
            {
                var doc = new XmlDocument();
                // The root Files element carries the document's id in upper-case form in its
                // CardId attribute.
                var root = doc.CreateElement("Files");
                doc.AppendChild(root);

                root.SetAttribute("CardId", GuidToString(Context.GetObjectRef(document).Id));

                // Файлы карточки
                if (document.Files.Count > 0)
                {
                    var files = new List<DocumentFile>();

                    // Additional files are gathered before main files, so they come first both in
                    // the download loop and in the XML; with both flags off the root still gets
                    // the operation elements.
                    if (taskSetting.EmailNotification.AddAdditionalFiles)
                    {
                        files.AddRange(document.Files.Where(item => item.FileType == DocumentFileType.Additional));
                    }
                    if (taskSetting.EmailNotification.AddMainFiles)
                    {
                        files.AddRange(document.Files.Where(item => item.FileType == DocumentFileType.Main));
                    }

                    foreach (var file in files)
                    {
                        // Files are placed flat in folderPath under their own names, so two files
                        // with the same name share one path.
                        var filePath = Path.Combine(folderPath, file.FileName);
                        // An existing file is neither downloaded again nor listed again, but still
                        // gets a File element. Example: an additional and a main file both named
                        // "a.pdf": the additional one is downloaded and listed first, the main one
                        // is skipped, and the XML describes both.
                        if (!new FileInfo(filePath).Exists)
                        {
                            if (file.FileType == DocumentFileType.Main)
                            {
                                DocumentService.DownloadMainFile(document, file, filePath);
                            }
                            else if (file.FileType == DocumentFileType.Additional)
                            {
                                DocumentService.DownloadAdditionalFile(document, file, filePath);
                            }
                            taskAttachments.Add(filePath);
                        }

                        // Each File element records the type as its integer value, the file id,
                        // name, size from LongFileSize and change date in "s" form.
                        var fileElement = doc.CreateElement("File");
                        fileElement.SetAttribute(FileTypeField, ((int) file.FileType).ToString());
                        fileElement.SetAttribute(FileIdField, GuidToString(file.FileId));
                        fileElement.SetAttribute("FileName", file.FileName);
                        fileElement.SetAttribute("FileSize", file.LongFileSize.ToString());
                        fileElement.SetAttribute("ChangeDate", DateToString(file.FileChangeDate));

                        root.AppendChild(fileElement);
                    }
                }

                // These seven built-in file operations are checked twice below; their order here
                // fixes the order of Operation elements in both lists.
                var operations = new List<BuiltInOperation>
                {
                    Document.MainFileAddOperation,
                    Document.MainFileEditOperation,
                    Document.MainFileReadOperation,
                    Document.MainFileRemoveOperation,
                    Document.ExtraFileAddOperation,
                    Document.ExtraFileReadOperation,
                    Document.ExtraFileRemoveOperation
                };

                // Разрешенные операции над файлами
                var operatonStates = StateService.AreOperationsAllowed(operations, document);

                // VisibleOperations records the state-based result for each operation.
                var visibleElement = doc.CreateElement("VisibleOperations");
                foreach (var operation in operations)
                {
                    AddOperationElement(visibleElement, operation.Id, operatonStates[operation]);
                }

                root.AppendChild(visibleElement);

                // Доступные операции над файлами
                var opertionList = operations.ToDictionary(operation => operation, operation => AccessCheckingService.IsOperationAllowed(document, operation));

                // EnabledOperations records the access-rights check, made separately for each
                // operation, so an operation can be visible by state yet not enabled for the user.
                var accessElement = doc.CreateElement("EnabledOperations");
                foreach (var operation in operations)
                {
                    AddOperationElement(accessElement, operation.Id, opertionList[operation]);
                }

                root.AppendChild(accessElement);

                // docfiles.xml is saved and listed last, after the downloaded files.
                var configPath = Path.Combine(folderPath, "docfiles.xml");
                doc.Save(configPath);
                taskAttachments.Add(configPath);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Добавить элемент с операцией
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="id"></param>
        /// <param name="checkResult"></param>
        private static void AddOperationElement(XmlElement parentElement, Guid id, bool checkResult)
        {
            // Builds an Operation element with OperationId in upper-case GUID form and CheckResult
            // as "1" or "0"; the parent element must already belong to a document for
            // OwnerDocument to create it.
            var element = parentElement.OwnerDocument.CreateElement("Operation");
            element.SetAttribute("OperationId", GuidToString(id));
            element.SetAttribute("CheckResult", BoolToString(checkResult));
            parentElement.AppendChild(element);
        }

        /// <summary>
        /// Форматировать Guid к строке для последующей записи в XML
        /// </summary>
        private static string GuidToString(Guid value)
        {
            // "D" gives 32 hex digits in hyphenated groups without braces, and ToUpper makes them
            // upper case, e.g. "0f8fad5b-d9cb-469f-a165-70867728950e" becomes
            // "0F8FAD5B-D9CB-469F-A165-70867728950E".
            return value.ToString("D").ToUpper();
        }

        /// <summary>
        /// Форматировать дату со временем к строке для последующей записи в XML
        /// </summary>
        private static string DateToString(DateTime value)
        {
            // The sortable "s" pattern writes yyyy-MM-ddTHH:mm:ss with no fractions and no time
            // zone, so the DateTime kind is not recorded.
            return value.ToString("s");
        }

        /// <summary>
        /// Форматировать Boolean к строке для последующей записи в XML
        /// </summary>
        private static string BoolToString(bool value)
        {
            // Booleans are written as "1"/"0" rather than "True"/"False", matching the EnumInt and
            // CheckResult attributes.
            return value ? "1" : "0";
        }

        /// <summary>
        /// Преобразовать содержимое карточки и сохранить в поток
        /// </summary>
        /// <param name="card"></param>
        /// <param name="stream"></param>
        private bool SaveCardDefaultTransform(BaseCard card, Stream stream)
		{
			// A document first tries the print form from its kind settings; only if that returns
			// false does it fall back to the card type's transformations, which non-document cards
			// use directly.
			var documentObj = card as Document;
			if (documentObj != null)
			{
				// Попробуем использовать печатную форму из настроек вида карточки
				if (SaveDocumentDefaultTransform(documentObj, stream))
				{
					return true;
				}
			}

            // Получим трансформацию
            var cardType = UserSession.CardManager.CardTypes[card.CardType.Id];
			// Choice order: default for the current UI culture's LCID, any for that LCID, any
			// default, then the first. Example: with a Russian UI (LCID 1049) and transforms
			// [English default, Russian non-default], the Russian one wins because locale is
			// tested before the default flag.
			var transform = cardType.Transformations.FirstOrDefault(trans => trans.LocaleId == CultureInfo.CurrentUICulture.LCID && trans.Default)
				?? cardType.Transformations.FirstOrDefault(trans => trans.LocaleId == CultureInfo.CurrentUICulture.LCID)
				?? cardType.Transformations.FirstOrDefault(trans => trans.Default)
				?? cardType.Transformations.FirstOrDefault();
			// With no transformation at all the method returns false, and the caller leaves
			// doc.htm out of the attachments.
			if (transform == null)
			{
				return false;
			}
			// %Name% placeholders in the XSLT text are replaced with session property values
			// before the stylesheet is compiled.
			var transformText = ReplaceTransformProperties(transform.Data as string, UserSession.Properties);

			// The card is exported with the same raw flags as doc.xml into memory, and the stream
			// is rewound so the reader starts at the beginning.
			var cardData = UserSession.CardManager.GetCardData(Context.GetObjectRef(card).Id);
			using (var memoryStream = new MemoryStream())
			{
				cardData.SaveXml(memoryStream, ExportFlags.RawOutput | ExportFlags.IgnoreViewState);
				memoryStream.Seek(0, SeekOrigin.Begin);

				using (var inputReader = XmlReader.Create(memoryStream))
				{
					using (var xslt = new StringReader(transformText))
					{
						using (var xsltReader = XmlReader.Create(xslt))
						{
							// The stylesheet is compiled on every call; nothing is cached between
							// cards.
							var xslTransform = new XslCompiledTransform();
							xslTransform.Load(xsltReader);

							// XmlWriter.Create with default settings does not close the caller's
							// stream, so disposing the writer flushes the HTML and leaves the
							// stream for the caller to close.
							using (var writer = XmlWriter.Create(stream))
							{
								if (writer != null)
								{
									xslTransform.Transform(inputReader, writer);
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}

        /// <summary>
        /// Сохранение информации о карточке используя шаблон печатной формы документа, определенной в настройках вида карточки
        /// </summary>
        /// <param name="document"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool SaveDocumentDefaultTransform(Document document, Stream stream)
        {
            // A document without a card kind has no print-form settings, so the caller falls back
            // to card-type transforms.
            if (document.SystemInfo.CardKind == null)
            {
                return false;
            }

            // Работа с видом карточки документа
            var kindSetting = DocumentService.GetKindSettings(document.SystemInfo.CardKind);
            // The document's own kind settings are used here, unlike the task kind settings used
            // for file selection.
            if (kindSetting == null)
            {
                return false;
            }

            // Настройки трансформации
            var exportSettings = kindSetting.Export.Transformations.FirstOrDefault(trans => trans.Default);
            // The default transformation is preferred, then the first in the list; an empty list
            // gives false.
            if (exportSettings == null && kindSetting.Export.Transformations.Count > 0)
            {
                exportSettings = kindSetting.Export.Transformations[0];
            }

            if (exportSettings == null)
            {
                return false;
            }

            // True is returned once the export call finishes; an exception from it propagates
            // through SaveCardDefaultTransform to PrepareParentAttachments, which traces it.
            DocumentService.ExportFromTransform(document, stream, exportSettings);
            return true;
        }

        /// <summary>
        /// Подставить данные о сессии пользователя в трансформируемый текст
        /// </summary>
        /// <param name="transformText"></param>
        /// <param name="propertyCollection"></param>
        private static string ReplaceTransformProperties(string transformText, IEnumerable<SessionProperty> propertyCollection)
        {
            // Each property name is wrapped in percent signs and every occurrence is replaced,
            // case-sensitively, e.g. a property Login with value "admin" turns "%Login%" into
            // "admin"; properties are applied in collection order, so a value containing another
            // placeholder can be replaced again by a later property.
            foreach (var sessionProperty in propertyCollection)
            {
                var key = $"%{sessionProperty.Name}%";

                if (transformText.Contains(key))
                {
                    // Value.ToString() formats with the current culture, so numeric and date
                    // values appear in that culture's form.
                    transformText = transformText.Replace(key, sessionProperty.Value.ToString());
                }
            }

            return transformText;
        }

        /// <summary>
        /// Прочитать карточку как Xml в поток
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="stream"></param>
        private void SaveCardXml(Guid cardId, Stream stream)
		{
			// Uses the same RawOutput and IgnoreViewState flags as the transform input, so doc.xml
			// holds the same data the HTML was built from.
			UserSession.CardManager.GetCardData(cardId).SaveXml(stream, ExportFlags.RawOutput | ExportFlags.IgnoreViewState);
		}

		/// <summary>
		/// Получить родительскую карточку для задачи
		/// </summary>
		/// <param name="taskId"></param>
		private BaseCard GetTaskParent(Guid taskId)
		{
			// The parent is reached in two hops: first a task list card that links to the task,
			// then whatever card links to that list.
			var listCard = UserSession.CardManager.GetLinksToCard(taskId).FirstOrDefault(card => card.Type.Id == CardTaskList.ID);
			if (listCard == null)
			{
				return null;
			}
			// Only the first card linking to the task list is used.
			var cardDocument = UserSession.CardManager.GetLinksToCard(listCard.Id);
			if (cardDocument.Count == 0)
			{
                return null;
			}
			BaseCard parentCard = null;
			try
			{
                var cardId = cardDocument[0].Id;
                // A card whose state is not Normal yields null directly, which lets
                // PrepareParentAttachments fall back to the reference list.
                if (UserSession.CardManager.GetCardState(cardId) != ObjectState.Normal)
                {
                    return null;
                }
                var cardData = UserSession.CardManager.GetCardData(cardId);
                // The concrete object type is chosen from the card type id; any other type leaves
                // parentCard null and uses the generic load below.
                if (cardData.Type.Id == CardDocument.ID)
                {
                    parentCard = Context.GetObject<Document>(cardId);
                }
                else if (cardData.Type.Id == CardTask.ID)
                {
	                parentCard = Context.GetObject<Task>(cardId);
                }
                else if (cardData.Type.Id == CardTaskGroup.ID)
                {
                    parentCard = Context.GetObject<TaskGroup>(cardId);
                }
			}
			catch
			{
			}
			// Failure while loading a typed object, or an unrecognised type, falls back to loading
			// the same id as a plain BaseCard.
			return parentCard ?? Context.GetObject<BaseCard>(cardDocument[0].Id);
		}

        /// <summary>
        /// Копировать поля из карточки родительской задачи
        /// </summary>
        /// <param name="task"></param>
        /// <param name="parentTask"></param>
        private void CopyFieldsFromParentTask(Task task, Task parentTask)
        {
            // Walks the fields the parent's preset marks for copying into child tasks.
            foreach (var field in parentTask.Preset.ChildCopyFields)
            {
                // The section path is pipe-separated GUIDs pushed onto a stack from the last, so
                // the first GUID in the path is on top, as in CardFieldSetting; e.g. "A|B" gives A on top.
                var sections = new Stack<Guid>();
                if (!string.IsNullOrEmpty(field.SectionPath))
                {
                    var items = field.SectionPath.Split('|');
                    foreach (var item in items.Reverse())
                    {
                        // new Guid throws FormatException on a segment that is not a GUID, and
                        // nothing here catches it.
                        sections.Push(new Guid(item));
                    }
                }
                // The same section stack resolves the row in both cards; the value is copied only
                // when both rows exist.
                var parentRow = BaseCardService.GetBaseCardSectionRow(parentTask, sections);
                if (parentRow != null)
                {
                    var value = parentRow[field.FieldAlias];
                    var row = BaseCardService.GetBaseCardSectionRow(task, sections);
                    if (row != null)
                    {
                        // The value is assigned as-is, so a null in the parent clears the child's
                        // field.
                        row[field.FieldAlias] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Копировать ссылки из карточки родительской задачи
        /// </summary>
        /// <param name="task"></param>
        /// <param name="parentTask"></param>
        private void CopyReferencesFromParentTask(Task task, Task parentTask)
        {
            // Nothing is copied when the parent has no list or both tasks share the same list
            // instance, since copying into it would duplicate its own references.
            if (parentTask.MainInfo.ReferenceList != null && ReferenceEquals(parentTask.MainInfo.ReferenceList, task.MainInfo.ReferenceList) == false)
            {
	            foreach (var reference in parentTask.MainInfo.ReferenceList.References)
	            {
		            // A reference is copied when its link type matches, by object reference id, a
		            // CopyLink entry among main, then attachment, then report link types; the
		            // else-if chain copies it at most once even if the type appears in several
		            // groups.
		            if (parentTask.Preset.MainLinkTypes.Where(s => s.CopyLink).FirstOrDefault(item => Context.GetObjectRef(item.LinkType).Id == Context.GetObjectRef(reference.Type).Id) != null)
		            {
			            CopyReferenceFromParentTask(task, reference);
		            }
		            else if (parentTask.Preset.AttachmentLinkTypes.Where(s => s.CopyLink).FirstOrDefault(item => Context.GetObjectRef(item.LinkType).Id == Context.GetObjectRef(reference.Type).Id) != null)
		            {
			            CopyReferenceFromParentTask(task, reference);
		            }
		            else if (parentTask.Preset.ReportLinkTypes.Where(s => s.CopyLink).FirstOrDefault(item => Context.GetObjectRef(item.LinkType).Id == Context.GetObjectRef(reference.Type).Id) != null)
		            {
			            CopyReferenceFromParentTask(task, reference);
		            }
	            }
            }
        }
         
        /// <summary>
        /// Копировать ссылку из карточки родительской задачи
        /// </summary>
        /// <param name="childTask"></param>
        /// <param name="reference"></param>
        private void CopyReferenceFromParentTask(Task childTask, ReferenceListReference reference)
        {
	        // A child without a reference list gets a new one, saved before it is assigned to the
	        // task.
	        if (childTask.MainInfo.ReferenceList == null)
	        {
		        var newReferenceList = ReferenceListService.CreateReferenceList();
		        Context.SaveObject(newReferenceList);
		        childTask.MainInfo.ReferenceList = newReferenceList;
	        }

	        // A new reference is created in the child's list from the parent's reference.
	        ReferenceListService.CreateReferenceFromReference(childTask.MainInfo.ReferenceList, reference);
        }

        /// <summary>
        /// Прочитать значения из выбранных полей задачи как stream
        /// </summary>
        /// <param name="task"></param>
        /// <param name="fields"></param>
        private Stream GetFieldsStream(Task task, IEnumerable<CardFieldSetting> fields)
        {
	        // The returned stream is positioned at 0 and belongs to the caller, which disposes it
	        // in ComputeFieldsSignature.
	        var stream = new MemoryStream();
	        var formatter = new BinaryFormatter();
	        // A null field list yields an empty stream, and the caller then signs nothing.
	        if (fields != null)
	        {
		        foreach (var field in fields)
		        {
			        // Fields with no row or a null value are skipped without any marker, so the
			        // bytes depend only on the values present and their order.
			        var row = BaseCardService.GetBaseCardSectionRow(task, field.Sections);
			        if (row == null)
			        {
				        continue;
			        }
			        
			        var value = row[field.FieldAlias];
			        if (value == null)
			        {
				        continue;
			        }

			        // An ObjectBase value is replaced by its reference id, so a Guid is serialized
			        // instead of the object itself.
			        var valueAsObject = value as object;
			        if (valueAsObject != null && typeof(ObjectBase).IsAssignableFrom(valueAsObject.GetType()))
			        {
				        valueAsObject = Context.GetObjectRef((ObjectBase) valueAsObject).Id;
			        }
					
					// Values are serialized back to back in field order; changing the field order
					// changes the signed bytes.
					formatter.Serialize(stream, valueAsObject);
		        }
	        }
	        stream.Position = 0;
	        return stream;
        }

        /// <summary>
        /// Подписать данные о карточке в Stream, сформированного из полей карточки
        /// </summary>
        /// <param name="task"></param>
        /// <param name="signature"></param>
        /// <param name="cert"></param>
        /// <param name="properties"></param>
        /// <param name="signatureKind"></param>
        /// <param name="skipOCSPCheck"></param>
        private void ComputeFieldsSignature(Task task, BaseCardSignature signature, X509Certificate2 cert, IEnumerable<CardFieldSetting> properties, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
        {
	        using (var stream = GetFieldsStream(task, properties))
	        {
		        // An empty stream means no values, so no signature is computed and no part is
		        // added.
		        if (stream.Length > 0)
		        {
			        var signValue = BaseCardService.ComputeSignature(stream, cert, signatureKind, skipOCSPCheck);
			        // The part's expiry is the certificate's NotAfter; a null certificate gives a
			        // null expiry.
			        BaseCardService.AddSignaturePart(signature, FieldsSignaturePartType, signValue, Resources.TaskService_FieldsSignature, Guid.Empty, Guid.Empty, task, cert?.NotAfter, BaseCardSignaturePartStatus.Valid);
		        }
	        }
        }

        /// <summary>
        /// Получить атрибут Pkcs9 определенного типа
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="signerInfo"></param>
        private static T GetSignedAttribute<T>(SignerInfo signerInfo) where T : Pkcs9AttributeObject
        {
	        // Scans every signed attribute and every value in it, returning the first value of
	        // type T, or null if none matches.
	        foreach (var attr in signerInfo.SignedAttributes)
	        {
		        foreach (var val in attr.Values)
		        {
			        if (val is T)
			        {
				        return (T) val;
			        }
		        }
	        }
	        return null;
        }

        /// <summary>
        /// Получить SectionRow из секции Reconcile карточки задачи
        /// </summary>
        private BaseCardSectionRow GetReconciliationSectionRowFromCardTask(Task task)
        {
            // Only the first row of the Reconciliation section is used; a missing or empty section
            // gives null.
            var reconciliationSection = task.GetSection(CardTask.Reconciliation.ID);

            if (reconciliationSection == null || reconciliationSection.Count <= 0)
            {
                return null;
            }

            return reconciliationSection[0] as BaseCardSectionRow;
        }

        /// <summary>
        /// Получить этап согласования карточки из SectionRow секции Reconcile карточки задачи
        /// </summary>
        private BaseCard GetReconcileStageCardFromCardTask(BaseCardSectionRow reconciliationSectionRowFromCardTask)
        {
            // The stage id is read through ToString and parsed, so both Guid and string values
            // work; a missing or unparsable value gives null.
            var stageId = reconciliationSectionRowFromCardTask[CardReconcileLogSignatureHistoryStageField];
            var stageCardId = Guid.Empty;

            if (stageId == null || !Guid.TryParse(stageId.ToString(), out stageCardId))
            {
                return null;
            }

            return Context.GetObject<BaseCard>(stageCardId);
        }

        /// <summary>
        /// Получить карточку журнала согласования из SectionRow секции Reconcile карточки задачи
        /// </summary>
        private BaseCard GetReconcileLogCardFromCardTask(BaseCardSectionRow reconciliationSectionRowFromCardTask)
        {
            // The Log field follows the same pattern: parsed from its string form, null when
            // missing or unparsable.
            var logId = reconciliationSectionRowFromCardTask["Log"];
            var logCardId = Guid.Empty;

            if (logId == null || !Guid.TryParse(logId.ToString(), out logCardId))
            {
                return null;
            }

            return Context.GetObject<BaseCard>(logCardId);
        }

        /// <summary>
        /// Получить цикл согласования из SectionRow секции Reconcile карточки задачи
        /// </summary>
        private int GetReconcileCycleFromCardTask(BaseCardSectionRow reconciliationSectionRowFromCardTask)
        {
            // A missing or unparsable Loop gives 0, which looks the same as a real cycle 0.
            var loopString = reconciliationSectionRowFromCardTask["Loop"];
            int loop;

            if (loopString == null || !int.TryParse(loopString.ToString(), out loop))
            {
                return 0;
            }

            return loop;
        }

        /// <summary>
        /// Получить SectionRow из секции MainInfo карточки этапа согласования
        /// </summary>
        private BaseCardSectionRow GetMainInfoSectionRowFromReconcileStageCard(BaseCard reconcileStageCard)
        {
            // Only the first row of the stage card's MainInfo section is used; a missing or empty
            // section gives null.
            var mainInfoSection = reconcileStageCard.GetSection(CardReconcileStageMainInfoSectionId);

            if (mainInfoSection == null || mainInfoSection.Count <= 0)
            {
                return null;
            }

            return mainInfoSection[0] as BaseCardSectionRow;
        }

        /// <summary>
        /// Получить Id результата выполнения задачи на согласование из SectionRow секции MainInfo карточки задачи
        /// </summary>
        private Guid GetTaskCompletionResultFromCardTask(Task task)
        {
            // CompletionResult comes from the first MainInfo row of the task; a missing section,
            // missing value or unparsable text all give Guid.Empty.
            var taskMainInfoSection = task.GetSection(CardTask.MainInfo.ID);

            if (taskMainInfoSection != null && taskMainInfoSection.Count > 0)
            {
                var completionResult = (taskMainInfoSection[0] as BaseCardSectionRow)["CompletionResult"];
                var taskCompletionResult = Guid.Empty;

                if (completionResult != null && Guid.TryParse(completionResult.ToString(), out taskCompletionResult))
                {
                    return taskCompletionResult;
                }
            }

            return Guid.Empty;
        }

		/// <summary>
		/// Получить Id из поля TaskCompletionOption из SectionRow секции MainInfo карточки этапа согласования
		/// </summary>
        private Guid GetTaskCompletionOptionFromReconcileStageCard(BaseCardSectionRow reconcileStageCardMainInfoSectionRow)
        {
	        // A missing or unparsable TaskCompletionOption gives Guid.Empty.
	        var taskCompletionOption = reconcileStageCardMainInfoSectionRow[TaskCompletionOptionField];
	        var taskCompletionOptionId = Guid.Empty;

	        if (taskCompletionOption == null || !Guid.TryParse(taskCompletionOption.ToString(), out taskCompletionOptionId))
	        {
		        return Guid.Empty;
	        }

	        return taskCompletionOptionId;
		}

		/// <summary>
		/// Получить запись по идентификатору из поля TaskSignatureLabel из SectionRow секции MainInfo карточки этапа согласования
		/// </summary>
        private SignatureLabel GetTaskSignatureLabelFromCardReconcileStage(BaseCardSectionRow reconcileStageCardMainInfoSectionRow)
		{
            // The signature label object is loaded only when its id parses; otherwise null.
            var taskSignatureLabel = reconcileStageCardMainInfoSectionRow[TaskSignatureLabelField];
			var taskSignatureLabelId = Guid.Empty;

			if (taskSignatureLabel == null || !Guid.TryParse(taskSignatureLabel.ToString(), out taskSignatureLabelId))
			{
				return null;
			}

			return Context.GetObject<SignatureLabel>(taskSignatureLabelId);
		}

        /// <summary>
        /// Получить ассоциативный массив файлов, которые подписываются на данном этапе, из карточки журнала согласования
        /// </summary>
        private Dictionary<Guid, Guid> GetMainFilesIdsForSignatureFromReconcileLogCard(BaseCard reconcileLogCard)
        {
            // Maps each FileId to its DocFileId, keeping only rows whose FileTypeField parses to 0
            // and whose two ids parse to non-empty GUIDs. Example: a row with type "0", FileId X
            // and DocFileId Y adds X→Y, while a row with type "1" is skipped.
            var mainFilesIdsForSignature = new Dictionary<Guid, Guid>();

            var reconcileLogCardFilesSection = reconcileLogCard.GetSection(CardReconcileLogFilesSectionId);
            if (reconcileLogCardFilesSection != null && reconcileLogCardFilesSection.Count > 0)
            {
                foreach (BaseCardSectionRow file in reconcileLogCardFilesSection)
                {
                    var fileType = file[FileTypeField];
                    var fileTypeInt = -1;

                    if (fileType != null && int.TryParse(fileType.ToString(), out fileTypeInt) && fileTypeInt == 0)
                    {
                        var fileId = file[FileIdField];
                        var fileIdGuid = Guid.Empty;

                        if (fileId != null && Guid.TryParse(fileId.ToString(), out fileIdGuid) && fileIdGuid != Guid.Empty)
                        {
                            var docFileId = file[DocFileIdField];
                            var docFileIdGuid = Guid.Empty;

                            if (docFileId != null && Guid.TryParse(docFileId.ToString(), out docFileIdGuid) && docFileIdGuid != Guid.Empty)
                            {
                                // Dictionary.Add throws ArgumentException if two qualifying rows
                                // share the same FileId.
                                mainFilesIdsForSignature.Add(fileIdGuid, docFileIdGuid);
                            }
                        }
                    }
                }
            }

            return mainFilesIdsForSignature;
        }

        /// <summary>
        /// Найти или создать SignatureList в карточке журнала согласования
        /// </summary>
        private SignatureList FindOrCreateSignatureListInReconcileLogCard(BaseCard reconcileLogCard)
        {
            // Null is returned when the log card has no MainInfo section.
            SignatureList signatureList = null;

            var reconcileLogCardMainInfoSection = reconcileLogCard.GetSection(CardReconcileLogMainInfoSectionId);
            if (reconcileLogCardMainInfoSection != null)
            {
                BaseCardSectionRow reconcileLogCardMainInfoSectionRow = null;
                // An empty MainInfo section gets a new row so the SignatureList id has somewhere
                // to live.
                if (reconcileLogCardMainInfoSection.Count == 0)
                {
                    reconcileLogCardMainInfoSectionRow = new BaseCardSectionRow();
                    reconcileLogCardMainInfoSection.Add(reconcileLogCardMainInfoSectionRow);
                }
                else
                {
                    reconcileLogCardMainInfoSectionRow = reconcileLogCardMainInfoSection[0] as BaseCardSectionRow;
                }

                var existingSignatureList = reconcileLogCardMainInfoSectionRow[SignatureListField];
                if (existingSignatureList == null)
                {
                    // A new list is created through IDocumentService and its id stored in the row,
                    // so later calls find it there.
                    signatureList = Context.GetService<IDocumentService>().CreateSignatureList();
                    reconcileLogCardMainInfoSectionRow[SignatureListField] = Context.GetObjectRef(signatureList).Id;
                }
                else
                {
                    // The stored id is parsed from its string form; new Guid throws
                    // FormatException if it is not a GUID.
                    signatureList = Context.GetObject<SignatureList>(new Guid(existingSignatureList.ToString()));
                }
            }

            return signatureList;
        }

        #endregion
    }
}
