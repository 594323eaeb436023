/*
 * Keeps per-card-kind state machine settings in a shared StatesDictionary and provides four kinds
 * of work on them: lookups of settings, states, operations and branches; creation of settings,
 * states, operations and branches with generated default names; checks of whether an operation may
 * run on a card in its current state; and state transitions that save the card and start business
 * processes. Most lookups go through GetPreferredCardKindSetting, which first maps a kind to its
 * preferred kind through IKindService. Permission checks have two tiers, and the Full variants ask
 * IAccessCheckingService only after the state machine allows. A state change first compares the
 * card's in-memory state with its stored system data, then sets the end state and saves, then
 * starts processes, collecting their errors into a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence.ObjectManager;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.StorageServer;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	using System.Diagnostics;
	using System.Text;

	internal sealed class StateService : ContextService, IStateService
	{
		/// <summary>
		/// This property is resolved from the context on every access, unlike Layouts below, which
		/// is cached.
		/// </summary>
		public StatesDictionary StatesDictionary => Context.GetObject<StatesDictionary>(RefStates.ID);

		/// <summary>
		/// Backing field for the lazily loaded layouts object; it stays null until Layouts is first
		/// read.
		/// </summary>
		private Layouts layouts;
		/// <summary>
		/// Loaded on first read and then kept for the service's lifetime, so later changes to the
		/// stored layouts object are not picked up. Only CanDeleteOperation uses it.
		/// </summary>
		private Layouts Layouts
		{
			get
			{
				if (layouts == null)
				{
					layouts = Context.GetObject<Layouts>(RefLayouts.ID);
				}
				return layouts;
			}
		}

		/// <summary>
		/// These service properties resolve from the context on each access and cache nothing.
		/// </summary>
		private IAccessCheckingService AccessCheckingService => Context.GetService<IAccessCheckingService>();

		private IKindService KindService => Context.GetService<IKindService>();

		private IStaffService StaffService => Context.GetService<IStaffService>();

		private IBaseCardService BaseCardService => Context.GetService<IBaseCardService>();

		#region IStateService Members

		/// <summary>
		/// Returns the preferred kind's setting, or creates one with a new layout when none exists.
		/// If the preferred kind is null, lookup yields null and CreateKindStateSetting throws
		/// ArgumentNull.
		/// </summary>
		public StatesCardKindStateSetting GetOrCreatePreferredCardKindSetting(KindsCardKind cardKind)
		{
			var preferredCardKind = KindService.GetPreferredCardKind(cardKind);
			var kindSetting = GetKindStateSetting(preferredCardKind);
			if (kindSetting == null)
			{
				kindSetting = CreateKindStateSetting(preferredCardKind);
			}
			return kindSetting;
		}

		/// <summary>
		/// Read-only counterpart of the method above; it returns null when the preferred kind has
		/// no setting.
		/// </summary>
		public StatesCardKindStateSetting GetPreferredCardKindSetting(KindsCardKind cardKind)
		{
			var preferredCardKind = KindService.GetPreferredCardKind(cardKind);
			return GetKindStateSetting(preferredCardKind);
		}

		/// <summary>
		/// Matches kinds by object ref Id, so a different instance of the same kind still matches.
		/// Settings with a null Kind are skipped, and if several settings match, the first one is
		/// returned.
		/// </summary>
		public StatesCardKindStateSetting GetKindStateSetting(KindsCardKind cardKind)
		{
			if (cardKind == null)
				return null;

			var cardKindid = Context.GetObjectRef(cardKind).Id;
			var kindState = StatesDictionary.CardKindStateSettings
				.FirstOrDefault(item => item.Kind != null && Context.GetObjectRef(item.Kind).Id == cardKindid);

			if (kindState != null)
				EnsureInitialized(kindState);

			return kindState;
		}

		/// <summary>
		/// Looks up the given kind directly, not its preferred kind. It returns false when there is
		/// no setting or when the collection removal fails.
		/// </summary>
		public bool RemoveKindStateSetting(KindsCardKind cardKind)
		{
			var kindState = GetKindStateSetting(cardKind);

			return kindState != null && StatesDictionary.CardKindStateSettings.Remove(kindState);
		}

		/// <summary>
		/// The new layout is added to the dictionary's layout list and then assigned. Any layout
		/// the setting held before is replaced on the setting but stays in StateMachineLayouts.
		/// </summary>
		public StatesStateMachineLayout CreateStateMachineLayout(StatesCardKindStateSetting settings)
		{
			if (settings == null)
				throw Error.ArgumentNull("settings");

			var layout = new StatesStateMachineLayout(Context.GetService<UserSession>());
			StatesDictionary.StateMachineLayouts.Add(layout);

			settings.StateMachineLayout = layout;

			return layout;
		}

		/// <summary>
		/// With a null kind, this returns a new list of every state across all settings. Otherwise
		/// it returns the preferred setting's live States collection, so adding to the result
		/// changes the setting. A missing setting gives a detached empty list.
		/// </summary>
		public IList<StatesState> GetStates(KindsCardKind cardKind)
		{
			if (cardKind == null)
			{
				return new List<StatesState>(StatesDictionary.CardKindStateSettings.SelectMany(x => x.States));
			}

			var setting = GetPreferredCardKindSetting(cardKind);

			return setting == null
				? new List<StatesState>()
				: setting.States;
		}

		/// <summary>
		/// The new state is flagged Dynamic. GetDefaultStateName looks the setting up with Single
		/// by Kind, so it throws if the setting is not in the dictionary or its kind appears in
		/// more than one setting.
		/// </summary>
		public StatesState AddState(StatesCardKindStateSetting kindStateSettings)
		{
			if (kindStateSettings == null)
				throw Error.ArgumentNull("kindStateSettings");

			var kind = kindStateSettings.Kind;

			var state = new StatesState
			{
				DefaultName = GetDefaultStateName(kind),
				Dynamic = true
			};

			kindStateSettings.States.Add(state);

			return state;
		}

		/// <summary>
		/// Checks run in this order: null state, negative id, the listed unsupported ids, then an
		/// empty name. Nothing stops a second name for a locale that already has one.
		/// </summary>
		public StatesStateName AddStateLocalizedName(StatesState state, int localeId, string name)
		{
			if (state == null)
			{
				throw Error.ArgumentNull("state");
			}

			if (localeId < 0)
			{
				throw Error.ArgumentOutOfRange("localeId", "Locale id must be non negative value");
			}

			switch (localeId)
			{
				case 0:
				case 1024:
				case 2048:
				case 3072:
				case 4096:
					throw Error.NotSupported("Culture '{0}' not supported", localeId);
			}

			if (string.IsNullOrEmpty(name))
			{
				throw Error.ArgumentNull("name");
			}

			var stateName = new StatesStateName { LocaleID = localeId, Name = name };
			state.StateNames.Add(stateName);

			return stateName;
		}

		/// <summary>
		/// Like GetOperations, this returns the live collection, or a fresh empty list when the
		/// kind has no setting.
		/// </summary>
		public IList<StatesStateMachineBranch> GetStateMachineBranches(KindsCardKind cardKind)
		{
			var setting = GetPreferredCardKindSetting(cardKind);

			return setting == null
				? new List<StatesStateMachineBranch>()
				: setting.StateMachineBranches;
		}

		/// <summary>
		/// The end state may be null; only the setting, start state and operation are required. The
		/// branch is not compared with existing ones, so duplicates can be added.
		/// </summary>
		public StatesStateMachineBranch AddBranch(StatesCardKindStateSetting kindStateSettings, StatesState startState, StatesState endState, StatesOperation operation)
		{
			if (kindStateSettings == null)
				throw Error.ArgumentNull("kindStateSettings");

			if (startState == null)
				throw Error.ArgumentNull("startState");

			if (operation == null)
				throw Error.ArgumentNull("operation");

			var branch = new StatesStateMachineBranch
			{
				StartState = startState,
				Operation = operation,
				EndState = endState
			};

			kindStateSettings.StateMachineBranches.Add(branch);

			return branch;
		}

		/// <summary>
		/// Builds an AND query on the start state's ref Id and on BranchType equal to 1. The script
		/// variant below is identical except that it matches BranchType 2.
		/// </summary>
		public IEnumerable<StatesStateMachineBranch> FindLineBranchesByStartState(StatesState state)
		{
			if (state == null)
			{
				throw Error.ArgumentNull("state");
			}

			var queryObject = new QueryObject();
			queryObject.Operation = QueryOperation.And;
			queryObject.AddCriterion(StatesStateMachineBranch.StartStateProperty.Name, Context.GetObjectRef(state).Id);
			queryObject.AddCriterion(StatesStateMachineBranch.BranchTypeProperty.Name, 1, CompareOperation.Equal);
			
			return Context.FindObjects<StatesStateMachineBranch>(queryObject);
		}

		public IEnumerable<StatesStateMachineBranch> FindScriptBranchesByStartState(StatesState state)
		{
			if (state == null)
			{
				throw Error.ArgumentNull("state");
			}

			var queryObject = new QueryObject();
			queryObject.Operation = QueryOperation.And;
			queryObject.AddCriterion(StatesStateMachineBranch.StartStateProperty.Name, Context.GetObjectRef(state).Id);
			queryObject.AddCriterion(StatesStateMachineBranch.BranchTypeProperty.Name, 2, CompareOperation.Equal);

			return Context.FindObjects<StatesStateMachineBranch>(queryObject);
		}

		/// <summary>
		/// First queries for a branch by start state Id and built-in branch Id. If none is found,
		/// it scans the branches of the state's parent setting, matching by start state object id
		/// and by the built-in ids of the end state and operation. Example: a branch from the state
		/// whose end state has BuiltInState equal to builtInBranch.EndState.Id and whose operation
		/// matches builtInBranch.Operation.Id is returned.
		/// </summary>
		public StatesStateMachineBranch FindBranchByBuiltIn(BuiltInBranch builtInBranch, StatesState state)
		{
			if (builtInBranch == null)
			{
				throw Error.ArgumentNull("builtInBranch");
			}

			if (state == null)
			{
				throw Error.ArgumentNull("state");
			}

			var queryObject = new QueryObject();
			queryObject.Operation = QueryOperation.And;
			queryObject.AddCriterion(StatesStateMachineBranch.StartStateProperty.Name, Context.GetObjectRef(state).Id);
			queryObject.AddCriterion(StatesStateMachineBranch.BuiltInBranchProperty.Name, builtInBranch.Id);

			var branch = Context.FindObject<StatesStateMachineBranch>(queryObject);
			if (branch == null)
			{
				branch = ObjectHelper.GetParent<StatesCardKindStateSetting>(state)
					.StateMachineBranches.FirstOrDefault(
						br => br.StartState != null && br.StartState.GetObjectId() == state.GetObjectId() &&
							  br.EndState != null && br.EndState.BuiltInState == builtInBranch.EndState.Id &&
							  br.Operation != null && br.Operation.BuiltInOperation == builtInBranch.Operation.Id);
			}

			return branch;
		}

		public IList<StatesOperation> GetOperations(KindsCardKind cardKind)
		{
			var setting = GetPreferredCardKindSetting(cardKind);

			return setting == null
				? new List<StatesOperation>()
				: setting.Operations;
		}

		/// <summary>
		/// Computes the default name here, but the overload it calls still checks that name for a
		/// collision and adds a suffix if needed.
		/// </summary>
		public StatesOperation AddOperation(StatesCardKindStateSetting kindStateSettings, bool editModeOnly)
		{
			if (kindStateSettings == null)
				throw Error.ArgumentNull("kindStateSettings");

			return AddOperation(kindStateSettings, GetDefaultOperationName(kindStateSettings.Kind), editModeOnly);
		}

		public StatesOperation AddOperation(StatesCardKindStateSetting kindStateSettings, string name, bool editModeOnly)
		{
			if (kindStateSettings == null)
				throw Error.ArgumentNull("kindStateSettings");

			// An empty name falls back to the generated default name.
			name = !string.IsNullOrEmpty(name) ? name : GetDefaultOperationName(kindStateSettings.Kind);

			// The collision check compares DefaultName without regard to case. Example: if "Sign"
			// and "sign1" exist, GenerateOperationName tries "Sign1", which collides, and then
			// returns "Sign2".
			name = !kindStateSettings.Operations.Any(s => string.Equals(s.DefaultName, name, StringComparison.OrdinalIgnoreCase))
				? name : GenerateOperationName(kindStateSettings, name, 1);

			var operation = new StatesOperation
			{
				DefaultName = name,
				EditModeOnly = editModeOnly
			};

			kindStateSettings.Operations.Add(operation);

			return operation;
		}

		/// <summary>
		/// Uses the same validation order and the same rejected ids as AddStateLocalizedName.
		/// Duplicate locales are not checked.
		/// </summary>
		public StatesOperationName AddOperationLocalizedName(StatesOperation operation, int localeId, string name)
		{
			if (operation == null)
			{
				throw Error.ArgumentNull("operation");
			}

			if (localeId < 0)
			{
				throw Error.ArgumentOutOfRange("localeId", "Locale id must be non negative value");
			}

			switch (localeId)
			{
				case 0:
				case 1024:
				case 2048:
				case 3072:
				case 4096:
					throw Error.NotSupported("Culture '{0}' not supported", localeId);
			}

			if (string.IsNullOrEmpty(name))
			{
				throw Error.ArgumentNull("name");
			}

			var operationName = new StatesOperationName { LocaleID = localeId, Name = name };
			operation.OperationNames.Add(operationName);

			return operationName;
		}

		/// <summary>
		/// Same validation as the name variant. The description text is stored in the Name property
		/// of the description object.
		/// </summary>
		public StatesOperationDescription AddOperationLocalizedDescription(StatesOperation operation, int localeId, string name)
		{
			if (operation == null)
			{
				throw Error.ArgumentNull("operation");
			}

			if (localeId < 0)
			{
				throw Error.ArgumentOutOfRange("localeId", "Locale id must be non negative value");
			}

			switch (localeId)
			{
				case 0:
				case 1024:
				case 2048:
				case 3072:
				case 4096:
					throw Error.NotSupported("Culture '{0}' not supported", localeId);
			}

			if (string.IsNullOrEmpty(name))
			{
				throw Error.ArgumentNull("name");
			}

			var operationDescription = new StatesOperationDescription() { LocaleID = localeId, Name = name };
			operation.OperationDescriptions.Add(operationDescription);

			return operationDescription;

		}

		/// <summary>
		/// A built-in operation (non-empty BuiltInOperation) and an operation that belongs to no
		/// setting both give false. Otherwise the operation can be deleted unless a layout property
		/// of the same card kind uses it as its EditOperation.
		/// </summary>
		public bool CanDeleteOperation(StatesOperation operation)
		{
			if (operation == null)
			{
				throw Error.ArgumentNull("operation");
			}

			if (operation.BuiltInOperation != Guid.Empty)
			{
				return false;
			}

			var setting = StatesDictionary.CardKindStateSettings.FirstOrDefault(item => item.Operations.Contains(operation));
			if (setting == null)
			{
				return false;
			}

			var kindsSetting = Layouts.CardKindSettings.FirstOrDefault(item => item.CardKind == setting.Kind);

			return kindsSetting == null || kindsSetting.Properties.FirstOrDefault(item => item.EditOperation == operation) == null;
		}

		/// <summary>
		/// Returns false when the card has no kind or no setting. A card with no state is allowed
		/// only if the setting defines no states. Otherwise the operation is allowed when some
		/// branch starts at the card's state with this operation, compared by ref Id. Example:
		/// branch A-Op-&gt;B; a card in A gives true, a card in B gives false.
		/// </summary>
		public bool IsOperationAllowed(StatesOperation operation, BaseCard baseCard)
		{
			if (operation == null)
				throw Error.ArgumentNull("operation");

			if (baseCard == null)
				throw Error.ArgumentNull("baseCard");

			if (baseCard.SystemInfo == null || baseCard.SystemInfo.CardKind == null)
				return false;

			var kindStateSetting = GetPreferredCardKindSetting(baseCard.SystemInfo.CardKind);
			if (kindStateSetting == null)
				return false;

			if (baseCard.SystemInfo.State == null)
				return kindStateSetting.States.Count == 0;

			var operationId = Context.GetObjectRef(operation).Id;
			var baseCardStateId = Context.GetObjectRef(baseCard.SystemInfo.State).Id;

			return kindStateSetting.StateMachineBranches.Any(item =>
		Context.GetObjectRef(item.Operation).Id == operationId &&
				Context.GetObjectRef(item.StartState).Id == baseCardStateId);
		}

		/// <summary>
		/// A built-in operation that is not mapped in the kind's setting counts as allowed. A
		/// mapped one goes through the state-machine check above.
		/// </summary>
		public bool IsOperationAllowed(BuiltInOperation builtInOperation, BaseCard baseCard)
		{
			if (builtInOperation == null)
				throw Error.ArgumentNull("builtInOperation");

			if (baseCard == null)
				throw Error.ArgumentNull("baseCard");

			if (baseCard.SystemInfo == null || baseCard.SystemInfo.CardKind == null)
				return false;

			var operation = FindOperationByBuiltIn(builtInOperation, baseCard);
			if (operation == null)
				return true;

			return IsOperationAllowed(operation, baseCard);
		}

		/// <summary>
		/// The state-machine check runs first; the access check is consulted only when it passes.
		/// </summary>
		public bool IsOperationAllowedFull(StatesOperation operation, BaseCard baseCard)
		{
			if (operation == null)
				throw Error.ArgumentNull("operation");

			if (baseCard == null)
				throw Error.ArgumentNull("baseCard");

			if (!IsOperationAllowed(operation, baseCard))
				return false;

			return AccessCheckingService.IsOperationAllowed(baseCard, operation);
		}

		/// <summary>
		/// Unlike the non-Full built-in overload, this has no early SystemInfo/CardKind check. An
		/// unmapped built-in operation returns true and skips the access check.
		/// </summary>
		public bool IsOperationAllowedFull(BuiltInOperation builtInOperation, BaseCard baseCard)
		{
			if (builtInOperation == null)
				throw Error.ArgumentNull("builtInOperation");

			if (baseCard == null)
				throw Error.ArgumentNull("baseCard");

			var operation = FindOperationByBuiltIn(builtInOperation, baseCard);
			if (operation == null)
				return true;

			if (!IsOperationAllowed(operation, baseCard))
				return false;

			return AccessCheckingService.IsOperationAllowed(baseCard, operation);
		}

		/// <summary>
		/// The batch methods choose one strategy per card, so the per-operation loop does not
		/// repeat the kind and state decisions.
		/// </summary>
		private delegate bool OperationAllowedDelegate(StatesOperation operation, StatesStateMachineBranchCollection branches, StatesState state);

		private bool AllwaysAllowed(StatesOperation operation, StatesStateMachineBranchCollection branches, StatesState state)
		{
			return true;
		}

		private bool AllwaysDisallowed(StatesOperation operation, StatesStateMachineBranchCollection branches, StatesState state)
		{
			return false;
		}

		/// <summary>
		/// Compares operation and start state with == on the objects themselves, not by ref Id as
		/// IsOperationAllowed does.
		/// </summary>
		private bool ComputeAllowed(StatesOperation operation, StatesStateMachineBranchCollection branches, StatesState state)
		{
			return branches.Any(item => item.Operation == operation && item.StartState == state);
		}

		/// <summary>
		/// Applies IsOperationAllowed's rules to a batch. No setting makes every entry false. No
		/// state with no defined states makes every entry true. Otherwise each built-in operation
		/// maps through FindBuiltInOperation, and unmapped ones are true. Duplicate operations in
		/// the input make Dictionary.Add throw.
		/// </summary>
		public IDictionary<BuiltInOperation, bool> AreOperationsAllowed(IEnumerable<BuiltInOperation> builtInOperations, BaseCard baseCard)
		{
			if (builtInOperations == null)
				throw Error.ArgumentNull("builtInOperations");

			if (baseCard == null)
				throw Error.ArgumentNull("baseCard");

			var builtInOperationsHash = new Dictionary<BuiltInOperation, bool>();

			var cardSystemInfo = baseCard.SystemInfo;
			StatesCardKindStateSetting kindStateSettings = null;
			StatesStateMachineBranchCollection stateMachineBranches = null;
			StatesState state = null;
			
			if (cardSystemInfo != null && cardSystemInfo.CardKind != null)
			{
				kindStateSettings = GetPreferredCardKindSetting(cardSystemInfo.CardKind);
			}

			OperationAllowedDelegate operationAllowed = null;

			if (kindStateSettings == null)
			{
				operationAllowed = AllwaysDisallowed;
			}
			else
			{
				// When a setting exists, the card's kind was non-null, so cardSystemInfo is
				// non-null here.
				state = cardSystemInfo.State;
				if (state == null && kindStateSettings.States.Count == 0)
				{
					operationAllowed = AllwaysAllowed;
				}
				else
				{
					operationAllowed = ComputeAllowed;
					stateMachineBranches = kindStateSettings.StateMachineBranches;
				}
			}

			// The first two cases use constants instead of the delegate. stateMachineBranches is
			// non-null only when ComputeAllowed was chosen, which marks the case that needs
			// per-operation mapping.
			foreach (var operation in builtInOperations)
			{
				if (kindStateSettings == null)
				{
					builtInOperationsHash.Add(operation, false);
				}
				else if (stateMachineBranches != null)
				{
					var stateOperation = kindStateSettings.FindBuiltInOperation(operation);
					builtInOperationsHash.Add(operation, stateOperation == null || operationAllowed(stateOperation, stateMachineBranches, state));
				}
				else
				{
					builtInOperationsHash.Add(operation, true);
				}
			}

			return builtInOperationsHash;
		}

		/// <summary>
		/// Here the delegate is called for every operation. For the two constant strategies the
		/// branches argument stays null, and those strategies ignore it.
		/// </summary>
		public IDictionary<StatesOperation, bool> AreOperationsAllowed(IEnumerable<StatesOperation> statesOperations, BaseCard baseCard)
		{
			if (statesOperations == null)
				throw Error.ArgumentNull("statesOperations");

			if (baseCard == null)
				throw Error.ArgumentNull("baseCard");

			var statesOperationsHash = new Dictionary<StatesOperation, bool>();

			var cardSystemInfo = baseCard.SystemInfo;
			StatesCardKindStateSetting kindStateSettings = null;
			StatesStateMachineBranchCollection stateMachineBranches = null;
			StatesState state = null;

			if (cardSystemInfo != null && cardSystemInfo.CardKind != null)
			{
				kindStateSettings = GetPreferredCardKindSetting(cardSystemInfo.CardKind);
			}

			OperationAllowedDelegate operationAllowed = null;

			if (kindStateSettings == null)
			{
				operationAllowed = AllwaysDisallowed;
			}
			else
			{
				state = cardSystemInfo.State;
				if (state == null && kindStateSettings.States.Count == 0)
				{
					operationAllowed = AllwaysAllowed;
				}
				else
				{
					operationAllowed = ComputeAllowed;
					stateMachineBranches = kindStateSettings.StateMachineBranches;
				}
			}

			foreach (var operation in statesOperations)
			{
				statesOperationsHash.Add(operation, operationAllowed(operation, stateMachineBranches, state));
			}

			return statesOperationsHash;
		}

		/// <summary>
		/// Calls the access service only for entries the state machine allowed; entries it denied
		/// stay false. Keys are the same as in the batch result.
		/// </summary>
		public IDictionary<BuiltInOperation, bool> AreOperationsAllowedFull(IEnumerable<BuiltInOperation> builtInOperations, BaseCard baseCard)
		{
			if (builtInOperations == null)
				throw Error.ArgumentNull("builtInOperations");

			if (baseCard == null)
				throw Error.ArgumentNull("baseCard");

			var builtInOperationsHash = new Dictionary<BuiltInOperation, bool>();

			foreach (var defaultAllowResult in AreOperationsAllowed(builtInOperations, baseCard))
			{
				builtInOperationsHash.Add(defaultAllowResult.Key, defaultAllowResult.Value ? AccessCheckingService.IsOperationAllowed(baseCard, defaultAllowResult.Key) : false);
			}

			return builtInOperationsHash;
		}

		public IDictionary<StatesOperation, bool> AreOperationsAllowedFull(IEnumerable<StatesOperation> statesOperations, BaseCard baseCard)
		{
			if (statesOperations == null)
				throw Error.ArgumentNull("statesOperations");

			if (baseCard == null)
				throw Error.ArgumentNull("baseCard");

			var statesOperationsHash = new Dictionary<StatesOperation, bool>();

			foreach (var defaultAllowResult in AreOperationsAllowed(statesOperations, baseCard))
			{
				statesOperationsHash.Add(defaultAllowResult.Key, defaultAllowResult.Value ? AccessCheckingService.IsOperationAllowed(baseCard, defaultAllowResult.Key) : false);
			}

			return statesOperationsHash;
		}

		/// <summary>
		/// Delegates using the card's kind and returns null when the preferred kind has no setting.
		/// </summary>
		public StatesOperation FindOperationByBuiltIn(BuiltInOperation builtInOperation, BaseCard baseCard)
		{
			return FindOperationByBuiltIn(builtInOperation, baseCard.SystemInfo.CardKind);
		}

		public StatesOperation FindOperationByBuiltIn(BuiltInOperation builtInOperation, KindsCardKind kind)
		{
			var stateSetting = GetPreferredCardKindSetting(kind);
			if (stateSetting == null)
			{
				return null;
			}

			return stateSetting.FindBuiltInOperation(builtInOperation);
		}

		public StatesState FindStateByBuiltIn(BuiltInState builtInState, BaseCard baseCard)
		{
			return FindStateByBuiltIn(builtInState, baseCard.SystemInfo.CardKind);
		}

		public StatesState FindStateByBuiltIn(BuiltInState builtInState, KindsCardKind kind)
		{
			var stateSetting = GetPreferredCardKindSetting(kind);
			if (stateSetting == null)
			{
				return null;
			}

			return stateSetting.FindBuiltInState(builtInState);
		}

		/// <summary>
		/// Returns an empty string when there is no setting or the setting has no layout; otherwise
		/// it returns the layout's LayoutXml.
		/// </summary>
		public string GetStateMachineLayout(KindsCardKind cardKind)
		{
			var page = GetPreferredCardKindSetting(cardKind);
			return page == null || page.StateMachineLayout == null ? string.Empty : page.StateMachineLayout.LayoutXml;
		}

		/// <summary>
		/// The short form always asks for business processes to be started and discards their error
		/// text.
		/// </summary>
		void IStateService.ChangeState(BaseCard card, StatesStateMachineBranch branch)
		{
			string errorsStartProcesses;
			((IStateService)this).ChangeState(card, branch, true, out errorsStartProcesses);
		}

		/// <summary>
		/// Validates the arguments and forwards to the private overload, which decides for itself
		/// which processes can start.
		/// </summary>
		void IStateService.ChangeState(BaseCard card, StatesStateMachineBranch branch, bool startBusinessProcess, out string startBusinessProcessErrors)
		{
			if (card == null)
			{
				throw ServiceError.ArgumentNull("card");
			}

			if (branch == null)
			{
				throw ServiceError.ArgumentNull("branch");
			}

			ChangeState(card, branch, startBusinessProcess, out startBusinessProcessErrors);
		}

		/// <summary>
		/// Forwards to the private overload that starts exactly the processes the caller chose.
		/// </summary>
		void IStateService.ChangeState(BaseCard card, StatesStateMachineBranch branch, IEnumerable<KindsCardProcess> checkedProcessesToStart, out string startBusinessProcessErrors)
		{
			if (card == null)
			{
				throw ServiceError.ArgumentNull("card");
			}

			if (branch == null)
			{
				throw ServiceError.ArgumentNull("branch");
			}

			ChangeState(card, branch, checkedProcessesToStart, out startBusinessProcessErrors);
		}

		void IStateService.ChangeState(BaseCard card, StatesState endState)
		{
			string errorsStartProcesses;
			((IStateService)this).ChangeState(card, endState, true, out errorsStartProcesses);
		}

		/// <summary>
		/// Picks the first branch of the preferred setting that goes from the card's current state
		/// to endState, comparing states by reference. If none exists, it traces the card, kind,
		/// both states and a fresh StateValidating result, then throws InvalidOperation.
		/// </summary>
		void IStateService.ChangeState(BaseCard card, StatesState endState, bool startBusinessProcess, out string startBusinessProcessErrors)
		{
			if (card == null)
				throw Error.ArgumentNull("card");

			if (endState == null)
				throw Error.ArgumentNull("endState");

			var branch = GetPreferredCardKindSetting(card.SystemInfo.CardKind).StateMachineBranches.FirstOrDefault(
				br => br.StartState == card.SystemInfo.State &&
					br.EndState == endState);

			if (branch == null)
			{
				var kind = card.SystemInfo.CardKind;
				var state = card.SystemInfo.State;

				TraceMessage($"ChangeState error details: card id='{card.GetObjectId()}' '{card.Description}'");
				if (kind != null)
				{
					TraceMessage($"ChangeState error details: kind id='{kind.GetObjectId()}' '{kind.Name}'");
				}
				else
				{
					TraceMessage("ChangeState error details: kind is null");
				}

				if (state != null)
				{
					TraceMessage($"ChangeState Error details: startState id='{state.GetObjectId()}' '{state.LocalizedName}' ");
				}
				else
				{
					TraceMessage("ChangeState error details: startState is null");
				}

				TraceMessage($"ChangeState Error details: endState id='{endState.GetObjectId()}' '{endState.LocalizedName}' ");

				TraceMessage($"ChangeState Error details: state valid = '{StateValidating(card)}'");

				throw Error.InvalidOperation("Cannot found branch to change state");
			}

			ChangeState(card, branch, startBusinessProcess, out startBusinessProcessErrors);
		}
		#endregion

		/// <summary>
		/// Writes through Trace.TraceError with a local time prefix.
		/// </summary>
		private static void TraceMessage(string message)
		{
			Trace.TraceError($"{DateTime.Now} : {message}");
		}

		/// <summary>
		/// Appends index to name and recurses with the next index until no operation's DefaultName
		/// matches without regard to case.
		/// </summary>
		private string GenerateOperationName(StatesCardKindStateSetting kindStateSettings, string name, int index)
		{
			var ret = name + index.ToString();

			if (!kindStateSettings.Operations.Any(s => String.Equals(s.DefaultName, ret, StringComparison.OrdinalIgnoreCase)))
			{
				return ret;
			}
			else
			{
				return GenerateOperationName(kindStateSettings, name, ++index);
			}
		}

		/// <summary>
		/// Reads and discards Count on the three collections. Its only effect is whatever
		/// evaluating Count triggers on those collections.
		/// </summary>
		private static void EnsureInitialized(StatesCardKindStateSetting settings)
		{
			_ = settings.Operations.Count;
			_ = settings.StateMachineBranches.Count;
			_ = settings.States.Count;
		}

		/// <summary>
		/// Adds the new layout and the new setting to the dictionary and returns the setting;
		/// nothing is saved here.
		/// </summary>
		private StatesCardKindStateSetting CreateKindStateSetting(KindsCardKind cardKind)
		{
			if (cardKind == null)
				throw Error.ArgumentNull("cardKind");

			var kindStateSetting = new StatesCardKindStateSetting { Kind = cardKind };

			var stateMachineLayout = new StatesStateMachineLayout(Context.GetService<UserSession>());
			StatesDictionary.StateMachineLayouts.Add(stateMachineLayout);
			kindStateSetting.StateMachineLayout = stateMachineLayout;

			StatesDictionary.CardKindStateSettings.Add(kindStateSetting);
			EnsureInitialized(kindStateSetting);

			return kindStateSetting;
		}

		/// <summary>
		/// Starts with the resource template formatted with 1. Whenever an existing state's
		/// LocalizedName equals the candidate, it moves to the next number and restarts the scan (j
		/// = -1, then j++ gives 0). Example: names built from 2 and 1 exist in that order, so the
		/// result uses 3. The comparison is case-sensitive and culture-sensitive.
		/// </summary>
		private string GetDefaultStateName(KindsCardKind cardKind)
		{
			var kindStateSetting = StatesDictionary.CardKindStateSettings.Single(item => item.Kind == cardKind);

			var states = kindStateSetting.States;
			var i = 1;
			var defaultName = string.Format(Resources.State_DefaultName, i);

			for (var j = 0; j < states.Count(); j++)
			{
				if (string.Compare(states.ElementAt(j).LocalizedName, defaultName) == 0)
				{
					defaultName = string.Format(Resources.State_DefaultName, ++i);
					j = -1;
				}
			}

			return defaultName;
		}

		/// <summary>
		/// Same scan as GetDefaultStateName, over operations. It compares against LocalizedName,
		/// while AddOperation's collision check uses DefaultName.
		/// </summary>
		private string GetDefaultOperationName(KindsCardKind cardKind)
		{
			var kindStateSetting = StatesDictionary.CardKindStateSettings.Single(item => item.Kind == cardKind);

			var operations = kindStateSetting.Operations;
			var i = 1;
			var defaultName = string.Format(Resources.Operation_DefaultName, i);

			for (var j = 0; j < operations.Count(); j++)
			{
				if (string.Compare(operations.ElementAt(j).LocalizedName, defaultName) == 0)
				{
					defaultName = string.Format(Resources.Operation_DefaultName, ++i);
					j = -1;
				}
			}

			return defaultName;
		}

		/// <summary>
		/// Подтверждает, что состояние карточки не изменялось параллельно
		/// </summary>
		/// <param name="card">Карточка</param>
		/// <returns>true - состояние можно менять, false - нет</returns>
		private bool StateValidating(BaseCard card)
		{
			// Reads stored card data from IObjectManagerService when it is registered, otherwise
			// through the user session's card manager.
			var id = Context.GetObjectRef(card).Id;
			var os = Context.FindService<IObjectManagerService>();
			var currentCardState = os != null ?
				os.GetCardData(id, false) :
				Context.GetService<UserSession>().CardManager.GetCardData(id, false);

			// Looks for the section whose type alias is System without regard to case, and
			// refreshes its first row before reading State.
			var section = currentCardState.Sections.FirstOrDefault(item => string.Equals(item.Type.Alias, "System", StringComparison.OrdinalIgnoreCase));

			if (section != null)
			{
				if (section.Rows.Count > 0)
					section.FirstRow.Refresh();

				// Results: no section gives false, a null State value gives true, an unparsable
				// value gives false, and a parsed GUID gives true only when it equals the
				// in-memory state's ref Id.
				var reaStateIdObj = section.FirstRow["State"];
				if (reaStateIdObj == null)
					return true;

				Guid reaStateId;
				if (Guid.TryParse(reaStateIdObj.ToString(), out reaStateId))
				{
					var internalStateId = Context.GetObjectRef(card.SystemInfo.State).Id;

					return internalStateId == reaStateId;
				}
			}

			return false;
		}

		/// <summary>
		/// Производит смену состояния карточки (переход по ветке)
		/// </summary>
		/// <param name="card">Карточка</param>
		/// <param name="branch">Ветка перехода</param>
		/// <param name="startBusinessProcess">Флаг, указывающий на необходимоть запуска процессов</param>
		/// <param name="businessProcessErrors">Сообщения об ошибках при запуске бизнес-процессов</param>
		private void ChangeState(BaseCard card, StatesStateMachineBranch branch, bool startBusinessProcess, out string businessProcessErrors)
		{
			// Order of steps: validate the stored state, decide which processes may start (before
			// saving), set the end state and save, then start those processes. A failed save
			// leaves the new state on the card in memory.
			businessProcessErrors = null;
			IEnumerable<KindsCardProcess> kindsProcessesToStart = null;

			if (StateValidating(card) == false)
				throw Error.InvalidOperation("Card in incorrect state");

			// Выполняем проверку перед сохранением карточки, чтоб знать какие БП можно стартануть.
			if (startBusinessProcess)
			{
				var getBusinessProcessesToStart = BaseCardService.GetBusinessProcessesToStart(card, branch);
				kindsProcessesToStart = new List<KindsCardProcess>();
				var errors = new System.Text.StringBuilder();
				foreach (var businessProcess in getBusinessProcessesToStart)
				{
					if (BaseCardService.CanStartBusinessProcess(card, businessProcess, out businessProcessErrors))
					{
						((List<KindsCardProcess>)kindsProcessesToStart).Add(businessProcess);
					}
					else
					{
						errors.AppendLine(string.Format(Resources.StateService_StartProcessErrorDetail, businessProcess.Name,
							businessProcessErrors));
					}
				}

				// A non-empty error list gets a trailing blank line, so text from the later start
				// step is separated from it.
				if (errors.Length > 0)
				{
					errors.AppendLine();
				}
				businessProcessErrors = errors.ToString();
			}

			card.SystemInfo.State = branch.EndState;
			Context.SaveObject(card);

			if (startBusinessProcess)
			{
				string errMsg = string.Empty;
				// The list is created only when startBusinessProcess is true, which is also the
				// only case that reaches this point.
				if (kindsProcessesToStart != null && ((List<KindsCardProcess>)kindsProcessesToStart).Count > 0)
				{
					StartBusinessProcesses(card, kindsProcessesToStart, KindsCardProcessPolicy.StateBranch, out errMsg);
				}

				// Errors from starting processes are appended after the errors from the pre-check.
				if (!string.IsNullOrWhiteSpace(errMsg))
				{
					businessProcessErrors += errMsg;
				}

				// Протоколируем ошибки запуска
				if (!string.IsNullOrEmpty(businessProcessErrors))
				{
					// The combined text is wrapped in the resource template and written to the
					// trace; the caller receives the wrapped text.
					businessProcessErrors = string.Format(Resources.StateService_ErrorStartProcesses,
						businessProcessErrors);
					Trace.WriteLine(DateTime.Now + ", " + businessProcessErrors);
				}
			}
		}

		/// <summary>
		/// Производит смену состояния карточки (переход по ветке)
		/// </summary>
		/// <param name="card">Карточка</param>
		/// <param name="branch">Ветка перехода</param>
		/// <param name="checkedProcessesToStart">Набор виден, которые надо запустить.</param>
		/// <param name="businessProcessErrors">Сообщения об ошибках при запуске бизнес-процессов</param>
		private void ChangeState(BaseCard card, StatesStateMachineBranch branch, IEnumerable<KindsCardProcess> checkedProcessesToStart, out string businessProcessErrors)
		{
			// No CanStartBusinessProcess pre-check is made here; the caller's chosen processes are
			// started as given.
			if (StateValidating(card) == false)
				throw Error.InvalidOperation("Card in incorrect state");

			var oldState = card.SystemInfo.State;
			// When the end state has the same ref Id as the current one, only a state change
			// notification is raised, so a branch from a state to itself still marks the card as
			// changed.
			if (Context.GetObjectRef(card.SystemInfo.State).Id != Context.GetObjectRef(branch.EndState).Id)
			{
				card.SystemInfo.State = branch.EndState;
			}
			else
			{
				card.SystemInfo.RaiseStatePropertyChanged();
			}

			try
			{
				// Saves only when the object state service reports changed objects or reports this
				// card as changed.
				if (Context.GetService<IObjectStateService>().HasChangedObjects() ||
					Context.GetService<IObjectStateService>().IsObjectChanged(card))
				{
					Context.SaveObject(card);
				}
			}
			catch (Exception)
			{
				// On a failed save, the in-memory state is restored before rethrowing, and no
				// processes are started.
				card.SystemInfo.State = oldState;
				throw;
			}

			// errMsg comes back as an empty string when nothing failed, so the IsNullOrEmpty check
			// below skips wrapping.
			StartBusinessProcesses(card, checkedProcessesToStart, KindsCardProcessPolicy.StateBranch, out businessProcessErrors);

			if (!string.IsNullOrEmpty(businessProcessErrors))
			{
				businessProcessErrors = string.Format(Resources.StateService_ErrorStartProcesses,
					businessProcessErrors);
				Trace.WriteLine(DateTime.Now + ", " + businessProcessErrors);
			}
		}


		/// <summary>
		/// Starts each process on its own. A failure is recorded with the process name and the loop
		/// continues. A null list gives an empty errMsg.
		/// </summary>
		private void StartBusinessProcesses(BaseCard card, IEnumerable<KindsCardProcess> kindsCardProcesses,
			KindsCardProcessPolicy policy, out string errMsg)
		{
			var error = new StringBuilder();

			if (kindsCardProcesses != null)
			{
				foreach (var kindsCardProcess in kindsCardProcesses)
				{
					try
					{
						BaseCardService.StartBusinessProcess(card, kindsCardProcess, policy);
						try
						{
							// Accepts changes after each start, so one process's pending changes
							// are committed before the next one starts.
							Context.AcceptChanges();
						}
						catch (Exception e)
						{
							// Only StorageServerException with code 1376 (marked AccessDenied) is
							// traced at Verbose and swallowed. Any other exception is rethrown to
							// the outer catch, which records its message.
							if (e is StorageServerException && ((StorageServerException)e).ErrorCode == 1376) // AccessDenied
							{
                                // Бизнес-процесс создается в режиме стейтового сервиса, когда для стартующего пользователя изоляция выключенна. 
                                // В результате, при вызове Context.AcceptChanges, могут быть правки для карточки бизнес-процесса, даже если он был стартован под ролью Администратора.
                                CalleFen.Platform.Tracing.Trace.TraceError(TraceLevel.Verbose, nameof(StateService), "AccessDenied occured when call Context.AcceptChanges after start business process.", e);
							
                            }
							else
							{
								throw;
							}
						}
					}
					catch (Exception ex)
					{
						error.AppendLine(string.Format(Resources.StateService_StartProcessErrorDetail, kindsCardProcess.Name,
							ex.Message));
					}
				}
			}
			errMsg = error.ToString();
		}
	}
}
