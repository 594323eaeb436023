/*
 * Names the sections and fields of a task group card, in the same layout as the other card
 * definition classes: the card's Alias and ID, then one nested static class per section with its
 * Alias, Guid ID and field strings. Its System, Processes and DelegationPresets sections declare
 * the same field strings as CardTask's sections of the same Alias. Only the section IDs tell those
 * sections apart. The only thing that runs is the static initialization of each Guid field on
 * first access.
 */
using System;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;


namespace CalleFen.BackOffice.CardLib.CardDefs
{
	/// <summary>
	/// Карточка "Группа заданий"
	/// </summary>
	public static class CardTaskGroup
	{
		/// <summary>
		/// As in the other card classes, the nested class named System hides the System namespace
		/// inside this class body, so the Guid fields rely on the simple name Guid from the using
		/// directive.
		/// </summary>
		public const string Alias = "CardTaskGroup";
		public static readonly Guid ID = new Guid(0x2182E2A5, 0x22A9, 0x471F, 0x9D, 0x65, 0xE4, 0x5D, 0xEE, 0xAE, 0x1C, 0x73);
		
		/// <summary>
		/// System
		/// </summary>
		public static class System
		{
			public const string Alias = "System";
			public const string State = "State";
			public const string Kind = "Kind";
			public static readonly Guid ID = new Guid(0x6A5AC0EA, 0x077D, 0x4C0A, 0xA4, 0x4A, 0xA6, 0x8C, 0x7C, 0x4A, 0xF4, 0x90);
		}
		
		/// <summary>
		/// Учет рабочих процессов
		/// </summary>
		public static class Processes
		{
			public const string Alias = "Processes";
			public const string ProcessId = "ProcessId";
			public const string ProcessKind = "ProcessKind";
			public static readonly Guid ID = new Guid(0xE5B0BB1A, 0x4862, 0x4C18, 0xA5, 0x58, 0x0B, 0x92, 0xBE, 0x78, 0x96, 0x96);
		}
		
		/// <summary>
		/// Основная информация
		/// </summary>
		public static class MainInfo
		{
			public const string Alias = "MainInfo";
			public const string Name = "Name";
			public const string Author = "Author";
			public const string Content = "Content";
			public const string ExecutionType = "ExecutionType";
			public const string StartDate = "StartDate";
			public const string EndDate = "EndDate";
			public const string Duration = "Duration";
			public const string Laboriousness = "Laboriousness";
			public const string Urgency = "Urgency";
			public const string OnControl = "OnControl";
			public const string Controller = "Controller";
			public const string ControlDate = "ControlDate";
			public const string RequiresAcceptance = "RequiresAcceptance";
			public const string ResponsiblePerformer = "ResponsiblePerformer";
			public const string ReferenceList = "ReferenceList";
			public const string TaskList = "TaskList";
			public const string PerformanceProcess = "PerformanceProcess";
			/// <summary>
			/// ControlHour sits beside ControlDate only in this card's MainInfo; CardTask.MainInfo
			/// and CardReconcile.MainInfo declare ControlDate alone.
			/// </summary>
			public const string ControlHour = "ControlHour";
			public const string KindControl = "KindControl";
			public const string WorkGroup = "WorkGroup";
			public static readonly Guid ID = new Guid(0x7A6593BB, 0x0BDB, 0x4082, 0xB4, 0x3B, 0x8F, 0x26, 0x59, 0x4E, 0xFF, 0x91);
		}
		
		/// <summary>
		/// Выбранные исполнители
		/// </summary>
		public static class SelectedPerformers
		{
			public const string Alias = "SelectedPerformers";
			public const string Employee = "Employee";
			public const string Unit = "Unit";
			public const string Group = "Group";
			public const string Role = "Role";
			public const string SearchWord = "SearchWord";
			/// <summary>
			/// Order and Role distinguish this section from CardTask.SelectedPerformers, which has
			/// no Order and calls its role field StaffRole.
			/// </summary>
			public const string Order = "Order";
			public static readonly Guid ID = new Guid(0xFD25E1C4, 0x40C9, 0x4A32, 0x95, 0x2E, 0x7C, 0xE6, 0x6A, 0x48, 0x95, 0x8C);
		}
		
		/// <summary>
		/// Предустановка
		/// </summary>
		public static class Presets
		{
			public const string Alias = "Presets";
			public const string StartDate = "StartDate";
			public const string EndDate = "EndDate";
			public const string Duration = "Duration";
			public const string Laboriousness = "Laboriousness";
			public const string Reminder = "Reminder";
			public const string ReminderDate = "ReminderDate";
			public const string Comments = "Comments";
			/// <summary>
			/// UseOwnSettings has the same string as a field of RefKinds.CardKinds, but the two lie
			/// in different sections with different IDs.
			/// </summary>
			public const string UseOwnSettings = "UseOwnSettings";
			public const string AllowDelegateToAnyEmployee = "AllowDelegateToAnyEmployee";
			public const string AllowDelegateToEmployeeFromList = "AllowDelegateToEmployeeFromList";
			public const string RequestCommentAtTaskRejection = "RequestCommentAtTaskRejection";
			public const string UseBusinessCalendar = "UseBusinessCalendar";
			public const string AllowDelegateManual = "AllowDelegateManual";
			public const string DelegateToDeputy = "DelegateToDeputy";
			/// <summary>
			/// SeparateTasks, ReportFileRequired, ReportRequired and RoutingType put into this one
			/// section settings that CardTask spreads over CompletionPresets and RoutingPresets.
			/// </summary>
			public const string SeparateTasks = "SeparateTasks";
			public const string ReportFileRequired = "ReportFileRequired";
			public const string ReportRequired = "ReportRequired";
			public const string RoutingType = "RoutingType";
			public static readonly Guid ID = new Guid(0xFA6DEEFD, 0x1546, 0x4941, 0xB5, 0xE5, 0x63, 0xC2, 0x41, 0x97, 0xC3, 0xDE);
		}
		
		/// <summary>
		/// Предустановки параметров делегирования
		/// </summary>
		public static class DelegationPresets
		{
			public const string Alias = "DelegationPresets";
			public const string Employee = "Employee";
			public const string Unit = "Unit";
			public const string Group = "Group";
			public const string Role = "Role";
			public const string SearchWord = "SearchWord";
			/// <summary>
			/// This ID differs from CardTask.DelegationPresets.ID even though the field strings
			/// above are identical to that section's.
			/// </summary>
			public static readonly Guid ID = new Guid(0x65EEB770, 0xE81B, 0x4E59, 0x8B, 0xF9, 0x71, 0xDB, 0x34, 0x51, 0xA9, 0x49);
		}
	}
}
