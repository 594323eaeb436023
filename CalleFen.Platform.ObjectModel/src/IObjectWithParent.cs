/*
 * Two internal interfaces expose a settable parent and a settable object state.
 */
namespace CalleFen.Platform.ObjectModel
{
	internal interface IObjectWithParent
	{
		object Parent { get; set; }
	}

	internal interface IObjectWithState
	{
		ObjectState ObjectState { get; set; }
	}
}
