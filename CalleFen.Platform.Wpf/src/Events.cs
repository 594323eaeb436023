/*
 * Event arguments that carry the activate mode, flags and optional parameters of a card
 * activation. The "activated" variant is read-only. The "activating" variant adds a settable
 * ActionFlags, so a handler can replace its Save default.
 */
using System;
using CalleFen.Platform.CardHost;

namespace CalleFen.Platform.Wpf
{
	public class CardActivatedEventArgs : EventArgs
	{
		ActivateMode activateMode;
		ActivateFlags activateFlags;
		object activateParams;

		public CardActivatedEventArgs( ActivateMode activateMode, ActivateFlags activateFlags, object activateParams )
		{
			this.activateMode = activateMode;
			this.activateFlags = activateFlags;
			this.activateParams = activateParams;
		}

		public ActivateMode ActivateMode
		{
			get { return activateMode; }
		}
		public ActivateFlags ActivateFlags
		{
			get { return activateFlags; }
		}
		public object ActivateParams
		{
			get { return activateParams; }
		}
	}

	public class CardActivatingEventArgs : EventArgs
	{
		ActivateMode activateMode;
		ActivateFlags activateFlags;
		object activateParams;

		ActionFlags actionFlags;

		public CardActivatingEventArgs( ActivateMode activateMode, ActivateFlags activateFlags, object activateParams )
		{
			this.activateMode = activateMode;
			this.activateFlags = activateFlags;
			this.activateParams = activateParams;

			// Starts as Save, and stays that way unless a handler assigns another value through
			// the ActionFlags setter.
			this.actionFlags = ActionFlags.Save;
		}

		public ActivateMode ActivateMode
		{
			get { return activateMode; }
		}
		public ActivateFlags ActivateFlags
		{
			get { return activateFlags; }
		}
		public object ActivateParams
		{
			get { return activateParams; }
		}

		public ActionFlags ActionFlags
		{
			get { return actionFlags; }
			set { actionFlags = value; }
		}
	}
}
