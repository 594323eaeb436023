/*
 * An indented text writer that collects SQL text in memory; Clear empties that text and resets
 * indentation so the writer can be reused.
 */
using System.CodeDom.Compiler;
using System.IO;

namespace CalleFen.Platform.Data.Scripting
{
	class SqlWriter : IndentedTextWriter
	{
		public SqlWriter() :
			base(new StringWriter())
		{
		}

		public override string ToString()
		{
			return ((StringWriter)InnerWriter).ToString();
		}

		public void Clear()
		{
            ((StringWriter)InnerWriter).GetStringBuilder().Length = 0;
			Indent = 0;
		}
	}
}
