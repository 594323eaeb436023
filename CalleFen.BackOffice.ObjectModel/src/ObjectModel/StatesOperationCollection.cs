namespace CalleFen.BackOffice.ObjectModel
{
	using System;
	using System.Diagnostics;
	using System.Linq;

	using CalleFen.Platform;
	using CalleFen.Platform.ObjectModel;

	/// <summary>
	/// Specialized <see cref="ObjectCollection{T}"/> for list of operations for the state. 
	/// </summary>
	public sealed class StatesOperationCollection : ObjectCollection<StatesOperation>
	{
		/// <summary>
		/// Per instance, so only concurrent initialization of this same collection is serialized.
		/// </summary>
		private object lockObject = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="StatesOperationCollection"/> class.
		/// </summary>
		public StatesOperationCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StatesOperationCollection"/> class.
		/// </summary>
		/// <param name="initialData">The initial data.</param>
		public StatesOperationCollection(ObjectCollectionInitializationData initialData)
			: base(initialData)
		{
		}

		#region -- ObjectCollection<T> Members --
		/// <summary>
		/// Ensures that the collection is initialized.
		/// </summary>
		protected override void EnsureInitialized()
		{
			// Checking IsInitialized inside the lock lets a second caller that waited find the
			// work done and return without adding operations twice.
			lock (lockObject)
			{
				if (this.IsInitialized)
					return;

				// Stored items are loaded first, so built-in operations already saved for the
				// state are found below and not added again.
				base.EnsureInitialized();

				// Operations registered for the root card type apply to every state; those for the
				// specific kind's card type follow.
				foreach (BuiltInOperation operation in BuiltInOperation.GetRegistered(BaseCard.RootCardTypeId))
				{
					RegisterBuiltInOperation(operation);
				}

				var statesCardKind = this.GetParent<StatesCardKindStateSetting>();
				// With no kind, only the root card type operations are offered.
				if (statesCardKind.Kind != null)
				{
					foreach (BuiltInOperation operation in BuiltInOperation.GetRegistered(statesCardKind.Kind.KindsCardType.CardTypeId))
					{
						RegisterBuiltInOperation(operation);
					}
				}
			}
		}
		#endregion

		private void RegisterBuiltInOperation(BuiltInOperation builtInOperation)
		{
			// A failure for one operation, such as SingleOrDefault finding duplicates, is traced
			// and skipped so the other operations are still registered.
			try
			{
				// Items are matched on the built-in operation id, so each built-in operation
				// appears at most once.
				StatesOperation existing = this.Items.SingleOrDefault(item => item.BuiltInOperation.Equals(builtInOperation.Id));
				if (existing == null)
				{
					StatesOperation operation = new StatesOperation();
					operation.DefaultName = builtInOperation.Name;
					operation.EditModeOnly = builtInOperation.CardEditModeOnly;
					operation.BuiltInOperation = builtInOperation.Id;
					operation.OperationNames.AddRange(builtInOperation.GetLocalizedNames());

					this.AddItem(operation);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
		}
	}
}
