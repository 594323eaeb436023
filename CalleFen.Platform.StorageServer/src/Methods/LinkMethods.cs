/*
 * Manages card-to-card links through stored procedures on the current session's connection, with
 * each call wrapped in a link-processing counter and the SQL execution timed separately. Creating
 * a hard link first checks for cycles. When the target card gets its first hard link, it receives
 * a copy of a security descriptor taken from a folder row, the linking row or the source card.
 * Deleting a hard link that leaves the target with no hard links also deletes that card, and a
 * card that is already gone is treated as done.
 */
namespace CalleFen.Platform.StorageServer.Methods
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics;
	using global::CalleFen.Platform.Data.Metadata.CardModel;
	using global::CalleFen.Platform.StorageServer.Constants;
	using global::CalleFen.Platform.StorageServer.Database;
	using global::CalleFen.Platform.StorageServer.GroupOperations;
	using global::CalleFen.Platform.StorageServer.Helpers;
	using global::CalleFen.Platform.StorageServer.Security;

	internal static class LinkMethods
	{
		#region methods

		/// <summary>
		/// Проверяет нет ли петель в создаваемой ссылке
		/// </summary>
		public static bool CheckLinkCycle(Guid parentInstanceID, Guid childInstanceID, LinkType linkType)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_check_cycle"))
				{
					command.SetParameter("ParentCardID", parentInstanceID);
					command.SetParameter("ChildCardID", childInstanceID);
					command.SetParameter("LinkType", (byte)linkType);
					// Success is an output parameter filled by the procedure; CreateLink treats
					// false as meaning the new link would form a cycle.
					command.SetParameter("Success", DbType.Boolean, ParameterDirection.Output);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
					{
						command.ExecuteNonQuery();
					}

					return command.GetBooleanParameter("Success");
				}
			}
		}

		public static void CreateLink(Guid rowID, Guid fieldID, Guid sectionID, Guid sourceCardID, Guid destinationCardID, LinkType linkType)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkProcessing))
			{
				// The cycle check runs before the try block, so its LinkWillCauseCycles exception
				// bypasses the tracing and filtering below. Only hard links are checked, and only
				// against other hard links.
				if (IsHardLink(linkType) && !CheckLinkCycle(sourceCardID, destinationCardID, LinkType.Hard))
				{
					throw ExceptionHelper.CreateException(ErrorCodeEnum.LinkWillCauseCycles);
				}
				try
				{
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_create"))
					{
						command.SetParameter("SourceCardID", sourceCardID);
						command.SetParameter("DestinationCardID", destinationCardID);
						command.SetParameter("FieldID", fieldID);
						command.SetParameter("RowID", rowID);
						command.SetParameter("Type", (byte)linkType);

						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
						{
							command.ExecuteNonQuery();
						}
					}

					// Для карт, на которые ссылаются первый раз _и_ на secured строки, копируется секция из строки
					if (IsHardLink(linkType) && GetLinkCount(destinationCardID, true, LinkType.Hard) == 1)
					{
						/// Если ссылка относится к ярлыкам, то берется карточка, в которой находится ярлык, и её секция доступа
						/// создается заново для строк нового каталога.
						SecureObject securedRow = null;
						// A count of 1 right after the insert marks the destination's first hard
						// link, so only then does the destination card get a descriptor; later
						// hard links leave its rights alone. Shortcut rows take their rights from
						// the folder row that owns the shortcut.
						if (sectionID == SystemSections.FolderCard.Shortcuts)
						{
							using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareStatement(
								@"SELECT ParentRowID OUTPUT FROM [dbo].[dvtable_{" +
								SystemSections.FolderCard.Shortcuts.ToString() +
								@"}] WITH(NOLOCK) WHERE RowID = @RowID"))
							{
								command.SetParameter("RowID", rowID);

								Guid folderRowID = Guid.Empty;
								using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
								{
									// ParentRowID of the shortcut row is the folder row. If it is
									// an empty Guid, securedRow stays null and the source card's
									// descriptor is used.
									folderRowID = (Guid)command.ExecuteScalar();
								}

								if (folderRowID != Guid.Empty)
								{
									securedRow = new SecureObject(SecureObjectEnum.Row, folderRowID, SystemSections.FolderCard.Folders);
									// The caller's CREATE_CONTENT right on the folder row is
									// checked before that row's descriptor is copied.
									SecurityMethods.AccessCheckRow(securedRow.ObjectId, securedRow.LocationId, AccessRights.CREATE_CONTENT, true);
								}
							}
						}
						// Иначе берется карточка и секция, в которую сделана ссылка - чтобы получить параметры доступа
						else
						{
							// The linking row's own descriptor is used only when neither its
							// section nor the section's card is flagged SimpleSecurity; if either
							// flag is set, the code falls back to the source card.
							CardSection aboutSection = SessionRequest.Current.Base.CardDefs.GetSection(sectionID);
							Card aboutSectionCard = aboutSection.GetParent<Card>();
							if ((aboutSectionCard.CardFlags & CardFlags.SimpleSecurity) == 0 &&
								(aboutSection.SectionFlags & SectionFlags.SimpleSecurity) == 0)
							{
								securedRow = new SecureObject(SecureObjectEnum.Row, rowID, sectionID);
							}
						}

						if (securedRow == null)
						{
							securedRow = new SecureObject(SecureObjectEnum.Card, sourceCardID, Guid.Empty);
						}

						var securityDesc = SecurityMethods.GetObjectSecurityDescriptor(securedRow);
						var cardRow = new SecureObject(SecureObjectEnum.Card, destinationCardID, Guid.Empty);

                        // The raw descriptor is stored as the destination card's own, with
                        // AccessControlPropagation.None.
                        SecurityMethods.CreateObjectSecurityDescriptor(cardRow, securityDesc.RawSecurityDescriptor, global::CalleFen.Platform.Security.AccessControl.AccessControlPropagation.None);
					}
				}
				catch (StorageServerException ex)
				{
					// Any StorageServerException from the create, the shortcut lookup or the
					// rights copy is traced with the link type, section, row and both cards before
					// it is filtered.
					StorageServerTrace.Runtime.TraceEvent(
						TraceEventType.Error,
						0,
						Resources.Error_UnableToCreateLink,
						linkType,
						sectionID,
						rowID,
						sourceCardID,
						destinationCardID,
						ex.ToString());

					// Because the rights copy runs only for hard links, a non-hard link can hit
					// UnsecuredRowOrSectionNotFound only from the create procedure. That case is
					// swallowed and the method returns normally; every other case is rethrown with
					// its stack intact.
					if (ex.ErrorCode == (int)ErrorCodeEnum.UnsecuredRowOrSectionNotFound && !IsHardLink(linkType))
					{
						// Межсекционная связь не может быть создана, будем считать что её не нужно оставить при удалении. При создании не выбрасывать исключение.
						return;
					}

					throw;
				}
			}
		}

		public static void GetLinkValue(Guid rowID, Guid fieldID, out Guid linkedID, out LinkType linkType)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_get_value"))
				{
					command.SetParameter("RowID", rowID);
					command.SetParameter("FieldID", fieldID);
					// Both outputs are read after execution. DeleteLink treats an empty LinkedID
					// as meaning no link is stored in the field.
					command.SetParameter("LinkedID", DbType.Guid, ParameterDirection.Output);
					command.SetParameter("LinkType", DbType.Byte, ParameterDirection.Output);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
					{
						command.ExecuteNonQuery();
					}

					linkedID = command.GetGuidParameter("LinkedID");
					linkType = (LinkType)command.GetByteParameter("LinkType");
				}
			}
		}

		/// <summary>
		/// CreateLink and DeleteLink call this with toCard true and LinkType.Hard on the
		/// destination card to decide whether rights are copied or the card is deleted.
		/// </summary>
		public static int GetLinkCount(Guid instanceID, bool toCard, LinkType linkType)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_get_count"))
				{
					command.SetParameter("InstanceID", instanceID);
					command.SetParameter("ToCard", toCard);
					command.SetParameter("LinkType", (byte)linkType);
					command.SetParameter("Count", DbType.Int32, ParameterDirection.Output);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
					{
						command.ExecuteNonQuery();
					}

					return command.GetInt32Parameter("Count");
				}
			}
		}

		/// <summary>
		/// Group form: returns one (InstanceID, Count) pair per row that the procedure yields for
		/// groupOperation.GroupID, in reader order.
		/// </summary>
		public static List<KeyValuePair<Guid, int>> GetLinkCount(CardGroupOperationInfo groupOperation, bool toCard, LinkType linkType)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkProcessing))
			{
				var result = new List<KeyValuePair<Guid, int>>();

				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_get_count_group"))
				{
					command.SetParameter("GroupID", groupOperation.GroupID);
					command.SetParameter("ToCard", toCard);
					command.SetParameter("LinkType", (byte)linkType);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
					{
						DataReader dataReader = command.ExecuteReader(CommandBehavior.SingleResult);
						while (dataReader.Read())
						{
							result.Add(new KeyValuePair<Guid, int>(dataReader.GetGuid("InstanceID"), dataReader.GetInt32("Count")));
						}
					}

					return result;
				}
			}
		}

		public static String GetCardLinks(Guid instanceID, bool toCard, int linkTypes, int maxDistance)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_get_xml"))
				{
					command.SetParameter("InstanceID", instanceID);
					command.SetParameter("ToCard", toCard);
					command.SetParameter("LinkTypes", linkTypes);
					// A value of -1 is sent as UInt16.MaxValue (65535); any other value, such as
					// 3, is passed through unchanged.
					command.SetParameter("MaxDistance", maxDistance == -1 ? UInt16.MaxValue : maxDistance);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
					{
						return command.ExecuteXml(false);
					}
				}
			}
		}

		public static void DeleteLink(Guid rowID, Guid fieldID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkProcessing))
			{
				LinkType linkType;
				Guid linkedID;
				// The value is read before deleting so that the target card and link type are
				// known for the cascade step.
				GetLinkValue(rowID, fieldID, out linkedID, out linkType);
				// An empty linkedID means there is no link, and the call does nothing.
				if (linkedID != Guid.Empty)
				{
					DeleteLinkInternal(rowID, fieldID);

					// For example, a card with two hard links keeps existing after one is deleted
					// (count 1); deleting the second gives count 0, and the card is deleted.
					if (IsHardLink(linkType) && GetLinkCount(linkedID, true, LinkType.Hard) == 0)
					{
						try
						{
							CardMethods.DeleteCard(linkedID, true, false);
						}
						catch (StorageServerException ex)
						{
							// CardNotFound is ignored so that an already deleted card does not
							// fail the call; other errors propagate.
							if (ex.ErrorCode != (int)ErrorCodeEnum.CardNotFound)
							{
								throw;
							}
						}
					}
				}
			}
		}

		private static void DeleteLinkInternal(Guid rowID, Guid fieldID)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_delete"))
			{
				command.SetParameter("RowID", rowID);
				command.SetParameter("FieldID", fieldID);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
				{
					command.ExecuteNonQuery();
				}
			}
		}

		public static void ClearLink(Guid rowID, Guid sectionTypeID, string fieldName)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkProcessing))
			{
				RowMethods.RowInfo ri = new RowMethods.RowInfo(sectionTypeID, rowID);
				// Write access on the row is checked before the clear procedure runs, and the
				// session user's ID is sent as UserID.
				RowMethods.AccessCheckRow(ri, AccessRights.WRITE, true);

				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_clear"))
				{
					command.SetParameter("RowID", rowID);
					command.SetParameter("SectionTypeID", sectionTypeID);
					command.SetParameter("FieldName", fieldName);
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
					{
						command.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// Определение родительской связи.
		/// </summary>
		/// <param name="instanceID">Карточка которая является дочерней в связи карта-карта.</param>
		/// <param name="sourceInstanceID">Возвращает ID карточки к которой привязана дочерняя карточка.</param>
		/// <param name="sourceRowID">Возвращает ID строки к которой привязана дочерняя карточка.</param>
		/// <param name="sourceFieldID">Возвращает ID поля связи к которому привязана дочерняя карточка.</param>
		/// <param name="sourceSectionID">Возвращает ID секции к которой принадлежит строка к которой привязана дочерняя карточка.</param>
		public static void GetParent(Guid instanceID, out Guid sourceInstanceID, out Guid sourceRowID, out Guid sourceFieldID, out Guid sourceSectionID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_link_get_parent"))
				{
					command.SetParameter("InstanceID", instanceID);
					command.SetParameter("SourceInstanceID", DbType.Guid, ParameterDirection.Output);
					command.SetParameter("SourceRowID", DbType.Guid, ParameterDirection.Output);
					command.SetParameter("SourceFieldID", DbType.Guid, ParameterDirection.Output);
					command.SetParameter("SourceSectionID", DbType.Guid, ParameterDirection.Output);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LinkSqlProcessing))
					{
						command.ExecuteNonQuery();
					}

					sourceInstanceID = command.GetGuidParameter("SourceInstanceID");
					sourceRowID = command.GetGuidParameter("SourceRowID");
					sourceFieldID = command.GetGuidParameter("SourceFieldID");
					sourceSectionID = command.GetGuidParameter("SourceSectionID");
				}
			}
		}

		/// <summary>
		/// Only LinkType.Hard counts; every other type skips the cycle check, the rights copy
		/// and the cascading delete.
		/// </summary>
		private static bool IsHardLink(LinkType linkType)
		{
			return linkType == LinkType.Hard;
		}

		#endregion
	}
}
