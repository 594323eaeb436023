/*
 * Loads DocumentFile rows from the document card's Files section, binding FileId and FileType.
 * Every object it creates or loads gets a callback that fetches the file's card by id through the
 * session's card manager.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using System;

	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;
	using CalleFen.Platform.ObjectModel.Persistence;

	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class DocumentFileMapper : BaseCardSectionRowMapper<DocumentFile>
	{
		internal delegate object GetCardDelegate(Guid cardId);

		private static ObjectMap map;

		static DocumentFileMapper()
		{
			InitializeObjectMap();
		}

		public DocumentFileMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override DocumentFile CreateObject(ObjectInitializationData data)
		{
			return new DocumentFile(data)
				{
					FileCardGetter = this.GetVersionedFileCard
				};
		}

		/// <summary>
		/// The getter is assigned after base.LoadObject, so the returned object carries this
		/// mapper's getter whatever path the base took to build it.
		/// </summary>
		public override DocumentFile LoadObject(PropertyStore propertyStore)
		{
			DocumentFile result = base.LoadObject(propertyStore);
			result.FileCardGetter = this.GetVersionedFileCard;

			return result;
		}

		/// <summary>
		/// GetCardDelegate has the same shape as this method, taking a Guid and returning object.
		/// </summary>
		internal object GetVersionedFileCard(Guid fileId)
		{
			// Guid.Empty, or a context that offers no UserSession service, returns null without
			// any card lookup.
			if (fileId != Guid.Empty)
			{
				UserSession session = this.ObjectContext.GetService<UserSession>();
				if (session != null)
				{
					return session.CardManager.GetCard(fileId);
				}
			}

			return null;
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = Cards.CardDocument.Files.ID;

			map.Field(DocumentFile.FileIdProperty, "FileId");
			map.Field(DocumentFile.FileTypeProperty, "FileType");
		}
	}
}
