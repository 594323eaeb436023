/*
 * Declares a callback that visits one object and returns a boolean.
 */
namespace CalleFen.Platform.ObjectModel
{
	internal interface IObjectVisitor
	{
		bool Visit(ObjectBase objectInstance);
	}
}
