/*
 * Loads every embedded resource whose name ends in .sql from the running assembly, splits each
 * into SQL texts marked by <%TAG%> headers, and returns them by tag. The dictionary is filled
 * once, on the first GetStatements call, inside a lock on the type. Later calls reuse it without
 * reading the resources again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Reflection;

namespace CalleFen.Platform.Tools
{
	internal sealed class SqlResources
	{
		private static Dictionary<string, string> ScriptStatements = null;

		#region Methods

		public static string GetStatements(string alias)
		{
			string scriptText;
			lock (typeof(SqlResources))
			{
				if (ScriptStatements == null)
				{
					ReadScriptStatements();
				}
			}

			// Keys keep their markers and are upper-cased, so alias "Foo" looks up "<%FOO%>". An
			// unknown tag throws ArgumentException.
			if (ScriptStatements.TryGetValue("<%" + alias.ToUpper() + "%>", out scriptText) == false)
				throw new ArgumentException(String.Format("Invalid sql tag '{0}' specified", alias));

			return scriptText;
		}

		private static void ReadScriptStatements()
		{
			ScriptStatements = new Dictionary<string, string>();

			Assembly assembly = Assembly.GetExecutingAssembly();
			string [] manifestResources = assembly.GetManifestResourceNames();
			// Resources are parsed in the order GetManifestResourceNames returns them, and that
			// order decides how duplicate tags are concatenated.
			foreach (string resName in manifestResources)
			{
				if (resName.EndsWith(".sql"))
					ParseScriptText(ReadTextResource(assembly, resName));
			}
		}

		private static string ReadTextResource(Assembly assembly, string resName)
		{
			using (Stream stream = assembly.GetManifestResourceStream(resName))
			{
                if (stream == null)
                {
                    throw new ArgumentException(String.Format("Invalid resource name '{0}' specified", resName));
                }
				using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
				{
					return reader.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// Example: "&lt;%a%&gt;SELECT 1&lt;%b%&gt;SELECT 2" yields "&lt;%A%&gt;" → "SELECT 1" and
		/// "&lt;%B%&gt;" → "SELECT 2". Text before the first tag has no alias and is dropped. Line
		/// breaks between tags stay part of the statement.
		/// </summary>
		private static void ParseScriptText(string scriptText)
		{
			int startIdx = 0;
            int endIdx = 0;
			string alias = String.Empty;

			while(true)
			{
				endIdx = scriptText.IndexOf("<%", startIdx);
				if (endIdx < 0)
                {
                    endIdx = scriptText.Length;
                }

				string statement = scriptText.Substring(startIdx, endIdx - startIdx);
				if (statement.Length > 0 && alias.Length > 0)
                {
					// A tag that appears again, in the same file or in another one, gets the new
					// text appended to the earlier text.
					if (ScriptStatements.ContainsKey(alias))
					{
                        ScriptStatements[alias] += statement;
					}
					else
                    {
                        ScriptStatements[alias] = statement;
                    }
                }

                startIdx = scriptText.IndexOf("%>", endIdx);
                // A "<%" with no closing "%>" ends parsing, and the rest of the text is ignored.
                if (startIdx < 0)
				{
					break;
				}

                startIdx += 2;
				
                // The alias keeps both markers, so "<%a%>" is stored as "<%A%>", which matches the
                // key GetStatements builds.
                alias = scriptText.Substring(endIdx, startIdx - endIdx).ToUpper();
			}
		}

		#endregion
	}
}
