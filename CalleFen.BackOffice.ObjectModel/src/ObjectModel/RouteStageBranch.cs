/*
 * Represents one branch of a route between two stages. It holds an action, the start and end
 * TaskGroup, a name, a condition and a task condition. Each value lives in the base row's property
 * store under its registered ObjectProperty. Every accessor only casts the result of GetValue or
 * passes the new value to SetValue, so no value is cached in a field of this class.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.Platform;
    using CalleFen.Platform.ObjectModel;
    using CalleFen.Platform.ObjectModel.Search;
    using CalleFen.BackOffice.Localization;
    using System;
    using System.Diagnostics.CodeAnalysis;

    [Obsolete("TODO: remove or use")]
    internal sealed class RouteStageBranch : BaseCardSectionRow
    {
        /// <exclude/>
        public static ObjectProperty ActionProperty = ObjectProperty.Register("Action", typeof(RouteStageBranchAction), typeof(RouteStageBranch));
        /// <exclude/>
        public static ObjectProperty StartStageProperty = ObjectProperty.Register("StartStage", typeof(TaskGroup), typeof(RouteStageBranch));
        /// <exclude/>
        public static ObjectProperty EndStageProperty = ObjectProperty.Register("EndStage", typeof(TaskGroup), typeof(RouteStageBranch));
        /// <exclude/>
        public static ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(RouteStageBranch));
        /// <exclude/>
        public static ObjectProperty ConditionProperty = ObjectProperty.Register("Condition", typeof(RouteStageBranchCondition), typeof(RouteStageBranch));
        /// <exclude/>
        public static ObjectProperty TaskConditionProperty = ObjectProperty.Register("TaskCondition", typeof(RouteStageBranchTaskCondition), typeof(RouteStageBranch));

        /// <summary>
        /// Both constructors only forward to the base row and assign nothing, so every property
        /// reads whatever the property store returns until it is set.
        /// </summary>
        internal RouteStageBranch() : base()
        {
        }

        /// <exclude/>
        internal RouteStageBranch(ObjectInitializationData data) : base(data)
        {
        }

        public RouteStageBranchAction Action
        {
            get { return (RouteStageBranchAction)GetValue(ActionProperty); }
            set { SetValue(ActionProperty, value); }
        }

        /// <summary>
        /// StartStage and EndStage refer to TaskGroup cards, the card type that registers its own
        /// states and branches. Nothing here requires the two to differ or either to be set.
        /// </summary>
        public TaskGroup StartStage
        {
            get { return (TaskGroup)GetValue(StartStageProperty); }
            set { SetValue(StartStageProperty, value); }
        }

        public TaskGroup EndStage
        {
            get { return (TaskGroup)GetValue(EndStageProperty); }
            set { SetValue(EndStageProperty, value); }
        }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public RouteStageBranchCondition Condition
        {
            get { return (RouteStageBranchCondition)GetValue(ConditionProperty); }
            set { SetValue(ConditionProperty, value); }
        }

        public RouteStageBranchTaskCondition TaskCondition
        {
            get { return (RouteStageBranchTaskCondition)GetValue(TaskConditionProperty); }
            set { SetValue(TaskConditionProperty, value); }
        }
    }
}
