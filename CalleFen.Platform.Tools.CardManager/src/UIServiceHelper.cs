using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CalleFen.Platform
{
	/// <summary>
	/// This part's own copy of the internal UIServiceHelper (007's CalleFen.Platform.UIServiceHelper),
	/// with the members this part calls. Each helper prefers the host's IUIService and falls back to
	/// plain Windows Forms dialogs when none is offered. A null provider is accepted and takes the
	/// fallback.
	/// </summary>
	internal static class UIServiceHelper
	{
		public static IWin32Window GetDialogOwnerWindow(IServiceProvider serviceProvider)
		{
			IUIService uiService = ServiceUtil.QueryService<IUIService>(serviceProvider);
			if (uiService != null)
				return uiService.GetDialogOwnerWindow();

			return null;
		}

		public static DialogResult ShowDialog(IServiceProvider serviceProvider, Form form)
		{
			if (form == null)
				throw Error.ArgumentNull("form");

			IUIService uiService = ServiceUtil.QueryService<IUIService>(serviceProvider);
			if (uiService != null)
				return uiService.ShowDialog(form);

			// Without a host service the form is shown modally with no explicit owner.
			return form.ShowDialog();
		}

		public static void ShowError(IServiceProvider serviceProvider, Exception ex)
		{
			// Logging happens before display, so the entry is written even if showing the dialog
			// fails.
			TraceException(ex);

			IUIService uiService = ServiceUtil.QueryService<IUIService>(serviceProvider);
			if (uiService != null)
				uiService.ShowError(ExtractException(ex));
			else
			{
				MessageBox.Show(
						GetDialogOwnerWindow(serviceProvider),
						GetExceptionMessage(ex),
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand,
						MessageBoxDefaultButton.Button1,
						GetMessageBoxOptions(serviceProvider));
			}
		}

		/// <summary>
		/// Right-to-left reading and alignment are used when the owner control is right-to-left or
		/// the UI culture reads right to left. Otherwise the result is 0, meaning no options.
		/// </summary>
		private static MessageBoxOptions GetMessageBoxOptions(IServiceProvider serviceProvider)
		{
			MessageBoxOptions msgBoxOptions = 0;

			Control win32Window = GetDialogOwnerWindow(serviceProvider) as Control;
			if ((win32Window != null) && (win32Window.RightToLeft == RightToLeft.Yes)
					|| CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
			{
				msgBoxOptions = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
			}

			return msgBoxOptions;
		}

		private static string GetExceptionMessage(Exception ex)
		{
			Exception innerEx = ExtractException(ex);
			return innerEx.Message;
		}

		internal static void TraceException(Exception ex)
		{
			// 007 writes through its CalleFen.Platform.Tracing.Trace, which forwards an error to
			// System.Diagnostics.Trace.TraceError; this part has no copy of it and writes there directly.
			System.Diagnostics.Trace.TraceError(string.Format("{0} : {1}", DateTime.Now.ToString(), ex == null ? "Unspecified exception" : ex.ToString()));
		}

		/// <summary>
		/// Strips nested TargetInvocationException layers down to the first one without an inner
		/// exception. Other types, and null, come back unchanged.
		/// </summary>
		internal static Exception ExtractException(Exception ex)
		{
			if (ex is TargetInvocationException && ex.InnerException != null)
				return ExtractException(ex.InnerException);

			return ex;
		}
	}
}
