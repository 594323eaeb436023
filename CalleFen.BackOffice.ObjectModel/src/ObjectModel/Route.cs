/*
 * Declares a card type that adds no members; both constructors pass straight through to BaseCard.
 */
using System;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;

namespace CalleFen.BackOffice.ObjectModel
{
	[Obsolete("TODO: remove or use")]
	internal sealed class Route : BaseCard
	{
		internal Route() { }

		internal Route(ObjectInitializationData data)
			: base(data) { }
	}
}
