/*
 * Maps the model's abstract data types to SQL Server column types and renders them as type text
 * such as nvarchar(50) or varbinary(max). Create chooses a type in three passes keyed on the
 * server version. Version 2008 and later gets native date and time. Version 2005 and later gets
 * the variable string and binary types, which can take max. Every other case falls to a common
 * table whose legacy choices include datetime, ntext and image. ToString builds the text once and
 * caches it, and the DataType and Length setters clear that cache.
 */
using System.Text;

namespace CalleFen.Platform.Data.Scripting
{
	internal sealed class MsSqlTypeName
	{
		/// <summary>
		/// Cached result of ToString; it is null until first built and again after any setter
		/// change.
		/// </summary>
		string typeName;
		MsSqlDataType dataType;
		/// <summary>
		/// Zero means max for types that print a length, because ToString prints only a positive
		/// length.
		/// </summary>
		int length;

		public MsSqlTypeName()
		{
		}

		public MsSqlTypeName(MsSqlDataType dataType)
		{
			this.dataType = dataType;
		}

		public MsSqlTypeName(MsSqlDataType dataType, int length)
		{
			this.dataType = dataType;
			this.length = length;
		}

		public MsSqlDataType DataType
		{
			get { return dataType; }
			set { dataType = value; typeName = null; }
		}

		public int Length
		{
			get { return length; }
			// Values below -1 are clamped to -1, which, like 0, renders as max.
			set { length = (value < -1) ? -1 : value; typeName = null; }
		}

		public static MsSqlTypeName Create(Metadata.DatabaseModel.IDbTypedData typedData, MsSqlOptions options)
		{
			return Create(typedData.DataType, (int) typedData.Precision, (int) typedData.Scale, typedData.Size, options);
		}

