using CalleFen.Platform.Settings.Common.Design;
using System.ComponentModel;

namespace CalleFen.Platform.Settings.Common
{
	#region Сканер

	/// <summary>
	/// Форматы изображений для сканирования.
	/// </summary>
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum ScannerImageFormat
	{
		/// <summary>
		/// JPEG-изображение.
		/// </summary>
		 [ResDescription("ScannerImageFormat_Jpeg")] Jpeg,

		/// <summary>
		/// TIFF-изображение.
		/// </summary>
		 [ResDescription("ScannerImageFormat_Tiff")] Tiff,

		/// <summary>
		/// BMP-изображение.
		/// </summary>
		 [ResDescription("ScannerImageFormat_Bmp")] Bmp,

		/// <summary>
		/// GIF-изображение.
		/// </summary>
		 [ResDescription("ScannerImageFormat_Gif")] Gif,
		
		/// <summary>
		/// PDF-документ.
		/// </summary>
		[ResDescription("ScannerImageFormat_Pdf")] Pdf
	}

	/// <summary>
	/// Уровень компрессии PDF-документа.
	/// </summary>
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum PdfCompressionLevel
	{
		/// <summary>
		/// Стандартный размер.
		/// </summary>
		[ResDescription("ScannerPdfCompression_None")] None = 0,

		/// <summary>
		/// Низкая компрессия.
		/// </summary>
		[ResDescription("ScannerPdfCompression_Low")] Low = 1,

		/// <summary>
		/// Средняя компрессия.
		/// </summary>
		[ResDescription("ScannerPdfCompression_Medium")] Medium = 2,

		/// <summary>
		/// Максимальная компрессия.
		/// </summary>
		[ResDescription("ScannerPdfCompression_High")] High = 3
	}

	/// <summary>
	/// Качество JPG-изображений.
	/// </summary>
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum JPEGQuality
	{
		/// <summary>
		/// Низкое качество.
		/// </summary>
		 [ResDescription("JPEGQuality_Low")] Low = 0,

		/// <summary>
		/// Среднее качество.
		/// </summary>
		 [ResDescription("JPEGQuality_Medium")] Medium = 1,

		/// <summary>
		/// Высокое качество.
		/// </summary>
		 [ResDescription("JPEGQuality_Default")] Default = 2,

		/// <summary>
		/// Лучшее качество.
		/// </summary>
		 [ResDescription("JPEGQuality_Best")] Best = 3
	}

	#endregion Сканер

	#region Штриход

	/// <summary>
	/// Что является первым в штрихкоде.
	/// </summary>
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum BarcodeOrder
	{
		/// <summary>
		/// Тип документа.
		/// </summary>
		[ResDescription("NumeratorType_DocumentType")]
		DocumentType = 0,

		/// <summary>
		/// Подразделение.
		/// </summary>
		[ResDescription("NumeratorType_Department")]
		Department = 1
	}

	/// <summary>
	/// Способ формирования штрих-кода.
	/// </summary>
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum BarcodeFormat
	{
		/// <summary>
		/// Номер.
		/// </summary>
		[ResDescription("BarcodeFormat_Number")]
		Number = 0,

		/// <summary>
		/// Дата-Номер.
		/// </summary>
		[ResDescription("BarcodeFormat_DateNumber")]
		DateNumber = 1,

		/// <summary>
		/// Номер-Дата.
		/// </summary>
		[ResDescription("BarcodeFormat_NumberDate")]
		NumberDate = 2,

		/// <summary>
		/// Номер, уникальный для сервера.
		/// </summary>
		[ResDescription("BarcodeFormat_ServerNumber")]
		ServerNumber = 3,

		/// <summary>
		/// Дата-Номер, уникальный для сервера.
		/// </summary>
		[ResDescription("BarcodeFormat_ServerDateNumber")]
		ServerDateNumber = 4,

		/// <summary>
		/// Номер-Дата, уникальный для сервера.
		/// </summary>
		[ResDescription("BarcodeFormat_ServerNumberDate")]
		ServerNumberDate = 5
	}

	#endregion Штрихкод
}
