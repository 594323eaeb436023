/*
 * Declares aliases and Guid identifiers for RefStates and its eight sections: per-kind settings,
 * operations with LocaleID-keyed names and descriptions, states with their names, branches between
 * states, and state machine layouts. As in the other definitions, each section has an Alias equal
 * to its class name, field names equal to their identifiers, and a Guid ID initialized on first
 * use of that section.
 */
using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	public static class RefStates
	{
		public const string Alias = "RefStates";
		public static readonly System.Guid ID = new System.Guid("443F55F0-C8AB-4DD3-BCBD-5328C7C9D385");

		#region CardKindStateSettings sub-class
		public static class CardKindStateSettings
		{
			public const string Alias = "CardKindStateSettings";
			public const string Kind = "Kind";
			/// <summary>
			/// StateMachineLayout here has the same value as
			/// StateMachineLayouts.StateMachineLayout, though they are separate constants.
			/// </summary>
			public const string StateMachineLayout = "StateMachineLayout";
			public const string FirstState = "FirstState";
			public static readonly System.Guid ID = new System.Guid("AE4C7DE8-EA40-4358-B8A1-F8FA6AB654E4");
		}
		#endregion
		#region Operations sub-class
		public static class Operations
		{
			public const string Alias = "Operations";
			public const string EditModeOnly = "EditModeOnly";
			public const string DefaultName = "DefaultName";
			public const string BuiltInOperation = "BuiltInOperation";
			public static readonly System.Guid ID = new System.Guid("A5D22D25-435D-4F08-BF02-B4E9F778709F");
		}
		#endregion
		#region OperationNames sub-class
		/// <summary>
		/// OperationNames, OperationDescriptions and StateNames each declare LocaleID and Name with
		/// identical values, so code handling one can use the same strings for the others, with
		/// only Alias and ID changing.
		/// </summary>
		public static class OperationNames
		{
			public const string Alias = "OperationNames";
			public const string LocaleID = "LocaleID";
			public const string Name = "Name";
			public static readonly System.Guid ID = new System.Guid("5300774A-0DBA-437D-9ED5-90D1F5FECE49");
		}
		#endregion
		#region OperationDescriptions sub-class
		public static class OperationDescriptions
		{
			public const string Alias = "OperationDescriptions";
			public const string LocaleID = "LocaleID";
			public const string Name = "Name";
			public static readonly System.Guid ID = new System.Guid("196F0BB2-0DA5-46AD-AAD8-7AFEAE6A1402");
		}
		#endregion
		#region States sub-class
		public static class States
		{
			public const string Alias = "States";
			public const string DefaultName = "DefaultName";
			public const string Dynamic = "Dynamic";
			public const string BuiltInState = "BuiltInState";
			public static readonly System.Guid ID = new System.Guid("521B4477-DD10-4F57-A453-09C70ADB7799");
		}
		#endregion
		#region StateNames sub-class
		public static class StateNames
		{
			public const string Alias = "StateNames";
			public const string LocaleID = "LocaleID";
			public const string Name = "Name";
			public static readonly System.Guid ID = new System.Guid("DA37CA71-A977-48E9-A4FD-A2B30479E824");
		}
		#endregion
		#region StateMachineBranches sub-class
		public static class StateMachineBranches
		{
			public const string Alias = "StateMachineBranches";
			/// <summary>
			/// StartState, EndState and Operation are field-name strings only; they hold no
			/// reference to the States or Operations sections or to their Guid IDs.
			/// </summary>
			public const string StartState = "StartState";
			public const string EndState = "EndState";
			public const string Operation = "Operation";
			public const string BranchType = "BranchType";
			public const string Script = "Script";
			public const string Default = "Default";
			/// <summary>
			/// BuiltInBranch matches BuiltInOperation and BuiltInState only in naming pattern; each
			/// is its own string in its own section.
			/// </summary>
			public const string BuiltInBranch = "BuiltInBranch";
			public const string HotKey = "HotKey";
			public static readonly System.Guid ID = new System.Guid("AEF2EBB2-E7F9-4718-BAFC-8C081AFD47C6");
		}
		#endregion
		#region StateMachineLayouts sub-class
		public static class StateMachineLayouts
		{
			public const string Alias = "StateMachineLayouts";
			public const string StateMachineLayout = "StateMachineLayout";
			public const string StateMachineLayoutFileID = "StateMachineLayoutFileID";
			public static readonly System.Guid ID = new System.Guid("5449BE19-068B-4A80-9AA1-058B51D7941A");
		}
		#endregion
	}
}
