// Part of the SQL Server stand-in (see Program.cs): the card databases of its data folder. Each
// subfolder is one database, named as the folder. It holds database.txt (Version=, LCID=,
// FullTextEnabled= lines, the other values of dvsys_global_get_info, and LibraryID=, the library of its
// card types), SecuritySchema.config (the security
// schema, when the database has one) and the card-definition XML of each card type (*.xml). Any other
// read procedure is answered from procedures/<name>.xml (see ProcedureFile.cs). The files are read on
// every call, so a change shows at the next call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CalleFen.Stubs.SqlServer
{
	internal sealed class CardDatabase
	{
		/// <summary>The version string that the stand-in gives as its own, as SQL Server 2012 would.</summary>
		public const string ServerVersion = "11.0.2100.60";

		private static readonly string[] FullTextFieldTypes = { "string", "unistring", "text", "unitext" };

		private readonly string folder;

		private CardDatabase(string folder)
		{
			this.folder = folder;
		}

		/// <summary>Null when the data folder holds no database of that name.</summary>
		public static CardDatabase Open(string dataFolder, string name)
		{
			string folder = Path.Combine(dataFolder, name);
			return name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 &&
				File.Exists(Path.Combine(folder, "database.txt")) ? new CardDatabase(folder) : null;
		}

		/// <summary>
		/// The result set of a stored procedure, or null for a procedure that the stand-in does not know.
		/// </summary>
		public ResultSet Execute(string procedure)
		{
			switch (procedure.ToLowerInvariant())
			{
				case "dvsys_global_get_info":
					Dictionary<string, string> info = ReadInfo();
					ResultSet global = new ResultSet(
						new Column("Version", ColumnType.Int), new Column("LCID", ColumnType.Int), new Column("FullTextEnabled", ColumnType.Bit),
						new Column("SessionTTL", ColumnType.Int), new Column("LogStrategy", ColumnType.Int), new Column("ArchiveState", ColumnType.TinyInt),
						new Column("ReplState", ColumnType.TinyInt), new Column("FileStorage", ColumnType.TinyInt), new Column("MinStreamSize", ColumnType.Int),
						new Column("OfflineFilesDir", ColumnType.NVarChar), new Column("StreamFileTypes", ColumnType.NVarChar),
						new Column("SecuritySchema", ColumnType.NVarChar));
					string security = Path.Combine(folder, "SecuritySchema.config");
					global.Rows.Add(new object[] { ToInt(info, "Version"), ToInt(info, "LCID"), IsFullTextEnabled(info),
						ToInt(info, "SessionTTL"), ToInt(info, "LogStrategy"), ToByte(info, "ArchiveState"), ToByte(info, "ReplState"),
						ToByte(info, "FileStorage"), ToInt(info, "MinStreamSize"), ToText(info, "OfflineFilesDir"), ToText(info, "StreamFileTypes"),
						File.Exists(security) ? File.ReadAllText(security) : null });
					return global;

				case "dvsys_global_get_server_info":
					ResultSet server = new ResultSet(new Column("Version", ColumnType.NVarChar), new Column("ProductVersion", ColumnType.NVarChar));
					server.Rows.Add(new object[] { ServerVersion, ServerVersion });
					return server;

				case "dvsys_cardtype_list":
					// The type's id, alias and name are the definition's; every type is in the library
					// that database.txt names (LibraryID=).
					ResultSet cards = new ResultSet(new Column("CardTypeID", ColumnType.Guid), new Column("LibraryID", ColumnType.Guid),
						new Column("Alias", ColumnType.NVarChar), new Column("Name", ColumnType.NVarChar), new Column("XMLSchema", ColumnType.NVarChar));
					string library = (string)ToText(ReadInfo(), "LibraryID");
					foreach (string file in CardFiles())
					{
						XElement card = XDocument.Load(file).Root;
						XElement name = card.Elements().Where(e => e.Name.LocalName == "Name").Elements().FirstOrDefault();
						cards.Rows.Add(new object[] { new Guid((string)card.Attribute("ID")), String.IsNullOrEmpty(library) ? null : (object)new Guid(library),
							(string)card.Attribute("Alias"), name != null ? name.Value : null, File.ReadAllText(file) });
					}
					return cards;

				case "dvsys_sections_get_ft_status":
					ResultSet sections = new ResultSet(new Column("ID", ColumnType.Guid));
					if (IsFullTextEnabled(ReadInfo()))
					{
						foreach (string file in CardFiles())
						{
							foreach (Guid id in FullTextSections(XDocument.Load(file).Root))
								sections.Rows.Add(new object[] { id });
						}
					}
					return sections;

				default:
					return null;
			}
		}

		private IEnumerable<string> CardFiles()
		{
			return Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal);
		}

		private Dictionary<string, string> ReadInfo()
		{
			Dictionary<string, string> info = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string line in File.ReadAllLines(Path.Combine(folder, "database.txt")))
			{
				int p = line.IndexOf('=');
				if (p > 0)
					info[line.Substring(0, p).Trim()] = line.Substring(p + 1).Trim();
			}
			return info;
		}

		private static object ToInt(Dictionary<string, string> info, string key)
		{
			string value;
			return info.TryGetValue(key, out value) && value.Length > 0 ? (object)Int32.Parse(value) : null;
		}

		private static object ToByte(Dictionary<string, string> info, string key)
		{
			string value;
			return info.TryGetValue(key, out value) && value.Length > 0 ? (object)Byte.Parse(value) : null;
		}

		private static object ToText(Dictionary<string, string> info, string key)
		{
			string value;
			return info.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>
		/// The answer of procedures/&lt;procedure&gt;.xml to a call with these parameters, or null when the
		/// database has no such file. Names compare without regard to case, as the server's collation
		/// compares them.
		/// </summary>
		public ProcedureAnswer Answer(string procedure, IList<RpcParameter> parameters)
		{
			string procedures = Path.Combine(folder, "procedures");
			string file = Directory.Exists(procedures) ? Directory.GetFiles(procedures, "*.xml").FirstOrDefault(
				f => String.Equals(Path.GetFileNameWithoutExtension(f), procedure, StringComparison.OrdinalIgnoreCase)) : null;
			return file != null ? ProcedureFile.Answer(XDocument.Load(file).Root, parameters) : null;
		}

		private static bool IsFullTextEnabled(Dictionary<string, string> info)
		{
			string value;
			return info.TryGetValue("FullTextEnabled", out value) && (value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The sections that get a full-text index when a card type is installed: those of a searchable card
		/// type, not suppressed from search, with a text field that is neither suppressed nor per user.
		/// </summary>
		private static IEnumerable<Guid> FullTextSections(XElement card)
		{
			if (IsSet(card, "NonSearchable"))
				yield break;

			foreach (XElement section in card.Descendants().Where(e => e.Name.LocalName == "Section" && e.Attribute("ID") != null))
			{
				if (!IsSet(section, "SuppressSearch") && section.Elements().Any(f => f.Name.LocalName == "Field" &&
					FullTextFieldTypes.Contains((string)f.Attribute("Type")) && !IsSet(f, "SuppressSearch") && !IsSet(f, "UserDependent")))
				{
					yield return new Guid((string)section.Attribute("ID"));
				}
			}
		}

		private static bool IsSet(XElement element, string attribute)
		{
			string value = (string)element.Attribute(attribute);
			return value == "true" || value == "1";
		}
	}

	internal enum ColumnType
	{
		Int,
		Bit,
		Guid,
		/// <summary>nvarchar(max)</summary>
		NVarChar,
		TinyInt,
		BigInt,
		Float,
		DateTime,
		/// <summary>varbinary(max)</summary>
		VarBinary,
	}

	internal sealed class Column
	{
		public readonly string Name;
		public readonly ColumnType Type;

		public Column(string name, ColumnType type)
		{
			Name = name;
			Type = type;
		}
	}

	internal sealed class ResultSet
	{
		public readonly Column[] Columns;
		public readonly List<object[]> Rows = new List<object[]>();

		public ResultSet(params Column[] columns)
		{
			Columns = columns;
		}
	}
}
