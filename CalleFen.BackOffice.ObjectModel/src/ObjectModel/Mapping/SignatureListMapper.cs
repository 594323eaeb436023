/*
 * Maps SignatureList cards for the base card mapper. The static map gives the card type id and one
 * collection, the Signatures section, and CreateObject wraps the initialization data in a new
 * SignatureList.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class SignatureListMapper : BaseCardMapper<SignatureList>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static SignatureListMapper()
		{
			InitializeObjectMap();
		}

		public SignatureListMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override SignatureList CreateObject(ObjectInitializationData data)
		{
			return new SignatureList(data);
        }

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

            map.ObjectTypeId = CardSignatureList.ID;
            // The collection's rows come from the Signatures section of this same card type.
            map.Collection(SignatureList.SignaturesProperty, CardSignatureList.Signatures.ID);
        }

		#endregion

		#endregion
	}
}
