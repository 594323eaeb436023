/*
 * Event data that carries an action Guid and a mode Guid. Both are set once in the constructor and
 * exposed read-only.
 */
using System;

namespace CalleFen.Platform.Wpf
{
	public class CardActionEventArgs : EventArgs
	{
		private Guid actionId;
		private Guid modeId;

		public CardActionEventArgs( Guid actionId, Guid modeId )
		{
			this.actionId = actionId;
			this.modeId = modeId;
		}

		public Guid ActionId
		{
			get { return actionId; }
		}

		public Guid ModeId
		{
			get { return modeId; }
		}
	}
}
