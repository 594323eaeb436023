/*
 * Opens one connection at construction and reads the database's version, locale and full-text
 * flag, the SQL Server major version, every card definition and, when full-text is enabled, the
 * full-text indexed sections, then exposes them as properties. The constructor's order matters:
 * LoadDatabaseInfo sets m_fulltextEnabled, which decides whether sections are loaded. Name and
 * ServerName are parsed from the connection string on each call, and OpenConnection gives callers
 * new opened connections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Xml;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.StorageServer.Metadata;
using System.Threading;

namespace CalleFen.Platform.StorageServer.Database
{
	internal sealed class DatabaseParameters
	{
		public DatabaseParameters(string connString)
		{
			m_connString = connString;

			// The connection is disposed once loading ends; the instance keeps only the connection
			// string and the loaded values.
			using (SqlConnection conn = OpenConnection())
			{
				LoadDatabaseInfo(conn);
				LoadServerInfo(conn);
				metadataProvider = LoadMetadata(conn);
				// When full-text is disabled ftIndexedSections is never assigned, so
				// FTIndexedSections returns null rather than an empty dictionary.
				if (m_fulltextEnabled)
					ftIndexedSections = LoadSectionsFTStatus(conn);
			}
		}

		public IMetadataProvider CardDefs
		{
			get { return metadataProvider; }
		}

		public string ConnectionString
		{
			get { return m_connString; }
		}

		public int Version
		{
			get { return m_version; }
		}

		public int SqlVersion
		{
			get { return m_sqlVersion; }
		}

		public int Lcid
		{
			get { return m_lcid; }
		}

		public bool FulltextEnabled
		{
			get { return m_fulltextEnabled; }
		}

		public string Name
		{
			get { return SqlHelper.GetNamedValue(m_connString, "Initial Catalog"); }
		}

		public string ServerName
		{
			get { return SqlHelper.GetServerName(m_connString); }
		}

		/// <summary>
		/// Keys are section IDs and every value is Guid.Empty, so the dictionary works as a set of
		/// indexed sections.
		/// </summary>
		public Dictionary<Guid, Guid> FTIndexedSections
		{
			get { return ftIndexedSections; }
		}

		/// <summary>
		/// The caller owns the returned connection and must dispose it; a failure to open surfaces
		/// as the SqlConnection exception.
		/// </summary>
		public SqlConnection OpenConnection()
		{
			SqlConnection conn = new SqlConnection(ConnectionString);
			conn.Open();

			return conn;
		}

		private void LoadDatabaseInfo(SqlConnection conn)
		{
			using (SqlCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "dvsys_global_get_info";
				cmd.CommandType = CommandType.StoredProcedure;

				using (SqlDataReader reader = cmd.ExecuteReader())
				{
					// An empty result set means the database lacks the expected global info, so
					// construction fails with ApplicationException.
					if (!reader.Read())
						throw new ApplicationException(Resources.Err_InvalidDatabase);

					int idx = reader.GetOrdinal("Version");
					// NULL columns fall back to 0 for Version and LCID and to false for
					// FullTextEnabled.
					m_version = reader.IsDBNull(idx) ? 0 : reader.GetInt32(idx);

					idx = reader.GetOrdinal("LCID");
					m_lcid = reader.IsDBNull(idx) ? 0 : reader.GetInt32(idx);

					idx = reader.GetOrdinal("FullTextEnabled");
					m_fulltextEnabled = !reader.IsDBNull(idx) && reader.GetBoolean(idx);
				}
			}
		}

		private Dictionary<Guid, Guid> LoadSectionsFTStatus(SqlConnection conn)
		{
			Dictionary<Guid, Guid> sectionStatus = new Dictionary<Guid, Guid>();
			using (SqlCommand cmd = conn.CreateCommand())
			{
				cmd.CommandText = "dvsys_sections_get_ft_status";
				cmd.CommandType = CommandType.StoredProcedure;

				SqlDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					// Dictionary.Add throws ArgumentException if the procedure returns the same
					// section ID twice.
					sectionStatus.Add(reader.GetGuid(reader.GetOrdinal("ID")), Guid.Empty);
				}
			}
			return sectionStatus;
		}

		private void LoadServerInfo(SqlConnection connection)
		{
			using (SqlCommand cmd = connection.CreateCommand())
			{
				cmd.CommandText = "dvsys_global_get_server_info";
				cmd.CommandType = CommandType.StoredProcedure;

				using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow))
				{
					if (!reader.Read())
						throw new ApplicationException(Resources.Err_InvalidDatabase);

					// The first column is a dotted version string; for "15.0.2000.5" the dot is at
					// index 2, so m_sqlVersion becomes 15, and a string with no dot or a leading
					// dot yields 0.
					string v = reader.GetString(0);
					int p = v.IndexOf('.');
					m_sqlVersion = p > 0 ? Int32.Parse(v.Substring(0, p), CultureInfo.InvariantCulture) : 0;
				}
			}
		}

		private IMetadataProvider LoadMetadata(SqlConnection connection)
		{
			var mp = new MetadataProvider();

			using (SqlCommand cmd = connection.CreateCommand())
			{
				cmd.CommandText = "dvsys_cardtype_list";
				cmd.CommandType = CommandType.StoredProcedure;
				// Card definitions are requested in the UI culture of the thread constructing this
				// object.
				cmd.Parameters.AddWithValue("@LocaleID", Thread.CurrentThread.CurrentUICulture.LCID);
				cmd.Parameters.AddWithValue("@AllInfo", true);

				using (SqlDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						var xmlOrdinal = reader.GetOrdinal("XMLSchema");
						var cardBin = reader.GetString(xmlOrdinal);

						using (var cardReader = XmlReader.Create(new StringReader(cardBin)))
						{
							// Each row's XMLSchema text is parsed into a Card and registered in
							// mp, so a card ID already registered makes the whole construction
							// fail.
							Card _card = mp.LoadCard(cardReader);
							// Each card keeps a reference to its provider in UserData under the
							// IMetadataProvider type key.
							_card.UserData[typeof(IMetadataProvider)] = mp;
						}

					}
				}
			}

			return mp;
		}

		private string m_connString;
		private int m_version;
		private int m_sqlVersion;
		private int m_lcid;
		private bool m_fulltextEnabled;
		private readonly IMetadataProvider metadataProvider;
		private readonly Dictionary<Guid,Guid> ftIndexedSections;
	}
}
