/*
 * Collection of StatesState items that, on first initialization, adds every built-in state
 * registered for the owning card kind's card type. EnsureInitialized runs the base loading under a
 * per-instance lock. It then finds the parent StatesCardKindStateSetting and adds each built-in
 * state that no loaded item already refers to. The state flagged First becomes the setting's
 * FirstState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Коллекция состояний.
    /// </summary>
    public sealed class StatesStateCollection : ObjectCollection<StatesState>
    {
        public StatesStateCollection()
        {
        }

        public StatesStateCollection(ObjectCollectionInitializationData initialData)
            : base(initialData)
        {
        }
        #region Custom code
        private object lockObject = new object();

        protected override void EnsureInitialized()
        {
            // The lock together with the IsInitialized check makes a repeated or concurrent call
            // on the same collection return without adding states twice.
            lock (lockObject)
            {
                if (this.IsInitialized)
                    return;

                base.EnsureInitialized();

                StatesCardKindStateSetting cardStateSetting = this.GetParent<StatesCardKindStateSetting>();

                // Without a Kind there is no card type to query, so only the items loaded by the
                // base remain.
                if (cardStateSetting.Kind != null)
                {                   
                    foreach (BuiltInState builtInState in BuiltInState.GetRegistered(cardStateSetting.Kind.KindsCardType.CardTypeId))
                    {
                        try
                        {
                            // Items are matched by BuiltInState Id. If two loaded items share that
                            // Id, SingleOrDefault throws, the catch writes it to Trace, and that
                            // built-in state is skipped.
                            if (this.Items.SingleOrDefault(item => item.BuiltInState.Equals(builtInState.Id)) == null)
                            {
                                // New states are not dynamic. Their default name is the built-in
                                // Name, or LocalizedName when Name is null or empty, and all
                                // localized names are copied into StateNames.
                                StatesState state = new StatesState
                                {
                                    DefaultName = !String.IsNullOrEmpty(builtInState.Name) ? builtInState.Name : builtInState.LocalizedName,
                                    Dynamic = false,
                                    BuiltInState = builtInState.Id
                                };

                                state.StateNames.AddRange(builtInState.GetLocalizedNames());
                                AddItem(state);

                                if (builtInState.First)
                                {
                                    cardStateSetting.FirstState = state;
                                }
                            }
                        }
                        catch (Exception trace)
                        {
                            // A failure for one built-in state is written to Trace, and the loop
                            // goes on with the next one.
                            System.Diagnostics.Trace.WriteLine(trace.ToString());
                        }
                    }
                }
            }
        }
#endregion
    }
}
