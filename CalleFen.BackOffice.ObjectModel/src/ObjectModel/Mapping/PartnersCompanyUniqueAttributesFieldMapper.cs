/*
 * Maps PartnersCompanyUniqueAttributesField rows, each a field id plus an Order value, in the
 * Fields section under the partners reference card. These rows are the items of the Fields
 * collection declared by PartnersCompanyUniqueAttributeMapper.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class PartnersCompanyUniqueAttributesFieldMapper : DictionaryRowMapper<PartnersCompanyUniqueAttributesField>
	{
		private static ObjectMap map;

		/// <summary>
		/// C# runs this once per type before first use, so every instance of this mapper shares the
		/// same filled map.
		/// </summary>
		static PartnersCompanyUniqueAttributesFieldMapper()
		{
			InitializeObjectMap();
		}

		public PartnersCompanyUniqueAttributesFieldMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override PartnersCompanyUniqueAttributesField CreateObject(ObjectInitializationData data)
		{
			return new PartnersCompanyUniqueAttributesField(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = Cards.RefPartners.ID;
			map.ObjectTypeId = Cards.RefPartners.Fields.ID;

			map.Field(PartnersCompanyUniqueAttributesField.FieldIdProperty, "FieldId");
			map.Field(PartnersCompanyUniqueAttributesField.OrderProperty, "Order");
		}
	}
}
