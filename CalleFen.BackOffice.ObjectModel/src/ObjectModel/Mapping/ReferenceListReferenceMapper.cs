/*
 * Maps each row of a reference list's References section to a ReferenceListReference, pairing
 * seven plain fields and three references with their stored field names. Every instance shares the
 * same static map and returns the same fixed section key, so all rows are treated alike.
 */
using System;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class ReferenceListReferenceMapper : BaseCardSectionRowMapper<ReferenceListReference>
	{
		private static ObjectMap map;

		static ReferenceListReferenceMapper()
		{
			InitializeObjectMap();
		}

		public ReferenceListReferenceMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override ReferenceListReference CreateObject(ObjectInitializationData data)
		{
			return new ReferenceListReference(data);
		}

		/// <summary>
		/// Ignores objectInstance, so every row gets the References section id as its key, the same
		/// id set as ObjectTypeId below.
		/// </summary>
		protected override Guid BuildSectionKey(ObjectBase objectInstance)
		{
			return CardDefs.CardReferenceList.References.ID;
		}
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardReferenceList.References.ID;

			map.Field(ReferenceListReference.CreationDateProperty, "CreationDate");
			// The property and stored names differ here: LinkDescriptionProperty is stored as
			// "Description", and CardHardlinkProperty below is stored as "CardHardLink" with a
			// capital L.
			map.Field(ReferenceListReference.LinkDescriptionProperty, "Description");
			map.Field(ReferenceListReference.CardProperty, "Card");
			map.Field(ReferenceListReference.CardTypeProperty, "CardType");
			map.Field(ReferenceListReference.CardHardlinkProperty, "CardHardLink");
			map.Field(ReferenceListReference.CardDescriptionProperty, "CardDescription");
			map.Field(ReferenceListReference.URLProperty, "URL");

			map.Reference(ReferenceListReference.FolderProperty, "Folder");
			map.Reference(ReferenceListReference.AuthorProperty, "Author");
			map.Reference(ReferenceListReference.TypeProperty, "Type");
		}
	}
}
