/*
 * Defines the task card: six child-row collections, the operations a task supports, the states it
 * can be in, and a branch table that links a source state and an operation to a target state. All
 * of these are static readonly fields, so each is created once, before the class is first used.
 * Operations, states and branches are registered with a fixed Guid and CardTask.ID. The branches
 * take the state and operation fields as arguments, so they rely on C# running static initializers
 * in textual order. Instances only read the registered collections through GetValue; MainInfo and
 * Preset each create their single row the first time they are read.
 */
using System;
using System.Linq;

using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Task card built on BaseCard. Both constructors are protected internal, so only this assembly
    /// or a subclass can create one, directly or through the data-driven constructor.
    /// </summary>
    public class Task : BaseCard
    {
		#region Register properties

        /// <summary>
        /// Each property registers a name, the collection type stored under it, and Task as owner.
        /// The getters below cast GetValue results to exactly these collection types, so changing a
        /// type here without changing its getter makes that cast throw InvalidCastException.
        /// </summary>
        public static readonly ObjectProperty MainInfoProperty = ObjectProperty.Register("MainInfo", typeof(ObjectCollection<TaskMainInfo>), typeof(Task));
        public static readonly ObjectProperty CurrentPerformersProperty = ObjectProperty.Register("CurrentPerformers", typeof(ObjectCollection<TaskCurrentPerformer>), typeof(Task));
        public static readonly ObjectProperty DelegatesProperty = ObjectProperty.Register("Delegates", typeof(ObjectCollection<TaskDelegate>), typeof(Task));
        public static readonly ObjectProperty ActualDelegatesProperty = ObjectProperty.Register("ActualDelegates", typeof(ObjectCollection<TaskActualDelegate>), typeof(Task));
        public static readonly ObjectProperty CommentsProperty = ObjectProperty.Register("Comments", typeof(ObjectCollection<TaskComment>), typeof(Task));
        /// <summary>
        /// Registered as a collection, but the Preset getter only ever exposes its first row.
        /// </summary>
        public static readonly ObjectProperty PresetsProperty = ObjectProperty.Register("Presets", typeof(ObjectCollection<TaskPreset>), typeof(Task));

		#endregion

		#region Register operations

        /// <summary>
        /// Each operation pairs a name string with a fixed Guid and CardTask.ID. Only the
        /// operations from StartOperation through StopExecutionOperation, plus
        /// TakeToReworkOperation and AcceptOperation, appear as the middle argument of a branch
        /// below. ChangeExecutionDateOperation and every operation from SetAuthorOperation onward
        /// take part in no branch.
        /// </summary>
        public static readonly BuiltInOperation StartOperation = BuiltInOperation.Register("Task_OperationStart", new Guid("67D23678-D704-4DB1-8CC0-BC8D30D90F60"), CardTask.ID);
        public static readonly BuiltInOperation ChangeOperation = BuiltInOperation.Register("Task_OperationChange", new Guid("4573D093-60E4-472E-B063-3AE4B40BECA5"), CardTask.ID);
        public static readonly BuiltInOperation RecallOperation = BuiltInOperation.Register("Task_OperationRecall", new Guid("F1AFEBBD-D173-4EB4-919A-EBBC70862C1A"), CardTask.ID);
        public static readonly BuiltInOperation RejectOperation = BuiltInOperation.Register("Task_OperationReject", new Guid("B017C708-EE9B-4158-BB79-122DE47D1428"), CardTask.ID);
        public static readonly BuiltInOperation DeferOperation = BuiltInOperation.Register("Task_OperationDefer", new Guid("AAD11487-A8C4-4CD6-8C20-A2EDE4F19F8E"), CardTask.ID);
        public static readonly BuiltInOperation TakeToWorkOperation = BuiltInOperation.Register("Task_OperationToWork", new Guid("FC093F09-47BF-46EB-9926-0291616386E9"), CardTask.ID);
        public static readonly BuiltInOperation DelegateOperation = BuiltInOperation.Register("Task_OperationDelegate", new Guid("5C450552-FC27-4255-A247-F95BC9D3B499"), CardTask.ID);
        public static readonly BuiltInOperation CancelDelegationOperation = BuiltInOperation.Register("Task_OperationCancelDelegation", new Guid("610B3CC6-70CE-48DD-AF77-E3EF9C58CD7B"), CardTask.ID);
        public static readonly BuiltInOperation DontTakeToWorkOperation = BuiltInOperation.Register("Task_OperationNotToWork", new Guid("55896047-6579-4416-BEB1-CB099146C8E5"), CardTask.ID);
        public static readonly BuiltInOperation CompleteOperation = BuiltInOperation.Register("Task_OperationComplete", new Guid("67678953-6474-46CD-9F83-ECB95A030432"), CardTask.ID);
        public static readonly BuiltInOperation StopExecutionOperation = BuiltInOperation.Register("Task_OperationStopExecution", new Guid("1338F13D-211C-4573-A0C1-57A6FF159D8E"), CardTask.ID);
        public static readonly BuiltInOperation ChangeExecutionDateOperation = BuiltInOperation.Register("Task_OperationChangeExecutionDate", new Guid("D4C040BB-6544-4D0B-906B-CDDD14180C46"), CardTask.ID);
        public static readonly BuiltInOperation TakeToReworkOperation = BuiltInOperation.Register("Task_OperationTakeToRework", new Guid("B99881BB-9A19-423F-82B9-A514A29409B9"), CardTask.ID);
        public static readonly BuiltInOperation AcceptOperation = BuiltInOperation.Register("Task_OperationAccept", new Guid("A6953A43-9097-4D3F-B5EE-898C537FABFD"), CardTask.ID);
        /// <summary>
        /// From here to the end of the region, no operation is used by any registered branch.
        /// </summary>
        public static readonly BuiltInOperation SetAuthorOperation = BuiltInOperation.Register("Task_OperationSetAuthor", new Guid("98A2F1F3-9955-40B2-970F-1269E1D97ABE"), CardTask.ID);
        public static readonly BuiltInOperation SetControllerOperation = BuiltInOperation.Register("Task_OperationSetController", new Guid("F9C69B4B-7B0B-4710-B19A-597B3E8F2C59"), CardTask.ID);
        public static readonly BuiltInOperation SetContentOperation = BuiltInOperation.Register("Task_OperationSetContent", new Guid("962DF07C-E221-4e98-BE85-700EBCA65AD5"), CardTask.ID);
        public static readonly BuiltInOperation SelectPerformerOperation = BuiltInOperation.Register("Task_OperationSelectPerformer", new Guid("EDD1B608-DCC3-4149-B1FA-280C1A887C32"), CardTask.ID);
        public static readonly BuiltInOperation ChangeCurrentPerformerOperation = BuiltInOperation.Register("Task_OperationChangeCurrentPerformer", new Guid("C093799E-ACA9-4AC0-8DDD-67A46FCEC769"), CardTask.ID);
        public static readonly BuiltInOperation SetPriorityOperation = BuiltInOperation.Register("Task_OperationSetPriority", new Guid("17FF4F67-C58A-49B4-8320-F51CF15C6FCB"), CardTask.ID);
        public static readonly BuiltInOperation EditPlannedTermsOperation = BuiltInOperation.Register("Task_OperationEditPlannedTerms", new Guid("19A6169F-F070-42f6-A6E5-A9A6DE0B7E8E"), CardTask.ID);
        public static readonly BuiltInOperation EditRemindersOperation = BuiltInOperation.Register("Task_OperationEditReminders", new Guid("4042EFAD-107C-4bd2-B023-9D022D6E8BF8"), CardTask.ID);
        public static readonly BuiltInOperation EditInspectionParamsOperation = BuiltInOperation.Register("Task_OperationEditControlParams", new Guid("4AEB0ACC-DD4A-46fe-8EE3-61B771015E3B"), CardTask.ID);
        public static readonly BuiltInOperation EditRealTermsOperation = BuiltInOperation.Register("Task_OperationEditRealTerms", new Guid("299B2B15-99F3-41f1-B8A2-ECB6F8E8790F"), CardTask.ID);
        public static readonly BuiltInOperation EditCompletionPresetOperation = BuiltInOperation.Register("Task_OperationEditCompletionPreset", new Guid("B9D1D63D-56B5-4172-A469-E0281596D472"), CardTask.ID);
        public static readonly BuiltInOperation EditCompletionReportPresetOperation = BuiltInOperation.Register("Task_OperationEditCompletionReportPreset", new Guid("A8E36371-FB2D-46b4-8766-E3551492453F"), CardTask.ID);
        public static readonly BuiltInOperation EditPresetsOperation = BuiltInOperation.Register("Task_OperationEditPresets", new Guid("A9D3A84F-C17B-4306-ABA4-1461A7EFD3B0"), CardTask.ID);
        public static readonly BuiltInOperation EditControlDate = BuiltInOperation.Register("Task_OperationEditControlDate", new Guid("673248AA-4187-4A91-838C-30CB70889D0C"), CardTask.ID);
        public static readonly BuiltInOperation AddCommentOperation = BuiltInOperation.Register("Task_OperationAddComment", new Guid("F46E7A14-EE64-4E5D-AFBD-95E703789C9B"), CardTask.ID);
        public static readonly BuiltInOperation ModifyAnyCommentOperation = BuiltInOperation.Register("Task_OperationModifyAnyComment", new Guid("F57E7A14-EE64-4E5D-AFBD-95E703789C9B"), CardTask.ID);
        public static readonly BuiltInOperation ModifyOwnCommentOperation = BuiltInOperation.Register("Task_OperationModifyOwnComment", new Guid("BB692AF5-80B1-49B9-A7B7-59756C80B24D"), CardTask.ID);
        public static readonly BuiltInOperation AddMainDocumentOperation = BuiltInOperation.Register("Task_OperationAddMainDocument", new Guid("1880A39C-FA0F-405e-B15E-2B142BC4E7C2"), CardTask.ID);
        public static readonly BuiltInOperation RemoveMainDocumentOperation = BuiltInOperation.Register("Task_OperationRemoveMainDocument", new Guid("7D64C82E-F794-4142-BDBD-EA0D3B98608F"), CardTask.ID);
        public static readonly BuiltInOperation AddAttachmentOperation = BuiltInOperation.Register("Task_OperationAddAttachment", new Guid("635F07E6-B6BB-42de-8E9C-F26D3D5C3B1D"), CardTask.ID);
        public static readonly BuiltInOperation RemoveAttachmentOperation = BuiltInOperation.Register("Task_OperationRemoveAttachment", new Guid("26C112CE-3DAA-47af-A635-E63CBF37C27C"), CardTask.ID);
        public static readonly BuiltInOperation AddReportOperation = BuiltInOperation.Register("Task_OperationAddReport", new Guid("8172CF63-E659-4b80-B388-5957FEE807D1"), CardTask.ID);
        public static readonly BuiltInOperation RemoveReportOperation = BuiltInOperation.Register("Task_OperationRemoveReport", new Guid("6F3F9A13-050F-4424-A8B7-4A76451BEE60"), CardTask.ID);
        public static readonly BuiltInOperation CreateChildTaskOperation = BuiltInOperation.Register("Task_OperationCreateChildTask", new Guid("1922572A-9A1D-4DCE-8764-C05F4DE4B631"), CardTask.ID);
        public static readonly BuiltInOperation CopyChildTaskOperation = BuiltInOperation.Register("Task_OperationCopyChildTask", new Guid("2564AA88-2D23-41D1-8ADE-70F2AD5E80B5"), CardTask.ID);
        public static readonly BuiltInOperation RemoveChildTaskOperation = BuiltInOperation.Register("Task_OperationRemoveChildTask", new Guid("8B2EED6B-526F-4AAB-922C-D3A1FA18BF73"), CardTask.ID);
        public static readonly BuiltInOperation CopyResultsToParentTaskOperation = BuiltInOperation.Register("Task_OperationCopyResultsToParentTask", new Guid("B54B4440-2483-4BED-8320-15DBA44579D5"), CardTask.ID);
        public static readonly BuiltInOperation CreateChildTaskGroupOperation = BuiltInOperation.Register("Task_OperationCreateChildTaskGroup", new Guid("C1F3E226-572C-40B3-A626-6C12C39395A1"), CardTask.ID);
        public static readonly BuiltInOperation RemoveChildTaskGroupOperation = BuiltInOperation.Register("Task_OperationRemoveChildTaskGroup", new Guid("B1B34499-011C-4079-BB80-16EFB974D6F0"), CardTask.ID);
	    /// <summary>
	    /// Unlike every other operation, these two are built with the constructor from a Guid
	    /// alone. No name or CardTask.ID is passed for them.
	    /// </summary>
	    public static readonly BuiltInOperation ViewCommentOperation = new BuiltInOperation(new Guid("4F79A9D7-1F59-4DD7-8611-AA2C78E276D7"));
        public static readonly BuiltInOperation ViewAllCommentsOperation = new BuiltInOperation(new Guid("8A058965-3F83-481B-AA29-4E13D993C00E"));
        #endregion

        #region Register states

        /// <summary>
        /// InitializationState is the only state registered with the extra true argument. Every
        /// other state passes just a name, a Guid and CardTask.ID.
        /// </summary>
        public static readonly BuiltInState InitializationState = BuiltInState.Register("Task_InitializationState", new Guid("8EDCFB79-A3F8-4C53-BD31-27FB1E557CF4"), true, CardTask.ID);
        public static readonly BuiltInState StartedState = BuiltInState.Register("Task_StartedState", new Guid("0BBDEBD9-FE01-464A-A29A-6BBA045AA112"), CardTask.ID);
        public static readonly BuiltInState InWorkState = BuiltInState.Register("Task_InWorkState", new Guid("7C3ADE60-616A-4C5E-BED5-D745CFBC35A6"), CardTask.ID);
        public static readonly BuiltInState RejectedState = BuiltInState.Register("Task_RejectedState", new Guid("C8D309D9-C62C-4441-AE13-4BEC191EBF0F"), CardTask.ID);
        /// <summary>
        /// RecalledState has exactly one outgoing branch: ChangeOperation back to
        /// InitializationState.
        /// </summary>
        public static readonly BuiltInState RecalledState = BuiltInState.Register("Task_RecalledState", new Guid("909A32C2-52E6-443A-AA7E-44241DEE671C"), CardTask.ID);
        public static readonly BuiltInState DeferredState = BuiltInState.Register("Task_DeferredState", new Guid("DDABB147-D1BD-48B2-AE94-7F7DC8089B8F"), CardTask.ID);
        public static readonly BuiltInState DelegatedState = BuiltInState.Register("Task_DelegatedState", new Guid("0A4DB240-D8D9-44D2-A276-0007FB6EBC22"), CardTask.ID);
        public static readonly BuiltInState ReturnFromTheDelegationState = BuiltInState.Register("Task_ReturnFromTheDelegationState", new Guid("D6C20F89-9275-4967-A82C-E94026DE9D4B"), CardTask.ID);
        /// <summary>
        /// No branch below starts from CompletedState. Six branches lead into it: Complete from
        /// StartedState, InWorkState, ReturnFromTheDelegationState and NotAcceptedState, Accept
        /// from AcceptanceState, and StopExecution from InWorkState.
        /// </summary>
        public static readonly BuiltInState CompletedState = BuiltInState.Register("Task_CompletedState", new Guid("86BD2ACD-C9C1-4165-BCF9-232D96EC8AAD"), CardTask.ID);
        public static readonly BuiltInState AcceptanceState = BuiltInState.Register("Task_AcceptanceState", new Guid("BCDC2FAA-92D3-4C3B-A0EF-B37F0FD4835D"), CardTask.ID);
        public static readonly BuiltInState NotAcceptedState = BuiltInState.Register("Task_NotAcceptedState", new Guid("1DD16B38-9817-4B7E-A85C-E3B766FE8088"), CardTask.ID);

        #endregion

        #region Register branches

        /// <summary>
        /// Each branch is registered as source state, operation, target state, in that order, under
        /// its own Guid, with an optional branch type as a fifth argument. Static initializers run
        /// top to bottom, so every state and operation named here must be declared above the
        /// branches. A branch moved above them would receive null for those fields.
        /// </summary>
        public static readonly BuiltInBranch InitializationToStartedByStart = BuiltInBranch.Register(new Guid("1995DE03-FF35-44C1-BC66-291A49D0A9FB"), CardTask.ID, 
			InitializationState, StartOperation, StartedState);
        /// <summary>
        /// RecallOperation has a branch into RecalledState from nine of the eleven states. Only
        /// RecalledState and CompletedState have none.
        /// </summary>
        public static readonly BuiltInBranch InitializationToRecalledByRecall = BuiltInBranch.Register(new Guid("5B94CCDE-B556-4B5F-869F-2549A6084E89"), CardTask.ID, 
			InitializationState, RecallOperation, RecalledState);
        /// <summary>
        /// Every branch whose name says NotStarted uses StartedState as its source or target, as
        /// here.
        /// </summary>
        public static readonly BuiltInBranch NotStartedToRecalledByRecall = BuiltInBranch.Register(new Guid("B54EAEEB-01BA-46C1-8B1F-291A43197A58"), CardTask.ID, 
			StartedState, RecallOperation, RecalledState);
        public static readonly BuiltInBranch DelegatedToRecalledByRecall = BuiltInBranch.Register(new Guid("BA5E1964-650F-49A8-ABD0-7100283CF9BA"), CardTask.ID, 
			DelegatedState, RecallOperation, RecalledState);
        public static readonly BuiltInBranch InWorkToRecalledByRecall = BuiltInBranch.Register(new Guid("A1407074-7B18-47DA-82C0-2F8A1D6EE363"), CardTask.ID, 
			InWorkState, RecallOperation, RecalledState);
        public static readonly BuiltInBranch RejectedToRecalledByRecall = BuiltInBranch.Register(new Guid("A270D3A4-8587-4019-BE66-63145262D045"), CardTask.ID, 
			RejectedState, RecallOperation, RecalledState);
        public static readonly BuiltInBranch DeferredToRecalledByRecall = BuiltInBranch.Register(new Guid("6BF23C31-07A1-45C0-8DD3-FACDBEF760AF"), CardTask.ID, 
			DeferredState, RecallOperation, RecalledState);
        public static readonly BuiltInBranch ReturnFromTheDelegationToRecalledByRecall = BuiltInBranch.Register(new Guid("30069A8D-3218-4A72-86EE-0D57E83495FB"), CardTask.ID, 
			ReturnFromTheDelegationState, RecallOperation, RecalledState);
        public static readonly BuiltInBranch AcceptanceToRecalledByRecall = BuiltInBranch.Register(new Guid("BF6E9BA4-B473-42D4-879A-4185801599A4"), CardTask.ID, 
			AcceptanceState, RecallOperation, RecalledState);
        public static readonly BuiltInBranch NotAcceptedToRecalledByRecall = BuiltInBranch.Register(new Guid("51ED77BF-E339-4F95-B675-EC2632E2E6E0"), CardTask.ID,
            NotAcceptedState, RecallOperation, RecalledState);

		/// <summary>
		/// RejectOperation leads to RejectedState from four sources: StartedState, DelegatedState,
		/// InWorkState and DeferredState. ReturnFromTheDelegationState, AcceptanceState and
		/// NotAcceptedState have no reject branch.
		/// </summary>
		public static readonly BuiltInBranch NotStartedToRejectedByReject = BuiltInBranch.Register(new Guid("60AB5EB3-7938-41B4-8EEA-0BE9E6C175CB"), CardTask.ID, 
			StartedState, RejectOperation, RejectedState);
        public static readonly BuiltInBranch DelegatedToRejectedByReject = BuiltInBranch.Register(new Guid("DB96E550-A685-497A-B258-0DF511E0AC1B"), CardTask.ID, 
			DelegatedState, RejectOperation, RejectedState);
        public static readonly BuiltInBranch InWorkToRejectedByReject = BuiltInBranch.Register(new Guid("C97965D6-8710-4882-A1F3-C13F9622462F"), CardTask.ID, 
			InWorkState, RejectOperation, RejectedState);
        public static readonly BuiltInBranch DeferredToRejectedByReject = BuiltInBranch.Register(new Guid("A834A36E-4AE6-440A-AAED-0085412E34A7"), CardTask.ID, 
			DeferredState, RejectOperation, RejectedState);

		/// <summary>
		/// DelegateOperation leads into DelegatedState from StartedState, InWorkState and from
		/// DelegatedState itself. Delegating an already delegated task therefore keeps the state.
		/// </summary>
		public static readonly BuiltInBranch NotStartedToDelegatedByDelegate = BuiltInBranch.Register(new Guid("03FC8D75-FEDE-4516-A13F-8BC2C16A92B8"), CardTask.ID, 
			StartedState, DelegateOperation, DelegatedState);
        public static readonly BuiltInBranch DelegatedToDelegatedByDelegate = BuiltInBranch.Register(new Guid("88220611-2361-4788-95DA-CE345DDE47D5"), CardTask.ID, 
			DelegatedState, DelegateOperation, DelegatedState);
        public static readonly BuiltInBranch InWorkToDelegatedByDelegate = BuiltInBranch.Register(new Guid("9D88ED22-D3F7-4590-B13C-0CCBADEA5D73"), CardTask.ID, 
			InWorkState, DelegateOperation, DelegatedState);

		/// <summary>
		/// DelegatedState and InWorkState each have two CancelDelegation branches: one to
		/// DelegatedState marked Script, and one to StartedState with the default type. The table
		/// records both targets and the type of each, but nothing in it picks one over the other.
		/// </summary>
		public static readonly BuiltInBranch DelegatedToDelegatedByCancelDelegation = BuiltInBranch.Register(new Guid("B64D85AD-A9C9-4c79-9B8E-14DAFACBED52"), CardTask.ID, 
			DelegatedState, CancelDelegationOperation, DelegatedState, StatesStateMachineBranchBranchType.Script);
        public static readonly BuiltInBranch DelegatedToNotStartedByCancelDelegation = BuiltInBranch.Register(new Guid("9CCED7C7-9129-4e4f-843C-6B7A9A62227A"), CardTask.ID, 
			DelegatedState, CancelDelegationOperation, StartedState);
        public static readonly BuiltInBranch InWorkToNotStartedByCancelDelegation = BuiltInBranch.Register(new Guid("37CC60A0-8D78-4088-8CB0-E6471F621D4E"), CardTask.ID, 
			InWorkState, CancelDelegationOperation, StartedState);
        public static readonly BuiltInBranch InWorkToDelegatedByCancelDelegation = BuiltInBranch.Register(new Guid("A09B1FB4-4A05-4e3d-88F8-D0013FD7545C"), CardTask.ID, 
			InWorkState, CancelDelegationOperation, DelegatedState, StatesStateMachineBranchBranchType.Script);

		/// <summary>
		/// TakeToWorkOperation leads into InWorkState from six sources: StartedState,
		/// DelegatedState, ReturnFromTheDelegationState, RejectedState, DeferredState and
		/// NotAcceptedState. A rejected task can therefore be taken to work again without passing
		/// through InitializationState.
		/// </summary>
		public static readonly BuiltInBranch NotStartedToInWorkByTakeToWork = BuiltInBranch.Register(new Guid("C8238911-6AED-4217-91EF-33952D700E48"), CardTask.ID, 
			StartedState, TakeToWorkOperation, InWorkState);
        public static readonly BuiltInBranch DelegatedToInWorkByTakeToWork = BuiltInBranch.Register(new Guid("EF142073-04E7-4822-8E53-B427CEC42C9E"), CardTask.ID, 
			DelegatedState, TakeToWorkOperation, InWorkState);
        public static readonly BuiltInBranch ReturnFromTheDelegationToInWorkByTakeToWork = BuiltInBranch.Register(new Guid("D743FCE6-F979-454B-9390-F8F560D86F98"), CardTask.ID, 
			ReturnFromTheDelegationState, TakeToWorkOperation, InWorkState);
        public static readonly BuiltInBranch RejectedToInWorkByTakeToWork = BuiltInBranch.Register(new Guid("CB8218AF-2022-4E1F-BA8C-7E51A6F0A7C2"), CardTask.ID, 
			RejectedState, TakeToWorkOperation, InWorkState);
        public static readonly BuiltInBranch DeferredToInWorkByTakeToWork = BuiltInBranch.Register(new Guid("D12B1662-3726-465F-8C4F-7F3A1C176C5C"), CardTask.ID, 
			DeferredState, TakeToWorkOperation, InWorkState);
        public static readonly BuiltInBranch NotAcceptedToInWorkByTakeToWork = BuiltInBranch.Register(new Guid("D26660B7-E536-432F-9E92-CD80FBF7E451"), CardTask.ID,
            NotAcceptedState, TakeToWorkOperation, InWorkState);

		/// <summary>
		/// DontTakeToWorkOperation has three branches, all leaving InWorkState. The StartedState
		/// target has the default type; the DelegatedState and ReturnFromTheDelegationState targets
		/// are marked Script.
		/// </summary>
		public static readonly BuiltInBranch InWorkToNotStartedByDontTakeToWork = BuiltInBranch.Register(new Guid("C97CE3AF-0800-4668-B143-A07CA3A1B37B"), CardTask.ID, 
			InWorkState, DontTakeToWorkOperation, StartedState);
        public static readonly BuiltInBranch InWorkToDelegatedByDontTakeToWork = BuiltInBranch.Register(new Guid("2BBCD60C-4685-447F-AD0D-5FFB06AC3092"), CardTask.ID, 
			InWorkState, DontTakeToWorkOperation, DelegatedState, StatesStateMachineBranchBranchType.Script);
        public static readonly BuiltInBranch InWorkToReturnFromTheDelegationByDontTakeToWork = BuiltInBranch.Register(new Guid("AB9C552E-F7F4-477A-8289-0C28397F7C02"), CardTask.ID, 
			InWorkState, DontTakeToWorkOperation, ReturnFromTheDelegationState, StatesStateMachineBranchBranchType.Script);

		/// <summary>
		/// StartedState, InWorkState and ReturnFromTheDelegationState each have three Complete
		/// branches. The ReturnFromTheDelegationState and AcceptanceState targets are marked
		/// Script, and CompletedState is the default-type target. For example, completing from
		/// InWorkState has registered targets ReturnFromTheDelegationState, CompletedState and
		/// AcceptanceState.
		/// </summary>
		public static readonly BuiltInBranch NotStartedToReturnFromTheDelegationByComplete = BuiltInBranch.Register(new Guid("E63CDE86-1CC9-4219-B411-9539964AC038"), CardTask.ID, 
			StartedState, CompleteOperation, ReturnFromTheDelegationState, StatesStateMachineBranchBranchType.Script);
        public static readonly BuiltInBranch NotStartedToCompletedByComplete = BuiltInBranch.Register(new Guid("7C0C4B89-766F-465E-B419-CE6FB62FEC66"), CardTask.ID, 
			StartedState, CompleteOperation, CompletedState);
        public static readonly BuiltInBranch NotStartedToAcceptanceByComplete = BuiltInBranch.Register(new Guid("F963046B-E78A-44B3-B3E7-348059EA5A20"), CardTask.ID, 
			StartedState, CompleteOperation, AcceptanceState, StatesStateMachineBranchBranchType.Script);
        public static readonly BuiltInBranch InWorkToReturnFromTheDelegationByComplete = BuiltInBranch.Register(new Guid("13740AC7-D414-46D5-8267-C4DC20A5A7F6"), CardTask.ID, 
			InWorkState, CompleteOperation, ReturnFromTheDelegationState, StatesStateMachineBranchBranchType.Script);
        public static readonly BuiltInBranch InWorkToCompletedByComplete = BuiltInBranch.Register(new Guid("1A7C1FBE-E430-44A8-A4A0-3391CD13FACB"), CardTask.ID, 
			InWorkState, CompleteOperation, CompletedState);
        public static readonly BuiltInBranch InWorkToAcceptanceByComplete = BuiltInBranch.Register(new Guid("4A89FD35-C64F-4167-964B-831DB54D9823"), CardTask.ID, 
			InWorkState, CompleteOperation, AcceptanceState, StatesStateMachineBranchBranchType.Script);
        public static readonly BuiltInBranch ReturnFromTheDelegationToCompletedByComplete = BuiltInBranch.Register(new Guid("CD63129E-9EB6-4128-97B3-800C642CD65B"), CardTask.ID, 
			ReturnFromTheDelegationState, CompleteOperation, CompletedState);
        /// <summary>
        /// This Script-typed branch starts and ends at ReturnFromTheDelegationState, so a Complete
        /// taken along it leaves the state unchanged.
        /// </summary>
        public static readonly BuiltInBranch ReturnFromTheDelegationToReturnFromTheDelegationByComplete = BuiltInBranch.Register(new Guid("692A6D2D-AAC8-4231-856E-B5B14E568700"), CardTask.ID, 
			ReturnFromTheDelegationState, CompleteOperation, ReturnFromTheDelegationState, StatesStateMachineBranchBranchType.Script);
        public static readonly BuiltInBranch ReturnFromTheDelegationToAcceptanceByComplete = BuiltInBranch.Register(new Guid("E87AB180-8F1E-46D4-93D7-9BBE8700E648"), CardTask.ID, 
			ReturnFromTheDelegationState, CompleteOperation, AcceptanceState, StatesStateMachineBranchBranchType.Script);
		/// <summary>
		/// For NotAcceptedState the pattern is reversed: the AcceptanceState target has the default
		/// type and the CompletedState target is marked Script.
		/// </summary>
		public static readonly BuiltInBranch NotAcceptedToAcceptanceByComplete = BuiltInBranch.Register(new Guid("6E148363-D09C-47DD-BF50-662EB081A8D3"), CardTask.ID,
            NotAcceptedState, CompleteOperation, AcceptanceState);
		public static readonly BuiltInBranch NotAcceptedToCompletedByComplete = BuiltInBranch.Register(new Guid("3EAEAA06-E29F-40F5-ABD1-DB189A96CF49"), CardTask.ID,
            NotAcceptedState, CompleteOperation, CompletedState, StatesStateMachineBranchBranchType.Script);

		/// <summary>
		/// AcceptanceState has three exits: TakeToRework to NotAcceptedState, Accept to
		/// CompletedState, and Recall. NotAcceptedState can reach AcceptanceState again through
		/// Complete, or InWorkState through TakeToWork, so this pair can loop any number of times.
		/// </summary>
		public static readonly BuiltInBranch AcceptanceToNotAcceptedByTakeToRework = BuiltInBranch.Register(new Guid("069E864C-257D-427B-8FA8-6DCBEB19F331"), CardTask.ID, 
			AcceptanceState, TakeToReworkOperation, NotAcceptedState);
        public static readonly BuiltInBranch AcceptanceToCompletedByAccept = BuiltInBranch.Register(new Guid("DBE38FC6-4978-4407-9DFA-5706B1485FA7"), CardTask.ID, 
			AcceptanceState, AcceptOperation, CompletedState);

		/// <summary>
		/// Defer leaves only InWorkState. DeferredState then exits through Recall, Reject or
		/// TakeToWork.
		/// </summary>
		public static readonly BuiltInBranch InWorkToDeferredByDefer = BuiltInBranch.Register(new Guid("C72338F9-62D0-4A71-AA15-98841BC1359C"), CardTask.ID, 
			InWorkState, DeferOperation, DeferredState);

		/// <summary>
		/// StopExecution is registered only from InWorkState and goes straight to CompletedState,
		/// with no AcceptanceState branch alongside it.
		/// </summary>
		public static readonly BuiltInBranch InWorkToCompletedByStopExecution = BuiltInBranch.Register(new Guid("5A60AAF1-799B-4C45-B61C-018DFB622092"), CardTask.ID,
            InWorkState, StopExecutionOperation, CompletedState);
		
		/// <summary>
		/// ChangeOperation returns RejectedState and RecalledState to InitializationState. From
		/// there the only branches are Start and Recall, which closes the cycle Initialization,
		/// Started, Recalled or Rejected, Initialization.
		/// </summary>
		public static readonly BuiltInBranch RejectedToInitializationByChange = BuiltInBranch.Register(new Guid("A774A720-EFAB-44A3-B1AC-AB8FB337DB9B"), CardTask.ID, 
			RejectedState, ChangeOperation, InitializationState);
        public static readonly BuiltInBranch RecalledToInitializationByChange = BuiltInBranch.Register(new Guid("BB6570D3-232E-4B8F-B829-D8D7A6EC0992"), CardTask.ID, 
			RecalledState, ChangeOperation, InitializationState);

		#endregion

		/// <summary>
		/// Parameterless constructor; it sets nothing itself.
		/// </summary>
		protected internal Task() { }
		/// <summary>
		/// Hands the initialization data to BaseCard unchanged; this class adds no setup of its
		/// own.
		/// </summary>
		protected internal Task(ObjectInitializationData data) : base(data) { }

		#region Object properties

		/// <summary>
		/// Presents the MainInfo collection as a single row. Reading this property can add a row,
		/// so even a read-only caller changes the collection the first time.
		/// </summary>
		public TaskMainInfo MainInfo
		{
			get
			{
				// An empty collection gets a fresh TaskMainInfo before First is called; without
				// this step First would throw InvalidOperationException on an empty collection.
				if (((ObjectCollection<TaskMainInfo>)GetValue(MainInfoProperty)).Count == 0)
				{
					((ObjectCollection<TaskMainInfo>)GetValue(MainInfoProperty)).Add(new TaskMainInfo());
				}
				// Only the first row is returned. For example, a collection holding two rows
				// returns the first, and the second cannot be reached through this property.
				return ((ObjectCollection<TaskMainInfo>)GetValue(MainInfoProperty)).First();
			}
		}

		/// <summary>
		/// Returns the collection from GetValue as it is, with no row created, so unlike MainInfo
		/// it can be empty.
		/// </summary>
		public ObjectCollection<TaskCurrentPerformer> CurrentPerformers
		{
			get { return (ObjectCollection<TaskCurrentPerformer>)GetValue(CurrentPerformersProperty); }
		}

		/// <summary>
		/// Reads its own registered collection, separate from ActualDelegates; no rows are created
		/// on read.
		/// </summary>
		public ObjectCollection<TaskDelegate> Delegates
		{
			get { return (ObjectCollection<TaskDelegate>)GetValue(DelegatesProperty); }
		}

		/// <summary>
		/// Reads its own registered collection, separate from Delegates; no rows are created on
		/// read.
		/// </summary>
		public ObjectCollection<TaskActualDelegate> ActualDelegates
		{
			get { return (ObjectCollection<TaskActualDelegate>)GetValue(ActualDelegatesProperty); }
		}

		/// <summary>
		/// Returns the comment collection directly. Callers add to or remove from it in place, and
		/// an empty collection is returned as is.
		/// </summary>
		public ObjectCollection<TaskComment> Comments
		{
			get { return (ObjectCollection<TaskComment>)GetValue(CommentsProperty); }
		}

		/// <summary>
		/// Presents the Presets collection as a single row, in the same way as MainInfo: the first
		/// read of an empty collection adds a row.
		/// </summary>
		public TaskPreset Preset
		{
			get
			{
				// An empty collection gets a new TaskPreset before First is called, so the getter
				// never hits First on an empty sequence.
				if (((ObjectCollection<TaskPreset>)GetValue(PresetsProperty)).Count == 0)
				{
					((ObjectCollection<TaskPreset>)GetValue(PresetsProperty)).Add(new TaskPreset());
				}
				// Any rows after the first are ignored; with three presets stored, this still
				// yields only the first.
				return ((ObjectCollection<TaskPreset>)GetValue(PresetsProperty)).First();
			}
		}
		#endregion
    }
}
