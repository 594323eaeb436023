/*
 * Turns a deserialized schema object describing a function result into a model object by testing
 * its type: a scalar-result element yields a DbFunctionScalarResult, a table element yields a
 * DbFunctionTableResult holding a DbTable built from it, and null or any other type throws.
 */
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel {
	public abstract class DbFunctionResult : DbObject {

		protected DbFunctionResult() {}

		//------------------------------------------------------------------------------
		// Members

		internal static DbFunctionResult Create(object resultInfo) {
			if (resultInfo == null)
				throw Error.ArgumentNull(nameof(resultInfo));
			var scalarResult = resultInfo as CalleFen.Platform.Xml.Schemas.DbFunctionScalarResult;
			if (scalarResult != null)
				return new DbFunctionScalarResult(scalarResult);
			var tableResult = resultInfo as CalleFen.Platform.Xml.Schemas.DbTable;
			if (tableResult != null)
				return new DbFunctionTableResult { Table = new DbTable(tableResult) };
			throw MetdataError.InvalidFunctionResultType(nameof(resultInfo), resultInfo.GetType());
		}
	}
}
