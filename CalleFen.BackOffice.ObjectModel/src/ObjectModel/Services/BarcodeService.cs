/*
 * Generates, changes and prints document barcodes. A generated barcode takes the next number from
 * a numerator card, which is read from the common settings or, on first use, created and recorded
 * there. The format setting decides whether all days share one numerator zone or each day gets its
 * own, and whether the day number and a server name are added to the number. Printing stores the
 * settings and barcode text in fields and then calls Print, whose PrintPage handler draws that
 * text, so the fields must be set before Print runs. Changing and printing a barcode each require
 * the state service to allow the matching operation first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO.Compression;
using System.Linq;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.BackOffice.Helpers;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal sealed class BarcodeService : SessionContextService, IBarcodeService
	{
		private static class Constants
		{
			public const string SettingsExtName = "CalleFen.Platform.Settings.Common.AddIn.CommonExtension";
			public const string BarcodeSettings = "BarcodeSettings";
			public const string BarcodePrintSettings = "BarcodePrintSettings";
			public const string BarcodePrintDepartment = "BarcodePrintDepartment";
			public const string BarcodePrintDocumentType = "BarcodePrintDocumentType";
			public const string BarcodeFormat = "BarcodeFormat";
			public const string BarcodeNumerator = "BarcodeNumerator";
			public const string BarcodeOrder = "BarcodeOrder";
			public const string BarcodeServerName = "BarcodeServerName";

			public const string BarcodesZoneName = "BarCodes";
			public const string BarcodesDayZoneNamePrefix = "D";

			public static readonly Guid NumeratorCardTypeId = new Guid("{959FF5E2-7E47-4F6F-9CF6-E1E477CD01CF}");
		}

		/// <summary>
		/// Created once in the constructor with its PrintPage handler attached, then reused for
		/// every print.
		/// </summary>
		private readonly PrintDocument printDocument;
		private SettingsCardReaderHelper settingsCardReaderHelper;
		private NumeratorCard numeratorCard;
		private string printingBarcode;
		private BarcodePrintSettings printSettings;

		private NumeratorCard NumeratorCard
		{
			// If GetNumerator returns null, nothing is kept, so the next access tries again.
			get { return numeratorCard ?? (numeratorCard = GetNumerator()); }
		}

		private ISettingsCardService SettingsCardService
		{
			get { return Context.GetService<ISettingsCardService>(); }
		}

		private IStateService StateService
		{
			get { return Context.GetService<IStateService>(); }
		}

		public BarcodeService()
		{
			printDocument = new PrintDocument();
			printDocument.PrintPage += document_PrintPage;
		}

		protected override void OnInitialized()
		{
			// The settings helper exists only after initialization. GetNumerator, GetPrintRows and
			// GenerateBarcode all read settings through it.
			settingsCardReaderHelper = new SettingsCardReaderHelper(Context, Constants.SettingsExtName
				, Constants.BarcodeSettings
				, Constants.BarcodePrintSettings
				, Constants.BarcodePrintDepartment
				, Constants.BarcodePrintDocumentType
				);
		}


		private NumeratorZone GetBarcodeZone(int barcodeFormat, int dateNum)
		{
			// Formats 1, 2, 4 and 5 put the day number in the barcode, so each day gets its own
			// zone and sequence. For example, day 36526 uses zone "D36526". Other formats share
			// the "BarCodes" zone. Zones are created on first use.
			switch (barcodeFormat)
			{
				case 1:
				case 2:
				case 4:
				case 5:

					var zoneName = Constants.BarcodesDayZoneNamePrefix + dateNum;

					if (NumeratorCard.Zones.Any(zone => zone.Name == zoneName) == false)
					{
						return NumeratorCard.Zones.AddNew(zoneName);
					}
					else
					{
						return NumeratorCard.Zones[zoneName];
					}

				case 0:
				case 3:
				default:

					if (NumeratorCard.Zones.Any(zone => zone.Name == Constants.BarcodesZoneName) == false)
					{
						return NumeratorCard.Zones.AddNew(Constants.BarcodesZoneName);
					}
					else
					{
						return NumeratorCard.Zones[Constants.BarcodesZoneName];
					}
			}
		}

		private NumeratorCard GetNumerator()
		{
			var numeratorId = settingsCardReaderHelper.GetSetting<Guid>(Constants.BarcodeNumerator);
			NumeratorCard numeratorCard = null;
			
			// With no numerator configured, a new one is created with the range 1 to 999999999 and
			// its id is written to the settings. If either settings write fails, null is returned.
			if (numeratorId == Guid.Empty)
			{
				if (!SettingsCardService.SetSetting(Constants.SettingsExtName
					, Constants.BarcodeSettings, Constants.BarcodeNumerator, Guid.Empty, FieldType.RefId))
					return null;

				numeratorCard = (NumeratorCard)Session.CardManager.CreateCard(Constants.NumeratorCardTypeId);
				numeratorCard.ChangeEndNumber(999999999, true);
				numeratorCard.ChangeStartNumber(1, true);

				if (!SettingsCardService.SetSetting(Constants.SettingsExtName
					, Constants.BarcodeSettings, Constants.BarcodeNumerator, numeratorCard.Id, FieldType.RefId))
					return null;
			}

			return (numeratorCard ?? (NumeratorCard)Session.CardManager.GetCard(numeratorId));
		}

		private IEnumerable<RowData> GetPrintRows(StaffEmployee currentEmployee, KindsCardKind cardKind)
		{
			// Only the value 1 requests descending row order; any other value gives ascending.
			bool desc = settingsCardReaderHelper.GetSetting<int>(Constants.BarcodeOrder) == 1;
			return settingsCardReaderHelper.GetSettingRows(currentEmployee, cardKind, desc);
		}

		void document_PrintPage(object sender, PrintPageEventArgs e)
		{
			try
			{
				// With printing switched off, the page is cancelled and nothing is drawn.
				if (!printSettings.IsPrinting)
				{
					e.Cancel = true;
					return;
				}

				var font = new Font(printSettings.FontName, printSettings.FontSize, printSettings.FontStyle, printSettings.GraphicsUnit);

				// A differing name means the system substituted another font. Fonts.TryGetFont is
				// tried, and the substitute is kept if that returns null.
				if (font.Name != printSettings.FontName)
				{
					font = Fonts.TryGetFont(printSettings.FontName, printSettings.FontSize, printSettings.FontStyle, printSettings.GraphicsUnit, 1, false) ?? font;
				}

				Matrix matrix = new Matrix();
				StringFormat stringFormat = new StringFormat();
				// The width setting is relative to 75: a value of 150 doubles the text's stretch
				// and 75 leaves it unchanged.
				float scaleWidth = (printSettings.BarcodeWidth / 75f);
				// Dividing by 0.254 maps millimetres to hundredths of an inch, so 25.4 becomes
				// 100.
				float translateX = printSettings.Position.X / 0.254f;
				float translateY = printSettings.Position.Y / 0.254f;
				matrix.Translate(translateX, translateY);

				// Vertical text runs down the page, so the width stretch is applied to the Y axis
				// instead of X.
				if (printSettings.IsPrintVertical)
				{
					stringFormat.FormatFlags |= StringFormatFlags.DirectionVertical;
					matrix.Scale(1, scaleWidth);
				}
				else
				{
					matrix.Scale(scaleWidth, 1);
				}

				e.Graphics.Transform = matrix;
				e.Graphics.DrawString(printingBarcode, font, Brushes.Black, 0, 0, stringFormat);
				// The transform is reset so that it does not carry over to anything drawn later on
				// the page.
				e.Graphics.ResetTransform();
			}
			catch (System.Exception ex)
			{
				Trace.WriteLine(@"An error occured when printing barcode.");
				Trace.WriteLine(ex.ToString());
				throw;
			}
		}

		public void ChangeBarcode(Document document, string newBarcode)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			// The new barcode is assigned only after the access check and is not validated in any
			// other way.
			if (!StateService.IsOperationAllowedFull(Document.ChangeBarcodeOperation, document))
			{
				throw ServiceError.OperationAccessDenied(Document.ChangeBarcodeOperation.LocalizedName);
			}

			document.Barcode = newBarcode;
		}

		public string GenerateBarcode(Document document)
		{
			// The default DateTime is the signal to use the current date.
			return GenerateBarcode(document, default(DateTime));
		}

		public string GenerateBarcode(Document document, DateTime documentDate)
		{
			if (documentDate == default(DateTime)) documentDate = DateTime.Now;
			var barcodeFormat = settingsCardReaderHelper.GetSetting<int>(Constants.BarcodeFormat);
			Guid numeratorId;
			// The time is stripped so that the OLE Automation date is a whole day number. For
			// example, 1 January 2000 gives 36526.
			var dateTime = new DateTime(documentDate.Year, documentDate.Month, documentDate.Day);
			var dateNum = Convert.ToInt32(dateTime.ToOADate());
			var numerator = GetBarcodeZone(barcodeFormat, dateNum).GetNumber(Guid.Empty, true, out numeratorId);
			var barcode = new System.Text.StringBuilder();

			if (NumeratorCard != null)
			{
				// Number 42 on day 36526 gives: format 0 or unknown "0000042", format 1
				// "36526000042", format 2 "00004236526". Formats 3 to 5 prefix the server name to
				// the format 0 to 2 layouts, using six digits for the number. Longer numbers are
				// not truncated.
				switch (barcodeFormat)
				{
					case 0:
					default:
						{
							barcode.Append(numerator.ToString("D7"));
							break;
						}
					case 1:
						{
							barcode.Append(dateNum);
							barcode.Append(numerator.ToString("D6"));
							break;
						}
					case 2:
						{
							barcode.Append(numerator.ToString("D6"));
							barcode.Append(dateNum);
							break;
						}
					case 3:
						{
							barcode.Append(settingsCardReaderHelper.GetSetting<string>(Constants.BarcodeServerName));
							barcode.Append(numerator.ToString("D6"));
							break;
						}
					case 4:
						{
							barcode.Append(settingsCardReaderHelper.GetSetting<string>(Constants.BarcodeServerName));
							barcode.Append(dateNum);
							barcode.Append(numerator.ToString("D6"));
							break;
						}
					case 5:
						{
							barcode.Append(settingsCardReaderHelper.GetSetting<string>(Constants.BarcodeServerName));
							barcode.Append(numerator.ToString("D6"));
							barcode.Append(dateNum);
							break;
						}
				}
			}

			return barcode.ToString();
		}

		BarcodePrintSettingsCollection IBarcodeService.GetBarcodePrintSettings(StaffEmployee employee, KindsCardKind cardKind)
		{
			return new BarcodePrintSettingsCollection(GetPrintRows(employee, cardKind));
		}

		void IBarcodeService.PrintBarcode(Document document, BarcodePrintSettings settings, PrinterSettings printerSettings)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull("document");
			}

			if (!StateService.IsOperationAllowedFull(Document.PrintBarcodeOperation, document))
			{
				throw ServiceError.OperationAccessDenied(Document.PrintBarcodeOperation.LocalizedName);
			}

			this.printSettings = settings;
			// A short barcode is left-padded with zeros to BarcodeLength, then wrapped in
			// asterisks, with spaces replaced by '='. For example, "123" with length 6 becomes
			// "*000123*". A longer barcode is only wrapped.
			this.printingBarcode = (document.Barcode.Length >= printSettings.BarcodeLength ?
					string.Format("*{0}*", document.Barcode) :
					string.Format("*{0}{1}*", 0.ToString("D" + (printSettings.BarcodeLength - document.Barcode.Length)), document.Barcode)).Replace(' ', '=');
			printDocument.PrinterSettings = printerSettings;
			// When printing is switched off, nothing is sent to the printer.
			if (printSettings.IsPrinting)
				printDocument.Print();
		}
	}
}
