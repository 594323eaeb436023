/*
 * Lists the direct security children of a secure object, each with its descriptor ID. For a card
 * it collects child cards (for virtual card types) or section rows (for other types), and then
 * files. For a row it collects child cards, cards reached through links, rows of its subsections
 * and rows below it in its own section tree. Each source is a stored procedure whose reader
 * StoreChildren turns into SecureObject entries, all added to one list with no duplicate removal.
 */
using System;
using System.Data;
using System.Collections.Generic;

using CalleFen.Platform.StorageServer.Metadata;
using CalleFen.Platform.StorageServer.Methods;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Constants;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.StorageServer.Security
{
	/// <summary>
	/// Этот класс обходит дерево подчиненности для безопасного объекта
	/// </summary>
	internal static class SecurityTraverser
	{
		#region Private methods

		public static List<SecureObject> GetChildren(SecureObject secureObject)
		{
			// Only rows and instance cards have children here; any other object type gets null
			// rather than an empty list.
			switch (secureObject.ObjectType)
			{
				case SecureObjectEnum.Row:
					return GetRowChildren(secureObject);

				case SecureObjectEnum.InstanceCard:
					return GetCardChildren(secureObject);
			}

			return null;
		}

		private static List<SecureObject> GetCardChildren(SecureObject secureObject)
		{
			List<SecureObject> children = new List<SecureObject>();

			// Дочерние карточки
			// определеяем есть ли суффикс в тайпИД
			Guid instanceId;
			// Resolves the card type from the object ID so its definition can be looked up.
			Guid cardTypeID = CardMethods.GetTypeOfCard(secureObject.ObjectId, out instanceId);
					
			Card card = SessionRequest.Current.Base.CardDefs.GetCard(cardTypeID);
			// If no definition is found, neither child cards nor section rows are read, but files
			// still are.
			if (card != null)
			{
				if ((card.CardFlags & CardFlags.VirtualCard) != 0)
				{
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_child_card_sdids"))
					{
						command.SetParameter("InstanceID", secureObject.ObjectId);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
						{
							StoreChildren(children, command.ExecuteReader(CommandBehavior.SingleResult), SecureObjectEnum.InstanceCard, Guid.Empty);
						}
						// Procedure errors are checked only after all rows have been read.
						command.CheckError();
					}
				}
				else
				{
					// нормальная карточка считиваем её секции, и после этого Row`ы из секций
					GetCardSectionChildren(children, secureObject.ObjectId, card.Sections);
				}
			}

			// Файлы
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_child_files"))
			{
				// Files are read for every card, whatever its type.
				command.SetParameter("InstanceID", secureObject.ObjectId);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
				{
					StoreChildren(children, command.ExecuteReader(CommandBehavior.SingleResult), SecureObjectEnum.File, Guid.Empty);
				}
				command.CheckError();
			}

			return children;
		}

		private static void GetCardSectionChildren(List<SecureObject> children, Guid instanceId, IList<CardSection> sections)
		{
			foreach (CardSection cardSection in sections)
			{
				// A section flagged DontUseData is skipped together with all its subsections,
				// because the recursion sits inside this check.
				if ((cardSection.SectionFlags & SectionFlags.DontUseData) == 0)
				{
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_section_get_rows_sdids", cardSection.Id))
					{
						command.SetParameter("InstanceID", instanceId);
						// The parent ID stays Guid.Empty at every depth of the recursion.
						command.SetParameter("ParentID", Guid.Empty);
						command.SetParameter("ReadType", (int)ReadTypeEnum.Child);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
						{
							StoreChildren(children, command.ExecuteReader(CommandBehavior.SingleResult), SecureObjectEnum.Row, cardSection.Id);
						}
						command.CheckError();
					}

					// Секции
					GetCardSectionChildren(children, instanceId, cardSection.Sections);
				}
			}
		}

		private static void GetRowSectionChildren(List<SecureObject> children, Guid instanceId, Guid parentId, IList<CardSection> sections)
		{
			foreach (CardSection cardSection in sections)
			{
				if ((cardSection.SectionFlags & SectionFlags.DontUseData) == 0)
				{
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_section_get_rows_sdids", cardSection.Id))
					{
						command.SetParameter("InstanceID", instanceId);
						// The same row ID is passed as parent at every depth of subsections.
						command.SetParameter("ParentID", parentId);
						command.SetParameter("ReadType", (int)ReadTypeEnum.Child);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
						{
							StoreChildren(children, command.ExecuteReader(CommandBehavior.SingleResult), SecureObjectEnum.Row, cardSection.Id);
						}
						command.CheckError();
					}

					// Секции
					GetRowSectionChildren(children, instanceId, parentId, cardSection.Sections);
				}
			}
		}
		
		private static List<SecureObject> GetRowChildren(SecureObject secureObject)
		{
			List<SecureObject> children = new List<SecureObject>();

			// Дочерние карточки
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_row_get_child_cards"))
			{
				command.SetParameter("ParentRowID", secureObject.ObjectId);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
				{
					StoreChildren(children, command.ExecuteReader(CommandBehavior.SingleResult), SecureObjectEnum.InstanceCard, Guid.Empty);
				}
				command.CheckError();
			}

			// Дочерние карточки через Линк
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_get_row_child_cards"))
			{
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
				{
					command.SetParameter("RowID", secureObject.ObjectId);
					StoreChildren(children, command.ExecuteReader(CommandBehavior.SingleResult), SecureObjectEnum.InstanceCard, Guid.Empty);
				}
				command.CheckError();
			}

			// Дочерние строки секций
			Guid parentId = Guid.Empty;
			try
			{
				Guid parentSectionId;
				Guid parentSectionTypeID;
				long version;
				// Only the first out value is used: it becomes the instance ID for the subsection
				// query, while the row itself serves as parent.
				RowMethods.GetRowInfo(secureObject.LocationId, secureObject.ObjectId, out parentId, out parentSectionId, out parentSectionTypeID, out version);
			}
			// Если не нашли родительскую секцию, то дочерних секций тоже не найдем, но файлы найдем
			catch (StorageServerException) {}

			// Still Guid.Empty when GetRowInfo threw a StorageServerException, so subsection rows
			// are skipped but the tree query below still runs.
			if (parentId != Guid.Empty)
			{
				// The row's LocationId serves as its section ID, and the subsections of that
				// section are searched.
				CardSection section = SessionRequest.Current.Base.CardDefs.GetSection(secureObject.LocationId);
				GetRowSectionChildren(children, parentId, secureObject.ObjectId, section.Sections);
			}

			// Дочерние строки через дерево
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_section_get_rows_sdids", secureObject.LocationId))
			{
				command.SetParameter("InstanceID", Guid.Empty);
				command.SetParameter("ParentID", secureObject.ObjectId);
				// An Ancestor read in the row's own section, with an empty instance ID and the row
				// as parent.
				command.SetParameter("ReadType", (int)ReadTypeEnum.Ancestor);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SecuritySqlProcessing))
				{
					StoreChildren(children, command.ExecuteReader(CommandBehavior.SingleResult), SecureObjectEnum.Row, secureObject.LocationId);
				}
				command.CheckError();
			}

			return children;
		}

		private static void StoreChildren(List<SecureObject> children, DataReader reader, SecureObjectEnum objectType, Guid locationId)
		{
			while (reader.Read())
			{
				SecureObject secureObject = new SecureObject(objectType, reader.GetGuid(0), locationId);
				// Column 0 is the object ID and column 1 its descriptor ID. Each returned row
				// becomes one child with the given type and location.
				secureObject.DescriptorId = reader.GetGuid(1);

				children.Add(secureObject);
			}
		}

		#endregion
	}
}
