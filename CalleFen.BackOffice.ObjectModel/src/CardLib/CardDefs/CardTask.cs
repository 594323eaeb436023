/*
 * Names a task card's sections and fields for code that reads or writes it. CardTask gives the
 * card's Alias and ID, and each nested static class gives one section's Alias, its Guid ID and a
 * string per field, each string equal to its constant's name. Several section names recur in the
 * reconciliation and task group cards (System, Numbers, Processes, MainInfo, Presets,
 * DelegationPresets). Within this card, Employee and EmployeeDisplayString appear together in five
 * sections. A lookup therefore needs the section's Alias or ID as well as the field string.
 */
using System;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;


namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Карточка "Задание"
	/// </summary>
	public static class CardTask
	{
		/// <summary>
		/// CardTask is a static class, so it cannot be instantiated or used as a type argument; its
		/// members are reached only through the class name, as in CardTask.MainInfo.Name.
		/// </summary>
		public const string Alias = "CardTask";
		/// <summary>
		/// The constructor takes the identifier as one 32-bit part, two 16-bit parts and eight
		/// bytes in order, so changing or reordering any part yields a different identifier. 0xCDD4
		/// is 52692, above 32767, so this call binds to the unsigned overload, as in
		/// CardReconcile.ID.
		/// </summary>
		public static readonly Guid ID = new Guid(0xC7B36F33, 0xCDD4, 0x4DA9, 0x84, 0x44, 0x60, 0x0F, 0xE1, 0x41, 0x11, 0xE4);
		
		/// <summary>
		/// Основная информация
		/// </summary>
		public static class MainInfo
		{
			/// <summary>
			/// MainInfo is the largest section of this card, with 46 field strings. As with every
			/// section, each const is inlined into callers, while the ID below is read at run time.
			/// </summary>
			public const string Alias = "MainInfo";
			public const string Name = "Name";
			public const string Content = "Content";
			public const string Author = "Author";
			public const string StartDate = "StartDate";
			public const string EndDate = "EndDate";
			public const string StartDateActual = "StartDateActual";
			public const string EndDateActual = "EndDateActual";
			public const string Laboriousness = "Laboriousness";
			public const string LaboriousnessActual = "LaboriousnessActual";
			public const string Reminder = "Reminder";
			public const string ReminderDate = "ReminderDate";
			public const string ForManager = "ForManager";
			public const string ParentTask = "ParentTask";
			public const string Delegate = "Delegate";
			public const string ChildTaskList = "ChildTaskList";
			public const string ReferenceList = "ReferenceList";
			/// <summary>
			/// CardReconcile.Service declares the same SignatureList string in a section with a
			/// different ID.
			/// </summary>
			public const string SignatureList = "SignatureList";
			public const string CompletedUser = "CompletedUser";
			public const string RejectedUser = "RejectedUser";
			public const string Report = "Report";
			public const string IsOverdue = "IsOverdue";
			public const string PercentCompleted = "PercentCompleted";
			public const string DurationActual = "DurationActual";
			public const string OnControl = "OnControl";
			public const string Controller = "Controller";
			public const string ControlDate = "ControlDate";
			public const string RequiresAcceptance = "RequiresAcceptance";
			public const string ExecutionStopped = "ExecutionStopped";
			public const string StartDateBeforePostponement = "StartDateBeforePostponement";
			public const string EndDateBeforePostponement = "EndDateBeforePostponement";
			public const string PostponementCount = "PostponementCount";
			public const string Priority = "Priority";
			public const string StartTaskDate = "StartTaskDate";
			public const string OutlookTask = "OutlookTask";
			public const string CreateMessages = "CreateMessages";
			/// <summary>
			/// Numbers.Number in this card carries the same string, so the section must be given
			/// with it.
			/// </summary>
			public const string Number = "Number";
			public const string ResponsibleTaskId = "ResponsibleTaskId";
			public const string ResponsibleTaskPerformerId = "ResponsibleTaskPerformerId";
			public const string CompletionResult = "CompletionResult";
			public const string AdditionalFileList = "AdditionalFileList";
			public const string ReadOnlyFileList = "ReadOnlyFileList";
			/// <summary>
			/// CardReconcile.MainInfo declares an identical ReconcileFileList string. The two
			/// fields sit in sections with different IDs, so matching on the string alone would mix
			/// them up.
			/// </summary>
			public const string ReconcileFileList = "ReconcileFileList";
			public const string KindControl = "KindControl";
			public const string RequestedEndDate = "RequestedEndDate";
			public const string WorkGroup = "WorkGroup";
			public const string CancelDelegationUser = "CancelDelegationUser";
			public static readonly Guid ID = new Guid(0x20D21193, 0x9F7F, 0x4B62, 0x8D, 0x69, 0x27, 0x2E, 0x78, 0xE1, 0xD6, 0xA8);
		}
		
		/// <summary>
		/// Выбранные исполнители
		/// </summary>
		public static class SelectedPerformers
		{
			/// <summary>
			/// This section names its role field StaffRole, while DelegationPresets here and
			/// CardTaskGroup.SelectedPerformers use Role. Code copying rows between these sections
			/// has to map that field name instead of reusing one constant.
			/// </summary>
			public const string Alias = "SelectedPerformers";
			public const string Employee = "Employee";
			public const string Unit = "Unit";
			public const string Group = "Group";
			public const string StaffRole = "StaffRole";
			public const string SearchWord = "SearchWord";
			public static readonly Guid ID = new Guid(0x5149E42F, 0xFD41, 0x458F, 0x93, 0xD9, 0xD0, 0x0F, 0x4A, 0x10, 0x5E, 0x9C);
		}
		
		/// <summary>
		/// Текущие исполнители
		/// </summary>
		public static class Performers
		{
			/// <summary>
			/// Performers, CurrentPerformers, DelegatedPerformers, DelegatedTo and ActualDelegates
			/// each declare exactly Employee and EmployeeDisplayString. These five are
			/// distinguished only by Alias and ID.
			/// </summary>
			public const string Alias = "Performers";
			public const string Employee = "Employee";
			public const string EmployeeDisplayString = "EmployeeDisplayString";
			public static readonly Guid ID = new Guid(0x80C8F976, 0x1F0D, 0x4B67, 0x82, 0xD2, 0xA5, 0x92, 0x30, 0xEC, 0xAD, 0xE7);
		}
		
		/// <summary>
		/// System
		/// </summary>
		public static class System
		{
			public const string Alias = "System";
			public const string State = "State";
			public const string Kind = "Kind";
			public static readonly Guid ID = new Guid(0xCAC73A35, 0xABAF, 0x4A57, 0xA7, 0xA9, 0xC2, 0x00, 0x6F, 0x1C, 0x14, 0xBC);
		}
		
		/// <summary>
		/// Учет регистрационных номеров
		/// </summary>
		public static class Numbers
		{
			public const string Alias = "Numbers";
			public const string NumericPart = "NumericPart";
			public const string Number = "Number";
			public static readonly Guid ID = new Guid(0xF8008032, 0xE07B, 0x467D, 0x80, 0x9F, 0xDE, 0x0E, 0xAC, 0xC9, 0x2E, 0x29);
		}
		
		/// <summary>
		/// Учет рабочих процессов
		/// </summary>
		public static class Processes
		{
			public const string Alias = "Processes";
			public const string ProcessId = "ProcessId";
			public const string ProcessKind = "ProcessKind";
			public static readonly Guid ID = new Guid(0x3A4614CC, 0x9C46, 0x47D2, 0x9D, 0x38, 0xC4, 0xA6, 0xE4, 0x2D, 0x94, 0x5B);
		}
		
		/// <summary>
		/// Делегирован
		/// </summary>
		public static class CurrentPerformers
		{
			/// <summary>
			/// This section's summary text is the same as that of Delegates below, so the two are
			/// told apart by Alias and ID, not by their summaries.
			/// </summary>
			public const string Alias = "CurrentPerformers";
			public const string Employee = "Employee";
			public const string EmployeeDisplayString = "EmployeeDisplayString";
			public static readonly Guid ID = new Guid(0x134EA363, 0xF5A8, 0x4B80, 0xB3, 0x02, 0xB2, 0x1C, 0x95, 0x4C, 0xE9, 0x83);
		}
		
		/// <summary>
		/// Делегирован
		/// </summary>
		public static class Delegates
		{
			public const string Alias = "Delegates";
			/// <summary>
			/// Unlike the neighbouring performer sections, rows here have no Employee field; people
			/// are named by Performer and DelegatedEmployee, and EmployeeDisplayString is the one
			/// field string shared with those sections. Return and Returned are two separate
			/// fields.
			/// </summary>
			public const string Return = "Return";
			public const string Returned = "Returned";
			public const string Performer = "Performer";
			public const string EmployeeDisplayString = "EmployeeDisplayString";
			public const string Date = "Date";
			public const string Comment = "Comment";
			public const string Reason = "Reason";
			public const string DelegatedEmployee = "DelegatedEmployee";
			public const string ReturnDate = "ReturnDate";
			public static readonly Guid ID = new Guid(0x2BD2883D, 0x0FBE, 0x47F3, 0xA2, 0x4B, 0xD5, 0x48, 0x94, 0x66, 0x76, 0x5A);
		}
		
		/// <summary>
		/// Ожидающие подтверждения исполнители
		/// </summary>
		public static class DelegatedPerformers
		{
			public const string Alias = "DelegatedPerformers";
			public const string Employee = "Employee";
			public const string EmployeeDisplayString = "EmployeeDisplayString";
			public static readonly Guid ID = new Guid(0x02BB0DB2, 0xF0D2, 0x4280, 0x91, 0xF9, 0xFE, 0x53, 0x2E, 0x3F, 0xBE, 0x1F);
		}
		
		/// <summary>
		/// Делегирован исполнителю
		/// </summary>
		public static class DelegatedTo
		{
			public const string Alias = "DelegatedTo";
			public const string Employee = "Employee";
			public const string EmployeeDisplayString = "EmployeeDisplayString";
			public static readonly Guid ID = new Guid(0xD3A43C3F, 0x5EBB, 0x4802, 0xBB, 0x6B, 0x58, 0xCA, 0x27, 0x17, 0xEA, 0x2F);
		}
		
		/// <summary>
		/// Актуальные делегаты
		/// </summary>
		public static class ActualDelegates
		{
			public const string Alias = "ActualDelegates";
			public const string Employee = "Employee";
			public const string EmployeeDisplayString = "EmployeeDisplayString";
			public static readonly Guid ID = new Guid(0x27322A99, 0x5272, 0x422A, 0x93, 0x76, 0xF3, 0x55, 0x75, 0x89, 0xC6, 0xF5);
		}
		
		/// <summary>
		/// Комментарии
		/// </summary>
		public static class Comments
		{
			public const string Alias = "Comments";
			public const string Author = "Author";
			public const string CreationDate = "CreationDate";
			public const string Content = "Content";
			public static readonly Guid ID = new Guid(0x3CD88465, 0x02FA, 0x4CE1, 0x88, 0x3F, 0xDD, 0x6E, 0x09, 0x9F, 0xE1, 0xCC);
		}
		
		/// <summary>
		/// Предустановка
		/// </summary>
		public static class Presets
		{
			/// <summary>
			/// The six delegation flags here, from AllowDelegateToAnyEmployee through
			/// DelegateToDeputy, are also declared in CardTaskGroup.Presets. Initialized appears
			/// only in this card's Presets.
			/// </summary>
			public const string Alias = "Presets";
			public const string AllowDelegateToAnyEmployee = "AllowDelegateToAnyEmployee";
			public const string AllowDelegateToEmployeeFromList = "AllowDelegateToEmployeeFromList";
			public const string RequestCommentAtTaskRejection = "RequestCommentAtTaskRejection";
			public const string UseBusinessCalendar = "UseBusinessCalendar";
			public const string AllowDelegateManual = "AllowDelegateManual";
			public const string DelegateToDeputy = "DelegateToDeputy";
			public const string Initialized = "Initialized";
			public static readonly Guid ID = new Guid(0x629161CD, 0xF970, 0x4538, 0xBC, 0x07, 0xF5, 0x6C, 0xDB, 0x93, 0x7B, 0x3D);
		}
		
		/// <summary>
		/// Предустановки парамтеров делегирования
		/// </summary>
		public static class DelegationPresets
		{
			/// <summary>
			/// CardTaskGroup.DelegationPresets declares the same five field strings under a
			/// different section ID, so shared code can reuse these field constants but must switch
			/// the section ID per card type.
			/// </summary>
			public const string Alias = "DelegationPresets";
			public const string Employee = "Employee";
			public const string Unit = "Unit";
			public const string Group = "Group";
			public const string Role = "Role";
			public const string SearchWord = "SearchWord";
			public static readonly Guid ID = new Guid(0x8A7520F9, 0x032F, 0x4A6C, 0x85, 0x0A, 0xAB, 0x02, 0xFC, 0xAB, 0x5B, 0x1E);
		}
		
		/// <summary>
		/// Настройки связей с карточками по типу связи $MainDocument
		/// </summary>
		public static class MainLinkTypePresets
		{
			/// <summary>
			/// MainLinkTypePresets, AttachmentLinkTypePresets and ReportLinkTypePresets declare the
			/// same two fields, LinkType and CopyLink. Code that handles all three can share the
			/// field strings and vary only the section Alias or ID.
			/// </summary>
			public const string Alias = "MainLinkTypePresets";
			public const string LinkType = "LinkType";
			public const string CopyLink = "CopyLink";
			public static readonly Guid ID = new Guid(0xB2774BC9, 0x0D16, 0x41DE, 0xBA, 0xFB, 0x4C, 0x0C, 0x8E, 0x21, 0x14, 0x00);
		}
		
		/// <summary>
		/// Настройки связей с карточками по типу связи $ApprovementDocuments
		/// </summary>
		public static class AttachmentLinkTypePresets
		{
			public const string Alias = "AttachmentLinkTypePresets";
			public const string LinkType = "LinkType";
			public const string CopyLink = "CopyLink";
			public static readonly Guid ID = new Guid(0x0FC371AC, 0xF9ED, 0x4E72, 0xA7, 0x99, 0xAC, 0x42, 0x67, 0x7D, 0x84, 0x52);
		}
		
		/// <summary>
		/// Настройки связей с карточками по типу связи $AdditionalFiles
		/// </summary>
		public static class ReportLinkTypePresets
		{
			public const string Alias = "ReportLinkTypePresets";
			public const string LinkType = "LinkType";
			public const string CopyLink = "CopyLink";
			public static readonly Guid ID = new Guid(0x3B665B87, 0x3D00, 0x4D8D, 0x90, 0xE9, 0x55, 0x61, 0x3B, 0xFD, 0xEF, 0x69);
		}
		
		/// <summary>
		/// Настройки копирования полей основной карточки задания в поручения
		/// </summary>
		public static class ChildCopyFieldsPresets
		{
			/// <summary>
			/// Rows here refer to a field in three forms (FieldAlias, FieldName, FieldId) beside
			/// SectionPath and SectionName. These constants only name those columns; the values the
			/// columns hold are defined elsewhere.
			/// </summary>
			public const string Alias = "ChildCopyFieldsPresets";
			public const string SectionPath = "SectionPath";
			public const string FieldAlias = "FieldAlias";
			public const string SectionName = "SectionName";
			public const string FieldName = "FieldName";
			public const string FieldId = "FieldId";
			public static readonly Guid ID = new Guid(0x3B80B946, 0x72B8, 0x491E, 0xB6, 0x64, 0x8D, 0x6E, 0x94, 0x83, 0xC1, 0x36);
		}
		
		/// <summary>
		/// Предстановки завершения задания
		/// </summary>
		public static class CompletionPresets
		{
			/// <summary>
			/// ReportFileRequired and ReportRequired are also declared in CardTaskGroup.Presets,
			/// where they sit in the same section as the delegation flags rather than in a separate
			/// completion section.
			/// </summary>
			public const string Alias = "CompletionPresets";
			public const string ReportFileRequired = "ReportFileRequired";
			public const string AutoCompletionType = "AutoCompletionType";
			public const string CompleteChildren = "CompleteChildren";
			public const string DependingOnRelatedTasksCompletionType = "DependingOnRelatedTasksCompletionType";
			public const string ReportRequired = "ReportRequired";
			public const string CompleteChildrenTaskGroups = "CompleteChildrenTaskGroups";
			public const string RecallChildrenMode = "RecallChildrenMode";
			public const string RecallChildrenTaskGroupsMode = "RecallChildrenTaskGroupsMode";
			public static readonly Guid ID = new Guid(0x04848EB8, 0xB298, 0x4F15, 0x8E, 0xBB, 0xA9, 0xDC, 0xE3, 0xD2, 0x2C, 0xA1);
		}
		
		/// <summary>
		/// Способы завершения задания
		/// </summary>
		public static class CompletionOptions
		{
			/// <summary>
			/// CardReconcile.FinishVariants uses the same Name and Value strings, so the two
			/// sections are told apart only by Alias and ID.
			/// </summary>
			public const string Alias = "CompletionOptions";
			public const string IconFileId = "IconFileId";
			public const string Name = "Name";
			public const string Value = "Value";
			public const string Operation = "Operation";
			public const string OptionColor = "OptionColor";
			public static readonly Guid ID = new Guid(0x40FF71AF, 0x8A8B, 0x41DF, 0x8F, 0x60, 0x4D, 0xA6, 0xC6, 0x79, 0x0D, 0xAE);
		}
		
		/// <summary>
		/// Дополнительные поля для завершения задания
		/// </summary>
		public static class AdditionalFields
		{
			public const string Alias = "AdditionalFields";
			/// <summary>
			/// The SectionId string is also declared in RefKinds.Variables.
			/// </summary>
			public const string SectionId = "SectionId";
			public const string Field = "Field";
			public const string Required = "Required";
			public const string ShowDialog = "ShowDialog";
			public static readonly Guid ID = new Guid(0x94A7469D, 0x0631, 0x49BA, 0xBE, 0x0A, 0xB4, 0x09, 0x9D, 0x6E, 0xA4, 0xC2);
		}
		
		/// <summary>
		/// Настройки типов поручений (пользовательские типы)
		/// </summary>
		public static class ChildKindPresets
		{
			/// <summary>
			/// ChildKindPresets and GroupChildKindPresets each hold one field, whose strings differ
			/// (ChildTaskKindType and ChildTaskGroupKindType). By contrast, ChildKindSettings and
			/// GroupChildKindSettings declare the identical pair Creatable and Kind.
			/// </summary>
			public const string Alias = "ChildKindPresets";
			public const string ChildTaskKindType = "ChildTaskKindType";
			public static readonly Guid ID = new Guid(0x35C07C7B, 0xE710, 0x498D, 0xA8, 0x4B, 0x74, 0xD0, 0x75, 0x25, 0xA4, 0xCF);
		}
		
		/// <summary>
		/// Настройки типов поручений
		/// </summary>
		public static class ChildKindSettings
		{
			public const string Alias = "ChildKindSettings";
			public const string Creatable = "Creatable";
			public const string Kind = "Kind";
			public static readonly Guid ID = new Guid(0x497CF9FD, 0x5056, 0x4F03, 0x9A, 0x8B, 0x74, 0x89, 0x4D, 0xE7, 0xA0, 0xA3);
		}
		
		/// <summary>
		/// Настройки маршрутизации
		/// </summary>
		public static class RoutingPresets
		{
			public const string Alias = "RoutingPresets";
			/// <summary>
			/// RoutingType is also a field string of CardTaskGroup.Presets, under a different
			/// section ID.
			/// </summary>
			public const string RoutingType = "RoutingType";
			public static readonly Guid ID = new Guid(0xB207F7EC, 0xDB61, 0x4FC6, 0x93, 0x23, 0x8D, 0x4E, 0x45, 0xD6, 0xBF, 0x76);
		}
		
		/// <summary>
		/// Способы маршрутизации
		/// </summary>
		public static class TaskRouting
		{
			public const string Alias = "TaskRouting";
			public const string AddMainFiles = "AddMainFiles";
			public const string AddAdditionalFiles = "AddAdditionalFiles";
			public const string MessageXslt = "MessageXslt";
			public const string ShowLinkedDocumentInMessage = "ShowLinkedDocumentInMessage";
			public const string MailAttachmentsMaxSize = "MailAttachmentsMaxSize";
			public static readonly Guid ID = new Guid(0x8E374C95, 0xFB78, 0x4777, 0xAC, 0xBD, 0xF3, 0xBF, 0xCD, 0x2A, 0x37, 0x66);
		}
		
		/// <summary>
		/// Настройки типов поручений (пользовательские типы)
		/// </summary>
		public static class GroupChildKindPresets
		{
			public const string Alias = "GroupChildKindPresets";
			public const string ChildTaskGroupKindType = "ChildTaskGroupKindType";
			public static readonly Guid ID = new Guid(0x6468EDF0, 0x47DD, 0x4FFB, 0x81, 0x3E, 0x26, 0xA2, 0x6C, 0xB0, 0x63, 0x42);
		}
		
		/// <summary>
		/// Настройки типов поручений
		/// </summary>
		public static class GroupChildKindSettings
		{
			public const string Alias = "GroupChildKindSettings";
			public const string Creatable = "Creatable";
			public const string Kind = "Kind";
			public static readonly Guid ID = new Guid(0x82F1045D, 0x90F8, 0x4FE8, 0xBF, 0x1D, 0xB3, 0x11, 0xE8, 0x48, 0x26, 0xE9);
		}
		
		/// <summary>
		/// Согласование задания
		/// </summary>
		public static class Reconciliation
		{
			/// <summary>
			/// Stage is also a field of AdditionalFiles and ReadonlyFiles. Comment and CommentFile
			/// recur in CardReconcile.ReconciliationLog.
			/// </summary>
			public const string Alias = "Reconciliation";
			public const string Stage = "Stage";
			public const string StageName = "StageName";
			public const string Route = "Route";
			public const string RouteName = "RouteName";
			public const string Log = "Log";
			public const string Loop = "Loop";
			public const string DeleteOldVersion = "DeleteOldVersion";
			public const string Comment = "Comment";
			public const string CommentFile = "CommentFile";
			public static readonly Guid ID = new Guid(0x03C27047, 0xFD44, 0x4D3D, 0xB4, 0xCB, 0xAB, 0xBF, 0x21, 0xA7, 0x6E, 0x4C);
		}
		
		/// <summary>
		/// Дополнительные лица, согласующие документы
		/// </summary>
		public static class AdditionalApprovers
		{
			public const string Alias = "AdditionalApprovers";
			public const string Approver = "Approver";
			public static readonly Guid ID = new Guid(0xC9479B9D, 0x59A5, 0x4E29, 0x8F, 0x05, 0x11, 0x21, 0x73, 0xAD, 0x3F, 0xBD);
		}
		
		/// <summary>
		/// Дополнительные приложения
		/// </summary>
		public static class AdditionalFiles
		{
			/// <summary>
			/// AdditionalFiles and ReadonlyFiles share File, AuthorID, CreationDate, LoopNum, Stage
			/// and Comment; FileName exists only here. Code written against both sections must not
			/// assume FileName is present in ReadonlyFiles.
			/// </summary>
			public const string Alias = "AdditionalFiles";
			public const string File = "File";
			public const string FileName = "FileName";
			public const string AuthorID = "AuthorID";
			public const string CreationDate = "CreationDate";
			public const string LoopNum = "LoopNum";
			public const string Stage = "Stage";
			public const string Comment = "Comment";
			public static readonly Guid ID = new Guid(0x1C7DC1A3, 0x8121, 0x477A, 0xB2, 0xA5, 0x73, 0x35, 0xCA, 0x68, 0x0B, 0x73);
		}
		
		/// <summary>
		/// Дерево версий
		/// </summary>
		public static class VersionTreeSettings
		{
			public const string Alias = "VersionTreeSettings";
			public const string FileId = "FileId";
			public const string VersionToShow = "VersionToShow";
			public static readonly Guid ID = new Guid(0x530495CC, 0x519F, 0x44AA, 0x8A, 0x3D, 0xC3, 0x87, 0xCB, 0x31, 0x4B, 0x1C);
		}
		
		/// <summary>
		/// Приложения только для чтения
		/// </summary>
		public static class ReadonlyFiles
		{
			public const string Alias = "ReadonlyFiles";
			public const string File = "File";
			public const string AuthorID = "AuthorID";
			public const string CreationDate = "CreationDate";
			public const string LoopNum = "LoopNum";
			public const string Stage = "Stage";
			public const string Comment = "Comment";
			public static readonly Guid ID = new Guid(0x06E39866, 0xC3CC, 0x40A3, 0x84, 0xC8, 0x74, 0x2C, 0xAF, 0xC4, 0x7C, 0x52);
		}
	}
}
