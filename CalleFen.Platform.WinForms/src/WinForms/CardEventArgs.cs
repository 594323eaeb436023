/*
 * Event arguments for card activation and closing. The activated arguments carry the mode, flags
 * and parameters that were passed in. The activating arguments add ActionFlags, which starts as
 * Save, and the closing arguments carry ActionFlags, which starts as DoDefault.
 */
using System;
using CalleFen.Platform.CardHost;

namespace CalleFen.Platform.WinForms
{
	public class CardActivatedEventArgs : EventArgs
	{
		private ActivateMode activateMode;
		private ActivateFlags activateFlags;
		private object activateParams;

		public CardActivatedEventArgs(ActivateMode activateMode, ActivateFlags activateFlags, object activateParams)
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

	/// <summary>
	/// Raised before activation. Handlers may change ActionFlags, which the host reads back.
	/// </summary>
	public class CardActivatingEventArgs : CardActivatedEventArgs
	{
		private ActionFlags actionFlags;

		public CardActivatingEventArgs(ActivateMode activateMode, ActivateFlags activateFlags, object activateParams)
			: base(activateMode, activateFlags, activateParams)
		{
			// Every handler of one event gets this same instance, so each sees the flags the
			// previous handler left.
			this.actionFlags = ActionFlags.Save;
		}

		public ActionFlags ActionFlags
		{
			get { return actionFlags; }
			set { actionFlags = value; }
		}
	}

	/// <summary>
	/// Raised before the card closes. Handlers may clear DoDefault to keep the card open.
	/// </summary>
	public class CardClosingEventArgs : EventArgs
	{
		private ActionFlags actionFlags;

		public CardClosingEventArgs()
		{
			// Starting at DoDefault means a handler that leaves the flags alone keeps the default
			// close behaviour.
			this.actionFlags = ActionFlags.DoDefault;
		}

		public ActionFlags ActionFlags
		{
			get { return actionFlags; }
			set { actionFlags = value; }
		}
	}
}
