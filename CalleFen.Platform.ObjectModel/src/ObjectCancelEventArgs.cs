/*
 * Cancelable event arguments that carry the object instance the event concerns, fixed at
 * construction.
 */
using System.ComponentModel;

namespace CalleFen.Platform.ObjectModel
{
	public class ObjectCancelEventArgs : CancelEventArgs
	{
		public ObjectCancelEventArgs(ObjectBase objectInstance)
		{
			this.objectInstance = objectInstance;
		}

		private ObjectBase objectInstance;

		public ObjectBase Object
		{
			get { return objectInstance; }
		}
	}
}
