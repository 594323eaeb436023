using System;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// What a mapper hands to a new object: values known at once, and a delegate that supplies the
	/// rest when a property without a value is first read.
	/// </summary>
	public class ObjectInitializationData
	{
		private readonly ObjectPropertyValueCollection values = new ObjectPropertyValueCollection();

		public ObjectPropertyValueCollection Values
		{
			get { return values; }
		}

		public ObjectInitializationDelegate InitializationDelegate { get; set; }
	}

	public class ObjectInitializationDelegateArgs : EventArgs
	{
		private readonly ObjectPropertyValueCollection values = new ObjectPropertyValueCollection();

		public ObjectInitializationDelegateArgs(ObjectBase objectInstance)
		{
			Object = objectInstance;
		}

		public ObjectBase Object { get; private set; }

		/// <summary>
		/// Filled by the delegate with the values of the object.
		/// </summary>
		public ObjectPropertyValueCollection Values
		{
			get { return values; }
		}
	}
}
