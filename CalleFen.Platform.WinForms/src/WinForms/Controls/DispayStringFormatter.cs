/*
 * Fills a display string whose placeholders hold field names instead of positions.
 * ParseFormatString rewrites each {name} to a numbered {n} and returns the names in order. Both
 * GetValue overloads then look each name up, on a DataItem or through property descriptors, and
 * pass the values to String.Format with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using CalleFen.Platform.WinForms.DataSource;

namespace CalleFen.Platform.WinForms.Controls
{

	internal static class DispayStringFormatter
	{
		public static string GetValue(DataItem dataItem, string formatString)
		{
			string[] fields;
			string format = ParseFormatString(formatString, out fields);
			List<object> args = new List<object>();
			for (int i = 0; i < fields.Length; ++i)
			{
				object value = dataItem.GetValue(fields[i]);
				// A null value becomes empty text so it still fills its argument slot.
				if (value == null)
					value = String.Empty;
				args.Add(value);
			}
			return String.Format(CultureInfo.InvariantCulture, format, args.ToArray());
		}

		public static string GetValue(PropertyDescriptorCollection propDescriptors, object item, string formatString)
		{
			string[] fields;
			string format = ParseFormatString(formatString, out fields);
			List<object> args = new List<object>();
			for (int i = 0; i < fields.Length; ++i)
			{
				// A field with no matching property yields empty text, so later arguments keep
				// their places and the numbering still lines up.
				PropertyDescriptor descriptor = propDescriptors[fields[i]];
				if (descriptor != null)
					args.Add(descriptor.GetValue(item));
				else
					args.Add(String.Empty);
			}
			return String.Format(CultureInfo.InvariantCulture, format, args.ToArray());
		}

		private static string ParseFormatString(string formatString, out string[] fields)
		{
			List<string> fieldList = new List<string>();
			// Example: "{Name} ({Id})" first yields "Name" and becomes "{0} ({Id})", and index
			// moves to 2. The next '{' at 4 yields "Id" and "{1}", so fields are Name, Id and the
			// result is "{0} ({1})".
			for (int index = formatString.IndexOf('{'); index >= 0; index = formatString.IndexOf('{', index))
			{
				int end = formatString.IndexOf('}', index);
				// Without a closing brace the scan stops and the rest of the text is left as it
				// is.
				if (end > 0)
				{
					fieldList.Add(formatString.Substring(index + 1, end - index - 1));
					formatString = formatString.Remove(index + 1, end - index - 1);
					formatString = formatString.Insert(index + 1, (fieldList.Count - 1).ToString(CultureInfo.InvariantCulture));
					index += 1 + fieldList.Count.ToString(CultureInfo.InvariantCulture).Length;
				}
				else
					break;
			}
			fields = fieldList.ToArray();
			return formatString;
		}
	}
}
