/*
 * Routes dialogs, error reports and messages through the IUIService obtained from a service
 * provider, and falls back to Form.ShowDialog or MessageBox when no such service is available.
 * Error paths first write to the trace, then unwrap TargetInvocationException layers to show the
 * underlying cause. The delegate overloads obtain the provider in a way where any failure is
 * swallowed, so the error is still reported. Fallback message boxes use right-aligned RTL reading
 * when the current UI culture is right-to-left.
 */
using System;
using System.ComponentModel.Design;

using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

using System.Windows.Forms.Design;

namespace CalleFen.Platform
{
	internal static class UIServiceHelper
	{
		/// <summary>
		/// Key into IUIService.Styles that selects the host's dialog font.
		/// </summary>
		private const string DialogFont = "DialogFont";

		public static Font GetDialogFont(IServiceProvider serviceProvider)
		{
			IUIService uiService = ServiceUtil.QueryService<IUIService>(serviceProvider);
			if (uiService != null)
				return uiService.Styles[DialogFont] as Font;

			return null;
		}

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

			// Without the service, the form is shown modally with no explicit owner.
			return form.ShowDialog();
		}

		public static void ShowError(IServiceProvider serviceProvider, Exception ex)
		{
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
		/// Getting the provider is best-effort: any exception from the delegate is swallowed, and
		/// the error then appears through the MessageBox fallback.
		/// </summary>
		public static void ShowError(Func<IServiceProvider> getServiceProviderAction, Exception ex)
		{
			IServiceProvider serviceProvider = null;
			try
			{
				serviceProvider = getServiceProviderAction();
			}
			catch
			{ }

			ShowError(serviceProvider, ex);
		}

		public static void ShowError(IServiceProvider serviceProvider, Exception ex, string message)
		{
			TraceException(message, ex);

			IUIService uiService = ServiceUtil.QueryService<IUIService>(serviceProvider);
			if (uiService != null)
				uiService.ShowError(ExtractException(ex), message);
			else
			{
				// The message comes first and the unwrapped exception text is appended directly
				// after it; TrimEnd removes the trailing line break that AppendLine adds.
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append(message);
				sb.AppendLine(GetExceptionMessage(ex));

				MessageBox.Show(
						GetDialogOwnerWindow(serviceProvider),
						sb.ToString().TrimEnd(),
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand,
						MessageBoxDefaultButton.Button1,
						GetMessageBoxOptions(serviceProvider));
			}
		}

		public static void ShowError(Func<IServiceProvider> getServiceProviderAction, Exception ex, string message)
		{
			IServiceProvider serviceProvider = null;
			try
			{
				serviceProvider = getServiceProviderAction();
			}
			catch
			{ }

			ShowError(serviceProvider, ex, message);
		}

		public static void ShowError(IServiceProvider serviceProvider, string message)
		{
			// With no exception, the trace entry records "Unspecified exception" next to the
			// message.
			TraceException(message, null);

			IUIService uiService = ServiceUtil.QueryService<IUIService>(serviceProvider);
			if (uiService != null)
				uiService.ShowError(message);
			else
			{
				MessageBox.Show(
						GetDialogOwnerWindow(serviceProvider),
						message,
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand,
						MessageBoxDefaultButton.Button1,
						GetMessageBoxOptions(serviceProvider));
			}
		}

		public static void ShowError(Func<IServiceProvider> getServiceProviderAction, string message)
		{
			IServiceProvider serviceProvider = null;
			try
			{
				serviceProvider = getServiceProviderAction();
			}
			catch
			{ }

			ShowError(serviceProvider, message);
		}

		public static void ShowMessage(IServiceProvider serviceProvider, string message)
		{
			IUIService uiService = ServiceUtil.QueryService<IUIService>(serviceProvider);
			if (uiService != null)
				uiService.ShowMessage(message);
			else
			{
				// Plain messages show no icon, whereas error boxes use Hand.
				MessageBox.Show(
						GetDialogOwnerWindow(serviceProvider),
						message,
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.None,
						MessageBoxDefaultButton.Button1,
						GetMessageBoxOptions(serviceProvider));
			}
		}

		public static void ShowMessage(IServiceProvider serviceProvider, string message, string caption)
		{
			IUIService uiService = ServiceUtil.QueryService<IUIService>(serviceProvider);
			if (uiService != null)
				uiService.ShowMessage(message, caption);
			else
			{
				MessageBox.Show(
						GetDialogOwnerWindow(serviceProvider),
						message,
						caption,
						MessageBoxButtons.OK,
						MessageBoxIcon.None,
						MessageBoxDefaultButton.Button1,
						GetMessageBoxOptions(serviceProvider));
			}
		}

		/// <summary>
		/// Returns the button the user chose, from either the service or the MessageBox.
		/// </summary>
		public static DialogResult ShowMessage(IServiceProvider serviceProvider, string message, string caption, MessageBoxButtons buttons)
		{
			IUIService uiService = ServiceUtil.QueryService<IUIService>(serviceProvider);
			if (uiService != null)
				return uiService.ShowMessage(message, caption, buttons);

			return MessageBox.Show(
					GetDialogOwnerWindow(serviceProvider),
					message,
					caption,
					buttons,
					MessageBoxIcon.None,
					MessageBoxDefaultButton.Button1,
					GetMessageBoxOptions(serviceProvider));
		}

		/// <summary>
		/// Starts with no options and adds RightAlign with RtlReading when the owner is a Control
		/// set to RightToLeft.Yes or the UI culture reads right to left. Because &amp;&amp; binds
		/// tighter than ||, the culture test alone is enough.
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
			// Logs at Error level under the "Common" category, prefixed with the local time.
			Tracing.Trace.TraceMessage(System.Diagnostics.TraceLevel.Error, "Common", string.Format("{0} : {1}", DateTime.Now.ToString(), ex == null ? "Unspecified exception" : ex.ToString()));
		}

		internal static void TraceException(string message, Exception ex)
		{
			Tracing.Trace.TraceMessage(System.Diagnostics.TraceLevel.Error, "Common", string.Format("{0} : {1}, {2}", DateTime.Now.ToString(), message, ex == null ? "Unspecified exception" : ex.ToString()));
		}

		/// <summary>
		/// Recurses through nested TargetInvocationException wrappers until it reaches one with no
		/// inner exception or another type. For example, TargetInvocationException wrapping
		/// TargetInvocationException wrapping IOException returns the IOException.
		/// </summary>
		internal static Exception ExtractException(Exception ex)
		{
			if (ex is TargetInvocationException && ex.InnerException != null)
				return ExtractException(ex.InnerException);

			return ex;
		}
	}
}
