/*
 * Converts values between the host's forms and their Windows Forms and System.Drawing
 * counterparts: GUIDs to and from braced upper-case strings, icons to and from bytes, and message
 * types, button sets and dialog results to and from MessageBox values. Each method is an
 * independent static conversion with no shared state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;

namespace CalleFen.Platform.Interop
{
	/// <summary>
	/// Вспомогательные методы преобразования значений
	/// </summary>
	internal static class ConvertHelper
	{
		public static string GuidToString(Guid value)
		{
			// Format "B" gives braces and hyphens, then upper-case hex digits, as in
			// {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}.
			return value.ToString("B").ToUpperInvariant();
		}

		public static Guid StringToGuid(string value)
		{
			// Null or empty text means no id, so it maps to Guid.Empty instead of throwing.
			if (string.IsNullOrEmpty(value))
				return Guid.Empty;
			// Trimming the braces lets braced and bare text both parse; other malformed text still
			// throws from the Guid constructor.
			return new Guid(value.Trim('{', '}'));
		}

		public static Guid[] GetGuids(object value)
		{
			Guid[] guids;
			// A string array maps element by element, a single string becomes a one-element array,
			// and anything else, null included, gives an empty array.
			string[] strings = value as string[];
			if (strings != null)
			{
				guids = new Guid[strings.Length];
				for (int i = 0; i < strings.Length; i++)
					guids[i] = StringToGuid(strings[i]);
			}
			else if (value is string)
			{
				guids = new Guid[1];
				guids[0] = StringToGuid((string)value);
			}
			else
			{
				guids = new Guid[0];
			}
			return guids;
		}

		public static byte[] GetIconBytes(Icon icon)
		{
			if (icon == null)
				return null;
			using (MemoryStream stream = new MemoryStream())
			{
				icon.Save(stream);
				return stream.ToArray();
			}
		}

		public static Icon GetIcon(byte[] iconBytes)
		{
			if (iconBytes == null)
				return null;
			return new Icon(new MemoryStream(iconBytes));
		}

		public static MessageBoxIcon GetMessageBoxIcon(MessageType messageType)
		{
			switch (messageType)
			{
				case MessageType.Error:
					return MessageBoxIcon.Hand;
				case MessageType.Question:
					return MessageBoxIcon.Question;
				case MessageType.Warning:
					return MessageBoxIcon.Exclamation;
				case MessageType.Information:
				// Information and any unlisted type fall back to the Asterisk icon.
				default:
					return MessageBoxIcon.Asterisk;
			}
		}

		public static MessageBoxButtons GetMessageBoxButtons(MessageButtons buttons)
		{
			// Only the low four bits choose the button set; higher bits are masked off, so 0x13 is
			// read as 0x03.
			switch ((MessageButtons)((int)buttons & 0x0F))
			{
				case MessageButtons.OKCancel:
					return MessageBoxButtons.OKCancel;
				case MessageButtons.AbortRetryIgnore:
					return MessageBoxButtons.AbortRetryIgnore;
				case MessageButtons.YesNoCancel:
					return MessageBoxButtons.YesNoCancel;
				case MessageButtons.YesNo:
					return MessageBoxButtons.YesNo;
				case MessageButtons.RetryCancel:
					return MessageBoxButtons.RetryCancel;
				case MessageButtons.OK:
				default:
					return MessageBoxButtons.OK;
			}
		}

		public static MessageResult GetMessageResult(DialogResult dialogResult)
		{
			switch (dialogResult)
			{
				case DialogResult.OK:
					return MessageResult.OK;
				case DialogResult.Abort:
					return MessageResult.Abort;
				case DialogResult.Retry:
					return MessageResult.Retry;
				case DialogResult.Ignore:
					return MessageResult.Ignore;
				case DialogResult.Yes:
					return MessageResult.Yes;
				case DialogResult.No:
					return MessageResult.No;
				// None, Cancel and any other result are reported as Cancel.
				default:
					return MessageResult.Cancel;
			}
		}
	}
}
