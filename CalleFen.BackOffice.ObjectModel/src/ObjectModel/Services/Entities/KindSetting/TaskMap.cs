/*
 * Central catalogue of string keys for task kind settings, laid out as nested static classes that
 * mirror the settings hierarchy. TaskKindSettings is the root; its nested classes are sections
 * such as Child, Completion, Delegation and Routing, and deeper classes are subsections. Most
 * classes carry a Name constant for their own key plus constants for the keys inside them. Every
 * member is const, so the strings are compiled into each place that uses them, and changing a
 * value changes every lookup that uses it.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Holds no members of its own; keys are reached as TaskMap.TaskKindSettings followed by the
	/// section and member path.
	/// </summary>
	internal static class TaskMap
	{
		public static class TaskKindSettings
		{
			/// <summary>
			/// This is the root key; the four constants after it are keys held directly at the root
			/// rather than inside a section.
			/// </summary>
			public const string Name = "TaskKindSettings";
			public const string AuthorAdditionalSearchMode = "AuthorAdditionalSearchMode";
			public const string UseAsContainer = "UseAsContainer";
			public const string AttachmentEditMode = "AttachmentEditMode";
			public const string UseBusinessCalendar = "UseBusinessCalendar";

			/// <summary>
			/// Groups three subsections, so their keys sit under Child's own key rather than at the
			/// root.
			/// </summary>
			public static class Child
			{
				public const string Name = "Child";

				public static class TaskCopy
				{
					public const string Name = "TaskCopy";

					/// <summary>
					/// These four values match OperationSignatures.Fields, which declares them in a
					/// different order; declaration order does not change the strings.
					/// </summary>
					public static class Fields
					{
						public const string Name = "Fields";
						public const string SectionPath = "SectionPath";
						public const string FieldAlias = "FieldAlias";
						public const string SectionName = "SectionName";
						public const string FieldName = "FieldName";
					}
				}

				/// <summary>
				/// TaskGroupKind and TaskKind declare identical member values, including their
				/// KindSettings classes, so only the enclosing Name tells the two apart.
				/// </summary>
				public static class TaskGroupKind
				{
					public const string Name = "TaskGroupKind";
					public const string KindType = "KindType";

					public static class KindSettings
					{
						public const string Name = "KindSettings";
						public const string Kind = "Kind";
						public const string Creatable = "Creatable";
						public const string Kinds = "Kinds";
					}
				}

				public static class TaskKind
				{
					public const string Name = "TaskKind";
					public const string KindType = "KindType";

					public static class KindSettings
					{
						public const string Name = "KindSettings";
						public const string Kind = "Kind";
						public const string Creatable = "Creatable";
						public const string Kinds = "Kinds";
					}
				}
			}

			public static class Completion
			{
				public const string Name = "Completion";

				/// <summary>
				/// Name here is "CompletionMain", the same string as CompletionMain.Name, so both
				/// classes refer to one key; no value contains the word AutoCompletion.
				/// </summary>
				public static class AutoCompletion
				{
					public const string Name = "CompletionMain";
					public const string TaskAutoCompletionType = "TaskAutoCompletionType";
					public const string CompleteChildrenAtTaskCompletion = "CompleteChildrenAtTaskCompletion";
					public const string CompleteChildrenTaskGroups = "CompleteChildrenTaskGroups";
					public const string RecallChildrenMode = "RecallChildrenMode";
					public const string RecallChildrenTaskGroupsMode = "RecallChildrenTaskGroupsMode";
				}

				public static class CompletionMain
				{
					public const string Name = "CompletionMain";
					public const string ReportRequired = "ReportRequired";
					public const string ReportFileRequired = "ReportFileRequired";
				}

				public static class CompletionParameters
				{
					public const string Name = "CompletionParameters";
					public const string DisplayType = "DisplayType";
					public const string DisplayFieldSection = "DisplayFieldSection";
					public const string DisplayField = "DisplayField";
					public const string DisplayFieldType = "DisplayFieldType";
					public const string ItemType = "ItemType";

					public static class ParameterItemSetting
					{
						public const string Name = "ParameterItemSetting";
						public const string Section = "Section";
						public const string SectionAlias = "SectionAlias";
						public const string SectionName = "SectionName";
						public const string Field = "Field";
						public const string FieldAlias = "FieldAlias";
						public const string FieldName = "FieldName";
						public const string FieldFlags = "FieldFlags";
						public const string FieldType = "FieldType";
						public const string Demand = "Demand";
						public const string ShowInCompletionDialog = "ShowInCompletionDialog";
					}
				}

				public static class DependingOnRelatedTasksCompletion
				{
					public const string Name = "DependingOnRelatedTasksCompletion";
					public const string TaskDependingCompletionType = "TaskDependingCompletionType";
				}
			}

			/// <summary>
			/// Delegation and Performing each contain the same five subsection classes with
			/// identical values, so one key string appears under both sections and the enclosing
			/// section decides which one is meant.
			/// </summary>
			public static class Delegation
			{
				public const string Name = "Delegation";
				public const string DelegateToDeputy = "DelegateToDeputy";
				public const string AllowDelegateManual = "AllowDelegateManual";
				public const string AllowDelegateToAnyEmployee = "AllowDelegateToAnyEmployee";
				public const string AllowDelegateToEmployeeFromList = "AllowDelegateToEmployeeFromList";

				public static class EmployeeSettings
				{
					public const string Name = "EmployeeSettings";
					public const string Employee = "Employee";
				}

				public static class GroupSettings
				{
					public const string Name = "GroupSettings";
					public const string Group = "Group";
				}

				public static class RoleSettings
				{
					public const string Name = "RoleSettings";
					public const string Role = "Role";
				}

				public static class SearchWordSettings
				{
					public const string Name = "SearchWordSettings";
					public const string SearchWord = "SearchWord";
				}

				public static class UnitSettings
				{
					public const string Name = "UnitSettings";
					public const string Unit = "Unit";
				}
			}

			public static class EmailNotification
			{
				public const string Name = "EmailNotification";
				public const string AddMainFiles = "AddMainFiles";
				public const string AddAdditionalFiles = "AddAdditionalFiles";
				public const string MessageXslt = "MessageXslt";
			}

			public static class OperationSignatures
			{
				public const string Name = "OperationSignatures";
				public const string SignatureName = "SignatureName";
				public const string SignDocument = "SignDocument";
				public const string SignedOperations = "SignedOperations";

				public static class Fields
				{
					public const string Name = "Fields";
					public const string FieldAlias = "FieldAlias";
					public const string SectionPath = "SectionPath";
					public const string SectionName = "SectionName";
					public const string FieldName = "FieldName";
				}
			}

			public static class Performing
			{
				public const string Name = "Performing";
				public const string PerformingByAnyEmployee = "PerformingByAnyEmployee";
				public const string PerformingByEmployeeFromList = "PerformingByEmployeeFromList";
				public const string PerformingByFavorites = "PerformingByFavorites";

				public static class EmployeeSettings
				{
					public const string Name = "EmployeeSettings";
					public const string Employee = "Employee";
				}

				public static class GroupSettings
				{
					public const string Name = "GroupSettings";
					public const string Group = "Group";
				}

				public static class RoleSettings
				{
					public const string Name = "RoleSettings";
					public const string Role = "Role";
				}

				public static class SearchWordSettings
				{
					public const string Name = "SearchWordSettings";
					public const string SearchWord = "SearchWord";
				}

				public static class UnitSettings
				{
					public const string Name = "UnitSettings";
					public const string Unit = "Unit";
				}
			}

			/// <summary>
			/// Values differ from identifiers: Name is "References" and MainDocumentInvisible is
			/// "MainDocumentsInvisible", so code that matches stored keys must use these constants,
			/// not strings built from the identifiers.
			/// </summary>
			public static class Reference
			{
				public const string Name = "References";
				public const string MainDocumentInvisible = "MainDocumentsInvisible";
				public const string AttachmentInvisible = "AttachmentInvisible";
				public const string ReportInvisible = "ReportInvisible";

				/// <summary>
				/// Has no Name member; each of the three name constants gives the key of one
				/// link-type list, and LinkType and CopyLink are the keys used inside any of them.
				/// </summary>
				public static class DocumentLinkTypes
				{
					public const string MainName = "MainDocumentLinkTypes";
					public const string AttachmentName = "AttachmentDocumentLinkTypes";
					public const string ReportName = "ReportDocumentLinkTypes";
					public const string LinkType = "LinkType";
					public const string CopyLink = "CopyLink";
				}
			}

			public static class Rejection
			{
				public const string Name = "Rejection";
				public const string RequestComment = "RequestComment";
			}

			public static class Routing
			{
				public const string Name = "Routing";
				public const string RoutingType = "RoutingType";
			}
		}
	}
}
