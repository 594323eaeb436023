/*
 * Holds internal string key names for task group kind settings: default task card kind,
 * responsible performer, link types, and a References section listing allowed card types and
 * allowed link types.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	internal static class TaskGroupMap
	{
		public static class TaskGroupKindSettings
		{
			public const string Name = "TaskGroupKindSettings";

			public const string DefaultTaskCardKind = "DefaultTaskCardKind";
			public const string TaskCardKindResponsiblePerformer = "TaskCardKindResponsiblePerformer";

			public const string TasksLinkType = "TasksLinkType";
			public const string UrlLinkType = "UrlLinkType";

			public static class Reference
			{
				/// <summary>
				/// Same value as RouteMap's Reference.Name, kept as a separate constant here, so
				/// each must be changed on its own.
				/// </summary>
				public const string Name = "References";

				public static class AllowedCardTypes
				{
					public const string Name = "AllowedCardTypes";

					public const string CardType = "CardType";
					public const string Creatable = "Creatable";
					public const string WithChildren = "WithChildren";
					public const string CardKinds = "CardKinds";
					public const string CardKind = "CardKind";
					public const string ParentCardKind = "ParentCardKind";
					public const string ParentCardType = "ParentCardType";
				}

				public static class AllowedLinkTypes
				{
					public const string Name = "AllowedLinkTypes";

					public const string LinkType = "LinkType";
				}
			}
		}
	}
}
