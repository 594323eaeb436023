using System;
using CalleFen.BackOffice.ObjectModel.CommonSettings;
using CalleFen.BackOffice.ObjectModel.Resources;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.CardLib.BatchOperation.Columns;
using CalleFen.Platform.CardLib.BatchOperation.Descriptors;
using CalleFen.Platform.CardLib.BatchOperation.Descriptors.Settings;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.SystemCards.ObjectModel;
using CalleFen.Platform.Utils;
using CalleFen.Workflow.Objects;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Marked obsolete and internal, so only this assembly can create it and any use raises a
	/// compiler warning.
	/// </summary>
	[Obsolete("TODO: remove or use")]
	internal sealed class RouteList : BaseCard
	{
		internal RouteList() { }

		internal RouteList(ObjectInitializationData data)
			: base(data) { }
	}
}
