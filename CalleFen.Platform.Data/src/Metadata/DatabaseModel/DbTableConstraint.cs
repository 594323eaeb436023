/*
 * Builds a table constraint from a deserialized XML schema object. `Create` tests the object's
 * runtime type in a fixed order: unique, foreign key, check, then default. For the matching kind
 * it derives a name and passes it with the schema object to that constraint's constructor.
 * `GetConstraintName` forms names from a kind prefix plus either an explicit name or the column
 * list.
 */
using System;
using System.Text;

using CalleFen.Platform.Xml;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Представляет неспецифичный объект ограничения для объекта-таблицы схемы базы данных.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public abstract class DbTableConstraint : DbNamedObject
	{
		/// <summary>
		/// Инициализирует объект <see cref="DbTableConstraint"/> заданным именем.
		/// </summary>
		/// <param name="name">Имя объекта.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="name"/> равен <b>null</b>
		/// в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		protected DbTableConstraint(string name) : base(name)
		{
		}

		internal static DbTableConstraint Create(object constraintInfo)
		{
			if (constraintInfo == null)
			{
				throw Error.ArgumentNull("constraintInfo");
			}

			Xml.Schemas.DbTableUniqueConstraint uniqueInfo = constraintInfo as Xml.Schemas.DbTableUniqueConstraint;

			if (uniqueInfo != null)
			{
				// The `pk` prefix is used only when `PrimaryKey` is both specified and true;
				// otherwise the constraint is named as `uni`.
				string type = (uniqueInfo.PrimaryKeySpecified && uniqueInfo.PrimaryKey) ? "pk" : "uni";
				// Unique constraints take their name from the index naming helper rather than
				// `GetConstraintName`.
				string name = DbTableIndex.GetIndexName(type, uniqueInfo.Name, uniqueInfo.Columns);

				return new DbTableUniqueConstraint(name, uniqueInfo);
			}

			Xml.Schemas.DbTableForeignKeyConstraint foreignInfo = constraintInfo as Xml.Schemas.DbTableForeignKeyConstraint;

			if (foreignInfo != null)
			{
				string name = DbTableConstraint.GetConstraintName("fk", foreignInfo.Name, foreignInfo.SourceColumn);
				return new DbTableForeignKeyConstraint(name, foreignInfo);
			}

			Xml.Schemas.DbTableCheckConstraint checkInfo = constraintInfo as Xml.Schemas.DbTableCheckConstraint;

			if (checkInfo != null)
			{
				// No columns are passed for check constraints, so an unnamed check constraint is
				// named just `chk`.
				string name = DbTableConstraint.GetConstraintName("chk", checkInfo.Name);
				return new DbTableCheckConstraint(name, checkInfo);
			}

			Xml.Schemas.DbTableDefaultConstraint defaultInfo = constraintInfo as Xml.Schemas.DbTableDefaultConstraint;

			if (defaultInfo != null)
			{
				string name = DbTableConstraint.GetConstraintName("def", defaultInfo.Name, defaultInfo.Column);
				return new DbTableDefaultConstraint(name, defaultInfo);
			}

			// A schema object of any other type is rejected here.
			throw MetdataError.InvalidConstraintType("constraintInfo", constraintInfo.GetType());
		}

		internal static string GetConstraintName(string prefix, string name, params string[] columns)
		{
			StringBuilder sb = new StringBuilder(prefix);

			// An explicit name wins and the columns are ignored. For example, prefix `def` with
			// name `X` gives `def_X`, while a null name with columns `A`, `B` gives `def_A_B`.
			if (string.IsNullOrEmpty(name))
			{
				// When no name is given and the columns array is null, the result is only the
				// prefix.
				if (columns != null)
				{
					for (int index = 0; index < columns.Length; ++index)
					{
						sb.Append("_");
						sb.Append(columns[index]);
					}
				}
			}
			else
			{
				sb.Append("_");
				sb.Append(name);
			}

			return sb.ToString();
		}
	}
}
