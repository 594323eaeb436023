/*
 * Binds BaseCardSignaturePart objects to rows of the signature-parts section of the signature list
 * card. The static constructor builds one ObjectMap per type before first use, GetObjectMap hands
 * that shared map to the BaseCardSectionRowMapper base, and CreateObject wraps the initialization
 * data in a new part.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class BaseCardSignaturePartMapper : BaseCardSectionRowMapper<BaseCardSignaturePart>
	{
		private static ObjectMap map;

		static BaseCardSignaturePartMapper()
		{
			InitializeObjectMap();
		}

		public BaseCardSignaturePartMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override BaseCardSignaturePart CreateObject(ObjectInitializationData data)
		{
			return new BaseCardSignaturePart(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = Cards.CardSignatureList.SignatureParts.ID;

			map.Field(BaseCardSignaturePart.DescriptionProperty, "Description");
			map.Field(BaseCardSignaturePart.TypeProperty, "TypeId");
			map.Field(BaseCardSignaturePart.ObjectProperty, "ObjectId");
			// Property and column names differ here: Signature is bound to the CryptoId column, so
			// renaming either side breaks this binding.
			map.Field(BaseCardSignaturePart.SignatureProperty, "CryptoId");
			map.Field(BaseCardSignaturePart.FileProperty, "FileId");
			map.Field(BaseCardSignaturePart.FileVersionProperty, "FileVersion");
			map.Field(BaseCardSignaturePart.ExpireDateProperty, "ExpireDate");
			map.Field(BaseCardSignaturePart.StatusProperty, "Status");
			map.Field(BaseCardSignaturePart.SignatureTypeProperty, "SignatureType");
		}
	}
}
