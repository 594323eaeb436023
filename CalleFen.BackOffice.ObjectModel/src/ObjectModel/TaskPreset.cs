/*
 * Defines one task preset as a card section row. It holds flags for delegation, rejection comments
 * and business-calendar use, plus child sections kept in typed collections. Every value is read
 * and written through the base GetValue and SetValue, keyed by the static ObjectProperty
 * descriptors. List sections are returned as their collections. Completion, ChildKind,
 * GroupChildKind, Routing and TaskRouting are each stored as a collection but exposed as one row,
 * which is created on first read when the collection is empty.
 */
using System;
using System.Linq;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Sealed, with internal constructors, so rows are built inside this assembly: either empty, or
	/// from ObjectInitializationData handed to the base.
	/// </summary>
	public sealed class TaskPreset : BaseCardSectionRow
	{
		/// <summary>
		/// Each descriptor pairs a stored name and value type with TaskPreset as owner. The wrapper
		/// below casts GetValue to that same type, so a type change here needs the matching cast
		/// changed too.
		/// </summary>
		public static readonly ObjectProperty InitializedProperty = ObjectProperty.Register("Initialized", typeof(bool), typeof(TaskPreset));
		public static readonly ObjectProperty DelegateToDeputyProperty = ObjectProperty.Register("DelegateToDeputy", typeof(bool), typeof(TaskPreset));
		public static readonly ObjectProperty AllowDelegateManualProperty = ObjectProperty.Register("AllowDelegateManual", typeof(bool), typeof(TaskPreset));
		public static readonly ObjectProperty AllowDelegateToAnyEmployeeProperty = ObjectProperty.Register("AllowDelegateToAnyEmployee", typeof(bool), typeof(TaskPreset));
		public static readonly ObjectProperty AllowDelegateToEmployeeFromListProperty = ObjectProperty.Register("AllowDelegateToEmployeeFromList", typeof(bool), typeof(TaskPreset));
		public static readonly ObjectProperty RequestCommentAtTaskRejectionProperty = ObjectProperty.Register("RequestCommentAtTaskRejection", typeof(bool), typeof(TaskPreset));
		public static readonly ObjectProperty UseBusinessCalendarProperty = ObjectProperty.Register("UseBusinessCalendar", typeof(bool), typeof(TaskPreset));
		/// <summary>
		/// Collection descriptors get no setter wrapper, so callers change these sections by adding
		/// to or removing from the returned collection.
		/// </summary>
		public static readonly ObjectProperty MainLinkTypesProperty = ObjectProperty.Register("MainLinkTypes", typeof(ObjectCollection<TaskPresetMainLinkType>), typeof(TaskPreset));
		public static readonly ObjectProperty AttachmentLinkTypesProperty = ObjectProperty.Register("AttachmentLinkTypes", typeof(ObjectCollection<TaskPresetAttachmentLinkType>), typeof(TaskPreset));
		public static readonly ObjectProperty ReportLinkTypesProperty = ObjectProperty.Register("ReportLinkTypes", typeof(ObjectCollection<TaskPresetReportLinkType>), typeof(TaskPreset));
		public static readonly ObjectProperty DelegatesProperty = ObjectProperty.Register("Delegates", typeof(ObjectCollection<TaskPresetDelegate>), typeof(TaskPreset));
		public static readonly ObjectProperty ChildCopyFieldsProperty = ObjectProperty.Register("ChildCopyFields", typeof(ObjectCollection<TaskPresetChildCopyField>), typeof(TaskPreset));
		/// <summary>
		/// Completion, ChildKind, GroupChildKind, Routing and TaskRouting are stored as
		/// collections, but their wrappers below expose only the first element.
		/// </summary>
		public static readonly ObjectProperty CompletionProperty = ObjectProperty.Register("Completion", typeof(ObjectCollection<TaskPresetCompletion>), typeof(TaskPreset));
		public static readonly ObjectProperty ChildKindProperty = ObjectProperty.Register("ChildKind", typeof(ObjectCollection<TaskPresetChildKind>), typeof(TaskPreset));
		public static readonly ObjectProperty GroupChildKindProperty = ObjectProperty.Register("GroupChildKind", typeof(ObjectCollection<TaskPresetGroupChildKind>), typeof(TaskPreset));
		public static readonly ObjectProperty RoutingProperty = ObjectProperty.Register("Routing", typeof(ObjectCollection<TaskPresetRouting>), typeof(TaskPreset));
		public static readonly ObjectProperty TaskRoutingProperty = ObjectProperty.Register("TaskRouting", typeof(ObjectCollection<TaskRoutingPreset>), typeof(TaskPreset));


		internal TaskPreset() { }
		internal TaskPreset(ObjectInitializationData data) : base(data) { }


		public bool Initialized
		{
			get { return (bool)GetValue(InitializedProperty); }
			set { SetValue(InitializedProperty, value); }
		}

		public Boolean DelegateToDeputy
		{
			get { return (Boolean)GetValue(DelegateToDeputyProperty); }
			set { SetValue(DelegateToDeputyProperty, value); }
		}

		public Boolean AllowDelegateManual
		{
			get { return (Boolean)GetValue(AllowDelegateManualProperty); }
			set { SetValue(AllowDelegateManualProperty, value); }
		}

		public Boolean AllowDelegateToAnyEmployee
		{
			get { return (Boolean)GetValue(AllowDelegateToAnyEmployeeProperty); }
			set { SetValue(AllowDelegateToAnyEmployeeProperty, value); }
		}

		public Boolean AllowDelegateToEmployeeFromList
		{
			get { return (Boolean)GetValue(AllowDelegateToEmployeeFromListProperty); }
			set { SetValue(AllowDelegateToEmployeeFromListProperty, value); }
		}

		public Boolean RequestCommentAtTaskRejection
		{
			get { return (Boolean)GetValue(RequestCommentAtTaskRejectionProperty); }
			set { SetValue(RequestCommentAtTaskRejectionProperty, value); }
		}

		public ObjectCollection<TaskPresetMainLinkType> MainLinkTypes
		{
			get { return (ObjectCollection<TaskPresetMainLinkType>)GetValue(MainLinkTypesProperty); }
		}

		public ObjectCollection<TaskPresetAttachmentLinkType> AttachmentLinkTypes
		{
			get { return (ObjectCollection<TaskPresetAttachmentLinkType>)GetValue(AttachmentLinkTypesProperty); }
		}


		public ObjectCollection<TaskPresetReportLinkType> ReportLinkTypes
		{
			get { return (ObjectCollection<TaskPresetReportLinkType>)GetValue(ReportLinkTypesProperty); }
		}

		public ObjectCollection<TaskPresetDelegate> Delegates
		{
			get { return (ObjectCollection<TaskPresetDelegate>)GetValue(DelegatesProperty); }
		}

		public ObjectCollection<TaskPresetChildCopyField> ChildCopyFields
		{
			get { return (ObjectCollection<TaskPresetChildCopyField>)GetValue(ChildCopyFieldsProperty); }
		}

		/// <summary>
		/// A read can change the row: an empty collection gets a new default TaskPresetCompletion
		/// before the first element is returned. Example: on a preset with zero completion rows,
		/// the first read adds one row and returns it. A later read sees Count 1 and returns that
		/// same row. If several rows are stored, only the first is visible here.
		/// </summary>
		public TaskPresetCompletion Completion
		{
			get
			{
				// The collection is fetched anew for the check, for the add and for the read.
				// First returns the added row only if those fetches yield the same collection.
				if (((ObjectCollection<TaskPresetCompletion>)GetValue(CompletionProperty)).Count == 0)
					((ObjectCollection<TaskPresetCompletion>)GetValue(CompletionProperty)).Add(new TaskPresetCompletion());
				// First() throws on an empty sequence, which the Add above prevents when the count
				// was zero.
				return ((ObjectCollection<TaskPresetCompletion>)GetValue(CompletionProperty)).First();
			}
		}

		/// <summary>
		/// Same lazy pattern: an empty ChildKind collection gets a new TaskPresetChildKind, and the
		/// first element is returned.
		/// </summary>
		public TaskPresetChildKind ChildKind
		{
			get
			{
				if (((ObjectCollection<TaskPresetChildKind>)GetValue(ChildKindProperty)).Count == 0)
					((ObjectCollection<TaskPresetChildKind>)GetValue(ChildKindProperty)).Add(new TaskPresetChildKind());
				return ((ObjectCollection<TaskPresetChildKind>)this.GetValue(ChildKindProperty)).First();
			}
		}

		/// <summary>
		/// Same pattern for the group child kind; the this qualifier on GetValue changes nothing.
		/// </summary>
		public TaskPresetGroupChildKind GroupChildKind
		{
			get
			{
				if (((ObjectCollection<TaskPresetGroupChildKind>)this.GetValue(GroupChildKindProperty)).Count == 0)
					((ObjectCollection<TaskPresetGroupChildKind>)this.GetValue(GroupChildKindProperty)).Add(new TaskPresetGroupChildKind());
				return ((ObjectCollection<TaskPresetGroupChildKind>)this.GetValue(GroupChildKindProperty)).First();
			}
		}

		/// <summary>
		/// Same pattern: a default TaskPresetRouting is added when none is stored, and the first
		/// row is returned.
		/// </summary>
		public TaskPresetRouting Routing
		{
			get
			{
				if (((ObjectCollection<TaskPresetRouting>)GetValue(RoutingProperty)).Count == 0)
					((ObjectCollection<TaskPresetRouting>)GetValue(RoutingProperty)).Add(new TaskPresetRouting());
				return ((ObjectCollection<TaskPresetRouting>)GetValue(RoutingProperty)).First();
			}
		}

		/// <summary>
		/// Same pattern with TaskRoutingPreset, a different type from TaskPresetRouting despite the
		/// similar name; a preset can hold both sections.
		/// </summary>
		public TaskRoutingPreset TaskRouting
		{
			get
			{
				if (((ObjectCollection<TaskRoutingPreset>)GetValue(TaskRoutingProperty)).Count == 0)
					((ObjectCollection<TaskRoutingPreset>)GetValue(TaskRoutingProperty)).Add(new TaskRoutingPreset());
				return ((ObjectCollection<TaskRoutingPreset>)this.GetValue(TaskRoutingProperty)).First();
			}
		}

		/// <summary>
		/// Plain flag wrapper whose descriptor is registered with the other booleans at the top.
		/// </summary>
		public Boolean UseBusinessCalendar
		{
			get { return (Boolean)GetValue(UseBusinessCalendarProperty); }
			set { SetValue(UseBusinessCalendarProperty, value); }
		}
	}
}
