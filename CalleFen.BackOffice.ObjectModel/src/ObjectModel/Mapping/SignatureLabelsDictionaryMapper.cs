/*
 * Maps the signature-labels dictionary itself. The static map sets the dictionary's type id and
 * exposes the Labels section as the Labels collection; SignatureLabelMapper turns those rows into
 * SignatureLabel objects, with their names nested beneath them.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class SignatureLabelsDictionaryMapper : DictionaryMapper<SignatureLabelsDictionary>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static SignatureLabelsDictionaryMapper()
		{
			InitializeObjectMap();
		}

		public SignatureLabelsDictionaryMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override SignatureLabelsDictionary CreateObject(ObjectInitializationData data)
		{
			return new SignatureLabelsDictionary(data);
        }

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

            // Only the type id is set, with no ParentObjectId, because this is the top-level
            // object that the row mappers name as their parent.
            map.ObjectTypeId = RefSignatureLabels.ID;
            map.Collection(SignatureLabelsDictionary.LabelsProperty, RefSignatureLabels.Labels.ID);
        }

		#endregion

		#endregion
	}
}
