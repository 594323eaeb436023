// Part of the SQL Server stand-in (see Program.cs): the answers of a database's read procedures, kept
// in procedures/<procedure name>.xml of its folder. The stand-in interprets no T-SQL: it gives the first
// answer of the file whose <When> conditions all hold for the call's parameters. A SQL batch is a call of
// SQLBatch (procedures/SQLBatch.xml) whose one parameter, Text, is the batch's whole text.
//
//   <Procedure>
//     <Answer>
//       <When Parameter="InstanceID" Value="{...}" />      compared as text, GUIDs in any format
//       <Output Name="SDID" Value="{...}" />               value of an output parameter (else NULL)
//       <Return Value="0" />                               return status (else 0)
//       <ResultSet>
//         <Column Name="RowID" Type="guid" />              guid, int, bigint, tinyint, bit, float,
//         <Row RowID="{...}" />                            datetime, nvarchar, varbinary (base64);
//       </ResultSet>                                       a missing attribute is NULL
//     </Answer>
//   </Procedure>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace CalleFen.Stubs.SqlServer
{
	/// <summary>A parameter of an RPC request: its value as text (null for NULL) and its TYPE_INFO.</summary>
	internal sealed class RpcParameter
	{
		public string Name;
		public bool Output;
		public byte Type;
		public byte[] TypeInfo;
		public int MaxLength;
		public string Value;
	}

	/// <summary>What a procedure call returns: result sets, output values and the return status.</summary>
	internal sealed class ProcedureAnswer
	{
		public readonly List<ResultSet> ResultSets = new List<ResultSet>();
		public readonly Dictionary<string, string> Outputs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public int ReturnValue;
	}

	internal static class ProcedureFile
	{
		private static readonly Dictionary<string, ColumnType> Types = new Dictionary<string, ColumnType>(StringComparer.OrdinalIgnoreCase)
		{
			{ "guid", ColumnType.Guid }, { "int", ColumnType.Int }, { "bigint", ColumnType.BigInt }, { "tinyint", ColumnType.TinyInt },
			{ "bit", ColumnType.Bit }, { "float", ColumnType.Float }, { "datetime", ColumnType.DateTime },
			{ "nvarchar", ColumnType.NVarChar }, { "varbinary", ColumnType.VarBinary },
		};

		/// <summary>The first answer whose conditions hold; an empty answer when none does.</summary>
		public static ProcedureAnswer Answer(XElement procedure, IList<RpcParameter> parameters)
		{
			ProcedureAnswer answer = new ProcedureAnswer();
			XElement match = procedure.Elements("Answer").FirstOrDefault(a => a.Elements("When").All(w => Holds(w, parameters)));
			if (match == null)
				return answer;

			foreach (XElement output in match.Elements("Output"))
				answer.Outputs[(string)output.Attribute("Name")] = (string)output.Attribute("Value");
			XElement returnValue = match.Element("Return");
			if (returnValue != null)
				answer.ReturnValue = (int)returnValue.Attribute("Value");

			foreach (XElement set in match.Elements("ResultSet"))
			{
				Column[] columns = set.Elements("Column")
					.Select(c => new Column((string)c.Attribute("Name"), Types[(string)c.Attribute("Type")])).ToArray();
				ResultSet result = new ResultSet(columns);
				foreach (XElement row in set.Elements("Row"))
					result.Rows.Add(columns.Select(c => Parse(c.Type, (string)row.Attribute(c.Name))).ToArray());
				answer.ResultSets.Add(result);
			}
			return answer;
		}

		private static bool Holds(XElement when, IList<RpcParameter> parameters)
		{
			string name = ((string)when.Attribute("Parameter")).TrimStart('@');
			string expected = (string)when.Attribute("Value");
			RpcParameter parameter = parameters.FirstOrDefault(p => String.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
			if (parameter == null || parameter.Value == null)
				return false;

			Guid left, right;
			if (Guid.TryParse(parameter.Value, out left) && Guid.TryParse(expected, out right))
				return left == right;
			return String.Equals(parameter.Value, expected, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A value of the file in the type of its column; null for NULL.</summary>
		public static object Parse(ColumnType type, string text)
		{
			if (text == null)
				return null;
			switch (type)
			{
				case ColumnType.Guid:
					return new Guid(text);
				case ColumnType.Int:
					return Int32.Parse(text, CultureInfo.InvariantCulture);
				case ColumnType.BigInt:
					return Int64.Parse(text, CultureInfo.InvariantCulture);
				case ColumnType.TinyInt:
					return Byte.Parse(text, CultureInfo.InvariantCulture);
				case ColumnType.Bit:
					return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
				case ColumnType.Float:
					return Double.Parse(text, CultureInfo.InvariantCulture);
				case ColumnType.DateTime:
					return DateTime.Parse(text, CultureInfo.InvariantCulture);
				case ColumnType.VarBinary:
					return Convert.FromBase64String(text);
				default:
					return text;
			}
		}
	}
}
