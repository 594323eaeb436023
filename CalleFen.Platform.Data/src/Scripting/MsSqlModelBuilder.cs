/*
 * Turns a card library's metadata into a database model of schemas, tables, views, procedures and
 * functions for one server type, read through options.ServerType. CreateModel builds the fixed
 * base model from embedded XML resources. UpdateModel then walks a CardLibrary as a visitor: each
 * library maps to a schema, each card and section to tables, and each field and constraint to
 * columns, constraints and indexes. For each card and section, two nested visitors copy prototype
 * routines and views from the embedded "User" model under unique names. The visit relies on the
 * library, card, section, field order because later steps read the current* fields set by earlier
 * PreVisit calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Reflection;
using System.IO;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;

namespace CalleFen.Platform.Data.Scripting
{
	/// <summary>
	/// Visitor over card metadata that fills the DbModel given to UpdateModel. One instance keeps
	/// per-walk state in fields, so one walk must finish before another starts.
	/// </summary>
	internal sealed class MsSqlModelBuilder : CardObjectVisitor, IDbModelBuilder
	{
		/// <summary>
		/// Copies every procedure and function of the "User_Cards" prototype schema into a card's
		/// schema, once per card.
		/// </summary>
		private sealed class CardObjectsBuilder : DbObjectVisitor
		{
			private readonly DbSchema schemaPrototype;
			/// <summary>
			/// Target schema and card for the current CreateObjects call; the PreVisit overrides
			/// read them.
			/// </summary>
			private DbSchema currentSchema;
			private Card currentCard;

			public CardObjectsBuilder(DbSchema schemaPrototype)
			{
				this.schemaPrototype = schemaPrototype;
			}

			/// <summary>
			/// Sets the target, then walks the prototype. Each prototype routine calls back into a
			/// PreVisit below, which adds a renamed copy to the target schema.
			/// </summary>
			public void CreateObjects(DbSchema schema, Card card)
			{
				currentSchema = schema;
				currentCard = card;
				schemaPrototype.Accept(this);
			}

			public override bool PreVisit(DbProcedure procedure)
			{
				// Card routines are named by replacing "guid" in the prototype name with the card
				// id in braced "B" format, so each card gets its own copy.
				var procedureClone = new DbProcedure(GetName(procedure.Name, currentCard.Id.ToString("B")));
				// The body is not copied. It holds the prototype name wrapped in double braces,
				// which keeps a link back to the prototype.
				procedureClone.Body = "{{" + procedure.Name + "}}";
				InitData(procedureClone);

				// Parameters are copied right here, and the method returns false. The section
				// builder instead returns true and copies parameters in Visit(DbParameter).
				foreach (var parameter in procedure.Parameters)
					procedureClone.Parameters.Add(parameter.Clone());

				currentSchema.Procedures.Add(procedureClone);

				return false;
			}

			public override bool PreVisit(DbFunction function)
			{
				var functionClone = new DbFunction(GetName(function.Name, currentCard.Id.ToString("B")));
				functionClone.Body = "{{" + function.Name + "}}";
				InitData(functionClone);

				foreach (var parameter in function.Parameters)
					functionClone.Parameters.Add(parameter.Clone());

				// A result that does not implement ICloneable is left unset on the copy.
				if (function.Result is ICloneable)
					functionClone.Result = (DbFunctionResult)((ICloneable) function.Result).Clone();

				currentSchema.Functions.Add(functionClone);

				return false;
			}

			/// <summary>
			/// Tags the generated object with its library and card so later steps can find the
			/// metadata it came from.
			/// </summary>
			private void InitData(DbObject currentObject)
			{
				currentObject.UserData[typeof(CardLibrary)] = currentCard.GetParent<CardLibrary>();
				currentObject.UserData[typeof(Card)] = currentCard;
			}

			private static string GetName(string protoName, string uniqueName)
			{
				return protoName.Replace("guid", uniqueName);
			}
		}

		/// <summary>
		/// Copies the "User_Sections" prototype schema into a card's schema once per section,
		/// adapting it to the card's archive and security flags.
		/// </summary>
		private sealed class SectionObjectsBuilder : DbObjectVisitor
		{
			private readonly DbSchema schemaPrototype;
			private DbSchema currentSchema;
			/// <summary>
			/// currentProcedure and currentFunction are the latest copies made. visitFunction says
			/// which of them Visit(DbParameter) appends to; the most recent PreVisit for a routine
			/// sets it.
			/// </summary>
			private DbProcedure currentProcedure;
			private DbFunction currentFunction;
			private CardSection currentSection;
			private string uniqueName;
			private bool visitFunction;

			public SectionObjectsBuilder(DbSchema schemaPrototype)
			{
				this.schemaPrototype = schemaPrototype;
			}

			public void CreateObjects(DbSchema schema, CardSection section)
			{
				currentSchema = schema;
				currentSection = section;
				// Section objects are named by appending this braced section id to the prototype
				// name, for example "row_set_data_{...}".
				uniqueName = currentSection.Id.ToString("B");
				schemaPrototype.Accept(this);
			}

			public override bool PreVisit(DbProcedure procedure)
			{
				var card = currentSection.GetParent<Card>();
				// Simple security counts as on if either the card or the section has the flag. The
				// same test is repeated in AddParametersToRowGetChildIds.
				var isSimpleSecurityEnabled = ((card.CardFlags & CardFlags.SimpleSecurity) != 0);
				if (!isSimpleSecurityEnabled)
				 	isSimpleSecurityEnabled = ((currentSection.SectionFlags & SectionFlags.SimpleSecurity) != 0);

				if (isSimpleSecurityEnabled)
				{
					// With simple security on, these two SDID-related prototypes get no copy for
					// the section.
					if (procedure.Name == "section_get_rows_sdids" || procedure.Name == "section_get_rows_sds")
						return false;
				}

				var procedureClone = new DbProcedure(procedure.Name + "_" + uniqueName);
				procedureClone.Body = "{{" + procedure.Name + "}}";
				InitData(procedureClone);

				// Only row_set_data gets extra parameters built from the section's fields, added
				// before the prototype's own parameters arrive through Visit(DbParameter).
				if (procedure.Name == "row_set_data")
				{
					AddParametersToRowSetData(procedureClone);
				}

				currentSchema.Procedures.Add(procedureClone);
				currentProcedure = procedureClone;

				visitFunction = false;

				// Returning true lets the walk go on into the prototype's parameters, which
				// Visit(DbParameter) then copies into currentProcedure.
				return true;
			}

			public override bool PreVisit(DbFunction function)
			{
				var functionClone = new DbFunction(function.Name + "_" + uniqueName);
				functionClone.Body = "{{" + function.Name + "}}";
				InitData(functionClone);

				currentSchema.Functions.Add(functionClone);
				currentFunction = functionClone;

				// The flag sends the function's parameters to currentFunction instead of the last
				// procedure.
				visitFunction = true;

				return true;
			}

			public override void Visit(DbFunction function)
			{
				// For row_get_child_ids, an SDID column may be added to the function's result
				// table. This relies on currentFunction.Result already holding a table result
				// copy.
				if (function.Name == "row_get_child_ids")
				{
					AddParametersToRowGetChildIds();
				}
			}

			public override void Visit(DbParameter parameter)
			{
				if (visitFunction)
					currentFunction.Parameters.Add(parameter.Clone());
				else
					currentProcedure.Parameters.Add(parameter.Clone());
			}

			public override void Visit(DbFunctionScalarResult scalarResult)
			{
				// Both result kinds are cloned onto the current function copy, replacing any
				// earlier result.
				currentFunction.Result = scalarResult.Clone();
			}

			public override void Visit(DbFunctionTableResult tableResult)
			{
				currentFunction.Result = tableResult.Clone();
			}

			/// <summary>
			/// Picks which view prototypes apply and names the copy after the section id. An
			/// archivable card (neither Dictionary nor NonArchivable) gets "&lt;id&gt;" from
			/// view_archivable_section and "&lt;id&gt;_archive" from view_archive_section. Any
			/// other card gets only "&lt;id&gt;" from view_nonarchivable_section.
			/// </summary>
			public override bool PreVisit(DbView view)
			{
				var card = currentSection.GetParent<Card>();
				var viewName = "";

				if ((card.CardFlags & (CardFlags.Dictionary | CardFlags.NonArchivable)) == 0) //ArchivableCard
				{
					if (view.Name == "view_nonarchivable_section")
						return false;
					else if (view.Name == "view_archivable_section")
						viewName = uniqueName;
					else if (view.Name == "view_archive_section")
						viewName = uniqueName + "_archive";
				}
				else //NonArchivableCard
				{
					if (view.Name == "view_nonarchivable_section")
						viewName = uniqueName;
					else if (view.Name == "view_archivable_section"
						|| view.Name == "view_archive_section")
						return false;
				}

				var viewClone = new DbView(viewName);
				viewClone.Body = "{{" + view.Name + "}}";
				InitData(viewClone);

				currentSchema.Views.Add(viewClone);

				return false;
			}

			/// <summary>
			/// Adds one parameter per non-system field, defaulting to NULL, so callers can pass
			/// only some columns. The field type and Max size are mapped the same way as for table
			/// columns.
			/// </summary>
			private void AddParametersToRowSetData(DbProcedure procedureClone)
			{
				DbDataType dataType;
				foreach (var field in currentSection.Fields)
				{
					if ((field.FieldFlags & FieldFlags.System) == 0)
					{
						dataType = GetColumnType(field.FieldType);
						procedureClone.Parameters.Add(new DbParameter(field.Name) 
						{ 
							DataType = dataType, 
							Size = field.Max,
							DefaultValue = "NULL"
						});
					}
				}

				// Computes ceil(field count / 8), one bit per field. This counts system fields
				// too. For example, 10 fields give 10/8 = 1 plus 1 for the leftover 2, so 2 bytes;
				// 16 fields give exactly 2.
				var mask = currentSection.Fields.Count / 8 + ((currentSection.Fields.Count & 7) == 0 ? 0 : 1);
				procedureClone.Parameters.Add(new DbParameter("BitMask") 
				{ 
					DataType = DbDataType.Binary,
					Size = mask 
				});
			}

			/// <summary>
			/// Without simple security, the child-id result table gets a nullable SDID Guid column,
			/// matching the SDID column CreateSectionTable adds to the section table.
			/// </summary>
			private void AddParametersToRowGetChildIds()
			{
				var card = currentSection.GetParent<Card>();
				var isSimpleSecurityEnabled = ((card.CardFlags & CardFlags.SimpleSecurity) != 0);
				if (!isSimpleSecurityEnabled)
				 	isSimpleSecurityEnabled = ((currentSection.SectionFlags & SectionFlags.SimpleSecurity) != 0);

				if (!isSimpleSecurityEnabled)
				{
					var table = (currentFunction.Result as DbFunctionTableResult).Table;
					table.Columns.Add(new DbTableColumn("SDID")
					{
						DataType = DbDataType.Guid,
						Nullable = true
					});
				}
			}

			/// <summary>
			/// Tags the object with its library, card and section so later steps can tell which
			/// section it was generated for.
			/// </summary>
			private void InitData(DbObject currentObject)
			{
				currentObject.UserData[typeof(CardLibrary)] = currentSection.GetParent<CardLibrary>();
				currentObject.UserData[typeof(Card)] = currentSection.GetParent<Card>();
				currentObject.UserData[typeof(CardSection)] = currentSection;
			}
		}

		/// <summary>
		/// The provider resolves linked sections in Visit(SectionField). The options are stored on
		/// each visited library and used to pick report SQL.
		/// </summary>
		private readonly IMetadataProvider provider;
		private readonly MsSqlOptions options;
		/// <summary>
		/// Both nested builders keep their prototype schemas from the constructor and are reused
		/// for every card and section.
		/// </summary>
		private readonly CardObjectsBuilder cardModelBuilder;
		private readonly SectionObjectsBuilder sectionModelBuilder;

		/// <summary>
		/// Walk state. PreVisit(CardLibrary), PreVisit(Card) and PreVisit(CardSection) set these,
		/// and the Visit methods for fields, constraints and report parameters read them.
		/// </summary>
		private DbModel currentModel;
		private DbSchema currentSchema;
		private DbTable currentTable;
		/// <summary>
		/// The archive tables are set only for archivable cards, and the user-dependent tables only
		/// for sections with user-dependent fields. Visit(SectionField) checks the same conditions
		/// before using them.
		/// </summary>
		private DbTable currentArchiveTable;
		private DbTable currentUserDependentTable;
		private DbTable currentUserDependentArchiveTable;
		private DbProcedure currentReportProcedure;
		private CardLibrary currentLibrary;
		private Card currentCard;
		private CardSection currentSection;

		public MsSqlModelBuilder(IMetadataProvider provider, MsSqlOptions options)
		{
			if (provider == null)
				throw Error.ArgumentNull("provider");

			this.provider = provider;
			this.options = options;
			// The "User" prototype model is loaded once per builder and shared by every
			// UpdateModel call.
			var userModel = LoadModel("CalleFen.Platform.Data.Scripting.Database.User");
			cardModelBuilder = new CardObjectsBuilder(userModel.Schemas["User_Cards"]);
			sectionModelBuilder = new SectionObjectsBuilder(userModel.Schemas["User_Sections"]);
		}

		/// <summary>
		/// Loads a fresh base model on each call. The security-report, platform and workflow
		/// schemas are merged into the system model, which is returned.
		/// </summary>
		public DbModel CreateModel()
		{
			var systemModel = LoadModel("CalleFen.Platform.Data.Scripting.Database.System");
			var securityModel = LoadModel("CalleFen.Platform.Data.Scripting.Database.SecurityReport");
			var platformModel = LoadModel("CalleFen.Platform.Data.Scripting.Database.Platform");
			var workflowModel = LoadModel("CalleFen.Platform.Data.Scripting.Database.Workflow");
			systemModel.Schemas.Merge(securityModel.Schemas);
			systemModel.Schemas.Merge(platformModel.Schemas);
			systemModel.Schemas.Merge(workflowModel.Schemas);
			return systemModel;
		}

		public void UpdateModel(DbModel model, CardLibrary cardLibrary)
		{
			if (model == null)
				throw Error.ArgumentNull("model");

			if (cardLibrary == null)
				throw Error.ArgumentNull("cardLibrary");

			// currentModel must be set before the walk, because PreVisit(CardLibrary) looks up and
			// adds schemas in it.
			currentModel = model;
			cardLibrary.Accept(this);
		}

		/// <summary>
		/// Builds "&lt;card&gt;_&lt;section&gt;" plus optional suffixes, always in the order
		/// user-dependent then archive. For example, card "Doc", section "Main" with
		/// UserDependent|Archive gives "Doc_Main_userdependent_archive".
		/// </summary>
		public static string GetTableName(CardSection section, SectionTableType tableType)
		{
			var name = new StringBuilder(section.GetParent<Card>().Name + "_" + section.Name);

			if ((tableType & SectionTableType.UserDependent) != 0)
				name.Append("_userdependent");

			if ((tableType & SectionTableType.Archive) != 0)
				name.Append("_archive");

			return name.ToString();
		}

		public override bool PreVisit(CardLibrary library)
		{
			currentLibrary = library;
			library.UserData[typeof(SqlOptions)] = options;

			// A schema named after the library is reused if the model already has one, so updating
			// with the same library again adds to that schema.
			if (currentModel.Schemas.Contains(library.Name))
				currentSchema = currentModel.Schemas[library.Name];
			else
			{
				currentSchema = new DbSchema(library.Name);
				currentModel.Schemas.Add(currentSchema);
			}

			// Links the schema and library both ways through UserData so later steps can go from
			// either one to the other.
			currentSchema.UserData[typeof(CardLibrary)] = library;
			library.UserData[typeof(DbSchema)] = currentSchema;

			return true;
		}

		public override bool PreVisit(Card card)
		{
			currentCard = card;
			// Card-level routines are generated before the card's sections are walked.
			cardModelBuilder.CreateObjects(currentSchema, currentCard);
			return true;
		}

		public override bool PreVisit(CardSection cardSection)
		{
			currentSection = cardSection;

			// The main table is always created. An archive copy is added only when the card is
			// neither Dictionary nor NonArchivable.
			currentTable = CreateSectionTable(cardSection, SectionTableType.Main);
			currentSchema.Tables.Add(currentTable);

			if ((currentCard.CardFlags & (CardFlags.Dictionary | CardFlags.NonArchivable)) == 0)
			{
				currentArchiveTable = CreateSectionTable(cardSection, SectionTableType.Archive);
				currentSchema.Tables.Add(currentArchiveTable);
			}

			// User-dependent tables exist only if at least one field is user-dependent. They get
			// an archive twin under the same archivable-card test.
			if (cardSection.Fields.Any(field => (field.FieldFlags & FieldFlags.UserDependent) != 0))
			{
				currentUserDependentTable = CreateSectionTable(cardSection, SectionTableType.UserDependent);
				currentSchema.Tables.Add(currentUserDependentTable);

				if ((currentCard.CardFlags & (CardFlags.Dictionary | CardFlags.NonArchivable)) == 0)
				{
					currentUserDependentArchiveTable = CreateSectionTable(cardSection, SectionTableType.UserDependent | SectionTableType.Archive);
					currentSchema.Tables.Add(currentUserDependentArchiveTable);
				}
			}

			// Section routines and views are generated after the tables, once per section.
			sectionModelBuilder.CreateObjects(currentSchema, currentSection);

			return true;
		}

		public override void Visit(SectionField sectionField)
		{
			// A linked field must resolve through the provider, otherwise scripting stops with an
			// error. The resolved section is stored on the field for later steps.
			if (sectionField.LinkedSectionId != Guid.Empty)
			{
				var linkedSection = provider.GetSection(sectionField.LinkedSectionId);
				if (linkedSection == null)
					throw ScriptingError.CannotFindLinkedSection(sectionField.LinkedSectionId);

				sectionField.UserData[typeof(CardSection)] = linkedSection;
			}

			// Each field becomes a column in either the main or the user-dependent table. Default
			// and enum-check constraints go only on that live table; its archive twin gets the
			// column alone.
			if ((sectionField.FieldFlags & FieldFlags.UserDependent) == 0)
			{
				currentTable.Columns.Add(CreateSectionTableColumn(sectionField));

				var constraints = CreateSectionTableConstraints(sectionField);
				currentTable.Constraints.AddRange(constraints);

				if ((currentCard.CardFlags & (CardFlags.Dictionary | CardFlags.NonArchivable)) == 0)
					currentArchiveTable.Columns.Add(CreateSectionTableColumn(sectionField));
			}
			else
			{
				currentUserDependentTable.Columns.Add(CreateSectionTableColumn(sectionField));

				var constraints = CreateSectionTableConstraints(sectionField);
				currentUserDependentTable.Constraints.AddRange(constraints);

				if ((currentCard.CardFlags & (CardFlags.Dictionary | CardFlags.NonArchivable)) == 0)
					currentUserDependentArchiveTable.Columns.Add(CreateSectionTableColumn(sectionField));
			}
		}

		/// <summary>
		/// The name is the field names joined with no separator, and the column list is those
		/// fields plus scope columns from BuildConstraintValue.
		/// </summary>
		public override void Visit(SectionConstraint constraint)
		{
			var constraintName = GetConstraintName(constraint);
			var constraintValue = BuildConstraintValue(currentSection, constraint);

			// Unique kinds add a nullable UID Guid column, defaulting to NEWID(), to the main and
			// archive tables. The unique constraint also includes that column. For example,
			// UniqueSection over Code and Name in a nested section gives "uc_section_CodeName" on
			// Code, Name, ParentRowID and CodeNameUID.
			if (IsUniqueConstraint(constraint))
			{
				var uidColumnName = constraintName + "UID";

				currentTable.Columns.Add(new DbTableColumn(uidColumnName)
				{
					DataType = DbDataType.Guid,
					Nullable = true
				});

				if ((currentCard.CardFlags & (CardFlags.Dictionary | CardFlags.NonArchivable)) == 0)
				{
					currentArchiveTable.Columns.Add(new DbTableColumn(uidColumnName)
					{
						DataType = DbDataType.Guid,
						Nullable = true
					});
				}

				var uniqueConstraint = new DbTableUniqueConstraint("uc_" + GetConstraintPrefix(constraint) + constraintName);
				foreach (var column in constraintValue)
					uniqueConstraint.Columns.Add(new DbTableIndexColumn(column));

				uniqueConstraint.Columns.Add(new DbTableIndexColumn(uidColumnName));

				currentTable.Constraints.Add(uniqueConstraint);
				currentTable.Constraints.Add(new DbTableDefaultConstraint("def_" + uidColumnName)
				{
					Column = uidColumnName,
					Expression = "NEWID()"
				});
			}
			else
			{
				// Other constraint types become a plain index named by the joined field names. It
				// is clustered for the ClusteredIndex types.
				var clusteredIndex = constraint.ConstraintType == SectionConstraintType.ClusteredIndex 
					|| constraint.ConstraintType == SectionConstraintType.UniqueClusteredIndex;

				var uniqueIndex = constraint.ConstraintType == SectionConstraintType.UniqueIndex 
					|| constraint.ConstraintType == SectionConstraintType.UniqueClusteredIndex;

				var index = new DbTableIndex(constraintName)
				{
					Clustered = clusteredIndex,
					Unique = uniqueIndex
				};

				foreach (var column in constraintValue)
					index.Columns.Add(new DbTableIndexColumn(column));

				currentTable.Indexes.Add(index);
			}
		}

		/// <summary>
		/// Each report becomes a procedure named by the report id in braced form. Its parameters
		/// are added by Visit(ReportParameter) through currentReportProcedure.
		/// </summary>
		public override bool PreVisit(Report report)
		{
			currentReportProcedure = new DbProcedure("dvreport_get_data_" + report.Id.ToString("B"));
			currentReportProcedure.Body = GetReportBody(report);
			currentReportProcedure.UserData[typeof(Report)] = report;

			currentSchema.Procedures.Add(currentReportProcedure);

			return true;
		}

		public override void Visit(ReportParameter reportParameter)
		{
			// Every report parameter is nullable, with its type mapped by
			// ConvertReportParameterType.
			var parameter = new DbParameter(reportParameter.Name);
			parameter.DataType = ConvertReportParameterType(reportParameter.Type);
			parameter.Nullable = true;

			currentReportProcedure.Parameters.Add(parameter);
		}

		/// <summary>
		/// Returns the first SQL file body whose server type matches options.ServerType, or an
		/// empty body when none match.
		/// </summary>
		private string GetReportBody(Report report)
		{
			foreach (var item in report.SqlFiles)
				if (item.ServerType == options.ServerType)
					return item.Body;

			return "";
		}

		/// <summary>
		/// Maps each report parameter type to a database type. Any value not listed throws
		/// ArgumentException.
		/// </summary>
		private DbDataType ConvertReportParameterType(ReportParameterType reportParameterType)
		{
			switch (reportParameterType)
			{
				case ReportParameterType.Bool:
					return DbDataType.Bit;
				case ReportParameterType.DateTime:
					return DbDataType.DateTime;
				case ReportParameterType.Double:
					return DbDataType.Double;
				case ReportParameterType.Integer:
					return DbDataType.Int;
				case ReportParameterType.String:
					return DbDataType.String;
				case ReportParameterType.Text:
					return DbDataType.Text;
				case ReportParameterType.UniqueIdentifier:
					return DbDataType.Guid;
				default:
					throw new ArgumentException("reportParameterType");
			}
		}

		/// <summary>
		/// Builds the columns and keys common to every section table. The table keeps a
		/// SectionTable record of its section and type in UserData.
		/// </summary>
		private DbTable CreateSectionTable(CardSection section, SectionTableType tableType)
		{
			var name = GetTableName(section, tableType);
			var table = new DbTable(name);

			table.UserData[typeof(SectionTable)] = new SectionTable { Section = section, Table = table, TableType = tableType };

			#region Create columns
			// Collects the scoping columns for the struct unique constraint or the "section"
			// index: InstanceID for non-dictionary cards, ParentRowID for nested sections and
			// ParentTreeRowID for tree sections.
			List<DbTableIndexColumn> indexColumns = new List<DbTableIndexColumn>();

			var rowIdColumn = new DbTableColumn("RowID");
			rowIdColumn.DataType = DbDataType.Guid;
			rowIdColumn.Modifiers = DbTableColumnModifiers.RowGuid;
			table.Columns.Add(rowIdColumn);

			if ((tableType & SectionTableType.UserDependent) == 0)
			{
				var rowIdConstraint = new DbTableUniqueConstraint("pk_RowID");
				rowIdConstraint.PrimaryKey = true;
				rowIdConstraint.Columns.Add(new DbTableIndexColumn("RowID"));
				table.Constraints.Add(rowIdConstraint);

				table.Columns.Add(new DbTableColumn("SysRowTimestamp")
				{
					DataType = DbDataType.Timestamp,
					Nullable = true
				});

				var instanceIdColumn = new DbTableColumn("InstanceID");
				instanceIdColumn.DataType = DbDataType.Guid;
				table.Columns.Add(instanceIdColumn);
				table.Constraints.Add(new DbTableDefaultConstraint("def_" + instanceIdColumn.Name)
				{
					Column = instanceIdColumn.Name,
					Expression = "'00000000-0000-0000-0000-000000000000'"
				});

				if ((currentCard.CardFlags & CardFlags.Dictionary) == 0)
					indexColumns.Add(new DbTableIndexColumn(instanceIdColumn.Name));

				table.Columns.Add(new DbTableColumn("ParentRowID")
				{
					DataType = DbDataType.Guid
				});

				table.Constraints.Add(new DbTableDefaultConstraint("def_ParentRowID")
				{
					Column = "ParentRowID",
					Expression = "'00000000-0000-0000-0000-000000000000'"
				});

				// A nested section's table gets a cascading foreign key to its parent's table of
				// the same type, so archive tables reference the parent's archive table.
				var parentSection = section.Parent as CardSection;
				if (parentSection != null)
				{
					var parentTableName = GetTableName(parentSection, tableType);

					table.Constraints.Add(new DbTableForeignKeyConstraint("fk_ParentRowID")
					{
						SourceColumn = "ParentRowID",
						TargetColumn = DbQualifiedName.Create(
							currentSchema.Name,
							parentTableName,
							"RowID"),
						OnDeleteAction = DbTableForeignKeyAction.Cascade
					});


					// Dictionary cards skip the separate ParentRowID index, but ParentRowID is
					// still added to the scoping columns.
					if ((currentCard.CardFlags & CardFlags.Dictionary) == 0)
					{
						var parentRowIdIndex = new DbTableIndex("idx_ParentRowID");
						parentRowIdIndex.Columns.Add(new DbTableIndexColumn("ParentRowID"));
						table.Indexes.Add(parentRowIdIndex);
					}
					indexColumns.Add(new DbTableIndexColumn("ParentRowID"));
				}

				table.Columns.Add(new DbTableColumn("ParentTreeRowID")
				{
					DataType = DbDataType.Guid
				});

				table.Constraints.Add(new DbTableDefaultConstraint("def_ParentTreeRowID")
				{
					Column = "ParentTreeRowID",
					Expression = "'00000000-0000-0000-0000-000000000000'"
				});
				if (section.SectionType == SectionType.Tree)
					indexColumns.Add(new DbTableIndexColumn("ParentTreeRowID"));

				// SDID is added, with a foreign key to system.security.ID, only when neither the
				// card nor the section uses simple security.
				if (((currentCard.CardFlags & CardFlags.SimpleSecurity) == 0)
					&& ((section.SectionFlags & SectionFlags.SimpleSecurity) == 0))
				{
					table.Columns.Add(new DbTableColumn("SDID")
					{
						DataType = DbDataType.Guid,
						Nullable = true
					});

					table.Constraints.Add(new DbTableForeignKeyConstraint("fk_SDID")
					{
						SourceColumn = "SDID",
						TargetColumn = new DbQualifiedName("system.security.ID"),
					});
				}

				// A struct section gets a unique constraint over the scoping columns, falling back
				// to InstanceID when there are none. For example, a top-level struct in a
				// dictionary card is unique on InstanceID alone.
				if (section.SectionType == SectionType.Struct)
				{
					if (indexColumns.Count == 0)
						indexColumns.Add(new DbTableIndexColumn("InstanceID"));

					var ucStruct = new DbTableUniqueConstraint("uc_struct");
					ucStruct.Columns.AddRange(indexColumns);
					table.Constraints.Add(ucStruct);
				}
				else
				{
					// Other sections get a "section" index that is clustered only if the section
					// declares no clustered index of its own.
					if (indexColumns.Count > 0)
					{
						var indexSection = new DbTableIndex("section");
						indexSection.Clustered = !HasClusteredIndex(section);
						indexSection.Columns.AddRange(indexColumns);
						table.Indexes.Add(indexSection);
					}
				}
			}
			else
			{
				// User-dependent tables key on RowID plus UserID, and their RowID references the
				// main or archive section table with a cascading delete.
				table.Columns.Add(new DbTableColumn("UserID")
				{
					DataType = DbDataType.Guid,
				});


				var rowIdConstraint = new DbTableUniqueConstraint("pk_RowID");
				rowIdConstraint.PrimaryKey = true;
				rowIdConstraint.Columns.Add(new DbTableIndexColumn("RowID"));
				rowIdConstraint.Columns.Add(new DbTableIndexColumn("UserID"));
				table.Constraints.Add(rowIdConstraint);

				var sectionTableName = GetTableName(section, SectionTableType.Main);
				if ((tableType & SectionTableType.Archive) != 0)
					sectionTableName = GetTableName(section, SectionTableType.Archive);

				table.Constraints.Add(new DbTableForeignKeyConstraint("fk_RowID")
				{
					SourceColumn = "RowID",
					TargetColumn = DbQualifiedName.Create(
						currentSchema.Name,
						sectionTableName,
						"RowID"),
					OnDeleteAction = DbTableForeignKeyAction.Cascade
				});
			}

			#endregion
			return table;
		}

		/// <summary>
		/// Columns from fields are always nullable, take Max as their size, and keep a link back to
		/// the field.
		/// </summary>
		private DbTableColumn CreateSectionTableColumn(SectionField sectionField)
		{
			var column = new DbTableColumn(sectionField.Name);
			column.DataType = GetColumnType(sectionField.FieldType);
			column.Nullable = true;
			column.Size = sectionField.Max;
			column.UserData[typeof (SectionField)] = sectionField;
			
			return column;
		}

		/// <summary>
		/// Builds at most two constraints for a field. A default value is quoted with inner quotes
		/// doubled, so O'Brien becomes 'O''Brien'. Enum values 1, 2 and 5 on field Status give the
		/// check " Status IN ( 1, 2, 5 )".
		/// </summary>
		private static IList<DbTableConstraint> CreateSectionTableConstraints(SectionField sectionField)
		{
			List<DbTableConstraint> constraints = new List<DbTableConstraint>();

			if (!String.IsNullOrEmpty(sectionField.DefaultValue))
			{
				var constraint = new DbTableDefaultConstraint("def_" + sectionField.Name);
				constraint.Column = sectionField.Name;
				constraint.Expression = "'" + sectionField.DefaultValue.Replace("'", "''") + "'";
				constraints.Add(constraint);
			}
			if (sectionField.EnumValues.Count > 0)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < sectionField.EnumValues.Count; ++i)
				{
					sb.Append(sectionField.EnumValues[i].Value.ToString());
					if (i != sectionField.EnumValues.Count - 1)
						sb.Append(", ");
				}
				var constraint = new DbTableCheckConstraint("chk_" + sectionField.Name);
				constraint.Expression = String.Format(" {0} IN ( {1} )", sectionField.Name, sb.ToString());
				constraints.Add(constraint);
			}

			return constraints;
		}

		/// <summary>
		/// Returns the constraint's fields followed by scope columns. UniqueCard adds InstanceID
		/// unless the card is a dictionary. UniqueSection adds ParentRowID for nested sections,
		/// otherwise InstanceID unless the card is a dictionary. UniqueTree adds ParentTreeRowID
		/// first and then applies the UniqueSection rule.
		/// </summary>
		private string[] BuildConstraintValue(CardSection section, SectionConstraint constraint)
		{
			var constraintValue = new List<string>();
			foreach (var field in constraint.Fields)
				constraintValue.Add(field);

			switch (constraint.ConstraintType)
			{
				case SectionConstraintType.UniqueCard:
					if ((currentCard.CardFlags & CardFlags.Dictionary) == 0)
						constraintValue.Add("InstanceID");
					break;
				case SectionConstraintType.UniqueSection:
					if (section.Parent is CardSection)
						constraintValue.Add("ParentRowID");
					else if ((currentCard.CardFlags & CardFlags.Dictionary) == 0)
						constraintValue.Add("InstanceID");
					break;
				case SectionConstraintType.UniqueTree:
					constraintValue.Add("ParentTreeRowID");
					if (section.Parent is CardSection)
						constraintValue.Add("ParentRowID");
					else if ((currentCard.CardFlags & CardFlags.Dictionary) == 0)
						constraintValue.Add("InstanceID");
					break;
			}

			return constraintValue.ToArray();
		}

		/// <summary>
		/// Merges every embedded resource whose name starts with the given prefix and ends in
		/// ".xml" into one model, in the order the assembly lists them. A prefix with no matches
		/// gives an empty model.
		/// </summary>
		private static DbModel LoadModel(string resFolder)
		{
			var dbModel = new DbModel();
			var assembly = typeof (MsSqlModelBuilder).Assembly;
			var resources = assembly.GetManifestResourceNames();

			for (int i = 0; i < resources.Length; i++)
			{
				if (resources[i].StartsWith(resFolder) && resources[i].EndsWith(".xml"))
				{
					var modelStream = assembly.GetManifestResourceStream(resources[i]);
					using (var xmlReader = XmlReader.Create(modelStream))
						dbModel.Load(xmlReader);
				}
			}

			return dbModel;
		}

		/// <summary>
		/// True if the section declares a ClusteredIndex or UniqueClusteredIndex constraint. A null
		/// constraint list counts as none.
		/// </summary>
		private static bool HasClusteredIndex(CardSection section)
		{
			var found = false;

			if (section.Constraints != null)
			{
				foreach (var constraint in section.Constraints)
				{
					if (constraint.ConstraintType == SectionConstraintType.ClusteredIndex
						|| constraint.ConstraintType == SectionConstraintType.UniqueClusteredIndex)
					{
						found = true;
						break;
					}
				}
			}

			return found;
		}

		/// <summary>
		/// Joins the field names with no separator, so fields Code and Name give "CodeName". This
		/// name is used for indexes, UID columns and unique constraints.
		/// </summary>
		private static string GetConstraintName(SectionConstraint constraint)
		{
			var builder = new StringBuilder();
			foreach (var field in constraint.Fields)
				builder.Append(field);

			return builder.ToString();
		}

		/// <summary>
		/// UniqueIndex and UniqueClusteredIndex count as unique here, so Visit(SectionConstraint)
		/// sends them down the UID and unique-constraint path.
		/// </summary>
		private bool IsUniqueConstraint(SectionConstraint constraint)
		{
			return constraint.ConstraintType == SectionConstraintType.UniqueCard
				|| constraint.ConstraintType == SectionConstraintType.UniqueGlobal
				|| constraint.ConstraintType == SectionConstraintType.UniqueSection
				|| constraint.ConstraintType == SectionConstraintType.UniqueTree
				|| constraint.ConstraintType == SectionConstraintType.UniqueIndex
				|| constraint.ConstraintType == SectionConstraintType.UniqueClusteredIndex;
		}

		/// <summary>
		/// The prefix marks the scope in the unique constraint name. Index kinds get no prefix.
		/// </summary>
		private string GetConstraintPrefix(SectionConstraint constraint)
		{
			switch (constraint.ConstraintType)
			{
				case SectionConstraintType.UniqueGlobal:
					return "global_";
				case SectionConstraintType.UniqueCard:
					return "card_";
				case SectionConstraintType.UniqueSection:
					return "section_";
				case SectionConstraintType.UniqueTree:
					return "tree_";
				default:
					return "";
			}
		}

		/// <summary>
		/// Maps each field type to a column type. String and Text map to the Ansi types, while
		/// Unistring and Unitext map to the Unicode ones. Bitmask and Enum are stored as Int, and
		/// every id-like type as Guid. Any unlisted value throws.
		/// </summary>
		private static DbDataType GetColumnType(FieldType fieldType)
		{
			switch (fieldType)
			{
				case FieldType.Binary:
					return DbDataType.Binary;
				case FieldType.Bitmask:
					return DbDataType.Int;
				case FieldType.Bool:
					return DbDataType.Bit;
				case FieldType.Date:
					return DbDataType.Date;
				case FieldType.DateTime:
					return DbDataType.DateTime;
				case FieldType.Decimal:
					return DbDataType.Decimal;
				case FieldType.Enum:
					return DbDataType.Int;
				case FieldType.FileId:
					return DbDataType.Guid;
				case FieldType.Float:
					return DbDataType.Single;
				case FieldType.Image:
					return DbDataType.Binary;
				case FieldType.Int:
					return DbDataType.Int;
				case FieldType.RefCardId:
					return DbDataType.Guid;
				case FieldType.RefId:
					return DbDataType.Guid;
				case FieldType.Sdid:
					return DbDataType.Guid;
				case FieldType.String:
					return DbDataType.AnsiString;
				case FieldType.Text:
					return DbDataType.AnsiText;
				case FieldType.Time:
					return DbDataType.Time;
				case FieldType.UniqueId:
					return DbDataType.Guid;
				case FieldType.Unistring:
					return DbDataType.String;
				case FieldType.Unitext:
					return DbDataType.Text;
				case FieldType.UserId:
					return DbDataType.Guid;
				case FieldType.Variant:
					return DbDataType.Variant;
				default:
					throw ScriptingError.InvalidFieldType("fieldType", fieldType);
			}
		}
	}
}
