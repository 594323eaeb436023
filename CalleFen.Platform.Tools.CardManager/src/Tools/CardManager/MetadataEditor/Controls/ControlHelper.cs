using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// Checks of the editors' text boxes. A check that fails puts the focus in the box and throws
	/// an exception whose message the editor shows.
	/// </summary>
	internal static class ControlHelper
	{
		/// <summary>
		/// The trimmed text must be an XML name, since it becomes an alias in the metadata files.
		/// </summary>
		public static void CheckForValidXmlName(TextBox textBox)
		{
			string name = textBox.Text.Trim();
			try
			{
				XmlConvert.VerifyName(name);
			}
			catch (Exception ex)
			{
				if (!(ex is XmlException || ex is ArgumentException))
					throw;

				throw Refuse(textBox, string.Format(CultureInfo.CurrentCulture, Resources.Error_InvalidName, name));
			}
		}

		/// <summary>
		/// No item may already hold the trimmed text as its name (ignoring case, as database names
		/// do).
		/// </summary>
		public static void CheckUniqueName<T>(TextBox textBox, IEnumerable<T> items, Func<T, string> getName)
		{
			string name = textBox.Text.Trim();
			if (items.Any(item => string.Equals(getName(item), name, StringComparison.OrdinalIgnoreCase)))
				throw Refuse(textBox, string.Format(CultureInfo.CurrentCulture, Resources.Error_DuplicateName, name));
		}

		/// <summary>
		/// The trimmed text; an empty one is refused with the message the resources hold under
		/// errorResourceKey.
		/// </summary>
		public static string GetNonEmptyValue(TextBox textBox, string errorResourceKey)
		{
			string value = textBox.Text.Trim();
			if (value.Length == 0)
				throw Refuse(textBox, Resources.ResourceManager.GetString(errorResourceKey, Resources.Culture));

			return value;
		}

		/// <summary>
		/// The path of a folder relative to a base folder, with a separator at its end, or an empty
		/// string for the base folder itself; a file name can be put right after it.
		/// </summary>
		public static string GetRelativePath(string path, string basePath)
		{
			Uri baseUri = new Uri(AppendSeparator(Path.GetFullPath(basePath)));
			Uri pathUri = new Uri(AppendSeparator(Path.GetFullPath(path)));

			string relative = Uri.UnescapeDataString(baseUri.MakeRelativeUri(pathUri).ToString());
			return relative.Replace('/', Path.DirectorySeparatorChar);
		}

		private static string AppendSeparator(string path)
		{
			return path.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? path : path + Path.DirectorySeparatorChar;
		}

		private static Exception Refuse(TextBox textBox, string message)
		{
			textBox.Focus();
			textBox.SelectAll();
			return new ArgumentException(message);
		}
	}
}
