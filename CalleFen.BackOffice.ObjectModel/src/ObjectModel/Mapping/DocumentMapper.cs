/*
 * Maps the document card to Document objects: the generic base describes the card's two child
 * sections, and the concrete class only supplies construction of a plain Document.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectManager;

using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public abstract class DocumentMapper<T> : BaseCardMapper<T>
		where T : Document
	{
		public DocumentMapper( ObjectContext context )
			: base( context )
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			// A fresh map is built on every call, unlike the static maps of the row mappers, so
			// each call returns a new instance rather than a shared one.
			var map = new ObjectMap
			{
				ObjectTypeId = CardDocument.ID
			};

			map.Collection( Document.MainInfoProperty, CardDocument.MainInfo.ID );
			map.Collection( Document.FilesProperty, CardDocument.Files.ID );

			return map;
		}
	}

	public class DocumentMapper : DocumentMapper<Document>
	{
		public DocumentMapper( ObjectContext context )
			: base( context )
		{
		}

		protected override Document CreateObject( ObjectInitializationData data )
		{
			return new Document( data );
		}
	}


}
