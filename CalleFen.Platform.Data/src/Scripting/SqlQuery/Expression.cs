/*
 * Abstract base for query tree nodes that can stand as expressions.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery {
	internal abstract class Expression : QueryObject {
		protected Expression() {
		}
	}
}
