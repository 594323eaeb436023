/*
 * Holds the names and identifiers that code uses to address a document reconciliation card and its
 * sections. The outer class gives the card's own Alias and ID. Each nested static class names one
 * section with its Alias, its Guid ID and one string per field, and each string equals its
 * constant's name. Field strings repeat across sections (Number appears in both Numbers and
 * MainInfo), so a field constant alone does not say which section it belongs to. There are no
 * methods and no mutable state: the strings are compile-time constants and the Guids are set once
 * by static initialization.
 */
using System;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;


namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Карточка "Согласование документа"
	/// </summary>
	public static class CardReconcile
	{
		/// <summary>
		/// As a const, Alias is copied into every calling assembly at compile time, so a changed
		/// value reaches another assembly only after that assembly is rebuilt.
		/// </summary>
		public const string Alias = "CardReconcile";
		/// <summary>
		/// ID is static readonly because a Guid cannot be a C# constant, so it cannot appear in
		/// switch case labels, attribute arguments or default parameter values. The literal 0xA660
		/// is 42592, above short.MaxValue of 32767, so the compiler binds this call to the Guid
		/// constructor overload that takes uint and ushort parts.
		/// </summary>
		public static readonly Guid ID = new Guid(0x04280BC4, 0xA660, 0x4AEB, 0x86, 0x6F, 0xF3, 0xEC, 0xE5, 0x79, 0xD9, 0x45);
		
		/// <summary>
		/// Секция "Все атрибуты"
		/// </summary>
		public static class System
		{
			/// <summary>
			/// Inside CardReconcile this nested class named System hides the System namespace, so a
			/// qualified name such as System.Something in the class body resolves to this class.
			/// The Guid fields compile because they use the simple name Guid from the using
			/// directive; reaching the namespace here would need global::System.
			/// </summary>
			public const string Alias = "System";
			public const string State = "State";
			public const string Kind = "Kind";
			/// <summary>
			/// Kind_Name is the only field string in this card with an underscore, and the System
			/// sections of CardTask and CardTaskGroup declare no counterpart to it.
			/// </summary>
			public const string Kind_Name = "Kind_Name";
			/// <summary>
			/// Reading this ID runs only this nested class's static initialization, not
			/// CardReconcile's. Reading Alias triggers no initialization at all, because the const
			/// value is inlined at the call site.
			/// </summary>
			public static readonly Guid ID = new Guid(0x1375AE26, 0x898A, 0x49E9, 0x87, 0xBE, 0xA4, 0xF6, 0xAA, 0xB6, 0x4B, 0xA8);
		}
		
		/// <summary>
		/// Секция "Учет регистрационных номеров"
		/// </summary>
		public static class Numbers
		{
			public const string Alias = "Numbers";
			public const string NumericPart = "NumericPart";
			/// <summary>
			/// The same string is also declared as MainInfo.Number, so it identifies a field only
			/// when paired with Numbers.Alias or Numbers.ID.
			/// </summary>
			public const string Number = "Number";
			public static readonly Guid ID = new Guid(0xEC030CBB, 0x7150, 0x4C1C, 0xA9, 0x35, 0x50, 0x9B, 0xD0, 0x08, 0x54, 0x81);
		}
		
		/// <summary>
		/// Секция "Учитывает процессы"
		/// </summary>
		public static class Processes
		{
			public const string Alias = "Processes";
			/// <summary>
			/// CardTask and CardTaskGroup declare sections with this same Alias and these same two
			/// fields but with different IDs, so only the ID tells which card type's section is
			/// meant.
			/// </summary>
			public const string ProcessId = "ProcessId";
			public const string ProcessKind = "ProcessKind";
			public static readonly Guid ID = new Guid(0xDB01C4C2, 0x7096, 0x44E5, 0x96, 0x1D, 0x3D, 0xA5, 0x21, 0xC4, 0xFE, 0xBC);
		}
		
		/// <summary>
		/// Секция "Параметры процесса согласования"
		/// </summary>
		public static class MainInfo
		{
			public const string Alias = "MainInfo";
			public const string Number = "Number";
			public const string Document = "Document";
			public const string Author = "Author";
			public const string Initiator = "Initiator";
			public const string Consolidator = "Consolidator";
			public const string Remark = "Remark";
			public const string Stage = "Stage";
			public const string ControlDate = "ControlDate";
			public const string TaskList = "TaskList";
			public const string ReconcileFileList = "ReconcileFileList";
			public const string Disagreements = "Disagreements";
			public const string Protocol = "Protocol";
			public const string Title = "Title";
			public const string Result = "Result";
			/// <summary>
			/// The string Path is also declared as PathTable.Path, so the section has to be named
			/// alongside it.
			/// </summary>
			public const string Path = "Path";
			public const string FileList = "FileList";
			public static readonly Guid ID = new Guid(0x35473281, 0xBCEB, 0x415A, 0x86, 0x03, 0x74, 0x54, 0x94, 0x21, 0x03, 0x7E);
		}
		
		/// <summary>
		/// Секция "Учет рабочих процессов согласования"
		/// </summary>
		public static class Service
		{
			public const string Alias = "Service";
			public const string Hint = "Hint";
			/// <summary>
			/// This field string equals the Alias of the Files section below, so one bare string
			/// cannot show whether it names a section or a field.
			/// </summary>
			public const string Files = "Files";
			public const string CurrentStep = "CurrentStep";
			public const string StageStartTime = "StageStartTime";
			/// <summary>
			/// Files.ConsolidatedVerID carries the identical string in another section.
			/// </summary>
			public const string ConsolidatedVerID = "ConsolidatedVerID";
			public const string SignatureList = "SignatureList";
			public const string CardFound = "CardFound";
			public const string TasksSent = "TasksSent";
			public const string TotalTurns = "TotalTurns";
			public const string WasARejection = "WasARejection";
			public static readonly Guid ID = new Guid(0xCBD7D0BA, 0x90F4, 0x4326, 0xB6, 0x00, 0xA8, 0x71, 0xFD, 0x26, 0x82, 0xCB);
		}
		
		/// <summary>
		/// Секция "Список согласующих"
		/// </summary>
		public static class MatchingList
		{
			public const string Alias = "MatchingList";
			/// <summary>
			/// Employees.Employee declares the identical field string, so rows of the two sections
			/// are told apart only by section Alias or ID.
			/// </summary>
			public const string Employee = "Employee";
			public const string Turn = "Turn";
			public const string Excluded = "Excluded";
			public const string FileRights = "FileRights";
			public const string Deadline = "Deadline";
			public static readonly Guid ID = new Guid(0x0E3B35F2, 0x7FC4, 0x4968, 0xBF, 0x5B, 0x97, 0x80, 0x3B, 0xFA, 0xE3, 0x4E);
		}
		
		/// <summary>
		/// Секция "Все согласующие"
		/// </summary>
		public static class Employees
		{
			public const string Alias = "Employees";
			public const string Employee = "Employee";
			public static readonly Guid ID = new Guid(0x39FDE0C6, 0xDB9F, 0x495C, 0x81, 0x25, 0x79, 0xD8, 0x2A, 0x98, 0xF1, 0x93);
		}
		
		/// <summary>
		/// Секция "Файлы на согласовании"
		/// </summary>
		public static class Files
		{
			public const string Alias = "Files";
			public const string File = "File";
			public const string Name = "Name";
			public const string CurrentVersion = "CurrentVersion";
			public const string CurrentVersionID = "CurrentVersionID";
			public const string Index = "Index";
			public const string DocVerFileId = "DocVerFileId";
			public const string ConsolidatedVerID = "ConsolidatedVerID";
			public static readonly Guid ID = new Guid(0xDBCABE2B, 0x59A1, 0x46C8, 0xBC, 0x77, 0x76, 0x35, 0x1A, 0x08, 0x2A, 0x3B);
		}
		
		/// <summary>
		/// Секция "Журнал согласования графы"
		/// </summary>
		public static class ReconciliationLog
		{
			public const string Alias = "ReconciliationLog";
			public const string Employee = "Employee";
			public const string Date = "Date";
			public const string Result = "Result";
			public const string File = "File";
			public const string FileVersionID = "FileVersionID";
			public const string Comment = "Comment";
			public const string RemarksFile = "RemarksFile";
			public const string FileAttached = "FileAttached";
			public const string ActualEmployee = "ActualEmployee";
			public const string EmployeeText = "EmployeeText";
			public const string Decision = "Decision";
			public const string EventType = "EventType";
			public const string Cycle = "Cycle";
			public const string StageName = "StageName";
			public const string BeginDate = "BeginDate";
			public const string EndDate = "EndDate";
			public const string DecisionSemantics = "DecisionSemantics";
			public const string Level = "Level";
			/// <summary>
			/// CommentFile is also a field of CardTask.Reconciliation; the section IDs differ, so
			/// neither constant pair can stand in for the other.
			/// </summary>
			public const string CommentFile = "CommentFile";
			public const string TaskId = "TaskId";
			public static readonly Guid ID = new Guid(0x83E3F4F9, 0x465C, 0x478C, 0x81, 0x6C, 0x16, 0x9D, 0x89, 0xB7, 0x28, 0x59);
		}
		
		/// <summary>
		/// Секция "Настройки процесса согласования"
		/// </summary>
		public static class Settings
		{
			/// <summary>
			/// RefKinds declares a section with this same Alias but a different field set and ID,
			/// so code that looks up a section by Alias alone must also know which card or
			/// reference it is reading.
			/// </summary>
			public const string Alias = "Settings";
			public const string ParticipantsCanEdit = "ParticipantsCanEdit";
			public const string NeedRemarkToReject = "NeedRemarkToReject";
			public const string CanAttachRemarksFiles = "CanAttachRemarksFiles";
			public const string FinishOnRejection = "FinishOnRejection";
			public const string Mode = "Mode";
			public const string FinalDocumentStateID = "FinalDocumentStateID";
			public const string SettingsXML = "SettingsXML";
			public const string Period = "Period";
			public const string UseHours = "UseHours";
			public const string Type = "Type";
			public const string AskOnSign = "AskOnSign";
			public const string StartWOShow = "StartWOShow";
			public const string NextReconciliationTemplate = "NextReconciliationTemplate";
			public const string StartBPOnFinish = "StartBPOnFinish";
			public const string StartReconcileWithoutFiles = "StartReconcileWithoutFiles";
			public static readonly Guid ID = new Guid(0xF0928D8C, 0x1DB9, 0x4B94, 0x8E, 0x92, 0x13, 0x2F, 0xAB, 0xC8, 0x70, 0x9A);
		}
		
		/// <summary>
		/// Секция "Для инициализации таблиц Список замечаний и Журнал согласования"
		/// </summary>
		public static class CommentsTableInit
		{
			/// <summary>
			/// The Date, Employee, File and Comment strings here are identical to fields of
			/// ReconciliationLog; the two sections are kept apart only by their Alias and ID.
			/// </summary>
			public const string Alias = "CommentsTableInit";
			public const string Date = "Date";
			public const string Employee = "Employee";
			public const string File = "File";
			public const string Comment = "Comment";
			public static readonly Guid ID = new Guid(0x170323B1, 0x803C, 0x4FC5, 0xA4, 0x68, 0x2F, 0x83, 0x3E, 0xC6, 0x16, 0x42);
		}
		
		/// <summary>
		/// Секция "Инициализация таблиц"
		/// </summary>
		public static class FilesTable
		{
			public const string Alias = "FilesTable";
			public const string Author = "Author";
			public const string FileName = "FileName";
			public const string FileID = "FileID";
			public static readonly Guid ID = new Guid(0x71BD20E1, 0x6B1A, 0x4D95, 0x8D, 0xB7, 0x59, 0x98, 0x2E, 0xA2, 0x58, 0xF3);
		}
		
		/// <summary>
		/// Секция "Варианты завершения"
		/// </summary>
		public static class FinishVariants
		{
			public const string Alias = "FinishVariants";
			/// <summary>
			/// CardTask.CompletionOptions declares the same Name and Value pair under a different
			/// section ID.
			/// </summary>
			public const string Name = "Name";
			public const string Value = "Value";
			public static readonly Guid ID = new Guid(0xAADFBCAF, 0x11F3, 0x4C4C, 0x84, 0x2C, 0x22, 0xC9, 0x09, 0x6A, 0x44, 0xC0);
		}
		
		/// <summary>
		/// Секция "Замечания С комментариями в подвале"
		/// </summary>
		public static class Comments
		{
			public const string Alias = "Comments";
			public const string CommentAuthor = "CommentAuthor";
			public const string CommentDate = "CommentDate";
			public const string CommentText = "CommentText";
			public static readonly Guid ID = new Guid(0x933A78B3, 0x25DB, 0x4244, 0xB0, 0xFE, 0xA1, 0x7D, 0x1E, 0x2B, 0x98, 0xEC);
		}
		
		/// <summary>
		/// Секция "Таблица с маршрутом"
		/// </summary>
		public static class PathTable
		{
			public const string Alias = "PathTable";
			public const string Path = "Path";
			public const string RequirementDescription = "RequirementDescription";
			public const string SelectionRequirement = "SelectionRequirement";
			public const string Order = "Order";
			public static readonly Guid ID = new Guid(0x4D88B4C4, 0xA6DF, 0x4942, 0x92, 0x07, 0x6E, 0x7B, 0x61, 0xD8, 0xE8, 0x68);
		}
	}
}
