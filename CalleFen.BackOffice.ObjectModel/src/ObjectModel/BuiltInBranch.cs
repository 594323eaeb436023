/*
 * Keeps a process-wide registry of built-in transitions, each linking a start state and an end
 * state through an operation and belonging to an owner id. Register validates the arguments,
 * rejects a duplicate id and hands out a sequential index under a lock on the shared dictionary.
 * GetRegistered returns the transitions of one owner as a copy, and instances are immutable once
 * created.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Описывает класс, представляющий встроенный в прикладных приложениях (например, CalleFen Financial Workflow) переход 
	/// из одного состояния жизненного цикла (статуса) документа в другое.
	/// </summary>
	public sealed class BuiltInBranch
	{
		private readonly Guid id;
		private readonly Guid owner;
		private readonly int index;

		private readonly BuiltInState startState;
		private readonly BuiltInOperation operation;
		private readonly BuiltInState endState;
		private readonly StatesStateMachineBranchBranchType branchType;
		
		private BuiltInBranch(Guid id, Guid owner, int index, BuiltInState startState, BuiltInOperation operation, BuiltInState endState, StatesStateMachineBranchBranchType branchType)
		{
			this.id = id;
			this.owner = owner;
			this.index = index;
			this.startState = startState;
			this.operation = operation;
			this.endState = endState;
			this.branchType = branchType;
		}

		/// <summary>
		/// The index counter is shared by all owners; registration stops when it reaches 0xFFFF, so
		/// at most 65535 branches exist, with indices 0 through 65534.
		/// </summary>
		private const int MaxPropertyIndex = 0xFFFF;
		private static int LastPropertyIndex = 0;
		private static readonly Dictionary<Guid, BuiltInBranch> RegisteredBranches = new Dictionary<Guid, BuiltInBranch>();

		public Guid Id
		{
			get
			{
				return this.id;
			}
		}

		public Guid Owner
		{
			get
			{
				return this.owner;
			}
		}

		public BuiltInState StartState
		{
			get
			{
				return this.startState;
			}
		}

		public BuiltInOperation Operation
		{
			get
			{
				return this.operation;
			}
		}

		public BuiltInState EndState
		{
			get
			{
				return this.endState;
			}
		}

		public StatesStateMachineBranchBranchType BranchType
		{
			get
			{
				return this.branchType;
			}
		}

		internal int Index
		{
			get
			{
				return this.index;
			}
		}

		public static BuiltInBranch Register(Guid id, Guid owner, BuiltInState startState, BuiltInOperation operation, BuiltInState endState)
		{
			// The short overload always registers a Line branch.
			return Register(id, owner, startState, operation, endState, StatesStateMachineBranchBranchType.Line);
		}

		public static BuiltInBranch Register(Guid id, Guid owner, BuiltInState startState, BuiltInOperation operation, BuiltInState endState, StatesStateMachineBranchBranchType branchType)
		{
			// Only the id and the three referenced objects are checked; the owner is stored as
			// given, even when empty.
			if (id == Guid.Empty)
				throw Platform.Error.ArgumentNull("id");

			if (startState == null)
				throw Platform.Error.ArgumentNull("startState");

			if (operation == null)
				throw Platform.Error.ArgumentNull("operation");

			if (endState == null)
				throw Platform.Error.ArgumentNull("endState");

			lock (RegisteredBranches)
			{
				if (RegisteredBranches.ContainsKey(id))
					throw ObjectModelError.BranchAlreadyRegistered(operation.LocalizedName);

				// This check and the increment below run inside the same lock, so two threads
				// cannot receive the same index.
				if (LastPropertyIndex == MaxPropertyIndex)
					throw ObjectModelError.TooManyBranchesRegistered(operation.LocalizedName);

				// The post-increment gives the current counter to this branch: the first
				// registration gets 0 and the counter moves to 1.
				var branch = new BuiltInBranch(id, owner, LastPropertyIndex++, startState, operation, endState, branchType);
				RegisteredBranches.Add(id, branch);

				return branch;
			}
		}

		internal static BuiltInBranch[] GetRegistered(Guid owner)
		{
			// Filtering happens under the lock and the result is a new array, so callers can
			// iterate it while other threads register more branches.
			var result = new List<BuiltInBranch>();
			lock (RegisteredBranches)
			{
				foreach (var item in RegisteredBranches)
				{
					if (item.Value.Owner == owner)
						result.Add(item.Value);
				}
			}

			return result.ToArray();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			// Produces text such as "S1 -> S2 (Op)", and "?" stands in for any missing part.
			sb.Append(startState != null ? startState.ToString() : "?");
			sb.Append(" -> ");
			sb.Append(endState != null ? endState.ToString() : "?");
			sb.AppendFormat(" ({0})", operation != null ? operation.ToString() : "?");

			return sb.Length > 0 ? sb.ToString() : base.ToString();
		}
	}
}
