/*
 * Describes the state machine configured for one card kind: its layout, its first state, and the
 * collections of operations, states and branches, all stored through registered ObjectProperty
 * keys. Two lookup methods search the Operations and States collections by the Guid of a built-in
 * item, so callers can reach a configured entry from a built-in descriptor.
 */
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using System;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Both constructors are internal, so instances come only from code inside this assembly.
	/// </summary>
	public class StatesCardKindStateSetting : ObjectBase
	{
		#region Static

		public static ObjectProperty KindProperty = ObjectProperty.Register("Kind", typeof(KindsCardKind), typeof(StatesCardKindStateSetting));
		public static ObjectProperty StateMachineLayoutProperty = ObjectProperty.Register("StateMachineLayout", typeof(StatesStateMachineLayout), typeof(StatesCardKindStateSetting));
		public static ObjectProperty FirstStateProperty = ObjectProperty.Register("FirstState", typeof(StatesState), typeof(StatesCardKindStateSetting));
		public static ObjectProperty OperationsProperty = ObjectProperty.Register("Operations", typeof(StatesOperationCollection), typeof(StatesCardKindStateSetting));
		public static ObjectProperty StatesProperty = ObjectProperty.Register("States", typeof(StatesStateCollection), typeof(StatesCardKindStateSetting));
		public static ObjectProperty StateMachineBranchesProperty = ObjectProperty.Register("StateMachineBranches", typeof(StatesStateMachineBranchCollection), typeof(StatesCardKindStateSetting));

		#endregion

		#region Constructors

		internal StatesCardKindStateSetting()
		{
		}

		internal StatesCardKindStateSetting(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion

		#region Public properties

		public KindsCardKind Kind
		{
			get { return (KindsCardKind)GetValue(KindProperty); }
			set { SetValue(KindProperty, value); }
		}

		public StatesStateMachineLayout StateMachineLayout
		{
			get { return (StatesStateMachineLayout)GetValue(StateMachineLayoutProperty); }
			set { SetValue(StateMachineLayoutProperty, value); }
		}

		public StatesState FirstState
		{
			get { return (StatesState)GetValue(FirstStateProperty); }
			set { SetValue(FirstStateProperty, value); }
		}

		public StatesOperationCollection Operations
		{
			get { return (StatesOperationCollection)GetValue(OperationsProperty); }
			set { SetValue(OperationsProperty, value); }
		}

		public StatesStateCollection States
		{
			get { return (StatesStateCollection)GetValue(StatesProperty); }
			set { SetValue(StatesProperty, value); }
		}

		public StatesStateMachineBranchCollection StateMachineBranches
		{
			get { return (StatesStateMachineBranchCollection)GetValue(StateMachineBranchesProperty); }
			set { SetValue(StateMachineBranchesProperty, value); }
		}

		/// <summary>
		/// Rejects null with Error.ArgumentNull, then compares each operation's BuiltInOperation
		/// Guid with builtInOperation.Id. SingleOrDefault returns null when no operation matches
		/// and throws InvalidOperationException when two or more match, so each built-in Guid is
		/// expected at most once in Operations.
		/// </summary>
		public StatesOperation FindBuiltInOperation(BuiltInOperation builtInOperation)
		{
			if (builtInOperation == null)
				throw Error.ArgumentNull("builtInOperation");

			return Operations.SingleOrDefault(item => item.BuiltInOperation.Equals(builtInOperation.Id));
		}

		/// <summary>
		/// Follows the same pattern over States: a null argument throws, no match returns null, and
		/// a duplicated BuiltInState Guid makes SingleOrDefault throw.
		/// </summary>
		public StatesState FindBuiltInState(BuiltInState builtInState)
		{
			if (builtInState == null)
				throw Error.ArgumentNull("builtInState");

			return States.SingleOrDefault(item => item.BuiltInState.Equals(builtInState.Id));
		}

		#endregion
	}
}
