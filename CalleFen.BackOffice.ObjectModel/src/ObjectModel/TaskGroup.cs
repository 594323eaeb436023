/*
 * Defines the TaskGroup card and its built-in state machine, registered once in static fields
 * under CardTaskGroup.ID. The machine has four states, a set of operations, and three branches,
 * each joining a start state, an operation and an end state. The branches move Preparation to
 * Performance by SendToPerformance, Performance to Completed by Complete, and Performance to
 * Recalled by Recall. The other operations are registered without a branch in this class. Instance
 * data is two row collections, MainInfo and SelectedPerformers, read through the base card's
 * property store.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.BackOffice.Localization;
    using CalleFen.BackOffice.CardLib.CardDefs;
    using CalleFen.Platform;
    using CalleFen.Platform.ObjectModel;
    using System;
    using System.Linq;

    /// <summary>
    /// Static fields initialize in text order, so each branch must stay below the states and
    /// operations it passes to BuiltInBranch.Register; placed above them, it would receive null.
    /// PreparationState is the only state registered with true as its third argument, and the
    /// registration calls pass no other distinguishing value besides name and Guid.
    /// </summary>
    public sealed class TaskGroup : BaseCard
    {
        /// <exclude/>
        public static readonly ObjectProperty MainInfoProperty = ObjectProperty.Register("MainInfo", typeof(ObjectCollection<TaskGroupMainInfo>), typeof(TaskGroup));
        /// <exclude/>
        public static readonly ObjectProperty SelectedPerformersProperty = ObjectProperty.Register("SelectedPerformers", typeof(ObjectCollection<TaskGroupSelectedPerformer>), typeof(TaskGroup));

        
        /// <exclude/>
        public static readonly BuiltInState PreparationState = BuiltInState.Register(
            "RouteStage_PreparationState",
            new Guid("A9398022-AC51-4D1F-97C2-2C9DE22196F2"),
            true,
            CardTaskGroup.ID);
        
        /// <exclude/>
        public static readonly BuiltInState PerformanceState = BuiltInState.Register(
            "RouteStage_PerformanceState",
            new Guid("FD5E7A7B-ABCF-4B02-A3C2-3DA3489FDD08"),
            false,
            CardTaskGroup.ID);
        
        /// <exclude/>
        public static readonly BuiltInState CompletedState = BuiltInState.Register(
            "RouteStage_CompletedState",
            new Guid("DCEED56D-2BC9-4C35-96D1-710CD5B20F1F"),
            false,
            CardTaskGroup.ID);
            
        /// <exclude/>
        public static readonly BuiltInState RecalledState = BuiltInState.Register(
            "TaskGroup_RecalledState",
            new Guid("B4E40D37-204A-4EBF-BF6B-CD7D53492DEF"),
            false,
            CardTaskGroup.ID);


        /// <exclude/>
        public static readonly BuiltInOperation SelectPerformerOperation = BuiltInOperation.Register(
            "Task_OperationSelectPerformer",
            new Guid("79AD91B1-7358-47E6-9B1E-9797F6A66321"),
            CardTaskGroup.ID);
            
        /// <exclude/>
        public static readonly BuiltInOperation SetControllerOperation = BuiltInOperation.Register(
            "Task_OperationSetController",
            new Guid("EFCA31AB-7D94-46D5-BBE2-2FD4C32A0B02"),
            CardTaskGroup.ID);
            
        /// <exclude/>
        public static readonly BuiltInOperation EditPlannedTermsOperation = BuiltInOperation.Register(
            "Task_OperationEditPlannedTerms",
            new Guid("B2328F8D-5A5F-4BE0-AE11-95B872AC98A2"),
            CardTaskGroup.ID);
            
        /// <exclude/>
        public static readonly BuiltInOperation SetContentOperation = BuiltInOperation.Register(
            "Task_OperationSetContent",
            new Guid("A97BC7B4-1177-4666-93E1-24F5A71E3F27"),
            CardTaskGroup.ID);
            
        /// <exclude/>
        public static readonly BuiltInOperation SetAuthorOperation = BuiltInOperation.Register(
            "Task_OperationSetAuthor",
            new Guid("F3EB3159-3D2C-492A-97A5-7C50E22B3301"),
            CardTaskGroup.ID);
        
        /// <exclude/>
        public static readonly BuiltInOperation SetPriorityOperation = BuiltInOperation.Register(
            "Task_OperationSetPriority",
            new Guid("BCA15123-6177-4DBF-9D13-CB35377FAA38"),
            CardTaskGroup.ID);

        /// <exclude/>
        public static readonly BuiltInOperation SendToPerformanceOperation = BuiltInOperation.Register(
            "RouteStage_OperationSendToPerformance",
            new Guid("C95D8738-90A4-4F92-AD2F-8E132FC27D33"),
            CardTaskGroup.ID);
        
        /// <exclude/>
        public static readonly BuiltInOperation CompleteOperation = BuiltInOperation.Register(
            "RouteStage_OperationComplete",
            new Guid("01E113A0-6C1B-4A9E-8FF7-38659399D1E1"),
            CardTaskGroup.ID);

        /// <exclude/>
        public static readonly BuiltInOperation EditDocumentsOperation = BuiltInOperation.Register(
            "TaskGroup_OperationEditDocuments",
            new Guid("CB580CA3-71D7-48FC-A8F1-D5DE1C3366BA"),
            CardTaskGroup.ID);

        /// <exclude/>
        public static readonly BuiltInOperation SetRoutingTypeOperation = BuiltInOperation.Register(
            "TaskGroup_OperationSetRoutingType",
            new Guid("85923546-753D-4604-B24E-79CCB54183F7"),
            CardTaskGroup.ID);

        /// <exclude/>
        public static readonly BuiltInOperation RecallOperation = BuiltInOperation.Register(
            "TaskGroup_OperationRecall",
            new Guid("316B96B6-4A24-44B8-A070-F0DCFDD95D6C"),
            CardTaskGroup.ID);

        /// <exclude/>
        public static readonly BuiltInOperation EditControlDate = BuiltInOperation.Register(
            "TaskGroup_OperationEditControlDate",
            new Guid("3757887F-AF45-40F9-8025-082CAFA9E82A"),
            CardTaskGroup.ID);

        /// <exclude/>
        public static readonly BuiltInOperation SetControlHour = BuiltInOperation.Register(
            "TaskGroup_OperationSetControlHour",
            new Guid("5BCF0C70-42A9-4CBC-BCB8-611E03038486"),
            CardTaskGroup.ID);

        /// <exclude/>
        public static readonly BuiltInBranch PreparationToPerformanceBySendToPerformanceBranch = BuiltInBranch.Register(
            new Guid("740DA000-1D00-48DF-AED5-FE3C9C6CB68B"),
            CardTaskGroup.ID,
            PreparationState,
            SendToPerformanceOperation,
            PerformanceState);
        
        /// <exclude/>
        public static readonly BuiltInBranch PerformanceToCompletedByCompleteBranch = BuiltInBranch.Register(
            new Guid("B04D5C6F-63B0-413E-B4F3-65CA7C6353C9"),
            CardTaskGroup.ID,
            PerformanceState,
            CompleteOperation,
            CompletedState);

        /// <exclude/>
        public static readonly BuiltInBranch PerformanceToRecalledByRecallBranch = BuiltInBranch.Register(
            new Guid("7E37AAE3-F135-4F81-B1DC-DB2279F201F5"),
            CardTaskGroup.ID,
            PerformanceState,
            RecallOperation,
            RecalledState);

        /// <summary>
        /// Both constructors only forward to the base card; neither collection is created or filled
        /// here.
        /// </summary>
        internal TaskGroup()
            : base()
        {
        }

        /// <exclude/>
        internal TaskGroup(ObjectInitializationData data)
            : base(data)
        {
        }

        /// <summary>
        /// Always returns a row, and a read can change the card's data. Example: on a card with
        /// zero rows, the first read adds a new TaskGroupMainInfo and returns it; the next read
        /// finds Count 1 and returns that same row.
        /// </summary>
        public TaskGroupMainInfo MainInfo
        {
            get
            {
                // GetValue is called anew at each step, which relies on it returning the same
                // collection every time, so that the row added here is the one First then finds.
                if (((ObjectCollection<TaskGroupMainInfo>)GetValue(MainInfoProperty)).Count == 0)
                {
                    ((ObjectCollection<TaskGroupMainInfo>)GetValue(MainInfoProperty)).Add(new TaskGroupMainInfo());
                }
                // Only the first row is used; any further rows in the collection are ignored by
                // this property.
                return ((ObjectCollection<TaskGroupMainInfo>)GetValue(MainInfoProperty)).First();
            }
        }

        /// <summary>
        /// Unlike MainInfo, no default row is added. The collection is returned as stored, so
        /// callers add or remove performers on it directly, and an empty collection stays empty.
        /// </summary>
        public ObjectCollection<TaskGroupSelectedPerformer> SelectedPerformers
        {
            get
            {
                return (ObjectCollection<TaskGroupSelectedPerformer>)GetValue(SelectedPerformersProperty);
            }
        }
    }
}
