/*
 * Builds SQL pieces for a temporary table variable that holds aggregated data keyed by a source
 * table's primary key. GetDeclareScript emits the DECLARE text for that variable.
 * GetInitExpression builds an INSERT ... SELECT that fills its key column from the source table,
 * joined to either a cards or a keyset table variable. The two Append methods LEFT OUTER JOIN the
 * temporary table into a larger query, matching on the keyset alias or on the source alias. The
 * keyset paths read SourceKeysetColumn, so it must be set before they are called.
 */
using System;
using System.Text;

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Scripting.SqlQuery;

namespace CalleFen.Platform.Data.Scripting.View
{
	internal sealed class AggregateTable
	{
		private const string CardsAlias = "tCards";
		private const string SourceAlias = "tSrc";
		private const string KeysetAlias = "tKeyset";

		private readonly AggregateInfo info;
		private readonly INamingRules namingRules;

		public AggregateTable(AggregateInfo info, INamingRules namingRules)
		{
			this.info = info;
			this.namingRules = namingRules;
		}

		public AggregateInfo Info
		{
			get { return info; }
		}

		public bool SaveInKeyset { get; set; }

		public string SourceKeysetColumn { get; set; }

		public Expression ComputeExpression { get; set; }

		public string GetDeclareScript()
		{
			StringBuilder script = new StringBuilder();

			// The leading newline keeps this declaration apart from any script text appended
			// before it.
			script.AppendLine();
			script.Append("DECLARE ");
			script.Append(Info.TableName);
			script.Append(" TABLE ([");
			script.Append(Info.PrimaryKey);
			script.Append("] ");
			// Both column types map through GetTargetSqlType, so an unmapped DataType throws here.
			// For example, an Int key and Unistring data with Collate set give "TABLE ([ID] int,
			// [Data] nvarchar(2000) COLLATE database_default)".
			script.Append(GetTargetSqlType(Info.KeyType));
			script.Append(", [Data] ");
			script.Append(GetTargetSqlType(Info.DataColumnType));
			if (Info.Collate)
				script.Append(" COLLATE database_default");
			script.AppendLine(")");

			return script.ToString();
		}

		public Expression GetInitExpression(bool prepareKeyset)
		{
			// INSERT INTO :tempTableDef
			InsertExpression insert = new InsertExpression();
			insert.InsertClause = new InsertClause();
			insert.InsertClause.Target = new VariableExpression(Info.TableName);

			// (:primaryKey)
			insert.InsertClause.Columns.Add(Info.PrimaryKey);

			// build query
			SelectExpressionBuilder builder = new SelectExpressionBuilder();
			builder.BeginSelectExpression();

			// FROM :sourceTableName AS tSrc
			builder.AddTable(Info.SourceTableName, SourceAlias);

			// [tSrc].[:primaryKey]
			builder.AddSelectField(
				ExpressionBuilder.Property(new VariableExpression(SourceAlias), Info.PrimaryKey),
				Info.PrimaryKey);

			// When true, source rows are limited to cards in the Cards table variable, matched on
			// InstanceID. When false, they are limited to rows already in the KeySet table
			// variable, matched on SourceKeysetColumn against the primary key.
			if (prepareKeyset)
			{
				VariableExpression tCardsVariable = new VariableExpression(CardsAlias);

				// продолжаем или начинаем получать срез заново
				// JOIN :cardsTable AS tCards
				//   ON tCards.CardID = tSrc.InstanceID
				builder.AddTableJoin(
					GetVarTableName("Cards"),
					CardsAlias,
					ExpressionBuilder.Equal(
						ExpressionBuilder.Property(tCardsVariable, "CardID"),
						ExpressionBuilder.Property(new VariableExpression(SourceAlias), "InstanceID")
						));
			}
			else
			{
				VariableExpression tKeysetVariable = new VariableExpression(KeysetAlias);

				// продолжаем работать с текущим срезом
				// JOIN :keysetTable AS tKeyset
				//   ON tKeyset.:sourceKeysetColumn = tSrc.:primaryKey
				builder.AddTableJoin(
					GetVarTableName("KeySet"),
					KeysetAlias,
					ExpressionBuilder.Equal(
						ExpressionBuilder.Property(tKeysetVariable, SourceKeysetColumn),
						ExpressionBuilder.Property(new VariableExpression(SourceAlias), Info.PrimaryKey)
						));
			}

			insert.ValueExpression = builder.EndSelectExpression();
			return insert;
		}

		/// <summary>
		/// The join condition refers to the tKeyset alias, so the builder must already contain that
		/// table. LEFT OUTER keeps keyset rows that have no aggregated row.
		/// </summary>
		public void AppendKeysetTableJoin(SelectExpressionBuilder exprBuilder)
		{
			VariableExpression varTarget = new VariableExpression(Info.TableAlias);

			// LEFT OUTER JOIN :tempTableDef AS :tableAlias
			//   ON [tKeyset].[:sourceKeysetColumn] = [:tableAlias].[:primaryKey]
			exprBuilder.AddTableJoin(
				JoinType.LeftOuter,
				new VariableExpression(Info.TableName),
				Info.TableAlias,
				ExpressionBuilder.Equal(
					ExpressionBuilder.Property(new VariableExpression(KeysetAlias), SourceKeysetColumn),
					ExpressionBuilder.Property(varTarget, Info.PrimaryKey)
					));
		}

		public void AppendSourceTableJoin(FromClause fromClause)
		{
			// FROM :sourceTable AS :sourceTableAlias
			//   LEFT OUTER JOIN :tempTableDef AS :tableAlias
			//     ON [:sourceTableAlias].[:primaryKey]
			//      = [:tableAlias].[:primaryKey]
			FromClauseItem left = fromClause.Items[0];

			FromClauseItem right = new FromExpressionClause(
				ExpressionBuilder.Alias(new VariableExpression(Info.TableName), Info.TableAlias));

			FromJoinClause join = new FromJoinClause(
				JoinType.LeftOuter,
				left,
				right,
				ExpressionBuilder.Equal(
					ExpressionBuilder.Property(new VariableExpression(Info.SourceTableAlias), Info.PrimaryKey),
					ExpressionBuilder.Property(new VariableExpression(Info.TableAlias), Info.PrimaryKey)
					));

			fromClause.Items[0] = join;
		}

		private string GetVarTableName(string tableName)
		{
			// Table variable names come from the injected naming rules rather than being built
			// here.
			return namingRules.GetVarTableName(tableName);
		}

		private static string GetTargetSqlType(DataType type)
		{
			switch (type)
			{
				case DataType.Int:
					return "int";
				case DataType.Bool:
					return "bit";
				case DataType.DateTime:
					return "datetime";
				case DataType.UniqueId:
					return "uniqueidentifier";
				case DataType.String:
					return "varchar(2000)";
				case DataType.Unistring:
					return "nvarchar(2000)";
				case DataType.Float:
					return "float";
				case DataType.Decimal:
					return "decimal";
				case DataType.Binary:
					return "varbinary(2000)";

				default:
					// Any DataType not listed above, including undefined enum values, throws here.
					throw Error.ArgumentOutOfRange("type", type);
			}
		}
	}
}
