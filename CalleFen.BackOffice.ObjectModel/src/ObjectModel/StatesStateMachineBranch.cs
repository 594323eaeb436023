/*
 * Models one branch of a state machine as a set of registered properties. These are references to
 * a start and an end StatesState, the StatesOperation tied to the branch, a branch type, a script,
 * a default flag, a built-in Guid and a hot key number. The class holds data only: it does not
 * check that the states or the operation belong to the same StatesCardKindStateSetting, and it
 * validates no value.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using System;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StatesStateMachineBranch : ObjectBase
	{
		#region Static

		public static ObjectProperty StartStateProperty = ObjectProperty.Register("StartState", typeof(StatesState), typeof(StatesStateMachineBranch));
		public static ObjectProperty EndStateProperty = ObjectProperty.Register("EndState", typeof(StatesState), typeof(StatesStateMachineBranch));
		public static ObjectProperty OperationProperty = ObjectProperty.Register("Operation", typeof(StatesOperation), typeof(StatesStateMachineBranch));
		public static ObjectProperty BranchTypeProperty = ObjectProperty.Register("BranchType", typeof(StatesStateMachineBranchBranchType), typeof(StatesStateMachineBranch));
		public static ObjectProperty ScriptProperty = ObjectProperty.Register("Script", typeof(ScriptingScript), typeof(StatesStateMachineBranch));
		/// <summary>
		/// Default is a flag on each branch; nothing here limits how many branches carry it.
		/// </summary>
		public static ObjectProperty DefaultProperty = ObjectProperty.Register("Default", typeof(bool), typeof(StatesStateMachineBranch));
		/// <summary>
		/// BuiltInBranch is a plain Guid, unlike the start and end states, which are held as
		/// StatesState objects. The Guid cast in its getter unboxes the stored value.
		/// </summary>
		public static ObjectProperty BuiltInBranchProperty = ObjectProperty.Register("BuiltInBranch", typeof(Guid), typeof(StatesStateMachineBranch));
		/// <summary>
		/// HotKey is a plain int stored as registered; this class gives it no range or meaning.
		/// </summary>
		public static ObjectProperty HotKeyProperty = ObjectProperty.Register("HotKey", typeof(int), typeof(StatesStateMachineBranch));

		#endregion

		#region Constructors

		internal StatesStateMachineBranch()
		{
		}

		internal StatesStateMachineBranch(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion

		#region Public properties

		public StatesState StartState
		{
			get { return (StatesState)GetValue(StartStateProperty); }
			set { SetValue(StartStateProperty, value); }
		}

		public StatesState EndState
		{
			get { return (StatesState)GetValue(EndStateProperty); }
			set { SetValue(EndStateProperty, value); }
		}

		public StatesOperation Operation
		{
			get { return (StatesOperation)GetValue(OperationProperty); }
			set { SetValue(OperationProperty, value); }
		}

		public StatesStateMachineBranchBranchType BranchType
		{
			get { return (StatesStateMachineBranchBranchType)GetValue(BranchTypeProperty); }
			set { SetValue(BranchTypeProperty, value); }
		}

		public ScriptingScript Script
		{
			get { return (ScriptingScript)GetValue(ScriptProperty); }
			set { SetValue(ScriptProperty, value); }
		}

		public bool Default
		{
			get { return (bool)GetValue(DefaultProperty); }
			set { SetValue(DefaultProperty, value); }
		}

		public Guid BuiltInBranch
		{
			get { return (Guid)GetValue(BuiltInBranchProperty); }
			set { SetValue(BuiltInBranchProperty, value); }
		}

		public int HotKey
		{
			get { return (int)GetValue(HotKeyProperty); }
			set { SetValue(HotKeyProperty, value); }
		}

		#endregion
	}
}
