/*
 * Parses and rebuilds the binary property set stream that holds a compound document's custom
 * properties. Read uses FindSection to locate the user-defined section through the header's table
 * of FMTIDs and offsets. It then maps identifiers to value offsets, reads the code page and the
 * name dictionary, and decodes the values with TryReadValue. Write does not patch the old bytes:
 * it copies the old summary section whole, builds a new user-defined section with ValueBytes and
 * BuildSection, and writes a new header for both sections. Identifiers are assigned again on every
 * write.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using CalleFen.Platform.IO.Packaging;

namespace CalleFen.Platform.IO.StructuredStorage
{
	/// <summary>
	/// Reads and writes the user-defined property set, the second section of the
	/// "\005DocumentSummaryInformation" stream of an OLE compound document (OLE property set
	/// format). Names come from the section's dictionary; values of types other than I2, I4, R8,
	/// BOOL, LPSTR, LPWSTR and FILETIME are skipped.
	/// </summary>
	internal static class UserDefinedPropertySet
	{
		public const string StreamName = "\u0005DocumentSummaryInformation";

		private static readonly Guid FmtIdDocSummaryInformation = new Guid("D5CDD502-2E9C-101B-9397-08002B2CF9AE");
		private static readonly Guid FmtIdUserDefinedProperties = new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");

		/// <summary>
		/// Byte-order mark, version, system identifier, class id and section count, as Write emits
		/// them: 2 + 2 + 4 + 16 + 4 = 28; FindSection reads the count from the last 4 bytes.
		/// </summary>
		private const int HeaderSize = 28;
		/// <summary>
		/// A 16-byte FMTID followed by a 4-byte offset counted from the start of the stream.
		/// </summary>
		private const int SectionEntrySize = 20;
		/// <summary>
		/// Identifiers 0 and 1 hold the name dictionary and the code page; Read skips both when it
		/// lists properties.
		/// </summary>
		private const int PidDictionary = 0;
		private const int PidCodePage = 1;
		private const int CodePageUnicode = 1200;
		private const int SystemIdentifierWin32 = 0x00020006;

		/// <summary>
		/// Returns the user-defined properties in the order of their identifiers; an empty list when
		/// the stream has no user-defined section.
		/// </summary>
		public static List<KeyValuePair<string, object>> Read(byte[] data)
		{
			List<KeyValuePair<string, object>> result = new List<KeyValuePair<string, object>>();
			int offset = FindSection(data, FmtIdUserDefinedProperties);
			if (offset < 0)
				return result;

			// property identifier -> offset of its value
			SortedDictionary<int, int> entries = new SortedDictionary<int, int>();
			// Each table entry has 8 bytes: the identifier, then the value's offset from the
			// section start. A repeated identifier keeps its last offset.
			int count = ReadInt32(data, offset + 4);
			for (int i = 0; i < count; i++)
				entries[ReadInt32(data, offset + 8 + i * 8)] = offset + ReadInt32(data, offset + 12 + i * 8);

			int valueOffset;
			// The code page is read as 16 bits at offset 4 of its entry and widened through
			// ushort, so 65001, which reads as the short -535, comes back as 65001. Without a code
			// page entry the section is read as UTF-16.
			int codePage = entries.TryGetValue(PidCodePage, out valueOffset) ? (ushort)ReadInt16(data, valueOffset + 4) : CodePageUnicode;
			Encoding encoding = codePage == CodePageUnicode ? Encoding.Unicode : Encoding.GetEncoding(codePage);

			Dictionary<int, string> names = new Dictionary<int, string>();
			if (entries.TryGetValue(PidDictionary, out valueOffset))
			{
				int pos = valueOffset + 4;
				// Each dictionary entry holds the identifier, the character count including the
				// terminator, and then the characters.
				for (int i = ReadInt32(data, valueOffset); i > 0; i--)
				{
					int pid = ReadInt32(data, pos);
					int length = ReadInt32(data, pos + 4);
					pos += 8;
					if (codePage == CodePageUnicode)
					{
						// UTF-16 names take two bytes per character and are padded to 4: "Ab" has
						// length 3, takes 6 bytes and moves pos on by 8.
						names[pid] = TrimNull(Encoding.Unicode.GetString(data, pos, length * 2));
						pos += Align(length * 2);
					}
					else
					{
						// Names in other code pages take length bytes, with no padding.
						names[pid] = TrimNull(encoding.GetString(data, pos, length));
						pos += length;
					}
				}
			}

			foreach (KeyValuePair<int, int> entry in entries)
			{
				string name;
				object value;
				// A property is listed only if the dictionary names it and TryReadValue knows its
				// type; the sorted dictionary returns results in ascending identifier order.
				if (entry.Key > PidCodePage && names.TryGetValue(entry.Key, out name) && TryReadValue(data, entry.Value, encoding, out value))
					result.Add(new KeyValuePair<string, object>(name, value));
			}
			return result;
		}

		/// <summary>
		/// Builds a new stream that keeps the document summary section of the old stream (null when
		/// there is none) and holds the given properties as its user-defined section.
		/// </summary>
		public static byte[] Write(byte[] oldData, IEnumerable<KeyValuePair<string, object>> properties)
		{
			byte[] summarySection;
			int summaryOffset = oldData == null ? -1 : FindSection(oldData, FmtIdDocSummaryInformation);
			if (summaryOffset >= 0)
			{
				// The first 4 bytes of a section hold its size, so the section is copied whole;
				// its internal offsets are relative to the section and stay valid in the new
				// position.
				summarySection = new byte[ReadInt32(oldData, summaryOffset)];
				Array.Copy(oldData, summaryOffset, summarySection, 0, summarySection.Length);
			}
			else
			{
				// Without an old stream or a summary section, a summary section holding only the
				// code page is written.
				summarySection = BuildSection(new List<KeyValuePair<int, byte[]>>() { CodePageEntry() });
			}

			List<KeyValuePair<int, byte[]>> entries = new List<KeyValuePair<int, byte[]>>();
			MemoryStream dictionary = new MemoryStream();
			BinaryWriter dictionaryWriter = new BinaryWriter(dictionary);
			int pid = PidCodePage + 1;
			foreach (KeyValuePair<string, object> property in properties)
			{
				// A dictionary entry is the identifier, the length in characters including the
				// terminator, the UTF-16 bytes and padding: "Ab" gives 4 + 4 + 6 = 14 bytes,
				// padded to 16.
				dictionaryWriter.Write(pid);
				dictionaryWriter.Write(property.Key.Length + 1);
				dictionaryWriter.Write(Encoding.Unicode.GetBytes(property.Key + "\0"));
				Pad(dictionary);
				// Each value gets the same identifier as its dictionary entry; identifiers run 2,
				// 3, 4 and so on in enumeration order.
				entries.Add(new KeyValuePair<int, byte[]>(pid++, ValueBytes(property.Value)));
			}
			dictionaryWriter.Flush();
			byte[] dictionaryBytes = new byte[4 + dictionary.Length];
			// The dictionary value starts with its entry count, which at this point equals the
			// number of properties.
			BitConverter.GetBytes(entries.Count).CopyTo(dictionaryBytes, 0);
			dictionary.ToArray().CopyTo(dictionaryBytes, 4);
			// Inserting the code page and then the dictionary at index 0 puts the dictionary first
			// in the table and the code page second.
			entries.Insert(0, CodePageEntry());
			entries.Insert(0, new KeyValuePair<int, byte[]>(PidDictionary, dictionaryBytes));
			byte[] userSection = BuildSection(entries);

			MemoryStream result = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(result);
			writer.Write((ushort)0xFFFE);
			writer.Write((ushort)0);
			writer.Write(SystemIdentifierWin32);
			writer.Write(Guid.Empty.ToByteArray());
			writer.Write(2);
			writer.Write(FmtIdDocSummaryInformation.ToByteArray());
			// The summary section starts right after the header and two section entries, at 28 + 2
			// * 20 = 68; the user section follows at 68 plus the summary section's length.
			writer.Write(HeaderSize + 2 * SectionEntrySize);
			writer.Write(FmtIdUserDefinedProperties.ToByteArray());
			writer.Write(HeaderSize + 2 * SectionEntrySize + summarySection.Length);
			writer.Write(summarySection);
			writer.Write(userSection);
			writer.Flush();
			return result.ToArray();
		}

		#region Private members

		private static int FindSection(byte[] data, Guid fmtId)
		{
			// Data shorter than the header, or lacking the byte-order mark, is rejected with a
			// FormatException; an empty stream is rejected as well.
			if (data.Length < HeaderSize || ReadInt16(data, 0) != unchecked((short)0xFFFE))
				throw IOError.InvalidPropertySet(StreamName);

			int count = ReadInt32(data, HeaderSize - 4);
			// The first section with a matching FMTID is used; the returned offset is absolute
			// within data.
			for (int i = 0; i < count; i++)
			{
				int entry = HeaderSize + i * SectionEntrySize;
				byte[] guidBytes = new byte[16];
				Array.Copy(data, entry, guidBytes, 0, 16);
				if (new Guid(guidBytes) == fmtId)
					return ReadInt32(data, entry + 16);
			}
			return -1;
		}

		private static bool TryReadValue(byte[] data, int offset, Encoding encoding, out object value)
		{
			int length;
			// Each value begins with a 16-bit type and two bytes of padding, so the value itself
			// starts at offset + 4.
			switch ((VarEnum)ReadInt16(data, offset))
			{
				case VarEnum.VT_I2:
					value = (int)ReadInt16(data, offset + 4);
					return true;
				case VarEnum.VT_I4:
					value = ReadInt32(data, offset + 4);
					return true;
				case VarEnum.VT_R8:
					value = BitConverter.ToDouble(data, offset + 4);
					return true;
				case VarEnum.VT_BOOL:
					value = ReadInt16(data, offset + 4) != 0;
					return true;
				case VarEnum.VT_LPSTR:
					// The LPSTR length counts bytes in the section's code page and the LPWSTR
					// length counts UTF-16 characters; both include the terminator that TrimNull
					// drops.
					length = ReadInt32(data, offset + 4);
					value = TrimNull(encoding.GetString(data, offset + 8, length));
					return true;
				case VarEnum.VT_LPWSTR:
					length = ReadInt32(data, offset + 4);
					value = TrimNull(Encoding.Unicode.GetString(data, offset + 8, length * 2));
					return true;
				case VarEnum.VT_FILETIME:
					// FromFileTime returns local time; ValueBytes converts back with ToFileTime,
					// so a local DateTime keeps its value over a round trip.
					value = DateTime.FromFileTime(BitConverter.ToInt64(data, offset + 4));
					return true;
				// Any other type returns false, and Read drops the property.
				default:
					value = null;
					return false;
			}
		}

		private static byte[] ValueBytes(object value)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			VarEnum valueType = CustomPackagePropertyStorage.GetValueType(value);
			// The type is written as 16 bits followed by two zero bytes, the layout TryReadValue
			// reads.
			writer.Write((short)valueType);
			writer.Write((short)0);
			switch (valueType)
			{
				case VarEnum.VT_I4:
					writer.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture));
					break;
				case VarEnum.VT_R8:
					writer.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
					break;
				case VarEnum.VT_BOOL:
					// True is written as -1 with all bits set and false as 0, followed by two
					// bytes of padding.
					writer.Write(Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? (short)-1 : (short)0);
					writer.Write((short)0);
					break;
				case VarEnum.VT_FILETIME:
					writer.Write(Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToFileTime());
					break;
				// All other values are written as LPWSTR with a character count that includes the
				// terminator: "Hi" gives 4 + 4 + 6 = 14 bytes, padded to 16.
				default:
					string text = Convert.ToString(value, CultureInfo.InvariantCulture) + "\0";
					writer.Write(text.Length);
					writer.Write(Encoding.Unicode.GetBytes(text));
					break;
			}
			writer.Flush();
			Pad(stream);
			return stream.ToArray();
		}

		private static KeyValuePair<int, byte[]> CodePageEntry()
		{
			// VT_I2 fits in the low byte, bytes 2 and 3 stay zero as padding, and the code page
			// goes at offset 4.
			byte[] bytes = new byte[8];
			bytes[0] = (byte)VarEnum.VT_I2;
			BitConverter.GetBytes((short)CodePageUnicode).CopyTo(bytes, 4);
			return new KeyValuePair<int, byte[]>(PidCodePage, bytes);
		}

		/// <summary>
		/// A section: its size, the property count, the identifier and offset of each property, then
		/// the values, each padded to 4 bytes.
		/// </summary>
		private static byte[] BuildSection(List<KeyValuePair<int, byte[]>> entries)
		{
			// The section header is the size and the count, 8 bytes, plus 8 bytes per entry; with
			// three entries the first value starts at 32, and the size includes this header.
			int offset = 8 + entries.Count * 8;
			int size = offset;
			foreach (KeyValuePair<int, byte[]> entry in entries)
				size += entry.Value.Length;

			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(size);
			writer.Write(entries.Count);
			foreach (KeyValuePair<int, byte[]> entry in entries)
			{
				writer.Write(entry.Key);
				writer.Write(offset);
				offset += entry.Value.Length;
			}
			foreach (KeyValuePair<int, byte[]> entry in entries)
				writer.Write(entry.Value);
			writer.Flush();
			return stream.ToArray();
		}

		private static void Pad(MemoryStream stream)
		{
			// Pads the length of the whole stream, not just the last write, to a multiple of 4,
			// which keeps each entry aligned as long as every earlier entry was padded too.
			while (stream.Length % 4 != 0)
				stream.WriteByte(0);
		}

		private static int Align(int length)
		{
			// Rounds up to a multiple of 4: 6 gives 8, and 8 stays 8.
			return (length + 3) & ~3;
		}

		private static string TrimNull(string s)
		{
			// Cuts at the first NUL; a string without one comes back unchanged.
			int index = s.IndexOf('\0');
			return index < 0 ? s : s.Substring(0, index);
		}

		private static short ReadInt16(byte[] data, int offset)
		{
			return BitConverter.ToInt16(data, offset);
		}

		private static int ReadInt32(byte[] data, int offset)
		{
			return BitConverter.ToInt32(data, offset);
		}

		#endregion
	}
}
