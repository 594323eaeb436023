/*
 * Declares a card type with no members of its own; both constructors only pass through to
 * BaseCard.
 */
using System;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;

namespace CalleFen.BackOffice.ObjectModel
{
	[Obsolete("TODO: remove or use")]
	internal sealed class RouteList : BaseCard
	{
		internal RouteList() { }

		internal RouteList(ObjectInitializationData data)
			: base(data) { }
	}
}
