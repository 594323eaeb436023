/*
 * Turns rows of the kinds reference's CreationSettings section into KindsCardCreationSetting
 * objects, with the kinds reference card set as parent. The static constructor builds the map once
 * and every mapper instance shares it, while CreateObject builds each setting from its
 * initialization data.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	internal sealed class KindsCardCreationSettingMapper : DictionaryRowMapper<KindsCardCreationSetting>
	{
		private static ObjectMap map;

		static KindsCardCreationSettingMapper()
		{
			InitializeObjectMap();
		}

		public KindsCardCreationSettingMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override KindsCardCreationSetting CreateObject(ObjectInitializationData data)
		{
			return new KindsCardCreationSetting(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ParentObjectId = Cards.RefKinds.ID;
			map.ObjectTypeId = Cards.RefKinds.CreationSettings.ID;

			map.Field(KindsCardCreationSetting.ModeProperty, "Mode");
			map.Field(KindsCardCreationSetting.ModeNameProperty, "ModeName");
			map.Field(KindsCardCreationSetting.UseCreatorKindProperty, "UseCreatorKind");
			map.Field(KindsCardCreationSetting.WithAllChildrenProperty, "WithAllChildren");
			map.Field(KindsCardCreationSetting.LocationProperty, "Location");
			map.Field(KindsCardCreationSetting.ShowDialogProperty, "ShowDialog");
			// Unlike the four properties below, Template is bound with Field to the TemplateId
			// column, not with Reference.
			map.Field(KindsCardCreationSetting.TemplateProperty, "TemplateId");
			map.Field(KindsCardCreationSetting.ShowCommandProperty, "ShowCommand");

			// CreatorKind, Link, Folder and Operation go through Reference rather than Field. The
			// UseCreatorKind flag above is a separate column, so the flag and the referenced kind
			// are stored apart.
			map.Reference(KindsCardCreationSetting.CreatorKindProperty, "CreatorKind");
			map.Reference(KindsCardCreationSetting.LinkProperty, "Link");
			map.Reference(KindsCardCreationSetting.FolderProperty, "Folder");
			map.Reference(KindsCardCreationSetting.OperationProperty, "Operation");
		}
	}
}
