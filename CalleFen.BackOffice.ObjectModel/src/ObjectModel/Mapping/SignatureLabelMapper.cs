/*
 * Maps Labels rows of the signature-labels dictionary to SignatureLabel objects. The static map
 * binds the Label and CanDelete columns and attaches the LabelNames section as a collection, so
 * each label carries its own name rows, which are the rows SignatureLabelNameMapper maps.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class SignatureLabelMapper : DictionaryRowMapper<SignatureLabel>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static SignatureLabelMapper()
		{
			InitializeObjectMap();
		}

		public SignatureLabelMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override SignatureLabel CreateObject(ObjectInitializationData data)
		{
			return new SignatureLabel(data);
        }

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

            map.ParentObjectId = RefSignatureLabels.ID;
            map.ObjectTypeId = RefSignatureLabels.Labels.ID;

            map.Field(SignatureLabel.LabelProperty, "Label");
            map.Field(SignatureLabel.CanDeleteProperty, "CanDelete");

            // The collection is keyed by the LabelNames section id, the same id
            // SignatureLabelNameMapper uses as its ObjectTypeId.
            map.Collection(SignatureLabel.LabelNamesProperty, RefSignatureLabels.LabelNames.ID);
        }

		#endregion

		#endregion
	}
}