		public static MsSqlTypeName Create(Metadata.DatabaseModel.DbDataType dataType, int precision, int scale, int size,
			MsSqlOptions options)
        {
			// The passes run from the newest version to the oldest, so a type handled by a newer
			// pass never reaches the older table; Date gives date on 2008 but datetime on 2005.
			if (options.Version >= MsSqlVersions.SQL2008)
			{
				switch (dataType)
				{
					case Metadata.DatabaseModel.DbDataType.Time:
						return new MsSqlTypeName(MsSqlDataType.Time);

					case Metadata.DatabaseModel.DbDataType.Date:
						return new MsSqlTypeName(MsSqlDataType.Date);
				}
			}

			if (options.Version >= MsSqlVersions.SQL2005)
			{
				switch (dataType)
				{
					case Metadata.DatabaseModel.DbDataType.String:
					case Metadata.DatabaseModel.DbDataType.Text:
						// On 2005 and later, Text and AnsiText also become variable types instead
						// of ntext and text. With a 4000 limit, size 100 gives nvarchar(100),
						// while size 0 or 5000 gives length 0, rendered as nvarchar(max).
						return new MsSqlTypeName(MsSqlDataType.NVarChar, GetVarSize(size, 4000, options.Version));

					case Metadata.DatabaseModel.DbDataType.AnsiString:
					case Metadata.DatabaseModel.DbDataType.AnsiText:
						return new MsSqlTypeName(MsSqlDataType.VarChar, GetVarSize(size, 8000, options.Version));

					case Metadata.DatabaseModel.DbDataType.Binary:
						// Binary becomes varbinary here instead of image; any size above 8000 or
						// not positive renders as varbinary(max).
						return new MsSqlTypeName(MsSqlDataType.VarBinary, GetVarSize(size, 8000, options.Version));
				}
			}

			switch (dataType)
			{
				case Metadata.DatabaseModel.DbDataType.Bit:
					return new MsSqlTypeName(MsSqlDataType.Bit);

				case Metadata.DatabaseModel.DbDataType.Byte:
					return new MsSqlTypeName(MsSqlDataType.TinyInt);

				case Metadata.DatabaseModel.DbDataType.Short:
					return new MsSqlTypeName(MsSqlDataType.SmallInt);

				case Metadata.DatabaseModel.DbDataType.Int:
					return new MsSqlTypeName(MsSqlDataType.Int);

				case Metadata.DatabaseModel.DbDataType.Long:
					return new MsSqlTypeName(MsSqlDataType.BigInt);

				case Metadata.DatabaseModel.DbDataType.Single:
					return new MsSqlTypeName(MsSqlDataType.Real);

				case Metadata.DatabaseModel.DbDataType.Double:
					// Float always gets length 53 and renders as float(53).
					return new MsSqlTypeName(MsSqlDataType.Float, 53);

				case Metadata.DatabaseModel.DbDataType.Decimal:
					// No precision or scale is kept, and Decimal prints no length, so the text is
					// plain decimal.
					return new MsSqlTypeName(MsSqlDataType.Decimal);

				// DateTime always lands here; Date and Time land here only below 2008.
				case Metadata.DatabaseModel.DbDataType.DateTime:
				case Metadata.DatabaseModel.DbDataType.Date:
				case Metadata.DatabaseModel.DbDataType.Time:
					return new MsSqlTypeName(MsSqlDataType.DateTime);

				case Metadata.DatabaseModel.DbDataType.Timestamp:
					return new MsSqlTypeName(MsSqlDataType.Timestamp);

				case Metadata.DatabaseModel.DbDataType.String:
					// Reached only below 2005, where GetVarSize turns a missing or oversized size
					// into 4000, because max is not available there.
					return new MsSqlTypeName(MsSqlDataType.NVarChar, GetVarSize(size, 4000, options.Version));

				case Metadata.DatabaseModel.DbDataType.FixedString:
					// Fixed strings with a positive size go through the Length setter; without a
					// size they fall back to the variable type, since nchar(max) does not exist.
					if (size <= 0)
						return new MsSqlTypeName(MsSqlDataType.NVarChar, GetVarSize(size, 4000, options.Version));
					return new MsSqlTypeName(MsSqlDataType.NChar) { Length = size };

				case Metadata.DatabaseModel.DbDataType.AnsiString:
					return new MsSqlTypeName(MsSqlDataType.VarChar, GetVarSize(size, 8000, options.Version));

				case Metadata.DatabaseModel.DbDataType.FixedAnsiString:
					// Same rule as for FixedString: a positive size gives char(size), otherwise
					// varchar sized by GetVarSize.
					if (size <= 0)
						return new MsSqlTypeName(MsSqlDataType.VarChar, GetVarSize(size, 8000, options.Version));
					return new MsSqlTypeName(MsSqlDataType.Char) { Length = size };

				case Metadata.DatabaseModel.DbDataType.Text:
					// Text, AnsiText and Binary reach these cases only below 2005, giving the
					// legacy ntext, text and image types.
					return new MsSqlTypeName(MsSqlDataType.NText);

				case Metadata.DatabaseModel.DbDataType.AnsiText:
					return new MsSqlTypeName(MsSqlDataType.Text);

				case Metadata.DatabaseModel.DbDataType.Binary:
					return new MsSqlTypeName(MsSqlDataType.Image);

				case Metadata.DatabaseModel.DbDataType.Guid:
					return new MsSqlTypeName(MsSqlDataType.UniqueIdentifier);

				case Metadata.DatabaseModel.DbDataType.SysName:
					return new MsSqlTypeName(MsSqlDataType.SysName);

				case Metadata.DatabaseModel.DbDataType.Variant:
					return new MsSqlTypeName(MsSqlDataType.SqlVariant);

				default:
					throw ScriptingError.InvalidDataType("typedData", dataType);
			}
		}

		public override string ToString()
		{
			if (typeName == null)
			{
				StringBuilder s = new StringBuilder(GetDataTypeName(dataType));
				MsSqlDataTypeFlags flags = GetDataTypeFlags(dataType);

				// Only float, char, varchar, nchar, nvarchar and varbinary print a length, so a
				// Length set on decimal or binary is ignored in the text.
				if ((flags & MsSqlDataTypeFlags.LengthSupported) != 0)
					s.AppendFormat("({0})", (length > 0) ? length.ToString() : "max");

				typeName = s.ToString();
			}

			return typeName;
		}

