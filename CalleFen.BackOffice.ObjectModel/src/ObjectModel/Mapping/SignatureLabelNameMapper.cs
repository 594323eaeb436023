/*
 * Maps LabelNames rows of the signature-labels dictionary to SignatureLabelName objects, each
 * pairing a LocaleID column with a Name column. These rows fill the LabelNames collection that
 * SignatureLabelMapper declares.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class SignatureLabelNameMapper : DictionaryRowMapper<SignatureLabelName>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static SignatureLabelNameMapper()
		{
			InitializeObjectMap();
		}

		public SignatureLabelNameMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override SignatureLabelName CreateObject(ObjectInitializationData data)
		{
			return new SignatureLabelName(data);
		}

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			// The parent is the whole dictionary and the type is the LabelNames section, mirroring
			// how the Labels rows are located.
			map.ParentObjectId = RefSignatureLabels.ID;
			map.ObjectTypeId = RefSignatureLabels.LabelNames.ID;

			map.Field(SignatureLabelName.LocaleIDProperty, "LocaleID");
			map.Field(SignatureLabelName.NameProperty, "Name");
		}

		#endregion

		#endregion
	}
}
