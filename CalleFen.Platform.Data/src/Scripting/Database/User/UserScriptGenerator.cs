/*
 * Produces the SQL script text that registers a card library and builds its full-text catalogs,
 * jobs and indexes, along with the helper strings those scripts embed. These include product
 * codes, serialized XML, base64 icons, option bitmasks, section SELECT column and JOIN lists, and
 * bitmask-driven UPDATE SET clauses. The public entry points check their arguments and store the
 * current library, card or section in instance fields. Only then do they call the emitting
 * methods, which take just the writer, so the fields must be set before each call. In the section
 * SELECT builders, each field's 1-based position names its join aliases, so the column list and
 * the table list must walk section.Fields in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Globalization;

using CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Scripting;
using CardLibrary = CalleFen.Platform.Data.Metadata.CardModel.CardLibrary;
using SectionField = CalleFen.Platform.Data.Metadata.CardModel.SectionField;
using SectionType = CalleFen.Platform.Data.Metadata.CardModel.SectionType;
using FieldType = CalleFen.Platform.Data.Metadata.CardModel.FieldType;
using DbSchema = CalleFen.Platform.Data.Metadata.DatabaseModel.DbSchema;
using DbTable = CalleFen.Platform.Data.Metadata.DatabaseModel.DbTable;

namespace CalleFen.Platform.Data.Scripting.Database.User
{
	internal sealed partial class UserScriptGenerator : ScriptGeneratorBase
	{
		/// <summary>
		/// Current-item state for the emitting calls, kept alongside the library, card and section
		/// fields that the entry points assign before writing.
		/// </summary>
		private Installer installer;
		private Transformation transformation;
		private SectionField field;
		private SectionConstraint constraint;
		private SectionSortField sortField;
		private LocalizedName name;
		private CardSection childSection;
		private CardSection subSection;

		/// <summary>
		/// The name table passed to the base is used later by GetSectionTableName to turn model
		/// tables into full SQL names.
		/// </summary>
		public UserScriptGenerator(MsSqlOptions options, DbNameTable nameTable)
			: base(options, nameTable)
		{
		}

		#region Library

		/// <summary>
		/// Reads the CardLibrary attached to the schema's UserData under its type key and stores it
		/// in library before the registration header is written.
		/// </summary>
		public void GenerateLibraryScriptStart(TextWriter writer, DbSchema schema)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			if (schema == null)
				throw Error.ArgumentNull("schema");

			// The emitting call below takes only the writer, so library must already point at this
			// schema's library.
			library = (CardLibrary)schema.UserData[typeof(CardLibrary)];

			// Регистрируем библиотеку
			register_library_begin(writer);
		}

		/// <summary>
		/// Reads the library from the schema again instead of relying on the Start call. The
		/// full-text objects are scripted only after the registration footer, and only when
		/// IsFullTextSearch allows it.
		/// </summary>
		public void GenerateLibraryScriptEnd(TextWriter writer, DbSchema schema)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			if (schema == null)
				throw Error.ArgumentNull("schema");

			library = (CardLibrary)schema.UserData[typeof(CardLibrary)];

			// Завершаем регистрацию библиотеки
			register_library_end(writer);

			if (IsFullTextSearch())
			{
				CreateLibraryFT(writer, library);
			}
		}

		/// <summary>
		/// For each card that is searchable and has full-text indexed fields, it emits the card's
		/// catalog and job once. It then emits an index for every section in the card's tree, in
		/// parent-before-child order, unless the section has SuppressSearch.
		/// </summary>
		public void CreateLibraryFT(TextWriter writer, CardLibrary library)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			if (library == null)
				throw Error.ArgumentNull("library");

			this.library = library;

			foreach (Card card in library.Cards)
			{
				if ((card.CardFlags & CardFlags.NonSearchable) == 0 && HasFTIndexedFields(card))
				{
					// Set before the catalog and job calls, which take only the writer and must
					// see this card.
					this.card = card;

					create_card_full_text_catalog(writer);
					create_card_full_text_job(writer);

					foreach (CardSection section in GetAllCardSections(card))
					{
						// На секции скриптуются FT индексы только если в ее свойствах не указан флаг Игнорировать при полнотекстовом поиске
						if ((section.SectionFlags & SectionFlags.SuppressSearch) == 0)
						{
							// Each section index is written after its card's catalog and job, so
							// the index can refer to them.
							this.section = section;

							create_section_full_text(writer);
						}
					}
				}
			}
		}

		/// <summary>
		/// Drops the library-wide full-text job before the full-text objects; the card and section
		/// fields are left as they were.
		/// </summary>
		public void DeleteLibraryFT(TextWriter writer, CardLibrary library)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			if (library == null)
				throw Error.ArgumentNull("library");

			this.library = library;

			delete_library_full_text_job(writer);
			delete_library_full_text(writer);
		}

		/// <summary>
		/// Scripts full-text objects for a single section: the owning card is taken from the
		/// section's parent chain, and the card's catalog and job are emitted along with the index.
		/// Unlike CreateLibraryFT, no searchable or SuppressSearch flag is checked here.
		/// </summary>
		public void CreateSectionFT(TextWriter writer, CardSection section)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			if (section == null)
				throw Error.ArgumentNull("section");

			this.section = section;
			this.card = section.GetParent<Card>();
			
			create_card_full_text_catalog(writer);
			create_card_full_text_job(writer);
			create_section_full_text(writer);
		}

		/// <summary>
		/// Removes objects in reverse dependency order: the job first, then the section index, and
		/// the catalog last once nothing in this sequence still uses it.
		/// </summary>
		public void DeleteSectionFT(TextWriter writer, CardSection section)
		{
			if (writer == null)
				throw Error.ArgumentNull("writer");

			if (section == null)
				throw Error.ArgumentNull("section");

			this.section = section;
			this.card = section.GetParent<Card>();
			
			delete_card_full_text_job(writer);
			delete_section_full_text(writer);
			delete_card_full_text_catalog(writer);
		}

		#endregion

		#region Library

		/// <summary>
		/// Uses the library's own MSI product code when it is non-empty; null or empty falls back
		/// to the text of Guid.Empty.
		/// </summary>
		private static string GetLibraryMsiProductCode(CardLibrary library)
		{
			if (!String.IsNullOrEmpty(library.MsiProductCode))
				return library.MsiProductCode;

			Guid guid = Guid.Empty;
			return guid.ToString();
		}

		/// <summary>
		/// Serializes the library's definition through an XmlWriter into a StringBuilder and
		/// returns the builder's text.
		/// </summary>
		private static string GetLibraryDefinition(CardLibrary library)
		{
			var sb = new StringBuilder();
			using (var writer = XmlWriter.Create(sb))
			{
				library.Save(writer);
				return sb.ToString();
			}
		}

		/// <summary>
		/// A library without an icon yields an empty string rather than null, so the script always
		/// gets a value.
		/// </summary>
		private static string GetLibraryIcon(CardLibrary library)
		{
			if (library.Icon == null)
				return String.Empty;

			return Convert.ToBase64String(library.Icon, 0, library.Icon.Length);
		}

		private static IEnumerable<LocalizedName> GetLocalizedNames(CardLibrary library)
		{
			var generator = new LocalizedNameGenerator();
			return generator.GetLocalizedNames(library);
		}

		/// <summary>
		/// True when at least one card lacks NonSearchable; a library with no cards gives false.
		/// </summary>
		private static bool LibraryHasSearchableCards(CardLibrary library)
		{
			return library.Cards.Any(card => (card.CardFlags & CardFlags.NonSearchable) == 0);
		}

		#endregion

		#region Report

		/// <summary>
		/// Builds a ParametersInfo root with one Parameter element per report parameter, carrying
		/// its Name and the enum name of its Type. A report with no parameters gives just the empty
		/// root element.
		/// </summary>
		private static string GetReportXmlParameterList(Report report)
		{
			XmlDocument xmlDoc = new XmlDocument();

			XmlElement parametersNode = (XmlElement)xmlDoc.CreateElement("ParametersInfo");
			xmlDoc.AppendChild(parametersNode);

			foreach (ReportParameter parameter in report.Parameters)
			{
				XmlElement parameterNode = (XmlElement)xmlDoc.CreateElement("Parameter");
				parameterNode.SetAttribute("Name", parameter.Name);
				parameterNode.SetAttribute("Type", parameter.Type.ToString());
				parametersNode.AppendChild(parameterNode);
			}

			return xmlDoc.OuterXml;
		}

		#endregion

		#region Installer

		/// <summary>
		/// Same fallback as for libraries: the installer's non-empty product code, else the text of
		/// Guid.Empty.
		/// </summary>
		private static string GetInstallerMsiProductCode(Installer installer)
		{
			if (!String.IsNullOrEmpty(installer.MsiProductCode))
				return installer.MsiProductCode;

			Guid guid = Guid.Empty;
			return guid.ToString();
		}

		#endregion

		#region Transformation

		/// <summary>
		/// Resolves Language to a specific culture and returns its LCID as decimal text; for
		/// example "en" resolves to en-US, giving "1033". An unknown name throws
		/// CultureNotFoundException.
		/// </summary>
		private static string GetTransformationLocaleID(Transformation transformation)
		{
			CultureInfo culture = CultureInfo.CreateSpecificCulture(transformation.Language);
			return culture.LCID.ToString();
		}

		/// <summary>
		/// Picks the display name's localization for the same specific culture used for the locale
		/// ID.
		/// </summary>
		private static string GetTransformationDisplayName(Transformation transformation)
		{
			CultureInfo culture = CultureInfo.CreateSpecificCulture(transformation.Language);
			return transformation.DisplayName.GetLocalization(culture);
		}

		/// <summary>
		/// Enum values go into the script as their underlying integers in decimal text.
		/// </summary>
		private static string GetTransformationType(Transformation transformation)
		{
			return ((int)transformation.Type).ToString();
		}

		private static string GetTransformationContentType(Transformation transformation)
		{
			return ((int)transformation.ContentType).ToString();
		}

		/// <summary>
		/// Binary rules are sent as base64, with a null byte array treated as empty and giving an
		/// empty string. Text rules are passed as-is, with null turned into an empty string.
		/// </summary>
		private static string GetTransformationRule(Transformation transformation)
		{
			if (transformation.ContentType == TransformContentType.Binary)
				return Convert.ToBase64String(transformation.TransformationRuleBinary ?? new byte[] { });

			return transformation.TransformationRule ?? "";
		}

		#endregion

		#region Card

		/// <summary>
		/// A card gets archive tables only if it is neither a dictionary nor flagged NonArchivable.
		/// </summary>
		private static bool CardHasArchive(Card card)
		{
			bool isDictionary = (card.CardFlags & CardFlags.Dictionary) != 0;
			bool nonArchivable = (card.CardFlags & CardFlags.NonArchivable) != 0;
			
			return !isDictionary && !nonArchivable;
		}
		
		/// <summary>
		/// Format "B" writes the GUID with braces and hyphens, e.g.
		/// {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
		/// </summary>
		private static string GetCardID(Card card)
		{
			return card.Id.ToString("B");
		}

		/// <summary>
		/// Maps card flags onto a fixed integer bitmask: Dictionary through CustomXmlExport take
		/// bits 0 to 15, and the three archive and replication flags take bits 24 to 26. For
		/// example, Dictionary plus NonSearchable gives 0x01 | 0x08 = 9, returned as "9", while
		/// NonArchivable alone gives "16777216".
		/// </summary>
		private static string GetCardOptions(Card card)
		{
			int options = 0;
			if ((card.CardFlags & CardFlags.Dictionary) != 0)
				options |= 0x01;

			if ((card.CardFlags & CardFlags.NonCreatable) != 0)
				options |= 0x02;

			if ((card.CardFlags & CardFlags.NonViewable) != 0)
				options |= 0x04;

			if ((card.CardFlags & CardFlags.NonSearchable) != 0)
				options |= 0x08;

			if ((card.CardFlags & CardFlags.ShowLinked) != 0)
				options |= 0x10;

			if ((card.CardFlags & CardFlags.NoLockOnOpen) != 0)
				options |= 0x20;

			if ((card.CardFlags & CardFlags.UIExtention) != 0)
				options |= 0x40;

			if ((card.CardFlags & CardFlags.NoHardShortcuts) != 0)
				options |= 0x80;

			if ((card.CardFlags & CardFlags.FolderCard) != 0)
				options |= 0x100;

			if ((card.CardFlags & CardFlags.AlwaysRead) != 0)
				options |= 0x200;

			if ((card.CardFlags & CardFlags.Copyable) != 0)
				options |= 0x400;

			if ((card.CardFlags & CardFlags.SimpleSecurity) != 0)
				options |= 0x800;

			if ((card.CardFlags & CardFlags.CanBeTemplate) != 0)
				options |= 0x1000;

			if ((card.CardFlags & CardFlags.NonDeletable) != 0)
				options |= 0x2000;

			if ((card.CardFlags & CardFlags.ItemsSelectable) != 0)
				options |= 0x4000;

			if ((card.CardFlags & CardFlags.CustomXmlExport) != 0)
				options |= 0x8000;

			if ((card.CardFlags & CardFlags.NonArchivable) != 0)
				options |= 0x01000000;

			if ((card.CardFlags & CardFlags.NonReplicable) != 0)
				options |= 0x02000000;

			if ((card.CardFlags & CardFlags.ReplicateTemplatesOnly) != 0)
				options |= 0x04000000;

			return options.ToString();
		}

		/// <summary>
		/// Serializes the card's own definition to XML text the same way as the library definition.
		/// </summary>
		private static string GetCardXmlSchema(Card card)
		{
			StringBuilder sb = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(sb))
			{
				card.Save(writer);
				return sb.ToString();
			}
		}

		/// <summary>
		/// Generates an XSD document describing the card and returns its markup without an
		/// enclosing wrapper.
		/// </summary>
		private static string GetCardXsd(Card card)
		{
			XsdGenerator generator = new XsdGenerator();
			XmlDocument doc = generator.Generate(card);
			return doc.InnerXml.ToString();
		}

		/// <summary>
		/// Missing icons become an empty string; otherwise the icon bytes are base64-encoded.
		/// </summary>
		private static string GetCardIcon(Card card)
		{
			if (card.Icon == null)
				return "";

			return Convert.ToBase64String(card.Icon);
		}

		/// <summary>
		/// Parses a flag name case-insensitively, so "dictionary" and "Dictionary" both match. An
		/// unknown name makes Enum.Parse throw, and a comma-separated list tests true if any of the
		/// named flags is set.
		/// </summary>
		private static bool IsCardFlagSet(Card card, string s)
		{
			CardFlags flag = (CardFlags)Enum.Parse(typeof(CardFlags), s, true);
			return (card.CardFlags & flag) != 0;
		}

		private static string GetFetchMode(Card card)
		{
			return ((int)card.FetchMode).ToString();
		}

		/// <summary>
		/// Only the card's direct Sections list is passed to SectionHasNumeratorRefs.
		/// </summary>
		private static bool CardHasNumeratorRefs(Card card)
		{
			return card.Sections.Any(SectionHasNumeratorRefs);
		}

		/// <summary>
		/// Lazily yields sections depth-first: each top-level section comes before all its
		/// descendants from GetAllChildSections, so parents always precede children.
		/// </summary>
		private static IEnumerable<CardSection> GetAllCardSections(Card card)
		{
			foreach (CardSection section in card.Sections)
			{
				yield return section;

				foreach (CardSection childSection in GetAllChildSections(section))
					yield return childSection;
			}
		}

		#region Section

		/// <summary>
		/// Requires the DbSchema to be attached to the owning library's UserData under its type
		/// key. The table is found by the name MsSqlModelBuilder gives for this section and table
		/// kind.
		/// </summary>
		private static DbTable GetSectionTable(CardSection section, SectionTableType tableType)
		{
			string tableName = MsSqlModelBuilder.GetTableName(section, tableType);
			CardLibrary library = section.GetParent<CardLibrary>();
			DbSchema schema = (DbSchema)library.UserData[typeof(DbSchema)];

			DbTable table = schema.Tables[tableName];
			return table;
		}

		/// <summary>
		/// Converts the model table into the full SQL name through the name table given to the
		/// constructor.
		/// </summary>
		private string GetSectionTableName(CardSection section, SectionTableType tableType)
		{
			DbTable table = GetSectionTable(section, tableType);
			return nameTable.GetFullName(table);
		}

		private string GetSectionMainTableName(CardSection section)
		{
			return GetSectionTableName(section, SectionTableType.Main);
		}

		private string GetSectionArchiveTableName(CardSection section)
		{
			return GetSectionTableName(section, SectionTableType.Archive);
		}

		private string GetSectionUserTableName(CardSection section)
		{
			return GetSectionTableName(section, SectionTableType.UserDependent);
		}

		/// <summary>
		/// Combining the two flags selects the archive copy of the per-user table.
		/// </summary>
		private string GetSectionUserArchiveTableName(CardSection section)
		{
			return GetSectionTableName(section, SectionTableType.UserDependent | SectionTableType.Archive);
		}

		private static bool IsTreeSection(CardSection section)
		{
			return (section.SectionType == SectionType.Tree);
		}

		/// <summary>
		/// A section is a child when its parent is another section rather than the card.
		/// </summary>
		private static bool IsChildSection(CardSection section)
		{
			return section.Parent is CardSection;
		}

		/// <summary>
		/// True only for fields that hold a card reference and whose copy behavior is CreateNew.
		/// </summary>
		private static bool SectionHasCardRefs(CardSection section)
		{
			return section.Fields.Any(field => field.CopyBehavior == FieldCopyBehavior.CreateNew && field.FieldType == FieldType.RefCardId);
		}

		/// <summary>
		/// Works like IsCardFlagSet, parsing the name case-insensitively, but against section
		/// flags.
		/// </summary>
		private static bool IsSectionFlagSet(CardSection section, string s)
		{
			SectionFlags flag = (SectionFlags)Enum.Parse(typeof(SectionFlags), s, true);
			return (section.SectionFlags & flag) != 0;
		}

		private static bool IsZonesSection(CardSection section)
		{
			return section.Id == WellKnownSections.NumeratorCard_Zones;
		}

		private static bool IsRangesSection(CardSection section)
		{
			return section.Id == WellKnownSections.NumeratorCard_Ranges;
		}

		private static bool IsBusyNumbersSection(CardSection section)
		{
			return section.Id == WellKnownSections.NumeratorCard_BusyNumbers;
		}

		/// <summary>
		/// A mixed section makes both this and SectionHasRegularFields true; a section with no
		/// fields makes both false.
		/// </summary>
		private static bool SectionHasUserDependentFields(CardSection section)
		{
			return section.Fields.Any(field => ((field.FieldFlags & FieldFlags.UserDependent) != 0));
		}

		private static bool SectionHasRegularFields(CardSection section)
		{
			return section.Fields.Any(field => ((field.FieldFlags & FieldFlags.UserDependent) == 0));
		}

		/// <summary>
		/// Builds the SELECT column list that pairs with GetSectionSelectTables. The counter i is
		/// the field's 1-based position, raised for every field, so alias t3 here refers to the
		/// join written for the third field there. For example, a third field that is a RefId with
		/// a non-system linked field Name produces ",t3.[Name] AS [Name]".
		/// </summary>
		public static string GetSectionSelectFields(CardSection section)
		{
			MsSqlWriter writer = new MsSqlWriter();
			writer.Indent = 1;

			writer.WriteLine("t0.[SysRowTimestamp]");
			writer.WriteLine(",t0.[RowID]");

			if (IsChildSection(section))
				writer.WriteLine(",t0.[ParentRowID]");

			if (IsTreeSection(section))
				writer.WriteLine(",t0.[ParentTreeRowID]");

			// The security descriptor column is selected only when neither the card nor the
			// section uses simple security.
			if ((section.GetParent<Card>().CardFlags & CardFlags.SimpleSecurity) == 0 && (section.SectionFlags & SectionFlags.SimpleSecurity) == 0)
				writer.WriteLine(",t0.[SDID]");

			int i = 0;
			foreach (var field in section.Fields)
			{
				i++;

				// Поле
				if ((field.FieldFlags & FieldFlags.UserDependent) != 0)
				{
					// With a default value, a missing per-user row (tUserDep.RowID is NULL) shows
					// the default instead of NULL.
					if (!String.IsNullOrEmpty(field.DefaultValue))
						writer.WriteLine(",CASE WHEN (tUserDep.[RowID] IS NOT NULL) THEN tUserDep.[{0}] ELSE {1} END AS [{0}]", field.Name, GetFieldDefaultValue(field));
					else
						writer.WriteLine(",tUserDep.[{0}] AS [{0}]", field.Name);
				}
				else
				{
					writer.WriteLine(",t0.[{0}] AS [{0}]", field.Name);
				}

				// Если у поля есть связанные поля, то это 100% ссылка
				if (field.LinkedFields.Count > 0)
				{
					bool refToSimpleSecurityCardOrSection = false;

					var linkedSection = GetFieldLinkedSection(field);

					if (linkedSection == null)
					{
						// В случае, если null - значит была ссылка на SimpleSecurity секцию.
						refToSimpleSecurityCardOrSection = true;
					}
					else
					{
						Card linkedCard = linkedSection.GetParent<Card>();
						refToSimpleSecurityCardOrSection = (linkedCard.CardFlags & CardFlags.SimpleSecurity) != 0;
						if (!refToSimpleSecurityCardOrSection)
							refToSimpleSecurityCardOrSection = (linkedSection.SectionFlags & SectionFlags.SimpleSecurity) != 0;
					}

					// The SDID column of a linked record is named after the field with an SDID
					// suffix, e.g. Author becomes AuthorSDID.
					writer.Write(", ");

					// Simple-security targets take SDID from the instance tables, falling back to
					// the archive copy when the live instance row is absent.
					if (refToSimpleSecurityCardOrSection)
					{
						writer.WriteLine();
						writer.Write(string.Format(@"CASE WHEN [tInst{0}].[SDID] IS NULL THEN [tInstArch{0}].[SDID] ELSE [tInst{0}].[SDID] END", i));
					}
					else
					{
						writer.Write(string.Format("[t{0}].[SDID]", i));
					}

					writer.Write(" AS [");
					writer.Write(field.Name);
					writer.Write("SDID]");
				}

				// Linked columns are emitted only for reference fields; other field types add
				// nothing here.
				if (field.FieldType == FieldType.RefId || field.FieldType == FieldType.RefCardId)
				{
					foreach (var linkedField in field.LinkedFields)
					{
						var fieldName = linkedField.Name;
						// When a linked field has no alias of its own, its source column name is
						// used as the result name.
						if (String.IsNullOrEmpty(fieldName))
							fieldName = linkedField.SourceName;
						// System linked fields come from the live instance table, falling back to
						// the archive table when the live row is NULL; date fields come from a
						// separate instance-date join.
						if (IsLinkedSystemField(linkedField))
						{
							writer.WriteLine(",CASE WHEN (tInst{0}.[{1}] IS NULL) THEN tInstArch{0}.[{1}] ELSE tInst{0}.[{1}] END AS [{2}]", i, linkedField.SourceName, fieldName);
						}
						else if (IsLinkedSystemFieldDate(linkedField))
						{
							writer.WriteLine(",tInstDate{0}.[{1}] AS [{2}]", i, linkedField.SourceName, fieldName);
						}
						else
						{
							writer.WriteLine(",t{0}.[{1}] AS [{2}]", i, linkedField.SourceName, fieldName);
						}
					}
				}
			}

			return writer.ToString();
		}

		/// <summary>
		/// ROWLOCK is the default, and only sections with AllowsConcurrentAccess read with NOLOCK.
		/// </summary>
		private static string GetSectionReadLock(CardSection section)
		{
			if ((section.SectionFlags & SectionFlags.AllowsConcurrentAccess) == 0)
				return "ROWLOCK";

			return "NOLOCK";
		}

		/// <summary>
		/// Builds the FROM and JOIN part for GetSectionSelectFields, with t0 as the main table and
		/// every optional table LEFT JOINed so that missing related rows never drop section rows.
		/// </summary>
		private string GetSectionSelectTables(CardSection section)
		{
			MsSqlWriter writer = new MsSqlWriter();
			writer.Indent = 1;

			writer.WriteLine("{0} t0 WITH ({1})", GetSectionMainTableName(section), GetSectionReadLock(section));

			int i = 0;
			// Ensures the per-user table is joined once, filtered by the @UserID parameter,
			// however many user-dependent fields exist.
			bool userTableJoined = false;

			foreach (var field in section.Fields)
			{
				i++;

				if ((field.FieldFlags & FieldFlags.UserDependent) != 0)
				{
					if (!userTableJoined)
					{
						writer.WriteLine("LEFT JOIN (");
						writer.Indent++;
						writer.WriteLine("SELECT * FROM {0} WITH ({1})", GetSectionUserTableName(section), GetSectionReadLock(section));
						writer.WriteLine("WHERE [UserID] = @UserID) AS tUserDep");
						writer.Indent--;
						writer.WriteLine("ON t0.[RowID] = tUserDep.[RowID]");
						userTableJoined = true;
					}
				}
				else if (field.FieldType == FieldType.RefId)
				{
					var linkedSection = GetFieldLinkedSection(field);

					if (linkedSection != null)
					{
						writer.WriteLine("LEFT JOIN {0} t{1} WITH (NOLOCK) ON t0.[{2}] = t{1}.[RowID]", GetSectionMainTableName(linkedSection), i, field.Name);
					}

					if (IsRefSystemField(field) || (linkedSection != null && FieldReferencedToSimpleSecurityCardOrSection(field)))
					{
						writer.WriteLine("LEFT JOIN {0} tInst{1} WITH (NOLOCK) ON t{1}.[InstanceID] = tInst{1}.[InstanceID]", GetFullName("system.instances"), i);
						writer.WriteLine("LEFT JOIN {0} tInstArch{1} WITH (NOLOCK) ON t{1}.[InstanceID] = tInstArch{1}.[InstanceID]", GetFullName("system.instances_archive"), i);
					}

					if (IsRefSystemFieldDate(field))
					{
						writer.WriteLine("LEFT JOIN {0} tInstDate{1} WITH (NOLOCK) ON t{1}.[InstanceID] = tInstDate{1}.[InstanceID]", GetFullName("system.instances_date"), i);
					}

				}
				else
				{
					// Fields that are neither user-dependent nor RefId join on InstanceID, using
					// the field value directly as the instance key.
					var linkedSection = GetFieldLinkedSection(field);

					if (linkedSection != null)
					{
						writer.WriteLine("LEFT JOIN {0} t{1} WITH (NOLOCK) ON t0.[{2}] = t{1}.[InstanceID]", GetSectionMainTableName(linkedSection), i, field.Name);
					}

					if (IsRefSystemField(field) || (linkedSection != null && FieldReferencedToSimpleSecurityCardOrSection(field)))
					{
						writer.WriteLine("LEFT JOIN {0} tInst{1} WITH (NOLOCK) ON t0.[{2}] = tInst{1}.[InstanceID]", GetFullName("system.instances"), i, field.Name);
						writer.WriteLine("LEFT JOIN {0} tInstArch{1} WITH (NOLOCK) ON t0.[{2}] = tInstArch{1}.[InstanceID]", GetFullName("system.instances_archive"), i, field.Name);
					}

					if (IsRefSystemFieldDate(field))
					{
						writer.WriteLine("LEFT JOIN {0} tInstDate{1} WITH (NOLOCK) ON t0.[{2}] = tInstDate{1}.[InstanceID]", GetFullName("system.instances_date"), i, field.Name);
					}

				}
			}

			return writer.ToString();
		}

		private static string SectionGetFieldsUpdateClause(CardSection section, bool userDependent)
		{
			StringBuilder sb = new StringBuilder();

			bool delimit = false;
			// i is the field's position in the full Fields list, counting skipped fields too, so
			// each field's bit position stays fixed whichever subset is written.
			for (int i = 0; i < section.Fields.Count; i++)
			{
				var field = section.Fields[i];

				if ((field.FieldFlags & FieldFlags.System) != 0)
					continue;

				bool isUserDependent = (field.FieldFlags & FieldFlags.UserDependent) != 0;
				if (isUserDependent != userDependent)
					continue;

				// A comma and newline go before every entry except the first; if no field
				// qualifies, the result is an empty string.
				if (delimit)
					sb.AppendLine(",");
				delimit = true;

				sb.AppendFormat("\t[{0}] = CASE WHEN (SUBSTRING(@BitMask, {1}, 1) & {2} = {2}) THEN @{0} ELSE [{0}] END", field.Name, GetBytePos(i), GetBitMaskFlag(i));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Produces the same bitmask test as the SET clause for a single named column, using that
		/// column's position in the section.
		/// </summary>
		private static string SectionGetUpdateColumnCondition(CardSection section, string column)
		{
			int columnPos = SectionGetColumnPos(section, column);
			return String.Format("(SUBSTRING(@BitMask, {0}, 1) & {1}) = {1}", GetBytePos(columnPos), GetBitMaskFlag(columnPos));
		}

		/// <summary>
		/// Top-level sections get the text of Guid.Empty; a child gets its parent's ID in
		/// hyphenated uppercase form.
		/// </summary>
		private static string GetParentSectionID(CardSection section)
		{
			CardSection parentSection = section.Parent as CardSection;
			Guid parentID = parentSection == null ? Guid.Empty : parentSection.Id;
			return parentID.ToString("D").ToUpper();
		}

		#endregion

		#endregion
	}
}
