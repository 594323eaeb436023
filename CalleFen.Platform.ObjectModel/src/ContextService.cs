/*
 * Base for services bound to an ObjectContext: SetContext stores the context, then calls
 * OnInitialized; until it is set, Context falls back to StaticObjectContext.Current.
 */
namespace CalleFen.Platform.ObjectModel
{
	public abstract class ContextService :
		IContextService
	{
		#region Properties

		private ObjectContext context;

		public virtual ObjectContext Context
		{
			get { return context ?? (StaticObjectContext.Current); }
		}

		#endregion

		#region Methods

		void IContextService.SetContext(ObjectContext context)
		{
			this.context = context;
			this.OnInitialized();
		}

		protected virtual void OnInitialized()
		{ }

		#endregion
	}
}
