/*
 * Declares an internal contract for writing the script of a QueryObject to a TextWriter.
 */
using System.IO;

using CalleFen.Platform.Data.Scripting.SqlQuery;


namespace CalleFen.Platform.Data.Scripting
{
	#region ISqlQueryScriptGenerator


	interface ISqlQueryScriptGenerator
	{
		void GenerateScript(TextWriter writer, QueryObject expr);
	}


	#endregion
}
