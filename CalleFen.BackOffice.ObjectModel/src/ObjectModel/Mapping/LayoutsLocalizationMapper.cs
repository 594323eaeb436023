/*
 * Maps LayoutsLocalization rows in the Localizations section of the layouts reference card, each
 * row a locale id, localization XML and a Default flag. The static constructor fills one shared
 * ObjectMap that GetObjectMap returns, and CreateObject turns initialization data into a
 * LayoutsLocalization.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	internal sealed class LayoutsLocalizationMapper : DictionaryRowMapper<LayoutsLocalization>
	{
		private static ObjectMap map;

		static LayoutsLocalizationMapper()
		{
			InitializeObjectMap();
		}

		public LayoutsLocalizationMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override LayoutsLocalization CreateObject(ObjectInitializationData data)
		{
			return new LayoutsLocalization(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = Cards.RefLayouts.ID;
			map.ObjectTypeId = Cards.RefLayouts.Localizations.ID;

			map.Field(LayoutsLocalization.LocaleIdProperty, "LocaleID");
			map.Field(LayoutsLocalization.LocalizationXmlProperty, "LocalizationXml");
			map.Field(LayoutsLocalization.DefaultProperty, "Default");
		}
	}
}
