/*
 * Builds PartnersEmployeesFormat objects from rows of the partners reference's EmployeesFormat
 * section. The ObjectMap is built once by the static constructor, and GetObjectMap returns it to
 * every instance.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class PartnersEmployeesFormatMapper : DictionaryRowMapper<PartnersEmployeesFormat>
	{
		private static ObjectMap map;

		static PartnersEmployeesFormatMapper()
		{
			InitializeObjectMap();
		}

		public PartnersEmployeesFormatMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override PartnersEmployeesFormat CreateObject(ObjectInitializationData data)
		{
			return new PartnersEmployeesFormat(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = Cards.RefPartners.ID;
			map.ObjectTypeId 	= Cards.RefPartners.EmployeesFormat.ID;

			// Each row holds one named field together with a prefix, a suffix and a
			// first-letter-only flag, and keeps its position in its own Order column.
			map.Field(PartnersEmployeesFormat.OrderProperty, "Order");
			map.Field(PartnersEmployeesFormat.FieldNameProperty, "FieldName");
			map.Field(PartnersEmployeesFormat.FirstLetterOnlyProperty, "FirstLetterOnly");
			map.Field(PartnersEmployeesFormat.PrefixProperty, "Prefix");
			map.Field(PartnersEmployeesFormat.SuffixProperty, "Suffix");
		}
	}
}
