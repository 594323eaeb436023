/*
 * Builds XML data cursors for one card section or a whole card, and manages stored cursors: their
 * state record, their pages in the database or in temp files, and keyset cursor data. For data
 * cursors, ReadRows turns stored procedure result rows into RowData snapshots, ProcessRows drops
 * rows the user may not read, and CursorBuilder collects each row's XML. The public methods wrap
 * their work in the CursorProcessing counter and time database calls with CursorSqlProcessing,
 * using the current session request's connection unless one is passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Schema;

using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Metadata;
using CalleFen.Platform.StorageServer.Security;

namespace CalleFen.Platform.StorageServer.Methods
{
	static class CursorMethods
	{
		public static CursorInfo OpenSectionCursor(ObjectInfo objectInfo, ReadTypeEnum readType, ref Int64 timeStamp)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			{
				// Read rights on the card instance are checked before any section data is fetched.
				SecurityMethods.AccessCheckCard(objectInfo.InstanceID, AccessRights.READ, true);
				CardSection section = SessionRequest.Current.Base.CardDefs.GetSection(objectInfo.SectionTypeID);
				Card card = section.GetParent<Card>();
				// Simple security on either the card or the section turns off per-row checks and
				// descriptor reads; for example, a card flag alone is enough to make allowAll
				// true.
				bool allowAll = (card.CardFlags & CardFlags.SimpleSecurity) != 0 || (section.SectionFlags & SectionFlags.SimpleSecurity) != 0;
				// timeStamp comes back raised to the newest SysRowTimestamp among the full rows
				// read.
				List<RowData> rows = ReadRows(objectInfo, readType, allowAll, ref timeStamp);
				CursorBuilder cursorBuilder = new CursorBuilder();
				cursorBuilder.StartData();
				ProcessRows(cursorBuilder, rows, objectInfo.SectionTypeID, allowAll);
				cursorBuilder.EndData();
				return cursorBuilder.CreateCursorObject();
			}
		}

		public static CursorInfo OpenCardDataCursor(Guid instanceID, ref Int64 timeStamp)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			{
				Guid typeID, sectionTypeID;
				typeID = CardMethods.GetTypeOfCard(instanceID, out sectionTypeID);
				// Read access to the main section is required to get the card
				SecureObject secureObject = new SecureObject(SecureObjectEnum.DataCardSection, instanceID, Guid.Empty);
				// Read access to the main section object is checked once for the whole card.
				SecurityMethods.AccessCheckObject(secureObject, Guid.Empty, AccessRights.READ, true);
				Card card = SessionRequest.Current.Base.CardDefs.GetCard(typeID);
				CursorBuilder cursorBuilder = new CursorBuilder();
				cursorBuilder.StartCardData();
				ObjectInfo objInfo = new ObjectInfo();
				objInfo.InstanceID = instanceID;
				Int64 maxTimeStamp = 0;
				foreach (CardSection section in SchemaHelper.GetAllCardSections(card))
				{
					bool allowAll = (card.CardFlags & CardFlags.SimpleSecurity) != 0 || (section.SectionFlags & SectionFlags.SimpleSecurity) != 0;
					objInfo.SectionTypeID = section.Id;
					// Each section starts from the caller's original timestamp through a copy, so
					// one section's rows cannot raise the filter for the next; with input 10 and
					// sections ending at 15 and 12, the caller gets 15.
					Int64 timeStampTemp = timeStamp;
					List<RowData> rows = ReadRows(objInfo, ReadTypeEnum.ReadAll, allowAll, ref timeStampTemp);
					if (maxTimeStamp < timeStampTemp)
						maxTimeStamp = timeStampTemp;
					// The section element gets the caller's input timestamp, not that section's
					// maximum.
					cursorBuilder.StartSectionData(objInfo.SectionTypeID, timeStamp);
					cursorBuilder.StartData();
					ProcessRows(cursorBuilder, rows, objInfo.SectionTypeID, allowAll);
					cursorBuilder.EndData();
					cursorBuilder.EndSectionData();
				}
				// If the card has no sections the loop never runs and the caller receives 0.
				timeStamp = maxTimeStamp;
				cursorBuilder.EndCardData();
				return cursorBuilder.CreateCursorObject();
			}
		}

		/// <summary>
		/// Values of a field's linked fields, together with the descriptor read from the column
		/// named after the field plus "SDID", kept apart so GetXml can decide per linked row
		/// whether to emit them.
		/// </summary>
		private class LinkedRow
		{
			public Guid DescriptorID;
			public List<KeyValuePair<string, string>> Fields;

			public LinkedRow(DataReader reader, SectionField field)
			{
				DescriptorID = reader.GetGuid(field.Name + "SDID");
				Fields = new List<KeyValuePair<string, string>>();
				foreach (LinkedField lf in field.LinkedFields)
				{
					// The result column is the linked field's Name, or its SourceName when Name is
					// null or empty.
					reader.AddFieldValue(Fields, string.IsNullOrEmpty(lf.Name) ? lf.SourceName : lf.Name);
				}
			}
		}

		/// <summary>
		/// Snapshot of the reader's current row as ordered name/value pairs plus linked values,
		/// taken while the reader is positioned because the reader moves on to the next row
		/// afterwards.
		/// </summary>
		private class RowData
		{
			public Guid RowID;
			public Guid DescriptorID;
			List<KeyValuePair<string, string>> m_fields;
			List<LinkedRow> m_linkedRows;

			/// <summary>
			/// Reduced rows come from the procedure's second result set and carry only RowID as an
			/// attribute, if that column exists, besides their ID and descriptor.
			/// </summary>
			public static RowData CreateReducedRowData(DataReader reader, bool simpleSecurity)
			{
				return new RowData(reader, simpleSecurity, true);
			}

			public static RowData CreateRowData(DataReader reader, bool simpleSecurity)
			{
				return new RowData(reader, simpleSecurity);
			}

			private RowData(DataReader reader, bool simpleSecurity, bool reduced)
			{
				if (reader.Section == null)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSection);

				RowID = reader.GetGuid("RowID");
				// Under simple security the SDID column is not read and the descriptor stays
				// empty.
				DescriptorID = simpleSecurity ? Guid.Empty : reader.GetGuid("SDID");
				m_fields = new List<KeyValuePair<string, string>>();
				m_linkedRows = new List<LinkedRow>();

				int ordRowId;
				if (reader.TryGetOrdinal("RowID", out ordRowId))
					reader.AddFieldValue(m_fields, "RowID");
			}

			private RowData(DataReader reader, bool simpleSecurity)
			{
				if (reader.Section == null)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSection);

				RowID = reader.GetGuid("RowID");
				DescriptorID = simpleSecurity ? Guid.Empty : reader.GetGuid("SDID");
				m_fields = new List<KeyValuePair<string, string>>();
				m_linkedRows = new List<LinkedRow>();
				
				// Attribute order follows this sequence: RowID, SysRowTimestamp, then InstanceID,
				// ParentRowID, ParentTreeRowID and SDID when present in the result set, then each
				// section field in definition order.
				reader.AddFieldValue(m_fields, "RowID");
				reader.AddFieldValue(m_fields, "SysRowTimestamp");
				int n;
				if (reader.TryGetOrdinal("InstanceID", out n))
					reader.AddFieldValue(m_fields, n);
				if (reader.TryGetOrdinal("ParentRowID", out n))
					reader.AddFieldValue(m_fields, n);
				if (reader.TryGetOrdinal("ParentTreeRowID", out n))
					reader.AddFieldValue(m_fields, n);
				if (reader.TryGetOrdinal("SDID", out n))
					reader.AddFieldValue(m_fields, n);

				foreach (SectionField field in reader.Section.Fields)
				{
					reader.AddFieldValue(m_fields, field.Name);
					// Only fields that have linked fields produce a LinkedRow, and each is read
					// from the same reader position as the main row.
					if (field.LinkedFields.Count > 0)
					{
						m_linkedRows.Add(new LinkedRow(reader, field));
					}
				}
			}

			/// <summary>
			/// Builds one standalone row element; SetAttribute overwrites, so a linked value whose
			/// name matches an earlier attribute replaces it.
			/// </summary>
			public string GetXml()
			{
				XmlDocument doc = new XmlDocument() { PreserveWhitespace = true };
				XmlElement element = doc.CreateElement("row");

				foreach (KeyValuePair<string, string> field in this.m_fields)
					element.SetAttribute(field.Key, field.Value);

				SecureObject secureObject;
				foreach (LinkedRow linkedRow in this.m_linkedRows)
				{
					secureObject = new SecureObject(SecureObjectEnum.DataCardSection, Guid.Empty, Guid.Empty);
					secureObject.DescriptorId = linkedRow.DescriptorID;
					// Linked values are added only when the linked row has a non-empty descriptor
					// and the non-throwing read check on it returns true; a linked row with an
					// empty descriptor contributes nothing.
					if (linkedRow.DescriptorID != Guid.Empty && (secureObject.DescriptorId == Guid.Empty || SecurityMethods.AccessCheckObject(
							secureObject, Guid.Empty, AccessRights.READ, false)))
					{
						foreach (KeyValuePair<string, string> field in linkedRow.Fields)
							element.SetAttribute(field.Key, field.Value);
					}
				}

				return element.OuterXml;
			}
		}

		/// <summary>
		/// Runs the section's row procedure and returns full rows from the first result set
		/// followed by reduced rows from an optional second one. The ref timestamp is raised from
		/// row values only; for example, input 100 with rows stamped 90 and 130 returns 130, and
		/// with no rows it stays 100.
		/// </summary>
		static List<RowData> ReadRows(ObjectInfo objectInfo, ReadTypeEnum readType, bool simpleSecurity, ref Int64 timeStamp)
		{
			using (DatabaseCommand prepCmd = SessionRequest.Current.Connection.PrepareProcedure("dvsp_section_get_rows_data", objectInfo.SectionTypeID))
			{
				prepCmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
				prepCmd.SetParameter("InstanceID", objectInfo.InstanceID);
				prepCmd.SetParameter("ParentID", objectInfo.ParentID);
				prepCmd.SetParameter("ReadType", (Int32)readType);
				prepCmd.SetParameter("Timestamp", DbType.Int64, ParameterDirection.InputOutput, 0, timeStamp);

				List<RowData> rows = new List<RowData>();
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
				{
					DataReader reader = prepCmd.ExecuteReader();
					while (reader.Read())
					{
						timeStamp = Math.Max(timeStamp, reader.GetInt64("SysRowTimestamp"));
						rows.Add(RowData.CreateRowData(reader, simpleSecurity));
					}
					// Rows from the second result set do not affect the timestamp.
					if (reader.NextResult())
					{
						while (reader.Read())
						{
							rows.Add(RowData.CreateReducedRowData(reader, simpleSecurity));
						}
					}
				}

				prepCmd.CheckError();
				return rows;
			}
		}

		/// <summary>
		/// Appends the XML of each row the user may read, keeping ReadRows order; denied rows are
		/// skipped without an error because the check is called with its throw flag false, and
		/// allowAll skips the check entirely.
		/// </summary>
		static void ProcessRows(CursorBuilder cursorBuilder, List<RowData> rows, Guid sectionTypeID, bool allowAll)
		{
			SecureObject secureObject;
			foreach (RowData row in rows)
			{
				secureObject = new SecureObject(SecureObjectEnum.DataCardRow, row.RowID, sectionTypeID);
				secureObject.DescriptorId = row.DescriptorID;
				if (allowAll || SecurityMethods.AccessCheckObject(secureObject, Guid.Empty, AccessRights.READ, false))
					cursorBuilder.AppendRow(row.GetXml());
			}
		}

		#region Service methods
		/// <summary>
		/// Returns the stored type, flags and Misc value of a cursor, and throws InvalidCursor when
		/// no record exists. For static cursors Misc holds the page count written by
		/// CreateStaticCursor.
		/// </summary>
		public static CursorState GetInfo(Guid cursorID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			using (DatabaseCommand conn = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cursor_get_info"))
			{
				conn.SetParameter("ID", cursorID);
				CursorState state;
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
				{
					DataReader reader = conn.ExecuteReader(CommandBehavior.SingleRow);

					if (!reader.Read())
						throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCursor);
					state = new CursorState {
						ID = cursorID,
						Type = (CursorKindEnum)reader.GetInt32("Type"),
						Flags = (CursorFlagEnum)reader.GetInt32("Flags"),
						Misc = reader.GetInt64("Misc")
					};
				}
				return state;
			}
		}

		/// <summary>
		/// Overwrites only the cursor's Misc value.
		/// </summary>
		public static void SetInfo(Guid cursorID, Int64 misc)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			using (DatabaseCommand conn = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cursor_set_info"))
			{
				conn.SetParameter("ID", cursorID);
				conn.SetParameter("Misc", misc);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
					conn.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Removes only the database record; temp files and keyset data are handled by
		/// CloseStaticCursor.
		/// </summary>
		public static void Close(Guid cursorID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			using (DatabaseCommand conn = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cursor_delete"))
			{
				conn.SetParameter("ID", cursorID);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
					conn.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Uses the caller's connection rather than the session's, and returns an empty list when
		/// the session has no cursors.
		/// </summary>
		public static List<CursorState> GetList(DatabaseConnection conn, Guid sessionID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			{
				List<CursorState> states = new List<CursorState>();
				using (DatabaseCommand prepCmd = conn.PrepareProcedure("dvsys_cursor_get_list"))
				{
					prepCmd.SetParameter("SessionID", sessionID);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
					{
						DataReader reader = prepCmd.ExecuteReader(CommandBehavior.SingleResult);
						while (reader.Read())
						{
							CursorState state = new CursorState
							{
								ID = reader.GetGuid("ID"),
								Type = (CursorKindEnum)reader.GetInt32("Type"),
								Flags = (CursorFlagEnum)reader.GetInt32("Flags"),
								Misc = reader.GetInt64("Misc")
							};
							states.Add(state);
						}
					}
					prepCmd.CheckError();
					return states;
				}
			}
		}
		#endregion

		#region File cursor methods
		/// <summary>
		/// Registers the cursor under the current session with the page count stored in Misc, which
		/// ReadPage later uses as the upper bound.
		/// </summary>
		public static void CreateStaticCursor(Guid cursorID, CursorFlagEnum flags, Int32 pageCount)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			using (DatabaseCommand conn = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cursor_static_create"))
			{
				conn.SetParameter("ID", cursorID);
				conn.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
				conn.SetParameter("Flags", (Int32)flags);
				conn.SetParameter("Misc", (Int64)pageCount);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
					conn.ExecuteNonQuery();
			}
		}

		public static void WritePage(Guid cursorID, Int32 number, CursorPage page)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			using (DatabaseCommand conn = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cursor_page_write"))
			{
				conn.SetParameter("ObjID", cursorID);
				conn.SetParameter("Number", number);
				conn.SetParameter("Compressed", page.Compressed);
				conn.SetParameter("Data", page.Data);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
					conn.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Reads one page of a stored cursor. A normal cursor takes its data and compressed flag
		/// from the database row, or from a temp file without DbPageStorage; a keyset cursor has
		/// its page built by KeySetCursor from the stored page size and procedure name.
		/// </summary>
		public static CursorPage ReadPage(Guid cursorID, uint pageNum)
		{
			int? pageSize = null;
			string procName = null;
			CursorPage page = new CursorPage();
			Int32 count = 0;
			CursorFlagEnum flags = CursorFlagEnum.None;
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			{
				using (DatabaseCommand conn = SessionRequest.Current.Connection.PrepareProcedure("dvsys_cursor_page_read"))
				{
					conn.SetParameter("ObjID", cursorID);
					conn.SetParameter("Number", (Int64)pageNum);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
					{
						DataReader reader = conn.ExecuteReader(CommandBehavior.SingleRow);

						if (reader.Read())
						{
							flags = (CursorFlagEnum)reader.GetInt32("Flags");
							// Misc is the page count; if no row is found, count stays 0 and every
							// page number fails the range check below.
							count = (Int32)reader.GetInt64("Misc");
							if ((flags & CursorFlagEnum.KeySetCursor) == 0)
							{
								page.Compressed = reader.GetBoolean("Compressed");
								page.Data = reader.GetString("Data");
							}
							else
							{
								pageSize = reader.GetInt32("PageSize");
								procName = reader.GetString("ProcName");
							}
						}
					}
					conn.CheckError();
				}
				// Valid pages run from 0 to count minus one; with count 5, page 5 throws
				// InvalidCursor.
				if (pageNum < 0 || pageNum >= count)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidCursor);

				// Page is not in the database, so the page contents should be read from a file
				if ((flags & CursorFlagEnum.DbPageStorage) == 0)
				{
					// The file content replaces any Data taken from the database row.
					using (StreamReader reader = new StreamReader(GetCursorFilePath(cursorID, pageNum)))
						page.Data = reader.ReadToEnd();
				}
				if ((flags & CursorFlagEnum.KeySetCursor) != 0)
					page.Data = KeySetCursor.Read(pageSize ?? 40, cursorID, procName, pageNum);
				return page;
			}
		}

		/// <summary>
		/// State is read before the record is deleted because its flags and page count decide what
		/// else must be removed afterwards.
		/// </summary>
		public static void CloseStaticCursor(Guid cursorID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			{
				CursorState cursorInfo = GetInfo(cursorID);
				Close(cursorID);
				if ((cursorInfo.Flags & CursorFlagEnum.DbPageStorage) == 0)
					DeleteCursorFiles(cursorID, (uint)cursorInfo.Misc);
				if ((cursorInfo.Flags & CursorFlagEnum.KeySetCursor) != 0)
					DeleteKeysetCursor(cursorID);
			}
		}

		/// <summary>
		/// Builds the temp file path "{cursorID}.{pageNum}" under the base's temp folder, formatted
		/// with invariant culture, and creates the folder if it is missing.
		/// </summary>
		public static string GetCursorFilePath(Guid cursorID, uint pageNum)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			{
				string filename = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", cursorID, pageNum);
				string filepath = Path.Combine(SessionRequest.Current.Base.TempFolder, filename);
				DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(filepath));
				if (!di.Exists)
					di.Create();
				return filepath;
			}
		}

		/// <summary>
		/// Deletes the files of pages 1 to numberOfPages minus one; with 3 pages, files .1 and .2
		/// are removed. A failure on one file is swallowed so the remaining files are still tried.
		/// </summary>
		public static void DeleteCursorFiles(Guid cursorID, uint numberOfPages)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			{
				for (uint i = 1; i < numberOfPages; ++i)
				{
					try
					{
						File.Delete(GetCursorFilePath(cursorID, i));
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Acts only when both FileStreamStorage and FileWriteMode are set. The file path comes
		/// from the database; with no record or an empty path nothing is deleted, and delete errors
		/// are swallowed.
		/// </summary>
		public static void DeleteFileCursor(DatabaseConnection conn, Guid cursorID, CursorFlagEnum flags)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorProcessing))
			{
				if ((flags & CursorFlagEnum.FileStreamStorage) == CursorFlagEnum.FileStreamStorage && (flags & CursorFlagEnum.FileWriteMode) == CursorFlagEnum.FileWriteMode)
				{
					string path = String.Empty;
					using (DatabaseCommand cmd = conn.PrepareProcedure("dvsys_cursor_file_get_info"))
					{
						cmd.SetParameter("ID", cursorID);
						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CursorSqlProcessing))
						{
							DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
							if (reader.Read())
								path = reader.GetString("Path");
						}
					}
					try
					{
						if (!String.IsNullOrEmpty(path))
							File.Delete(path);
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Removes the keyset data record of a cursor; unlike the public methods, it starts no
		/// performance counter of its own.
		/// </summary>
		static void DeleteKeysetCursor(Guid cursorID)
		{
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_keyset_delete_cursor_info"))
			{
				cmd.SetParameter("CursorID", cursorID);
				cmd.ExecuteNonQuery();
			}
		}
		#endregion
	}
}
