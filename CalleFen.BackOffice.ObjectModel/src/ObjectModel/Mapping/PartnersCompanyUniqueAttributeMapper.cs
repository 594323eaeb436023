/*
 * Reads PartnersCompanyUniqueAttribute rows from the partners reference's CompanyUniqueAttributes
 * section. The static constructor builds the shared map once, and CreateObject wraps each row's
 * initialization data.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class PartnersCompanyUniqueAttributeMapper : DictionaryRowMapper<PartnersCompanyUniqueAttribute>
	{
		private static ObjectMap map;

		static PartnersCompanyUniqueAttributeMapper()
		{
			InitializeObjectMap();
		}

		public PartnersCompanyUniqueAttributeMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override PartnersCompanyUniqueAttribute CreateObject(ObjectInitializationData data)
		{
			return new PartnersCompanyUniqueAttribute(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = Cards.RefPartners.ID;
			map.ObjectTypeId = Cards.RefPartners.CompanyUniqueAttributes.ID;

			// Fields is a child collection whose items come from the RefPartners Fields section,
			// the same type id that PartnersCompanyUniqueAttributesFieldMapper maps.
			map.Collection(PartnersCompanyUniqueAttribute.FieldsProperty, Cards.RefPartners.Fields.ID);
			map.Field(PartnersCompanyUniqueAttribute.OperationProperty, "Operation");
		}
	}
}
