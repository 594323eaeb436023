/*
 * Groups four independent action lists for accepting, accepted, rolling back and rolled back. Each
 * list is created the first time its property is read, so none of the properties returns null.
 */
namespace CalleFen.Platform.ObjectModel
{
	public class ObjectActionsList
	{
		private ActionList _acceptingActions;

		public ActionList AcceptingActions
		{
			get { return _acceptingActions ?? (_acceptingActions = new ActionList()); }
		}

		private ActionList _acceptedActions;

		public ActionList AcceptedActions
		{
			get { return _acceptedActions ?? (_acceptedActions = new ActionList()); }
		}

		private ActionList _rollbackingActions;

		public ActionList RollbackingActions
		{
			get { return _rollbackingActions ?? (_rollbackingActions = new ActionList()); }
		}

		private ActionList _rollbackedActions;

		public ActionList RollbackedActions
		{
			get { return _rollbackedActions ?? (_rollbackedActions = new ActionList()); }
		}
	}
}