		static string GetDataTypeName(MsSqlDataType dataType)
		{
			switch (dataType)
			{
				case MsSqlDataType.Bit:
					return "bit";

				case MsSqlDataType.TinyInt:
					return "tinyint";

				case MsSqlDataType.SmallInt:
					return "smallint";

				case MsSqlDataType.Int:
					return "int";

				case MsSqlDataType.BigInt:
					return "bigint";

				case MsSqlDataType.Real:
					return "real";

				case MsSqlDataType.Float:
					return "float";

				case MsSqlDataType.Money:
					return "money";

				case MsSqlDataType.SmallMoney:
					return "smallmoney";

				case MsSqlDataType.Decimal:
					return "decimal";

				case MsSqlDataType.Numeric:
					return "numeric";

				case MsSqlDataType.Date:
					return "date";

				case MsSqlDataType.Time:
					return "time";

				case MsSqlDataType.Timestamp:
					return "timestamp";

				case MsSqlDataType.SmallDateTime:
					return "smalldatetime";

				case MsSqlDataType.DateTime:
					return "datetime";

				case MsSqlDataType.DateTime2:
					return "datetime2";

				case MsSqlDataType.DateTimeOffset:
					return "datetimeoffset";

				case MsSqlDataType.Char:
					return "char";

				case MsSqlDataType.VarChar:
					return "varchar";

				case MsSqlDataType.Text:
					return "text";

				case MsSqlDataType.NChar:
					return "nchar";

				case MsSqlDataType.NVarChar:
					return "nvarchar";

				case MsSqlDataType.NText:
					return "ntext";

				case MsSqlDataType.Binary:
					return "binary";

				case MsSqlDataType.VarBinary:
					return "varbinary";

				case MsSqlDataType.Image:
					return "image";

				case MsSqlDataType.UniqueIdentifier:
					return "uniqueidentifier";

				case MsSqlDataType.SqlVariant:
					return "sql_variant";

				case MsSqlDataType.Xml:
					return "xml";

				case MsSqlDataType.HierarchyId:
					return "hierarchyid";

				case MsSqlDataType.Cursor:
					return "cursor";

				case MsSqlDataType.Table:
					return "table";

				case MsSqlDataType.SysName:
					return "sysname";

				default:
					throw ScriptingError.InvalidDataType("dataType", dataType);
			}
		}

		static MsSqlDataTypeFlags GetDataTypeFlags(MsSqlDataType dataType)
		{
			switch (dataType)
			{
				case MsSqlDataType.Bit:
				case MsSqlDataType.TinyInt:
				case MsSqlDataType.SmallInt:
				case MsSqlDataType.Int:
				case MsSqlDataType.BigInt:
				case MsSqlDataType.Real:
					return MsSqlDataTypeFlags.None;

				case MsSqlDataType.Float:
					return MsSqlDataTypeFlags.LengthSupported;

				case MsSqlDataType.Money:
				case MsSqlDataType.SmallMoney:
				case MsSqlDataType.Decimal:
				case MsSqlDataType.Numeric:
					return MsSqlDataTypeFlags.None;

				case MsSqlDataType.Date:
				case MsSqlDataType.Time:
				case MsSqlDataType.Timestamp:
				case MsSqlDataType.SmallDateTime:
				case MsSqlDataType.DateTime:
				case MsSqlDataType.DateTime2:
				case MsSqlDataType.DateTimeOffset:
					return MsSqlDataTypeFlags.None;

				case MsSqlDataType.Char:
				case MsSqlDataType.VarChar:
					return MsSqlDataTypeFlags.LengthSupported;

				case MsSqlDataType.Text:
					return MsSqlDataTypeFlags.None;

				case MsSqlDataType.NChar:
				case MsSqlDataType.NVarChar:
					return MsSqlDataTypeFlags.LengthSupported;

				case MsSqlDataType.NText:
					return MsSqlDataTypeFlags.None;

				// Binary has no length flag, so it renders as plain binary whatever Length holds.
				case MsSqlDataType.Binary:
					return MsSqlDataTypeFlags.None;

				case MsSqlDataType.VarBinary:
					return MsSqlDataTypeFlags.LengthSupported;

				case MsSqlDataType.Image:
					return MsSqlDataTypeFlags.None;

				case MsSqlDataType.UniqueIdentifier:
				case MsSqlDataType.SqlVariant:
				case MsSqlDataType.Xml:
				case MsSqlDataType.HierarchyId:
				case MsSqlDataType.Cursor:
				case MsSqlDataType.Table:
				case MsSqlDataType.SysName:
					return MsSqlDataTypeFlags.None;

				default:
					throw ScriptingError.InvalidDataType("dataType", dataType);
			}
		}

		static int GetVarSize(int size, int maxSize, System.Version serverVersion)
		{
			// A size of 1 to the maximum is kept, so 300 stays 300. A size that is not positive,
			// or is above the maximum, becomes 0 (max) from 2005 on; on older servers it becomes
			// the maximum itself, so 9000 gives varchar(8000).
			if (size > 0 && size <= maxSize)
				return size;

			// MSSQL 2005 поддерживает типы nvarchar(max), varchar(max), varbinary(max)
			return (serverVersion < MsSqlVersions.SQL2005) ? maxSize : 0;
		}
	}
}
