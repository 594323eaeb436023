/*
 * Turns an exception into a one-line message and shows errors or notices in modal message boxes.
 * Each error path also writes the full exception text to the trace listeners.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using CalleFen.Diagnostics.Resources;

namespace CalleFen.Diagnostics
{
	internal static class DebugHelper
	{
		public static String GetErrorDescription(Exception ex)
		{
			return GetErrorDescription(ex, null);
		}

		/// <summary>
		/// The template is a composite format string whose {0} placeholder receives ex.Message. A
		/// null template falls back to Strings.ErrGenericMessage.
		/// </summary>
		public static String GetErrorDescription(Exception ex, String template)
		{
			if (template == null)
				template = Strings.ErrGenericMessage;

			return String.Format(template, ex.Message);
		}

		public static DialogResult DisplayError(Exception ex, IWin32Window owner)
		{
			return DisplayError(ex, owner, null, null);
		}

		public static DialogResult DisplayError(Exception ex, IWin32Window owner, String caption)
		{
			return DisplayError(ex, owner, caption, null);
		}

		/// <summary>
		/// The message is passed on as the format template, not shown as literal text. A null
		/// caption becomes Strings.MsgName.
		/// </summary>
		public static DialogResult DisplayError(Exception ex, IWin32Window owner, String caption, String message)
		{
			if (caption == null)
				caption = Strings.MsgName;

			// The trace gets the exception type and stack trace, but the dialog shows only the
			// formatted message.
			Trace.WriteLine(ex.ToString());
			return MessageBox.Show(owner, GetErrorDescription(ex, message), caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Unlike DisplayError, the message is shown as given, without formatting, and with the
		/// Information icon.
		/// </summary>
		public static DialogResult DisplayWarning(IWin32Window owner, String caption, String message)
		{
			if (caption == null)
				caption = Strings.MsgName;

			return MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

	}
}
