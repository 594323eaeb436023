using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using CalleFen.Platform.Interop;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Wraps the shell icon picker. IconFile and IconIndex go in as the initial selection and come
	/// back as the user's choice.
	/// </summary>
	[ResDescription("SelectIconDialog")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(SelectIconDialog), @"SelectIconDialog.png")]
	public sealed class SelectIconDialog : System.Windows.Forms.CommonDialog
	{
		private const int FileNameBufferSize = 512;

		private string iconFile;
		private int iconIndex;

		#region Contructors

		public SelectIconDialog()
		{
		}

		#endregion

		#region Public properties

		#region IconFile

		/// <summary>
		/// Gets or sets the path of the icon file without index 
		/// </summary>
		[Browsable(true)]
		[ResDescription("SelectIconDialog_IconFile")] 
		[ResCategory("Data")]
		[DefaultValue((string)null)]
		public string IconFile
		{
			get { return iconFile; }
			set { iconFile = value; }
		}

		#endregion

		#region IconIndex

		/// <summary>
		/// Gets or sets the icon index in exe-file
		/// </summary>
		[Browsable(true)]
        [ResCategory("Data")]
        [ResDescription("SelectIconDialog_IconIndex")]
		[DefaultValue(0)]
		public int IconIndex
		{
			get { return iconIndex; }
			set { iconIndex = value; }
		}

		#endregion

		#endregion

		#region Public methods

		/// <summary>
		/// Resets properties to their default values.
		/// </summary>
		public override void Reset()
		{
			iconFile = null;
			iconIndex = 0;
		}

		/// <summary>
		/// Opens Select Icon dialog
		/// </summary>
		/// <param name="hWndOwner">The window handle.</param>
		/// <returns>If the user clicks OK, then returns <c>true</c>; otherwise, <c>false</c>.</returns>
		protected override bool RunDialog(IntPtr hWndOwner)
		{
			// The buffer holds both the initial path and the returned path. A path longer than 512
			// characters will not fit.
			StringBuilder fileNameBuilder = new StringBuilder(FileNameBufferSize);
			if (!string.IsNullOrEmpty(iconFile))
				fileNameBuilder.Append(iconFile);
			int nIconIndex = iconIndex;

			// A result other than 1 means the user cancelled, and the properties keep their
			// previous values.
			if (1 != NativeMethods.PickIconDlg(hWndOwner, fileNameBuilder, FileNameBufferSize, ref nIconIndex))
				return false;

			iconFile = fileNameBuilder.ToString();
			iconIndex = nIconIndex;

			return true;
		}

		#endregion
	}
}
