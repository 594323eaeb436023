/*
 * Holds the state-machine branches of a card kind's state setting. The first time a new setting's
 * collection initializes, it is seeded with the built-in branches registered for that kind's card
 * type. A built-in branch becomes a real branch only when its start state, operation and end state
 * all resolve to objects already present in the parent setting's States and Operations.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using CalleFen.Platform.ObjectModel;
    using System.Linq;

    #region StatesStateMachineBranchCollection
    
    public sealed class StatesStateMachineBranchCollection : ObjectCollection<StatesStateMachineBranch>
    {
        /// <summary> 
        /// Конструктор класса новой коллекции.
        /// </summary>
        public StatesStateMachineBranchCollection() : base() { }


        /// <summary> 
        /// Конструктор класса новой коллекции загруженной из базы данных.
        /// </summary>
        public StatesStateMachineBranchCollection(ObjectCollectionInitializationData initialData) : base(initialData) { }


        protected override void EnsureInitialized()
        {
            // The seeding below runs only on a call where IsInitialized is still false.
            if (this.IsInitialized) return;

            base.EnsureInitialized();
            
            // Наполняем по умолчанию встроенными ветками
            StatesCardKindStateSetting parentSetting = ObjectHelper.GetParent<StatesCardKindStateSetting>(this);
            // Only new settings that already have a Kind are seeded, so this method leaves a
            // setting loaded from storage with the branches it was loaded with.
            if (this.GetObjectStateService().GetObjectState(parentSetting).IsNew() && parentSetting.Kind != null)
            {
                BuiltInBranch[] builtInBranchArray = BuiltInBranch.GetRegistered(parentSetting.Kind.KindsCardType.CardTypeId);
                for (int i = 0; i < builtInBranchArray.Length; i++)
                {
                    BuiltInBranch builtInBranch = builtInBranchArray[i];

                    // Built-ins already present are skipped by id, so a repeated pass adds no
                    // duplicates. SingleOrDefault throws if two items share the id, and the same
                    // holds for the state and operation lookups below.
                    StatesStateMachineBranch branch = this.Items.SingleOrDefault(item => item.BuiltInBranch.Equals(builtInBranch.Id));
                    if (branch == null)
                    {
                        StatesState startState = parentSetting.States.SingleOrDefault(item => item.BuiltInState.Equals(builtInBranch.StartState.Id));
                        if (startState != null)
                        {
                            StatesOperation operation = parentSetting.Operations.SingleOrDefault(item => item.BuiltInOperation.Equals(builtInBranch.Operation.Id));
                            if (operation != null)
                            {
                                StatesState endState = parentSetting.States.SingleOrDefault(item => item.BuiltInState.Equals(builtInBranch.EndState.Id));
                                // Example: if a built-in's end state is missing from States, that
                                // built-in is skipped silently, while the other entries in the
                                // array are still added.
                                if (endState != null)
                                {
                                    branch = new StatesStateMachineBranch()
                                    {
                                        BranchType = builtInBranch.BranchType,
                                        BuiltInBranch = builtInBranch.Id,
                                        StartState = startState,
                                        Operation = operation,
                                        EndState = endState
                                    };

                                    this.AddItem(branch);
                                }
                            }
                        }
                    }
                }
            }
        }
        
    }

    #endregion

}
