/*
 * Builds the data for task e-mail notifications and the task settings file used by the completion
 * dialog, and updates task and delegation fields when a task is completed or returned. A mail
 * notification starts in CreateMailNotificationInfo. CreateMailInfoXml gathers a MailInfo tree:
 * send info, a title message chosen by mail type, the task card's exported XML and, if the preset
 * asks for it, the linked document rendered to HTML. An XSLT then turns that tree into the mail
 * body. PrepareTaskSettings writes an XML file of allowed operations, completion parameters and
 * card states into a folder the caller supplies.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.BackOffice.ObjectModel;
	using CalleFen.BackOffice.ObjectModel.Services.Entities;
	using CalleFen.Platform;
	using CalleFen.Platform.Data.Metadata;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.Tracing;
	using HtmlAgilityPack;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using System.Xml;
	using System.Xml.Linq;
	using System.Xml.Xsl;

	/// <summary>
	/// Реализация сервиса для работы с заданиями.
	/// </summary>
	internal sealed partial class TaskService : ContextService, ITaskService
	{
		#region Создание списков рассылки

		/// <summary>
		/// Устанавливает значения полей задания при выполнении процесса.
		/// </summary>
		/// <param name="task">Задание.</param>
		/// <param name="completedUser">Сотрудник, который завершил/отправил исполнение задания на доработку.</param>
		/// <param name="completed">Признак выполнения задания или отправки на доработку.</param>
		private void CompleteTaskUpdateFields(Task task, StaffEmployee completedUser, bool completed)
		{
			if (task == null) throw Platform.Error.ArgumentNull("task");
			if (completed)
			{
				// The actual end date is only filled in when it is still empty, so a date that was
				// already set survives a repeated completion.
				if (!task.MainInfo.EndDateActual.HasValue) task.MainInfo.EndDateActual = DateTime.Now;
				// Duration is whole hours, rounded by Convert.ToInt32. For example, 9:00 to 11:40
				// is about 2.67 hours, which gives 3.
				if (task.MainInfo.StartDateActual.HasValue && task.MainInfo.EndDateActual.HasValue)
					task.MainInfo.DurationActual = Convert.ToInt32((task.MainInfo.EndDateActual.Value - task.MainInfo.StartDateActual.Value).TotalHours);
			}
			task.MainInfo.CompletedUser = completedUser;
			// If the person completing the task is also its controller, control is dropped
			// entirely: controller, control date and the acceptance requirement are all cleared.
			// This happens whether the task was completed or sent back.
			if (task.MainInfo.Controller == completedUser)
			{
				task.MainInfo.Controller = null;
				task.MainInfo.ControlDate = null;
				task.MainInfo.RequiresAcceptance = false;
			}
		}

		/// <summary>
		/// Проверка, что параметр завершения типа "перечислимый тип".
		/// </summary>
		/// <param name="sectionId">Идентификатор секции.</param>
		/// <param name="fieldAlias">Псевдоним поля.</param>
		/// <returns>Результат проверки.</returns>
		private bool CompletionParameterIsEnum(Guid sectionId, string fieldAlias)
		{
			// Resolves the section and field from metadata each time. A section or field alias
			// that is not found is not checked before use.
			Platform.Data.Metadata.CardModel.CardSection sectionType = Context.GetService<IMetadataProvider>().GetSection(sectionId);
			Platform.Data.Metadata.CardModel.SectionField fieldType = sectionType.FindField(fieldAlias);
			return fieldType.FieldType == Platform.Data.Metadata.CardModel.FieldType.Enum;
		}

		/// <summary>
		/// Сделать возвращением иерархию переделегирования.
		/// </summary>
		/// <param name="taskDelegates">Элемент иерархии.</param>
		private void MarkDelegateHierarchyAsReturn(IEnumerable<TaskDelegate> taskDelegates)
		{
			if (taskDelegates == null) throw Platform.Error.ArgumentNull("taskDelegates");

			foreach (TaskDelegate taskDelegate in taskDelegates)
			{
				// Delegates already marked returned keep their flag and date. The walk still goes
				// down into their sub-delegations.
				if (!taskDelegate.Returned)
				{
					taskDelegate.Returned = true;
					// A return date at or before the OLE Automation zero date counts as unset and
					// is replaced with the current time.
					if (taskDelegate.ReturnDate <= DateTime.FromOADate(0))
						taskDelegate.ReturnDate = DateTime.Now;
				}
				// Recursion walks the whole re-delegation tree, depth first, so every nested
				// delegate gets marked too.
				this.MarkDelegateHierarchyAsReturn(taskDelegate.Delegates);
			}
		}

		#endregion

		#region Создание сообщений

		/// <summary>
		/// Создание structure для отправки e-mail уведомления.
		/// </summary>
		/// <param name="task">Задание, о котором уведомляется сотрудник.</param>
		/// <param name="receiver">Сотрудник.</param>
		/// <param name="theme">Тема.</param>
		/// <param name="taskCardUrl">Ссылка на карточку задания.</param>
		/// <param name="mailType">Тип сообщения.</param>
		/// <returns>MailNotificationInfo.</returns>
		private MailNotificationInfo CreateMailNotificationInfo(Task task, StaffEmployee receiver, string theme, string taskCardUrl, BeautifulMailType mailType)
		{
			MailNotificationInfo result = null;
			// A receiver without an e-mail address gets no message: a warning is traced and null
			// is returned, so callers must handle null.
			if (String.IsNullOrWhiteSpace(receiver.Email))
				Trace.TraceMessage(System.Diagnostics.TraceLevel.Warning, String.Empty, String.Format(CannotSendMailNotificationToEmployee, theme, receiver.DisplayName));
			else
			{
				this.UserSession.CardManager.GetCardData(this.Context.GetObjectRef(task).Id);

				// The kind settings come from the preferred kind resolved through the extended
				// settings, not always from the task's own kind.
				var kindsCardKind = this.KindService.GetPreferredCardKindByExtendedSettings(task.SystemInfo.CardKind);
				var settings = GetKindSettings(kindsCardKind);
				// A message XSLT configured on the kind takes priority; otherwise the built-in
				// resource template is used.
				string xslt = string.IsNullOrWhiteSpace(settings.EmailNotification.MessageXslt) ?
					Resources.MailXslt :
					settings.EmailNotification.MessageXslt;
				// The transform input is the MailInfo tree with the receiver's Employee element
				// appended. Templates can therefore address both task data and receiver data.
				XElement xml = this.CreateMailInfoXml(task, mailType, taskCardUrl);
				xml.Add(CreateEmployeeElement(receiver, taskCardUrl));
				// With no template text at all, no body can be produced and the method returns
				// null.
				if (!string.IsNullOrWhiteSpace(xslt))
				{
					var transformer = new XslCompiledTransform();
					var sb = new StringBuilder();
					using (XmlWriter writer = XmlWriter.Create(sb))
					{
						transformer.Load(XmlReader.Create(new StringReader(xslt)));
						transformer.Transform(xml.CreateReader(), writer);
					}
					result = new MailNotificationInfo(receiver.Email, theme, sb.ToString());
				}
			}
			return result;
		}

		/// <summary>
		/// Finds one document card linked to the task through its reference list. It returns null
		/// when there is no reference list or no document reference.
		/// </summary>
		private Document GetLinkedDocument(Task task)
		{
			Document document = null;
			if (task.MainInfo.ReferenceList != null)
			{
				ObjectCollection<TaskPresetMainLinkType> mainLinkTypes = task.Preset.MainLinkTypes;
				if (mainLinkTypes != null)
				{
					// First choice is the first document reference whose link type is one of the
					// preset's main link types.
					ReferenceListReference referenceListReference =
							task.MainInfo.ReferenceList.References
								.FirstOrDefault(
									reference =>
									reference.CardType == CardDocument.ID
									&& mainLinkTypes.Any(
												mainLinkType => mainLinkType.LinkType == reference.Type
											)
									);
					if (referenceListReference != null)
						document = Context.GetObject<Document>(referenceListReference.Card);
				}
				// Fallback: any document reference in list order, used when the preset has no main
				// link types or none of them matched.
				if (document == null)
				{
					ReferenceListReference referenceListReference =
							task.MainInfo.ReferenceList.References
								.FirstOrDefault(
									reference =>
									reference.CardType == CardDocument.ID
									);
					if (referenceListReference != null)
						document = Context.GetObject<Document>(referenceListReference.Card);
				}
			}
			return document;
		}

		/// <summary>
		/// Exports the card to XML and runs the given XSLT over it, returning the output text. It
		/// returns null when the template is empty or the card data is null.
		/// </summary>
		private string ApplyXslt(CardData cardData, string xslt)
		{
			if (string.IsNullOrEmpty(xslt) || cardData == null)
				return null;
			var transformer = new XslCompiledTransform();
			using (StringReader sr = new StringReader(xslt))
			{
				using (XmlReader reader = XmlReader.Create(sr))
				{
					transformer.Load(reader);
				}
			}

			using (MemoryStream stream = new MemoryStream())
			{
				// The export includes card, properties and files. The stylesheet therefore sees
				// the same content as the mail's card data element.
				cardData.SaveXml(stream, ExportFlags.Card | ExportFlags.Properties | ExportFlags.Files);
				stream.Flush();
				// The stream is rewound after writing so the reader starts at the top of the
				// exported XML.
				stream.Seek(0, SeekOrigin.Begin);
				using (XmlReader reader = XmlReader.Create(stream))
				{
					StringBuilder sb = new StringBuilder();
					// Auto conformance lets the stylesheet produce a fragment or text rather than
					// a full document.
					using (XmlWriter writer = XmlWriter.Create(sb,
							new XmlWriterSettings
							{
								ConformanceLevel = ConformanceLevel.Auto,
								Encoding = Encoding.Unicode
							}))
					{
						transformer.Transform(reader, writer);
					}
					return sb.ToString();
				}
			}
		}

		/// <summary>
		/// Moves CSS from a class lookup into inline style attributes, recursively through the node
		/// and all its descendants.
		/// </summary>
		private void ReplaceStyles(HtmlNode node, Dictionary<string, string> styles)
		{
			// With no parsed styles, nodes keep their class and style attributes untouched.
			if (styles.Count == 0)
				return;
			HtmlAttribute styleAttribute = node.Attributes.FirstOrDefault(x => x.Name == "style");
			HtmlAttribute classAttribute = node.Attributes.FirstOrDefault(x => x.Name == "class");
			// Only nodes with a class attribute change: class and any existing style are removed,
			// and a style holding the class's declarations is added.
			if (classAttribute != null)
			{
				var key = classAttribute.Value;
				node.Attributes.Remove(classAttribute);
				if (styleAttribute != null)
					node.Attributes.Remove(styleAttribute);
				string keyValue = string.Empty;
				// The whole class attribute value is the lookup key, so a node carrying several
				// classes matches only if that exact string was parsed as a key.
				styles.TryGetValue(key, out keyValue);
				node.Attributes.Add("style", keyValue);
			}
			foreach (HtmlNode child in node.ChildNodes)
			{
				ReplaceStyles(child, styles);
			}
		}

		/// <summary>
		/// Renders the linked document to HTML for the mail and returns a LinkedDocument element.
		/// The element is empty when there is no document, no suitable export transform, or an
		/// empty transform text.
		/// </summary>
		private XElement GetLinkedDocumentElement(Document document)
		{
			XElement linkedDocument = new XElement("LinkedDocument");
			if (document == null)
				return linkedDocument;
			var cardKindSettings = this.SettingsService.GetKindPropertyObject<global::CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.DocumentSetting>(document.SystemInfo.CardKind, CardDocumentExtensionTypeName);
			// An export transformation whose description contains "Outlook" is preferred. If there
			// is none, or its text is empty, the kind's default transformation is used.
			var exportTransform = cardKindSettings.Export.Transformations.FirstOrDefault(item => item.Description != null && item.Description.Contains("Outlook"));
			if (exportTransform == null || string.IsNullOrEmpty(exportTransform.Text))
				exportTransform = cardKindSettings.Export.Transformations.FirstOrDefault(x => x.Default);
			CardData cardData = this.UserSession.CardManager.GetCardData(this.Context.GetObjectRef(document).Id);
			if (exportTransform == null)
				return linkedDocument;
			if (string.IsNullOrEmpty(exportTransform.Text))
				return linkedDocument;
			string newHtmlString = ApplyXslt(cardData, exportTransform.Text);
			// The XSLT output is parsed as HTML. Missing html, body and head nodes are created so
			// the later lookups always find a node.
			HtmlDocument doc = new HtmlDocument();
			doc.LoadHtml(newHtmlString);

			var html = doc.DocumentNode.ChildNodes.FirstOrDefault(node => string.Equals(node.Name, "html"));
			if (html == null)
			{
				html = doc.CreateElement("html");
				doc.DocumentNode.AppendChild(html);
			}

			var body = html.ChildNodes.FirstOrDefault(node => string.Equals(node.Name, "body"));
			if (body == null)
			{
				body = doc.CreateElement("body");
				html.AppendChild(body);
			}

			var head = html.ChildNodes.FirstOrDefault(node => string.Equals(node.Name, "head"));
			if (head == null)
			{
				head = doc.CreateElement("head");
				html.AppendChild(head);
			}
			// Builds a class-name to declarations map from the first style element in head.
			var styles = new Dictionary<string, string>();
			var styleNode = head.ChildNodes.FirstOrDefault(node => string.Equals(node.Name, "style"));
			// All tabs, line breaks and spaces are stripped before splitting. For example, ".a {
			// color: red; }" becomes ".a{color:red;}".
			var inner = styleNode == null ? string.Empty : styleNode.InnerHtml.Replace("\t", "").Replace("\r", "").Replace("\n", "").Replace(" ", "");
			var split = inner.Split(new[] { '{', '}' }, System.StringSplitOptions.RemoveEmptyEntries);
			// Braces split the text into selector/body pairs. For example, ".a{color:red;}.b{x:y}"
			// gives [".a", "color:red;", ".b", "x:y"], so i steps by two and a trailing unpaired
			// piece is ignored.
			for (int i = 0; i < split.Length - 1; i += 2)
			{
				// The first character of the selector is dropped (the dot of a class selector), so
				// ".a" becomes key "a". A repeated selector has its declarations appended to the
				// earlier ones.
				var key = split[i].Substring(1);
				if (styles.ContainsKey(key))
				{
					styles[key] += split[i + 1];
				}
				else
				{
					styles.Add(key, split[i + 1]);
				}
			}
			StringBuilder sb = new StringBuilder();
			// Styles are inlined only inside body, and only body's inner HTML goes into the
			// element as CDATA.
			ReplaceStyles(body, styles);
			sb.Append(body.InnerHtml);
			linkedDocument.Add(new XCData(sb.ToString()));
			return linkedDocument;
		}

		/// <summary>
		/// Создание Employee элемента.
		/// </summary>
		/// <param name="employee">Сотрудник.</param>
		/// <param name="taskCardUrl">Ссылка на карточку задания.</param>
		/// <returns>XmlElement описывающий Employee.</returns>
		public XElement CreateEmployeeElement(StaffEmployee employee, string taskCardUrl)
		{
			// The Id attribute is the employee's object reference id.
			XElement employeeElement = new XElement("Employee",
				new XAttribute("Id", this.Context.GetObjectRef(employee).Id.ToString()),
				new XAttribute("Email", employee.Email));
			employeeElement.Add(this.CreateAdditionalInfoElement(employee, taskCardUrl));
			return employeeElement;
		}

		/// <summary>
		/// Создание AdditionalInfo элемента.
		/// </summary>
		/// <param name="employee">Сотрудник.</param>
		/// <param name="taskCardUrl">Ссылка на карточку задания.</param>
		/// <returns>XmlElement описывающий AdditionalInfoElement.</returns>
		public XElement CreateAdditionalInfoElement(StaffEmployee employee, string taskCardUrl)
		{
			var taskCardUrlAttribute = new XAttribute("Link", taskCardUrl);
			var openCardElement = new XElement("OpenCard", taskCardUrlAttribute);
			XElement additionalInfoElement = new XElement("AdditionalInfo", openCardElement);
			return additionalInfoElement;
		}

		/// <summary>
		/// Assembles the MailInfo root that the mail XSLT consumes.
		/// </summary>
		private XElement CreateMailInfoXml(Task task, BeautifulMailType mailType, string taskCardUrl)
		{
			var result = new XElement("MailInfo");
			// The date uses the current culture's weekday name, two-digit day and month name, with
			// no year.
			var sendInfo = new XElement("SendInfo",
				new XAttribute("Date", DateTime.Now.ToString("dddd, dd MMMM")),
				new XAttribute("CardUrl", taskCardUrl)
				);
			result.Add(sendInfo);
			string message = null;
			switch (mailType)
			{
				case BeautifulMailType.Completion:
					message = string.Format(
							Resources.TaskService_CompletionMailNotificationInfoBody,
							task.MainInfo.Name,
							task.MainInfo.CompletedUser.DisplayName,
							taskCardUrl
							);
					break;
				case BeautifulMailType.Rejection:
					// The latest comment written by the user who rejected the task decides which
					// rejection template is used, with or without the comment.
					string comment = task.Comments.Where(taskComment => taskComment.Author == task.MainInfo.RejectedUser)
						.OrderByDescending(x => x.CreationDate)
						.Select(x => x.Content)
						.FirstOrDefault();
					if (string.IsNullOrEmpty(comment))
					{
						message = string.Format(
							Resources.TaskService_RejectionMailNotificationInfoBody,
							task.MainInfo.Name,
							task.MainInfo.RejectedUser.DisplayName,
							taskCardUrl
							);
					}
					else
					{
						message = string.Format(
							Resources.TaskService_RejectionMailNotificationInfoBodyWithComment,
							task.MainInfo.Name,
							task.MainInfo.RejectedUser.DisplayName,
							taskCardUrl,
							comment
							);
					}
					break;
				case BeautifulMailType.Acceptance:
					// With a controller, the template depends on whether the controller is also
					// the responsible performer.
					if (task.MainInfo.Controller != null)
					{
						message = string.Format(
								this.Context.GetObjectRef(task.MainInfo.Controller).Id == task.MainInfo.ResponsibleTaskPerformerId ?
									Resources.TaskService_AcceptanceMailNotificationInfoBodyForResponciblePerformer :
									Resources.TaskService_AcceptanceMailNotificationInfoBodyForController,
								task.MainInfo.Name,
								taskCardUrl
								);
					}
					else
					{
						// Without a controller, the responsible performer must be set; otherwise
						// the call throws.
						if (task.MainInfo.ResponsibleTaskPerformerId == Guid.Empty)
							throw Error.ArgumentNull("task.MainInfo.ResponsibleTaskPerformerId");
						var user = Context.GetObject<StaffEmployee>(task.MainInfo.ResponsibleTaskPerformerId);
						message = string.Format(
							Resources.TaskService_AcceptanceMailNotificationInfoBodyForResponciblePerformer,
							task.MainInfo.Name,
							taskCardUrl
							);
					}
					break;
			}
			var title = new XElement("Title",
				new XAttribute("MessageType", (int)mailType),
				new XAttribute("Description", message)
				);
			result.Add(title);
			// The task card is exported with the same flags as in ApplyXslt and loaded as an
			// XElement under MailInfo.
			var taskId = this.Context.GetObjectRef(task).Id;
			var cardData = this.UserSession.CardManager.GetCardData(taskId);
			XElement cardDataElement;
			using (MemoryStream stream = new MemoryStream())
			{
				cardData.SaveXml(stream, ExportFlags.Card | ExportFlags.Properties | ExportFlags.Files);
				stream.Flush();
				stream.Seek(0, SeekOrigin.Begin);
				cardDataElement = XElement.Load(stream);
			}
			result.Add(cardDataElement);
			var presetTaskSettings = task.Preset.TaskRouting;
			// The linked document section is added only when the preset's routing settings request
			// it.
			if (presetTaskSettings.ShowLinkedDocumentInMessage)
			{
				var linkedDocument = this.GetLinkedDocument(task);
				result.Add(this.GetLinkedDocumentElement(linkedDocument));
			}
			return result;
		}

		#endregion

		#region Settings


		/// <summary>
		/// Writes taskset.xml into folderPath, replacing any file of that name, and returns the
		/// full path.
		/// </summary>
		private string PrepareTaskSettings(Task task, string folderPath)
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("Settings");
			document.AppendChild(root);

			// For each operation, "Visible" comes from the state service and "Enabled" from access
			// checking. An attribute is written only when true, so a missing attribute means not
			// allowed.
			root.SetAttribute("CardId", GuidToString(this.Context.GetObjectRef(task).Id));

			if (this.StateService.IsOperationAllowed(Task.TakeToWorkOperation, task))
				root.SetAttribute("TakeToWorkVisible", BoolToString(true));

			if (this.AccessCheckingService.IsOperationAllowed(task, Task.TakeToWorkOperation))
				root.SetAttribute("TakeToWorkEnabled", BoolToString(true));

			if (this.StateService.IsOperationAllowed(Task.DelegateOperation, task))
				root.SetAttribute("DelegateVisible", BoolToString(true));

			if (this.AccessCheckingService.IsOperationAllowed(task, Task.DelegateOperation))
				root.SetAttribute("DelegateEnabled", BoolToString(true));

			if (this.StateService.IsOperationAllowed(Task.CompleteOperation, task))
				root.SetAttribute("CompleteVisible", BoolToString(true));

			if (this.AccessCheckingService.IsOperationAllowed(task, Task.CompleteOperation))
				root.SetAttribute("CompleteEnabled", BoolToString(true));

			if (this.StateService.IsOperationAllowedFull(Task.EditRemindersOperation, task))
				root.SetAttribute("EditRemindersEnabled", BoolToString(true));

			if (this.StateService.IsOperationAllowedFull(Task.AddCommentOperation, task))
				root.SetAttribute("AddCommentEnabled", BoolToString(true));

			// Completion parameters come from the settings of the task's own kind. States are
			// appended after them under the same root.
			PrepareCompletionParameters(GetKindSettings(task.SystemInfo.CardKind), root);

			PrepareTaskStates(task.SystemInfo.CardKind, root);

			string settingsFilePath = Path.Combine(folderPath, "taskset.xml");
			document.Save(settingsFilePath);
			return settingsFilePath;
		}

		/// <summary>
		/// Appends a States element, with localized names for each state. Nothing is added for a
		/// null kind or an empty state list.
		/// </summary>
		private void PrepareTaskStates(KindsCardKind kind, XmlElement settingsRoot)
		{
			try
			{
				if (kind == null)
					return;
				var states = this.StateService.GetStates(kind);
				// Any exception in this method is swallowed, so the settings file is still saved,
				// possibly without states.
				if (states == null || states.Count == 0)
				{
					return;
				}
				XmlElement stateRoot = settingsRoot.OwnerDocument.CreateElement("States");
				settingsRoot.AppendChild(stateRoot);

				foreach (var state in states)
				{
					XmlElement stateElement = settingsRoot.OwnerDocument.CreateElement("State");
					stateElement.SetAttribute("StateId", GuidToString(this.Context.GetObjectRef(state).Id));
					stateElement.SetAttribute("StateName", state.DefaultName);

					stateRoot.AppendChild(stateElement);

					foreach (var name in state.StateNames)
					{
						XmlElement localeElement = settingsRoot.OwnerDocument.CreateElement("StateLocale");
						localeElement.SetAttribute("LocaleId", name.LocaleID.ToString());
						localeElement.SetAttribute("StateName", name.Name);
						stateElement.AppendChild(localeElement);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Adds a Completion element once the task setting, its completion block and the parameters
		/// setting are all present. Inside it go one Parameter per usable field, then the optional
		/// Buttons element.
		/// </summary>
		private void PrepareCompletionParameters(global::CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.TaskSetting taskSetting, XmlElement settingsRoot)
		{
			if (taskSetting == null)
				return;
			if (taskSetting.Completion == null)
				return;
			global::CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.TaskCompletionParametersSetting taskCompletionParam = taskSetting.Completion.TaskCompletionParametersSetting;
			if (taskCompletionParam == null)
				return;
			// Completion is appended before its children are built. An empty Completion element
			// can therefore appear when no parameter qualifies.
			XmlElement completionElement = settingsRoot.OwnerDocument.CreateElement("Completion");
			settingsRoot.AppendChild(completionElement);

			foreach (global::CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.TaskCompletionParameterItemSetting setting in taskCompletionParam.Parameters)
			{
				this.PrepareCompletionParameter(setting, completionElement);
			}

			PrepareButtons(taskCompletionParam, completionElement);
		}

		/// <summary>
		/// Describes the enum field whose values become completion buttons.
		/// </summary>
		private void PrepareButtons(global::CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.TaskCompletionParametersSetting completionParam, XmlElement completionElement)
		{
			if (completionParam.DisplayFieldId == Guid.Empty)
				return;
			var displayField = this.Context.GetService<IMetadataProvider>().GetField(completionParam.DisplayFieldId);
			if (displayField == null)
				return;

			XmlElement buttonsElement = completionElement.OwnerDocument.CreateElement("Buttons");
			// The Buttons element is attached only when PrepareFieldEnumValues returns true. An
			// unset or unknown display field also leaves it out.
			if (!this.PrepareFieldEnumValues(completionParam.DisplayFieldId, completionParam.ItemTypeId, buttonsElement))
				return;

			// DisplayButtons is written only for the Buttons display type; otherwise the client
			// gets the same values without that flag.
			if (completionParam.DisplayType == global::CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.CompletionParameterDisplayType.Buttons)
			{
				buttonsElement.SetAttribute("DisplayButtons", BoolToString(true));
			}
			buttonsElement.SetAttribute("ParameterName", displayField.DisplayName.GetLocalization(Thread.CurrentThread.CurrentCulture));
			buttonsElement.SetAttribute("ParameterField", displayField.Name);

			var section = displayField.GetParent<Platform.Data.Metadata.CardModel.CardSection>();
			buttonsElement.SetAttribute("ParameterSection", section.Name);
			buttonsElement.SetAttribute("ParameterSectionId", GuidToString(section.Id));
			// ParameterType is always the Enum field type here, whatever the metadata reports.
			buttonsElement.SetAttribute("ParameterType", ((int)Platform.Data.Metadata.CardModel.FieldType.Enum).ToString());

			completionElement.AppendChild(buttonsElement);
		}

		/// <summary>
		/// Adds one Parameter element for a setting that is shown in the completion dialog and has
		/// a field id.
		/// </summary>
		private void PrepareCompletionParameter(global::CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.TaskCompletionParameterItemSetting setting, XmlElement completionElement)
		{
			try
			{
				if (setting.ShowInCompletionDialog && setting.FieldId != Guid.Empty)
				{
					Platform.Data.Metadata.CardModel.SectionField field = this.Context.GetService<IMetadataProvider>().GetField(setting.FieldId);
					if (field != null)
					{
						// Only the listed field types produce a parameter; any other type is
						// skipped silently.
						switch (field.FieldType)
						{
							case Platform.Data.Metadata.CardModel.FieldType.Int:
							case Platform.Data.Metadata.CardModel.FieldType.Float:
							case Platform.Data.Metadata.CardModel.FieldType.Bool:
							case Platform.Data.Metadata.CardModel.FieldType.Enum:
							case Platform.Data.Metadata.CardModel.FieldType.String:
							case Platform.Data.Metadata.CardModel.FieldType.Text:
							case Platform.Data.Metadata.CardModel.FieldType.RefCardId:
							case Platform.Data.Metadata.CardModel.FieldType.DateTime:
							case Platform.Data.Metadata.CardModel.FieldType.RefId:
								{
									XmlElement parameterElement = completionElement.OwnerDocument.CreateElement("Parameter");
									parameterElement.SetAttribute("ParameterName", field.DisplayName.GetLocalization(Thread.CurrentThread.CurrentCulture));
									parameterElement.SetAttribute("ParameterField", field.Name);

									var section = field.GetParent<Platform.Data.Metadata.CardModel.CardSection>();
									parameterElement.SetAttribute("ParameterSection", section.Name);
									parameterElement.SetAttribute("ParameterSectionId", GuidToString(section.Id));

									parameterElement.SetAttribute("ParameterType", ((int)field.FieldType).ToString());
									// Required is written only for the Required demand type.
									// Absence means optional.
									if (setting.DemandType == global::CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.CompletionParameterDemand.Required)
									{
										parameterElement.SetAttribute("Required", BoolToString(true));
									}

									// An enum parameter whose values cannot be prepared is left
									// out entirely. As in PrepareTaskStates, exceptions are
									// swallowed, so one failing parameter does not stop the
									// others.
									if (field.FieldType == Platform.Data.Metadata.CardModel.FieldType.Enum && !this.PrepareFieldEnumValues(setting.FieldId, Guid.Empty, parameterElement))
										return;

									completionElement.AppendChild(parameterElement);
									break;
								}
						}
					}
				}
			}
			catch
			{
			}
		}



		/// <summary>
		/// Adds one EnumValue child per question enum value, with display text and value. Nothing
		/// is added when the list is null.
		/// </summary>
		private static void PrepareSurveyEnumValues(CalleFen.BackOffice.Xml.Schemas.Question question, XmlElement questionElement)
		{
			if (question.EnumValues != null)
			{
				foreach (CalleFen.BackOffice.Xml.Schemas.EnumValue enumValue in question.EnumValues)
				{
					XmlElement valueElement = questionElement.OwnerDocument.CreateElement("EnumValue");
					valueElement.SetAttribute("EnumValueName", enumValue.DisplayValue);
					valueElement.SetAttribute("EnumValueId", enumValue.Value.ToString());
					questionElement.AppendChild(valueElement);
				}
			}
		}

		#endregion
	}

}
