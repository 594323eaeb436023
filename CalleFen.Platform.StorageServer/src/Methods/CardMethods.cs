/*
 * Runs the storage server's card operations: creating, copying, deleting, restoring, purging,
 * archiving and dearchiving cards, and reading or setting card state and info. Every method works
 * through the current session request, which supplies the user, the database connection and the
 * performance counters. Group methods share one CardGroupOperationInfo: stored procedures read and
 * update rows keyed by its GroupID. Most group methods follow the same order. They add child
 * cards, load states with FetchStates to record failures, call the group procedure, call
 * CheckResults and write the log. Each single-card method either wraps a one-item group or calls
 * its own procedure after its own access check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Extensibility;
using CalleFen.Platform.StorageServer.GroupOperations;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Search;
using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.Xml.Schemas;
using System.Text;
using System.Collections;

namespace CalleFen.Platform.StorageServer.Methods
{
	/// <summary>
	/// Stateless helpers; all context comes from SessionRequest.Current, so every method must run
	/// inside an active session request with an open connection.
	/// </summary>
	internal static class CardMethods
	{
		/// <summary>
		/// Creates a card of the given type and returns its ID through instanceID. An empty ID is
		/// filled in here. A caller-chosen ID is accepted only from an administrator.
		/// </summary>
		public static void CreateCard(Guid cardTypeID, ref Guid instanceID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				// A dictionary type gets its own type ID as the instance ID, so that type has one
				// fixed instance ID. Any other type gets a fresh GUID.
				if (instanceID == Guid.Empty)
				{
					Card cardType = SessionRequest.Current.Base.CardDefs.GetCard(cardTypeID);
					if ((cardType.CardFlags & CardFlags.Dictionary) != 0)
						instanceID = cardTypeID;
					else
						instanceID = Guid.NewGuid();
				}
				else if (!SessionRequest.Current.Session.User.IsAdmin)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotAdmin);

				// Проверяем доступ и получаем права доступа из дескриптора типа карточки
				SecureObject securityObject = new SecureObject(SecureObjectEnum.CardType, cardTypeID);
				SecurityDescriptor securityDescriptor = SecurityMethods.GetObjectSecurityDescriptor(securityObject);

				// The new card's descriptor is derived from the card type's descriptor for the
				// Card security class. WRITE is checked against that derived descriptor, so the
				// caller must be able to write the card they would create.
				System.Security.AccessControl.RawSecurityDescriptor cardSecurityDescriptor =
				 SecurityMethods.CreateSecurityDescriptor(WellKnownSecurityClass.Card,
				 securityDescriptor.RawSecurityDescriptor);
				// The check runs before the insert, so a denied caller leaves no card row behind.
				SecurityMethods.AccessCheck(WellKnownSecurityClass.Card, cardSecurityDescriptor, AccessRights.WRITE);

				using (DatabaseCommand securityObjectCommand = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_create"))
				{
					securityObjectCommand.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
					securityObjectCommand.SetParameter("NewInstanceID", instanceID);
					securityObjectCommand.SetParameter("CardTypeID", cardTypeID);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						securityObjectCommand.ExecuteNonQuery();
				}

				// The descriptor checked above is attached to the new card only after the insert
				// has succeeded.
				SecureObject newSecurityObject = new SecureObject(SecureObjectEnum.Card, instanceID);
				SecurityMethods.SetObjectSecurityDescriptor(newSecurityObject, cardSecurityDescriptor);
				LogMethods.LogMessage(EventTypeEnum.Information, WellKnownLogOperations.System.Cards.CreateCard.Id,
					0, cardTypeID, instanceID, Guid.Empty, Guid.Empty, null, null);
			}
		}

		/// <summary>
		/// Deletes one card together with its child cards. A card that does not exist is silently
		/// ignored. permanent is passed through to the delete procedure, and checkLinks turns on
		/// the hard-link refusal.
		/// </summary>
		public static void DeleteCard(Guid instanceID, bool permanent, bool checkLinks)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				Guid sdid;
				ArchiveStateEnum archiveState;
				CardStateEnum state = GetState(instanceID, out archiveState, out sdid);
				if (state == CardStateEnum.NotExist)
					return;

				// DELETE checks on the card and its children are skipped only when the card is
				// already in the Deleted state and the user is an administrator. Any other case
				// goes through the normal access checks.
				bool adminRights = state == CardStateEnum.Deleted && SessionRequest.Current.Session.User.IsAdmin;

				if (!adminRights)
					SecurityMethods.AccessCheckCard(instanceID, AccessRights.DELETE, true);

				// Any archive state other than NotArchived blocks deletion unless the user is an
				// archive operator.
				if (archiveState != ArchiveStateEnum.NotArchived && !SessionRequest.Current.Session.User.IsArchiveOperator)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.CardIsArchived);

				// One or more hard links pointing at the card make the whole deletion fail. Here
				// the check applies to this card only, not to its children.
				if (checkLinks && LinkMethods.GetLinkCount(instanceID, true, LinkType.Hard) > 0)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.CannotDeleteHardLinkedCard);

				// GetChildCards throws ObjectLocked if any child is locked, before anything is
				// deleted.
				IList<Guid> childCardIDs = GetChildCards(instanceID);
				// All children are checked in one batch, and the call throws on the first denial.
				if (childCardIDs.Count > 0 && !adminRights)
				{
					List<SecureObject> securityObjects = new List<SecureObject>();
					foreach (Guid childCardID in childCardIDs)
						securityObjects.Add(new SecureObject(SecureObjectEnum.Card, childCardID));
					SecurityMethods.AccessCheckObjects(securityObjects, AccessRights.DELETE, true);
				}

				childCardIDs.Add(instanceID); // Карточки удаляются целиком.
				// The card itself is passed as mainID. DeleteCards throws for a
				// DictionaryRecordNotFound error only when it is raised by this card.
				DeleteCards(instanceID, childCardIDs, permanent);
			}
		}

		/// <summary>
		/// Group form of deletion. Failures are recorded per item on the group instead of thrown.
		/// Only CheckResults decides whether the whole call fails.
		/// </summary>
		public static void DeleteCards(CardGroupOperationInfo groupOperation, bool permanent, bool checkLinks)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				if (checkLinks)
				{
					// The result maps card IDs to hard-link counts. Any card with a count above
					// zero is marked failed.
					var links = LinkMethods.GetLinkCount(groupOperation, true, LinkType.Hard);
					foreach (var cardId in links)
					{
						if (cardId.Value > 0)
							groupOperation.AddFailedItem(cardId.Key, (int)ErrorCodeEnum.CannotDeleteHardLinkedCard, true);
					}
				}

				// Children are added to the group before states are fetched. This lets FetchStates
				// check DELETE rights on them too.
				AppendChildCards(groupOperation);
				List<CardStateInfo> childCards = FetchStates(groupOperation, AccessRights.DELETE);
				foreach (CardStateInfo childCard in childCards)
				{
					// The archive rule applies only to source cards, the ones the caller named. An
					// already-deleted card fails for a non-administrator, and the failure is
					// recorded against its source card.
					if (childCard.IsSource && childCard.ArchiveState != ArchiveStateEnum.NotArchived && !SessionRequest.Current.Session.User.IsArchiveOperator)
						groupOperation.AddFailedItem(childCard, (int)ErrorCodeEnum.CardIsArchived);
					else if (childCard.State == CardStateEnum.Deleted && !SessionRequest.Current.Session.User.IsAdmin)
						groupOperation.AddFailedItem(childCard.SourceCardID, (int)ErrorCodeEnum.CardsReadDenied, true);
				}

				DeleteCardsInternal(groupOperation, permanent);
				groupOperation.CheckResults(Resources.Error_DeleteCardGroup);
				// The log operation depends on permanent: a permanent delete is logged as
				// DeleteCard, otherwise as MarkCardAsDeleted.
				LogMethods.LogMessage(EventTypeEnum.Information,
					permanent ? WellKnownLogOperations.System.Cards.DeleteCard.Id : WellKnownLogOperations.System.Cards.MarkCardAsDeleted.Id,
					0, groupOperation.Items);
			}
		}

		/// <summary>
		/// Deletes an explicit list of cards as one group, with mainID as its main card. After
		/// logging, it throws the first failure that still counts. A DictionaryRecordNotFound error
		/// on any card other than mainID is ignored. Every other error, and any error on mainID,
		/// throws.
		/// </summary>
		public static void DeleteCards(Guid mainID, IList<Guid> cardIDs, bool permanent)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				using (CardGroupOperationInfo groupOperation = new CardGroupOperationInfo(cardIDs, mainID))
				{
					FetchStates(groupOperation, AccessRights.DELETE);
					DeleteCardsInternal(groupOperation, permanent);
					groupOperation.CheckResults(Resources.Error_DeleteCardGroup);
					LogMethods.LogMessage(EventTypeEnum.Information,
						permanent ? WellKnownLogOperations.System.Cards.DeleteCard.Id : WellKnownLogOperations.System.Cards.MarkCardAsDeleted.Id,
						0, groupOperation.Items);
					foreach (CardStateInfo cardInfo in groupOperation.FailedItems.Values)
					{
						// Example: cards A (main) and B. If B fails with DictionaryRecordNotFound,
						// nothing is thrown. If A fails with the same code, the call throws.
						if (cardInfo.Error != (int)ErrorCodeEnum.DictionaryRecordNotFound || mainID == cardInfo.ID)
							throw ExceptionHelper.CreateException((ErrorCodeEnum)cardInfo.Error);
					}
				}
			}
		}

		/// <summary>
		/// Runs the database side of a group deletion. It does nothing when the group has no items
		/// left to process.
		/// </summary>
		public static void DeleteCardsInternal(CardGroupOperationInfo groupOperation, bool permanent)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				if (groupOperation.Items.Count > 0)
				{
					// The first procedure reads each card's path into the matching item's Data.
					// The second procedure, which deletes the cards, runs only after that.
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_path_group"))
					{
						command.SetParameter("GroupID", groupOperation.GroupID);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						{
							DataReader dataReader = command.ExecuteReader(CommandBehavior.SingleResult);
							while (dataReader.Read())
								groupOperation.Items[dataReader.GetGuid("InstanceID")].Data = dataReader.GetString("Path");
						}
					}

					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_delete_group"))
					{
						command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
						command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
						command.SetParameter("GroupID", groupOperation.GroupID);
						// Permanent is passed straight to the procedure. The C# side handles both
						// modes the same way.
						command.SetParameter("Permanent", permanent);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
							command.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// Purges cards that are already in the deleted state, up to maxDate. If cardTypeID is
		/// empty, the TypeID parameter is not set, so no type filter is passed.
		/// </summary>
		public static void PurgeCards(Guid cardTypeID, DateTime maxDate)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_purge_deleted"))
				{
					// A year below 1900 is replaced by the current time. Example:
					// default(DateTime) has year 1, so it becomes DateTime.Now.
					command.SetParameter("MaxDate", maxDate.Year < 1900 ? DateTime.Now : maxDate);
					if (cardTypeID != Guid.Empty)
						command.SetParameter("TypeID", cardTypeID);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Restores one card through a one-item group. It throws only the error recorded for that
		/// card. Failures on its children are left to the group's CheckResults.
		/// </summary>
		public static void RestoreCard(Guid instanceID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				using (CardGroupOperationInfo groupOperation = new CardGroupOperationInfo(instanceID))
				{
					RestoreCards(groupOperation);
					CardStateInfo error;
					if (groupOperation.FailedItems.TryGetValue(instanceID, out error))
						throw ExceptionHelper.CreateException((ErrorCodeEnum)error.Error);
				}
			}
		}

		/// <summary>
		/// Restores the group and its children. FetchStates requires DELETE rights, so restoring
		/// needs the same right as deleting. Unlike deletion, nothing is logged here.
		/// </summary>
		public static void RestoreCards(CardGroupOperationInfo groupOperation)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				AppendChildCards(groupOperation);
				FetchStates(groupOperation, AccessRights.DELETE);

				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_restore_group"))
				{
					command.SetParameter("GroupID", groupOperation.GroupID);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						command.ExecuteNonQuery();
				}
				groupOperation.CheckResults(Resources.Error_RestoreCardGroup);
			}
		}

		/// <summary>
		/// Copies one card and returns the new card's ID. The copy gets a fresh descriptor derived
		/// from its card type, not the source card's descriptor.
		/// </summary>
		public static Guid CopyCard(Guid instanceID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				Guid sdid;
				Guid cardTypeID = GetTypeOfCard(instanceID, out sdid);
				SecureObject cardObject = new SecureObject(SecureObjectEnum.Card, instanceID);
				// The descriptor ID from GetTypeOfCard is passed in so the READ and COPY check
				// runs against the source card's own descriptor.
				cardObject.DescriptorId = sdid;
				SecurityMethods.AccessCheckObject(cardObject, Guid.Empty, AccessRights.READ | AccessRights.COPY);

				SecureObject securityObject = new SecureObject(SecureObjectEnum.CardType, cardTypeID);
				SecurityDescriptor securityDescriptor = SecurityMethods.GetObjectSecurityDescriptor(securityObject);
				// As in CreateCard, the caller must have WRITE on the descriptor the copy will
				// receive. Otherwise the copy is refused before any database work.
				System.Security.AccessControl.RawSecurityDescriptor cardSecurityDescriptor = SecurityMethods.CreateSecurityDescriptor(
					WellKnownSecurityClass.Card, securityDescriptor.RawSecurityDescriptor);
				SecurityMethods.AccessCheck(WellKnownSecurityClass.Card, cardSecurityDescriptor, AccessRights.WRITE);

				Guid newInstanceID;
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_copy"))
				{
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					command.SetParameter("InstanceID", instanceID);
					command.SetParameter("NewInstanceID", DbType.Guid, ParameterDirection.Output);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						command.ExecuteNonQuery();
					// The procedure returns the new ID through an output parameter. It can be read
					// only after ExecuteNonQuery has finished.
					newInstanceID = command.GetGuidParameter("NewInstanceID");
				}

				SecureObject newSecurityObject = new SecureObject(SecureObjectEnum.Card, newInstanceID);
				SecurityMethods.SetObjectSecurityDescriptor(newSecurityObject, cardSecurityDescriptor, true);
				LogMethods.LogMessage(EventTypeEnum.Information,
					WellKnownLogOperations.System.Cards.CopyCard.Id, 0, Guid.Empty, instanceID, Guid.Empty, newInstanceID, null, null);
				return newInstanceID;
			}
		}

		/// <summary>
		/// Copies every card in the group and returns the new IDs of the copies that succeeded.
		/// Denied or failed cards are recorded on the group instead of thrown.
		/// </summary>
		public static List<Guid> CopyCards(CardGroupOperationInfo groupOperation)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				// Дескрипторы класса "Карточки", созданные на основе "неявных прав наследуемых undeleteable-объектов" из типа карточки.
				Dictionary<Guid, DescInfo> descriptors = new Dictionary<Guid,DescInfo>();

				// Пройтись по исходным Items и забраковать, что нельзя скопировать.
				List<CardStateInfo> cards = FetchStates(groupOperation, AccessRights.READ | AccessRights.COPY);
				// Only cards without a state error from FetchStates go on to the card-type WRITE
				// check.
				foreach (CardStateInfo cardInfo in cards)
				{
					if (cardInfo.Error == 0)
					{
						DescInfo desc;
						// The type descriptor is derived and checked once per card type and then
						// reused from the dictionary. Example: ten cards of two types need two
						// derivations and two access checks.
						if (!descriptors.TryGetValue(cardInfo.TypeID, out desc))
						{
							SecureObject cardTypeObject = new SecureObject(SecureObjectEnum.CardType, cardInfo.TypeID);
							SecurityDescriptor cardTypeSecDesc = SecurityMethods.GetObjectSecurityDescriptor(cardTypeObject);
							System.Security.AccessControl.RawSecurityDescriptor securityDescriptor = SecurityMethods.CreateSecurityDescriptor(WellKnownSecurityClass.Card, cardTypeSecDesc.RawSecurityDescriptor);
							// Passing false makes AccessCheck return the result instead of
							// throwing, so one denied type fails only its own cards.
							bool allowed = SecurityMethods.AccessCheck(WellKnownSecurityClass.Card, securityDescriptor, AccessRights.WRITE, false);
							desc = new DescInfo(securityDescriptor, allowed);
							descriptors.Add(cardInfo.TypeID, desc);
						}
						if (desc.Allowed)
							groupOperation.SetItemInfo(cardInfo);
						else
							groupOperation.AddFailedItem(cardInfo, (int)ErrorCodeEnum.CardsReadDenied);
					}
				}

				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_copy_group"))
				{
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					command.SetParameter("GroupID", groupOperation.GroupID);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						command.ExecuteNonQuery();
				}
				List<Guid> newInstanceIDs = new List<Guid>(groupOperation.Items.Count);
				List<KeyValuePair<Guid, Guid>> logData = new List<KeyValuePair<Guid, Guid>>(groupOperation.Items.Count);
				// Copy results are read back from the group table, and only rows with Err = 0 are
				// included. The list therefore holds only successful copies, in the order the
				// reader returns them.
				using (DatabaseCommand getInstanceIDs = SessionRequest.Current.Connection.PrepareCommand(String.Format(CultureInfo.InvariantCulture,
				  "SELECT [InstanceID], [NewInstanceID] FROM {0} WITH(NOLOCK) WHERE [Err] = 0 AND [GroupID] = @GroupID", "[dbo].[dvsys_card_group]"), CommandType.Text))
				{
					getInstanceIDs.SetParameter("GroupID", groupOperation.GroupID);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						DataReader dataReader = getInstanceIDs.ExecuteReader(CommandBehavior.SingleResult);
						while (dataReader.Read())
						{
							Guid instanceID = dataReader.GetGuid("InstanceID");
							Guid newInstanceID = dataReader.GetGuid("NewInstanceID");
							newInstanceIDs.Add(newInstanceID);
							// Each log pair is the source ID followed by the new ID.
							logData.Add(new KeyValuePair<Guid, Guid>(instanceID, newInstanceID));
						}
					}
				}

				// CheckResults runs after the new IDs have been collected and before logging.
				groupOperation.CheckResults(Resources.Error_CopyCardGroup);
				LogMethods.LogMessage(EventTypeEnum.Information,
					WellKnownLogOperations.System.Cards.CopyCard.Id, 0, logData);
				return newInstanceIDs;
			}
		}

		/// <summary>
		/// Returns the card's info as XML from the procedure, after a READ check that throws on
		/// denial.
		/// </summary>
		public static string GetCardInfo(Guid instanceID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				SecurityMethods.AccessCheckCard(instanceID, AccessRights.READ);
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_info"))
				{
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					command.SetParameter("InstanceID", instanceID);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						return command.ExecuteXml(false);
				}
			}
		}

		/// <summary>
		/// Returns extended card info as XML for the sections named in the timestamp request. It
		/// returns an empty string when the request has no sections or the first section belongs to
		/// no known card type.
		/// </summary>
		public static string GetCardExtendedInfo(Guid instanceId, string timestampRequestXml)
		{
			StringBuilder xmlReturnStr = new StringBuilder();

			// Проверим доступ к карточке.
			if (instanceId != Guid.Empty)
				SecurityMethods.AccessCheckCard(instanceId, AccessRights.READ);

			TimestampRequest excitedRequest = XmlHelper<TimestampRequest>.Deserialize(timestampRequestXml);

			if ((null != excitedRequest.Section) && (excitedRequest.Section.Length > 0))
			{
				// Only the first section's ID picks the card type. Every listed section goes into
				// the request table.
				Guid excitedSectionTypeId = GetGuid(excitedRequest.Section[0].ID);
				Guid? cardTypeId = GetCardType(excitedSectionTypeId);
				if (cardTypeId.HasValue)
				{
					DataTable dt = GetTimestampDataTable(excitedRequest);
					if (dt.Rows.Count > 0)
					{
						// The temporary table is created on first use or emptied if it already
						// exists on this connection. This way rows from an earlier call on the
						// same connection never mix with this request.
						string sql = @"IF(OBJECT_ID('tempdb..#TimestampRequest') IS NOT NULL)
    TRUNCATE TABLE #TimestampRequest
  ELSE
    CREATE TABLE #TimestampRequest ( 
             SectionTypeID uniqueidentifier
             ,ParentRowID uniqueidentifier
             ,ParentTreeRowID uniqueidentifier)";
						using (DatabaseCommand createSpaceCommand = SessionRequest.Current.Connection.PrepareCommand(sql, CommandType.Text))
						{
							using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
								createSpaceCommand.ExecuteNonQuery();
						}

						// The rows are bulk-written into the temporary table on the same
						// connection. The per-type procedure called next runs in that session and
						// can read the table.
						SessionRequest.Current.Connection.WriteToServer(dt, "#TimestampRequest");

						// The procedure name is built from the card type ID in braced form.
						// Example: a type ID g gives dvsp_card_get_extended_info_{g}.
						using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(
							"dvsp_card_get_extended_info_" + cardTypeId.Value.ToString("B")
							, CommandType.StoredProcedure))
						{
							command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
							command.SetParameter("InstanceID", instanceId);
							using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
								return command.ExecuteXml(false);
						}
					}
				}
			}
			return xmlReturnStr.ToString();
		}

		/// <summary>
		/// Flattens the three-level request into rows of (section, parent row, parent tree row),
		/// using Guid.Empty where a level is missing. Example: section S with subsection P holding
		/// tree nodes T1 and T2 gives rows (S,P,T1) and (S,P,T2). A section with no subsections
		/// gives (S, Empty, Empty).
		/// </summary>
		private static DataTable GetTimestampDataTable(CalleFen.Platform.Xml.Schemas.TimestampRequest timestampRequest)
		{
			DataTable tableForSections = new DataTable();
			tableForSections.Columns.Add("SectionTypeID", typeof(Guid));
			tableForSections.Columns.Add("ParentRowID", typeof(Guid));
			tableForSections.Columns.Add("ParentTreeRowID", typeof(Guid));

			Guid sectionId, parentRowId;
			foreach (TimestampRequestSection timestampNode in timestampRequest.Section)
			{
				sectionId = GetGuid(timestampNode.ID);
				// A null SubSection array and an empty one are treated the same way.
				if ((null != timestampNode.SubSection) && (timestampNode.SubSection.Length > 0))
				{
					foreach (TimestampRequestSectionSubSection subSectionNode in timestampNode.SubSection)
					{
						parentRowId = GetGuid(subSectionNode.ParentRowID);
						if ((null != subSectionNode.TreeSubSection) && (subSectionNode.TreeSubSection.Length > 0))
						{
							foreach (TimestampRequestSectionSubSectionTreeSubSection treeNode in subSectionNode.TreeSubSection)
								tableForSections.Rows.Add(new object[] { sectionId, parentRowId, GetGuid(treeNode.ParentTreeRowID) });
						}
						else
							tableForSections.Rows.Add(new object[] { sectionId, parentRowId, Guid.Empty });
					}
				}
				else
					tableForSections.Rows.Add(new object[] { sectionId, Guid.Empty, Guid.Empty });
			}
			return tableForSections;
		}

		/// <summary>
		/// Null or empty text becomes Guid.Empty. Any other text that is not a valid GUID makes the
		/// Guid constructor throw FormatException.
		/// </summary>
		private static Guid GetGuid(string id)
		{
			if (string.IsNullOrEmpty(id))
				return Guid.Empty;
			return new Guid(id);
		}

		/// <summary>
		/// Scans every card definition and its section trees, and returns the first card that
		/// contains the section. It returns null when none does.
		/// </summary>
		private static Guid? GetCardType(Guid sectionId)
		{
			foreach (Card card in SessionRequest.Current.Base.CardDefs.Cards)
			{
				foreach (CardSection section in card.Sections)
				{
					if (FindSection(section, sectionId))
						return card.Id;
				}
			}
			return null;
		}

		/// <summary>
		/// Depth-first search of a section and all its nested subsections.
		/// </summary>
		private static bool FindSection(CardSection section, Guid id)
		{
			if (section.Id == id)
				return true;
			foreach (CardSection childSection in section.Sections)
			{
				if (FindSection(childSection, id))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Возвращает состояние карточки в хранилище (не более. Для последующей комбинации с рабочим процессом).
		/// </summary>
		public static CardStateEnum GetState(Guid instanceID)
		{
			// The card's descriptor ID is passed in so the READ check runs without a separate
			// lookup.
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				Guid sdid;
				ArchiveStateEnum archiveState;
				CardStateEnum state = GetState(instanceID, out archiveState, out sdid);
				if (state != CardStateEnum.NotExist)
				{
					SecureObject securityObject = new SecureObject(SecureObjectEnum.Card, instanceID);
					securityObject.DescriptorId = sdid;
					// false makes the check return a result instead of throwing.
					if (!SecurityMethods.AccessCheckObject(securityObject, Guid.Empty, AccessRights.READ, false))
						state = CardStateEnum.NotExist; // Доступ считаем запрещенным - в результате эффект для приложения такойже, как если бы удаленной карточки не было. На более
					// глубоком уровне можно забираковать.
				}
				return state;
			}
		}

		/// <summary>
		/// Возвращает состояние карточки в хранилище и SDID её дескриптора доступа.
		/// </summary>
		public static CardStateEnum GetState(Guid instanceID, out Guid sdid)
		{
			ArchiveStateEnum archiveState;
			return GetState(instanceID, out archiveState, out sdid);
		}

		/// <summary>
		/// Возвращает состояние карточки в хранилище и SDID её дескриптора доступа.
		/// </summary>
		public static CardStateEnum GetState(Guid instanceID, out ArchiveStateEnum archiveState, out Guid sdid)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_state"))
				{
					command.SetParameter("InstanceID", instanceID);
					command.SetParameter("State", DbType.Int32, ParameterDirection.Output);
					command.SetParameter("ArchiveState", DbType.Int32, ParameterDirection.Output);
					command.SetParameter("SDID", DbType.Guid, ParameterDirection.Output);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						command.ExecuteNonQuery();
					// Output parameters are read only after ExecuteNonQuery has completed.
					archiveState = (ArchiveStateEnum)command.GetInt32Parameter("ArchiveState");
					sdid = command.GetGuidParameter("SDID");
					return (CardStateEnum)command.GetInt32Parameter("State");
				}
			}
		}

		/// <summary>
		/// Loads the state of every card in the group and sorts each one into failed items or item
		/// info. It returns every row read, failed ones included, so callers can apply further
		/// rules.
		/// </summary>
		public static List<CardStateInfo> FetchStates(CardGroupOperationInfo groupOperation, AccessRights accessMask)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				List<CardStateInfo> cardInfos = new List<CardStateInfo>();
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_state_group"))
				{
					command.SetParameter("GroupID", groupOperation.GroupID);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						DataReader dataReader = command.ExecuteReader(CommandBehavior.SingleResult);
						while (dataReader.Read())
						{
							// State errors have an order of precedence. A card that does not exist
							// gets CardNotExists, and the Locked and PendingOperation flags are
							// then not examined. Otherwise either flag gives CardIsLocked.
							int error = 0;
							CardStateEnum state = (CardStateEnum)dataReader.GetInt32("State");
							if (state == CardStateEnum.NotExist)
								error = (int)ErrorCodeEnum.CardNotExists;
							else if (dataReader.GetBoolean("Locked") || dataReader.GetBoolean("PendingOperation"))
								error = (int)ErrorCodeEnum.CardIsLocked;
							cardInfos.Add(new CardStateInfo(dataReader.GetGuid("InstanceID"), dataReader.GetGuid("SourceCardID"),
								dataReader.GetGuid("SDID"), dataReader.GetGuid("CardTypeID"), dataReader.GetString("Description"),
								state, (ArchiveStateEnum)dataReader.GetByte("ArchiveState"), error));
						}
					}
				}
				foreach (CardStateInfo cardInfo in cardInfos)
				{
					// The access check runs before state errors are considered. Example: a locked
					// card the user cannot access is recorded as CardsReadDenied, not
					// CardIsLocked.
					if (!SecurityMethods.AccessCheckObject(new SecureObject(SecureObjectEnum.Card, cardInfo.ID) { DescriptorId = cardInfo.SDID }, Guid.Empty, accessMask, false))
						groupOperation.AddFailedItem(cardInfo, (int)ErrorCodeEnum.CardsReadDenied);
					else if (cardInfo.Error != 0)
						groupOperation.AddFailedItem(cardInfo, cardInfo.Error);
					else
						groupOperation.SetItemInfo(cardInfo);
				}
				return cardInfos;
			}
		}

		/// <summary>
		/// Returns the card's type ID and, through sdid, its descriptor ID, both read from output
		/// parameters of one procedure call.
		/// </summary>
		public static Guid GetTypeOfCard(Guid instanceID, out Guid sdid)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_type"))
				{
					command.SetParameter("InstanceID", instanceID);
					command.SetParameter("CardTypeID", DbType.Guid, ParameterDirection.Output);
					command.SetParameter("SDID", DbType.Guid, ParameterDirection.Output);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						command.ExecuteNonQuery();
					sdid = command.GetGuidParameter("SDID");
					return command.GetGuidParameter("CardTypeID");
				}
			}
		}

		/// <summary>
		/// Updates description, template flag and topic after a WRITE check that throws on denial.
		/// </summary>
		public static void SetCardInfo(Guid instanceID, string description, bool template, string topic)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				SecurityMethods.AccessCheckCard(instanceID, AccessRights.WRITE);
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_set_info"))
				{
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
					command.SetParameter("InstanceID", instanceID);
					command.SetParameter("Desc", description);
					command.SetParameter("Template", template);
					command.SetParameter("Topic", topic);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Stores the user's read mark for the card. Only marking a card as read writes a log
		/// entry; clearing the mark does not.
		/// </summary>
		public static void SetCardReadStatus(Guid instanceID, bool wasRead)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_set_read_status"))
				{
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					command.SetParameter("InstanceID", instanceID);
					command.SetParameter("WasRead", wasRead);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						command.ExecuteNonQuery();
				}
				if (wasRead)
				{
					LogMethods.LogMessage(EventTypeEnum.Information, WellKnownLogOperations.System.Cards.MarkCardAsRead.Id,
						0, Guid.Empty, instanceID, Guid.Empty, Guid.Empty, null, null);
				}
			}
		}

		/// <summary>
		/// Returns the XML of every card of the type that the user may read, wrapped in a Root
		/// element.
		/// </summary>
		public static string ListCards(Guid cardTypeID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				// Этот метод локально реализован так, чтобы освободить канал связи с БД максимально быстро, в то же время
				// периодически по-одной проверять доступ к карточке сервера доступа
				// ( AccessCheckCard(cardInfo.Key, AccessRights.READ, false); может "перехватывать" канал ).
				List<KeyValuePair<Guid, string>> rowList = new List<KeyValuePair<Guid, string>>();
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cardtype_list_cards"))
				{
					command.SetParameter("CardTypeID", cardTypeID);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						// All rows are buffered into rowList, and the reader finishes before any
						// access check runs.
						DataReader dataReader = command.ExecuteReader();
						while (dataReader.Read())
							rowList.Add(new KeyValuePair<Guid, string>(dataReader.GetGuid("InstanceID"), dataReader.GetXmlData(false)));
					}
					// CheckError runs after every row has been read.
					command.CheckError();
				}


				StringBuilder sb = new StringBuilder("<Root>");
				foreach (KeyValuePair<Guid, string> cardInfo in rowList)
				{
					bool canAccess = false;
					// A DictionaryIdNotValid error counts as no access. Any other storage error
					// propagates.
					try
					{
						// Можно было бы вызывать проверку доступа, которая по кэшу будет проверять факт доступа, но это неэффективно,
						// поскольку вычистит кэш для данного пользователя
						canAccess = SecurityMethods.AccessCheckCard(cardInfo.Key, AccessRights.READ, false);
					}
					catch (StorageServerException ex)
					{
						if (ex.ErrorCode != (int)ErrorCodeEnum.DictionaryIdNotValid)
							throw;
					}

					if (canAccess)
						sb.Append(cardInfo.Value);
					else
					{
						// A denied card makes the whole call fail only for dictionary types. For
						// other types the card is left out of the result.
						Card card = SessionRequest.Current.Base.CardDefs.GetCard(cardTypeID);
						if ((card.CardFlags & CardFlags.Dictionary) != 0)
							throw ExceptionHelper.CreateException(ErrorCodeEnum.DictionaryReadDenied);
					}
				}
				sb.Append("</Root>");
				return sb.ToString();
			}
		}

		/// <summary>
		/// Adds the card to the topic chain of another card. The card being changed needs WRITE,
		/// and the card whose topic is joined needs READ. Both checks throw before the procedure
		/// runs.
		/// </summary>
		public static void AddToTopicChain(Guid instanceID, Guid addToCardID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				SecurityMethods.AccessCheckCard(instanceID, AccessRights.WRITE);
				SecurityMethods.AccessCheckCard(addToCardID, AccessRights.READ);
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_add_to_topic_chain"))
				{
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
					command.SetParameter("InstanceID", instanceID);
					command.SetParameter("TopicCardID", addToCardID);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						command.ExecuteNonQuery();
				}
				LogMethods.LogMessage(EventTypeEnum.Information, WellKnownLogOperations.System.Cards.AddToTopicChain.Id,
					0, Guid.Empty, instanceID, Guid.Empty, addToCardID, null, null);
			}
		}

		/// <summary>
		/// Returns the IDs of the card's child cards. It throws ObjectLocked if the procedure
		/// reports any locked child.
		/// </summary>
		private static IList<Guid> GetChildCards(Guid instanceID)
		{
			IList<Guid> childCardIDs = null;
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_child_cards"))
			{
				command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
				command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
				command.SetParameter("InstanceID", instanceID);
				command.SetParameter("LockedChildren", DbType.Boolean, ParameterDirection.Output);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
				{
					DataReader dataReader = command.ExecuteReader();
					// The whole ID list is read before CheckError and before the output flag is
					// read. Output parameters become available only after the reader's results
					// have been consumed.
					childCardIDs = dataReader.GetGuidList("InstanceID");
				}
				command.CheckError();
				if (command.GetBooleanParameter("LockedChildren"))
					throw ExceptionHelper.CreateException(ErrorCodeEnum.ObjectLocked);
			}
			return childCardIDs;
		}

		/// <summary>
		/// Has the procedure add the group's child files on the server side. Nothing is returned to
		/// the caller.
		/// </summary>
		private static void AppendChildFiles(CardGroupOperationInfo groupOperation)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_child_files_group"))
			{
				command.SetParameter("GroupID", groupOperation.GroupID);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Has the procedure add child card rows to the group on the server side, so later group
		/// calls such as FetchStates include them.
		/// </summary>
		private static void AppendChildCards(CardGroupOperationInfo groupOperation)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_get_child_cards_group"))
			{
				command.SetParameter("GroupID", groupOperation.GroupID);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Archives one card through a one-item group.
		/// </summary>
		public static void Archive(Guid instanceID, ArchiveOptionEnum options)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				using (CardGroupOperationInfo groupOperation = new CardGroupOperationInfo(instanceID))
				{
					Archive(groupOperation, options);
				}
			}
		}

		/// <summary>
		/// Archives the group. options decides recursion into child cards, inclusion of files, and
		/// final versus non-final mode.
		/// </summary>
		public static void Archive(CardGroupOperationInfo groupOperation, ArchiveOptionEnum options)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				bool final = (options & ArchiveOptionEnum.Final) == ArchiveOptionEnum.Final;
				// The role is checked before any database work, so a non-operator changes nothing.
				if (!SessionRequest.Current.Session.User.IsArchiveOperator)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotArchiveOperator);
				if ((options & ArchiveOptionEnum.Recursive) == ArchiveOptionEnum.Recursive)
					AppendChildCards(groupOperation);
				// States are fetched after children are appended, so child cards are checked for
				// READ as well.
				FetchStates(groupOperation, AccessRights.READ);
				if ((options & ArchiveOptionEnum.IncludeFiles) == ArchiveOptionEnum.IncludeFiles)
				{
					// The file group shares the card group's ID, so files added by
					// AppendChildFiles are the ones FileMethods archives.
					using (FileGroupOperationInfo filesGroupOperation = new FileGroupOperationInfo(groupOperation.GroupID))
					{
						AppendChildFiles(groupOperation);
						FileMethods.Archive(filesGroupOperation, final);
					}
				}
				// Final mode sets the archive state to Archived directly. Otherwise the archive
				// procedure runs and then the pending-operation procedure is called with Op 0.
				if (final)
				{
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_set_archive_state_group"))
					{
						command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
						command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
						command.SetParameter("GroupID", groupOperation.GroupID);
						command.SetParameter("ArchiveState", (int)ArchiveStateEnum.Archived);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
							command.ExecuteNonQuery();
					}
				}
				else
				{
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_archive_group"))
					{
						command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
						command.SetParameter("GroupID", groupOperation.GroupID);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
							command.ExecuteNonQuery();
					}
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_set_pending_operation"))
					{
						command.SetParameter("GroupID", groupOperation.GroupID);
						command.SetParameter("Op", 0);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
							command.ExecuteNonQuery();
					}
				}

				// After CheckResults, the first failed source card throws with its own error code
				// and ID. Failed child cards do not throw here.
				groupOperation.CheckResults(Resources.Error_ArchiveCardGroup);
				foreach (CardStateInfo cardInfo in groupOperation.FailedItems.Values)
				{
					if (cardInfo.IsSource)
						throw ExceptionHelper.CreateException((ErrorCodeEnum)cardInfo.Error, Resources.Error_InvalidCard, cardInfo.ID);
				}
				// The log runs only if no source card failed.
				LogMethods.LogMessage(EventTypeEnum.Information, WellKnownLogOperations.System.Cards.ArchiveCard.Id,
					0, groupOperation.Items);
			}
		}

		/// <summary>
		/// Dearchives one card through a one-item group.
		/// </summary>
		public static void Dearchive(Guid instanceID, ArchiveOptionEnum options)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				using (CardGroupOperationInfo groupOperation = new CardGroupOperationInfo(instanceID))
				{
					Dearchive(groupOperation, options);
				}
			}
		}

		/// <summary>
		/// Mirrors Archive with the same option handling. Final mode sets the state to Dearchived,
		/// and non-final mode calls the dearchive procedure and then the pending-operation
		/// procedure with Op 1.
		/// </summary>
		public static void Dearchive(CardGroupOperationInfo groupOperation, ArchiveOptionEnum options)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				bool final = (options & ArchiveOptionEnum.Final) == ArchiveOptionEnum.Final;

				// The archive-operator role is needed for dearchiving too, and it is checked
				// before any database work.
				if (!SessionRequest.Current.Session.User.IsArchiveOperator)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotArchiveOperator);
				if ((options & ArchiveOptionEnum.Recursive) == ArchiveOptionEnum.Recursive)
					AppendChildCards(groupOperation);
				FetchStates(groupOperation, AccessRights.READ);
				if ((options & ArchiveOptionEnum.IncludeFiles) == ArchiveOptionEnum.IncludeFiles)
				{
					using (FileGroupOperationInfo filesGroupOperation = new FileGroupOperationInfo(groupOperation.GroupID))
					{
						// Child files are appended under the shared group ID before FileMethods
						// dearchives them, matching the order used in Archive.
						AppendChildFiles(groupOperation);
						FileMethods.Dearchive(filesGroupOperation, final);
					}
				}
				if (final)
				{
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_set_archive_state_group"))
					{
						command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
						command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
						command.SetParameter("GroupID", groupOperation.GroupID);
						command.SetParameter("ArchiveState", (int)ArchiveStateEnum.Dearchived);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
							command.ExecuteNonQuery();
					}
				}
				else
				{
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_dearchive_group"))
					{
						command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
						command.SetParameter("GroupID", groupOperation.GroupID);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
							command.ExecuteNonQuery();
					}
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_card_set_pending_operation"))
					{
						command.SetParameter("GroupID", groupOperation.GroupID);
						command.SetParameter("Op", 1);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
							command.ExecuteNonQuery();
					}
				}
				// As in Archive, only a failed source card throws after CheckResults, and logging
				// follows only when none did.
				groupOperation.CheckResults(Resources.Error_DearchiveCardGroup);
				foreach (CardStateInfo cardInfo in groupOperation.FailedItems.Values)
				{
					if (cardInfo.IsSource)
						throw ExceptionHelper.CreateException((ErrorCodeEnum)cardInfo.Error, Resources.Error_InvalidCard, cardInfo.ID);
				}
				LogMethods.LogMessage(EventTypeEnum.Information, WellKnownLogOperations.System.Cards.DearchiveCard.Id,
					0, groupOperation.Items);
			}
		}
	}
}
