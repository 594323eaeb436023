/*
 * Edits scanner image format, JPEG quality and PDF compression level through three drop-down lists
 * bound to a ScannerSettings object given by the caller. Initialize builds the controls, fills the
 * lists and calls RefreshControls to select items from the current settings. UpdateControls runs
 * from ApplyChanges or the apply button; it maps the selections back, serializes the settings and
 * flags the owning CommonExtension so it asks for a session restart. The item order in each list
 * is tied to the index values used in both directions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.WinForms;

namespace CalleFen.Platform.Settings.Common.AddIn
{
	/// <summary>
	/// Страница параметров сканера.
	/// </summary>
	internal sealed class ScannerSettingsPage: ExtensionPage
	{
		#region Поля

		/// <summary>
		///  Параметры сканера.
		/// </summary>
		private ScannerSettings settings;

		/// <summary>
		/// Элемент управления карточки.
		/// </summary>
		private CardControl cardControl;

		private Label lblCaption;
		private Label lblQuality;
		private ComboBox cmbJPGCompression;
		private Label lblImageFormat;
		private ComboBox cmbImageFormat;
		private Label lblPdfCompressionLevel;
		private ComboBox cmbPdfCompressionLevel;
		private Button cmdApply;

		#endregion Поля


		#region Код дизайнера

		/// <summary>
		/// Создание элементов управления страницы.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(ScannerSettingsPage));
			lblCaption = new Label();
			lblQuality = new Label();
			cmbJPGCompression = new ComboBox();
			lblImageFormat = new Label();
			cmbImageFormat = new ComboBox();
			cmdApply = new Button();
			lblPdfCompressionLevel = new Label();
			cmbPdfCompressionLevel = new ComboBox();
			SuspendLayout();

			// lblCaption
			resources.ApplyResources(lblCaption, "lblCaption");
			lblCaption.BackColor = SystemColors.GradientInactiveCaption;
			lblCaption.ForeColor = SystemColors.HotTrack;
			lblCaption.Name = "lblCaption";

			// lblQuality
			resources.ApplyResources(lblQuality, "lblQuality");
			lblQuality.Name = "lblQuality";

			// cmbJPGCompression
			resources.ApplyResources(cmbJPGCompression, "cmbJPGCompression");
			cmbJPGCompression.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbJPGCompression.FormattingEnabled = true;
			cmbJPGCompression.Name = "cmbJPGCompression";

			// lblImageFormat
			resources.ApplyResources(lblImageFormat, "lblImageFormat");
			lblImageFormat.Name = "lblImageFormat";

			// cmbImageFormat
			resources.ApplyResources(cmbImageFormat, "cmbImageFormat");
			cmbImageFormat.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbImageFormat.FormattingEnabled = true;
			cmbImageFormat.Name = "cmbImageFormat";
			cmbImageFormat.SelectedIndexChanged += cmbImageFormat_SelectedIndexChanged;

			// cmdApply
			resources.ApplyResources(cmdApply, "cmdApply");
			cmdApply.Name = "cmdApply";
			cmdApply.UseVisualStyleBackColor = true;
			cmdApply.Click += cmdApply_Click;

			// lblPdfCompressionLevel
			resources.ApplyResources(lblPdfCompressionLevel, "lblPdfCompressionLevel");
			lblPdfCompressionLevel.Name = "lblPdfCompressionLevel";

			// cmbPdfCompressionLevel
			resources.ApplyResources(cmbPdfCompressionLevel, "cmbPdfCompressionLevel");
			cmbPdfCompressionLevel.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbPdfCompressionLevel.FormattingEnabled = true;
			cmbPdfCompressionLevel.Name = "cmbPdfCompressionLevel";

			// ScannerSettingsPage
			resources.ApplyResources(this, "$this");
			Controls.Add(lblPdfCompressionLevel);
			Controls.Add(cmbPdfCompressionLevel);
			Controls.Add(cmdApply);
			Controls.Add(lblQuality);
			Controls.Add(cmbJPGCompression);
			Controls.Add(lblImageFormat);
			Controls.Add(cmbImageFormat);
			Controls.Add(lblCaption);
			Name = "ScannerSettingsPage";
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion Код дизайнера


		#region Конструкторы

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="scannerSettings">Параметры сканера.</param>
		public ScannerSettingsPage(ScannerSettings scannerSettings)
		{
			settings = scannerSettings;
		}

		#endregion Конструкторы


		#region Методы

		/// <summary>
		/// Действия при инициализации страницы.
		/// </summary>
		/// <param name="extensionNode">Элемент расширения.</param>
		protected override void Initialize(ExtensionNode extensionNode)
		{
			base.Initialize(extensionNode);
			// Controls are created here and not in the constructor, so none exist until the host
			// calls Initialize; the lists are filled before RefreshControls because setting
			// SelectedIndex past the item count throws.
			InitializeComponent();
			cardControl = (CardControl) GetService(typeof (CardControl));

			cmbImageFormat.Items.Clear();
			// Items follow the declared order of ScannerImageFormat (Jpeg 0 through Pdf 4), which
			// lets UpdateControls cast the selected index straight to the enum.
			cmbImageFormat.Items.Add(Resources.Description_ScannerImageFormat_Jpeg);
			cmbImageFormat.Items.Add(Resources.Description_ScannerImageFormat_Tiff);
			cmbImageFormat.Items.Add(Resources.Description_ScannerImageFormat_Bmp);
			cmbImageFormat.Items.Add(Resources.Description_ScannerImageFormat_Gif);
			cmbImageFormat.Items.Add(Resources.Description_ScannerImageFormat_Pdf);

			cmbJPGCompression.Items.Clear();
			// This order (Best, Default, Medium, Low) does not match the JPEGQuality values, so
			// both directions go through explicit switches instead of casts.
			cmbJPGCompression.Items.Add(Resources.Description_JPEGQuality_Best);
			cmbJPGCompression.Items.Add(Resources.Description_JPEGQuality_Default);
			cmbJPGCompression.Items.Add(Resources.Description_JPEGQuality_Medium);
			cmbJPGCompression.Items.Add(Resources.Description_JPEGQuality_Low);

			cmbPdfCompressionLevel.Items.Clear();
			cmbPdfCompressionLevel.Items.Add(Resources.Description_ScannerPdfCompression_None);
			cmbPdfCompressionLevel.Items.Add(Resources.Description_ScannerPdfCompression_Low);
			cmbPdfCompressionLevel.Items.Add(Resources.Description_ScannerPdfCompression_Medium);
			cmbPdfCompressionLevel.Items.Add(Resources.Description_ScannerPdfCompression_High);

			RefreshControls();
		}

		/// <summary>
		/// Действия при сохранении изменений.
		/// </summary>
		protected override bool ApplyChanges()
		{
			base.ApplyChanges();
			return UpdateControls();
		}

		/// <summary>
		/// Обновить настройки.
		/// </summary>
		/// <returns><c>true</c>, если настройки успешно обновлены.</returns>
		internal bool UpdateControls()
		{
			try
			{
				// A read-only page reports success without changing or saving the settings.
				if (ReadOnly)
				{
					return true;
				}
				settings.Format = (ScannerImageFormat) cmbImageFormat.SelectedIndex;

				// Index to quality: 0 gives Best (3), 2 gives Medium (1), 3 gives Low (0); index 1
				// and no selection (-1) both fall to Default (2).
				switch (cmbJPGCompression.SelectedIndex)
				{
					case 3:
						settings.Quality = JPEGQuality.Low;
						break;
					case 2:
						settings.Quality = JPEGQuality.Medium;
						break;
					case 0:
						settings.Quality = JPEGQuality.Best;
						break;
					default:
						settings.Quality = JPEGQuality.Default;
						break;
				}

				// Indexes 1 to 3 map to Low, Medium and High; index 0 or no selection gives None.
				switch (cmbPdfCompressionLevel.SelectedIndex)
				{
					case 3:
						settings.PdfCompressionLevel = PdfCompressionLevel.High;
						break;
					case 2:
						settings.PdfCompressionLevel = PdfCompressionLevel.Medium;
						break;
					case 1:
						settings.PdfCompressionLevel = PdfCompressionLevel.Low;
						break;
					default:
						settings.PdfCompressionLevel = PdfCompressionLevel.None;
						break;
				}

				// The restart flag is set only after Serialize returns, so a failed save leaves
				// CommonExtension's restart requirement and close message unchanged.
				settings.Serialize();
				((CommonExtension) ExtensionNode.Extension).CloseMessageRequired = true;
				
				return true;
			}
			catch (Exception ex)
			{
				// Any failure while mapping or serializing is shown as an error with the exception
				// text, and false is returned through ApplyChanges.
				cardControl.CardFrame.ShowMessage(
					Resources.Name_CommonExtension, Resources.UnableToSave, ex.Message, MessageType.Error);
				return false;
			}
		}

		/// <summary>
		/// Обновить UI-объекты.
		/// </summary>
		internal void RefreshControls()
		{
			// Jpeg and unrecognised values select item 0; each other format selects the item at
			// its enum value.
			switch (settings.Format)
			{
				case ScannerImageFormat.Tiff:
					cmbImageFormat.SelectedIndex = 1;
					break;
				case ScannerImageFormat.Bmp:
					cmbImageFormat.SelectedIndex = 2;
					break;
				case ScannerImageFormat.Gif:
					cmbImageFormat.SelectedIndex = 3;
					break;
				case ScannerImageFormat.Pdf:
					cmbImageFormat.SelectedIndex = 4;
					break;
				default:
					cmbImageFormat.SelectedIndex = 0;
					break;
			}

			switch (settings.Quality)
			{
				case JPEGQuality.Best:
					cmbJPGCompression.SelectedIndex = 0;
					break;
				case JPEGQuality.Medium:
					cmbJPGCompression.SelectedIndex = 2;
					break;
				case JPEGQuality.Low:
					cmbJPGCompression.SelectedIndex = 3;
					break;
				default:
					cmbJPGCompression.SelectedIndex = 1;
					break;
			}

			switch (settings.PdfCompressionLevel)
			{
				case PdfCompressionLevel.High:
					cmbPdfCompressionLevel.SelectedIndex = 3;
					break;
				case PdfCompressionLevel.Medium:
					cmbPdfCompressionLevel.SelectedIndex = 2;
					break;
				case PdfCompressionLevel.Low:
					cmbPdfCompressionLevel.SelectedIndex = 1;
					break;
				default:
					cmbPdfCompressionLevel.SelectedIndex = 0;
					break;
			}

			// The lists and the apply button are locked on a read-only page, matching the early
			// return in UpdateControls.
			cmbImageFormat.Enabled = !ReadOnly;
			cmbJPGCompression.Enabled = !ReadOnly;
			cmbPdfCompressionLevel.Enabled = !ReadOnly;
			cmdApply.Enabled = !ReadOnly;
		}

		private void cmdApply_Click(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void cmbImageFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		#endregion Методы
	}
}
