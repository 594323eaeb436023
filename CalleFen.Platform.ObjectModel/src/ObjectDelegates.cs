/*
 * Three delegate types: one yields collection items, one takes initialization arguments, and one
 * returns a value from property-accessor arguments.
 */
using System.Collections;

namespace CalleFen.Platform.ObjectModel
{
	public delegate IEnumerable ObjectCollectionItemsGettingDelegate();

	public delegate void ObjectInitializationDelegate(ObjectInitializationDelegateArgs e);

	public delegate object ObjectPropertyAccessorDelegate(ObjectPropertyAccessorDelegateArgs e);
}
