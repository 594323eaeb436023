using System;

namespace CalleFen.Platform.Settings.Common
{
	/// <summary>
	/// Параметры, управляемые через карточку "Параметры карточного проекта".
	/// </summary>
	public static class CommonSettings
	{
		/// <summary>
		/// Имя группы настроек, который использется в модели настройки "Параметры клиента"
		/// </summary>
		public const string Name = "CommonSettings";

		/// <summary>
		/// Имя группы с настройками печати штрих-кода - то, что можно было бы назвать "печать на этикетках".
		/// </summary>
		public static class Barcode
		{
			#region Константы

			/// <summary>
			/// Имя группы настроек.
			/// </summary>
			public const string Name = "BarcodeSettings";

			/// <summary>
			/// Что первым в штрихкоде - тип документа или подразделение.
			/// Параметр имеет значение, соответствующее <see cref="BarcodeOrder"/>.
			/// </summary>
			public const string Order = "BarcodeOrder";

			/// <summary>
			/// Способ формирования штрихкода.
			/// Параметр имеет значение, соответствующее <see cref="BarcodeFormat"/>.
			/// </summary>
			public const string Format = "BarcodeFormat";

			/// <summary>
			/// Имя сервера печати. Имя параметра типа System.String.
			/// </summary>
			public const string ServerName = "BarcodeServerName";

			/// <summary>
			/// Имя группы, задающей параметры печати штришкода (семейство, размер, положение и проч.).
			/// </summary>
			public static class BarcodePrint
			{
				#region Константы

				/// <summary>
				/// Имя группы настроек.
				/// </summary>
				public const string Name = "BarcodePrintSettings";

				/// <summary>
				/// Имя настройки. Настройка имеет тип System.String.
				/// </summary>
				public const string SettingName = "BarcodePrintSettingName";

				/// <summary>
				/// Имя параметра для хранения кода подразделения. Параметр имеет тип System.String.
				/// </summary>
				public const string Department = "BarcodePrintDepartment";

				/// <summary>
				/// Имя параметра для хранения кода типа документа. Параметр имеет тип System.String.
				/// </summary>
				public const string DocumentType = "BarcodePrintDocumentType";

				/// <summary>
				/// Имя параметра, разрешающего не выводить штрих-код.
				/// </summary>
				public const string SkipBarcode = "BarcodePrintSkipBarcode";

				/// <summary>
				/// Имя параметра для хранения позиции печати штрих-кода. Параметр не имеет прямого доступа, а задается
				/// свойствами BarcodePositionX и BarcodePositionY.
				/// </summary>
				internal const string BarcodePosition = "BarcodePrintBarcodePosition";

				/// <summary>
				/// Имя параметра для хранения координаты положения печати штрих-кода по горизонтали. Параметр имеет тип
				/// System.Single
				/// </summary>
				public const string BarcodePositionX = "BarcodePrintBarcodePositionX";

				/// <summary>
				/// Имя параметра для хранения координаты положения печати штрих-кода по вертикали. Параметр имеет тип
				/// System.Single
				/// </summary>
				public const string BarcodePositionY = "BarcodePrintBarcodePositionY";

				/// <summary>
				/// Имя параметра для хранения настроек шрифта печати штрих-кода. Параметр не имеет прямого доступа, а задается
				/// свойствами BarcodeFont*. Параметр имеет тип System.Drawing.Font
				/// </summary>
				internal const string BarcodeFont = "BarcodePrintBarcodeFont";

				/// <summary>
				/// Имя параметра для хранения семейства шрифта печати штрих-кода. Параметр имеет тип System.String.
				/// </summary>
				public const string BarcodeFontName = "BarcodePrintBarcodeFontName";

				/// <summary>
				/// Имя параметра для хранения размера шрифта печати штрих-кода. Параметр имеет тип System.Single.
				/// </summary>
				public const string BarcodeFontSize = "BarcodePrintBarcodeFontSize";

				/// <summary>
				/// Имя параметра для хранения единиц измерения размера шрифта печати штрих-кода. Параметр имеет тип System.Int32.
				/// </summary>
				public const string BarcodeFontUnit = "BarcodePrintBarcodeFontUnit";

				/// <summary>
				/// Имя параметра для хранения типа графического набора для шрифта печати штрих-кода.
				/// </summary>
				public const string BarcodeFontGdiCharSet = "BarcodePrintBarcodeFontGdiCharSet";

				/// <summary>
				/// Имя параметра для хранения признака вертикального шрифта.
				/// </summary>
				public const string BarcodeFontGdiVerticalFont = "BarcodePrintBarcodeFontGdiVerticalFont";

				/// <summary>
				/// Имя параметра для хранения признака наклонного шрифта. Параметр имеет тип System.Boolean.
				/// </summary>
				public const string BarcodeFontItalic = "BarcodePrintBarcodeFontItalic";

				/// <summary>
				/// Имя параметра для хранения признака перечеркнутого шрифта. Параметр имеет тип System.Boolean.
				/// </summary>
				public const string BarcodeFontStrikeout = "BarcodePrintBarcodeFontStrikeout";

				/// <summary>
				/// Имя параметра для хранения признака подчеркнутого шрифта. Параметр имеет тип System.Boolean.
				/// </summary>
				public const string BarcodeFontUnderline = "BarcodePrintBarcodeFontUnderline";

				/// <summary>
				/// Имя параметра для хранения признака жирного шрифта. Параметр имеет тип System.Boolean.
				/// </summary>
				public const string BarcodeFontBold = "BarcodePrintBarcodeFontBold";

				/// <summary>
				/// Имя параметра для хранения ширины шрифта печати штрих-кода.
				/// </summary>
				public const string BarcodeFontWidth = "BarcodePrintBarcodeFontWidth";

				/// <summary>
				/// Имя параметра для хранения длины, занимаемой штрих-кодом. Параметр имеет тип System.Int32.
				/// </summary>
				public const string BarcodeLength = "BarcodePrintBarcodeLength";

				/// <summary>
				/// Имя параметра для хранения вертикального положения штрих-кода. Параметр имеет тип System.Boolean.
				/// </summary>
				public const string BarcodeIsVertical = "BarcodePrintBarcodeIsVertical";

				#endregion Константы
			}

			#endregion Константы
		}

		/// <summary>
		/// Имя группы настроек сканера.
		/// </summary>
		public static class Scanner
		{
			#region Константы

			/// <summary>
			/// Имя группы настроек.
			/// </summary>
			public const string Name = "ScannerSettings";

			/// <summary>
			/// Имя параметра задающего формат изображения. Параметр имеет тип System.Interger.
			/// </summary>
			public const string Format = "ScannerFormat";

			/// <summary>
			/// Имя параметра задающего качество изображения. Параметр имеет тип System.Interger.
			/// </summary>
			public const string Quality = "ScannerQuality";

			/// <summary>
			/// This is a stored parameter name in the scanner group. No value type is given for it,
			/// and ScannerSettingsPage does not edit it.
			/// </summary>
			public const string BitDepth = "ScannerBitDepth";

			/// <summary>
			/// Имя параметра задающего уровень сжатия pdf-документа. Параметр имеет тип System.Interger.
			/// </summary>
			public const string PdfCompressionLevel = "ScannerPdfCompression";

			/// <summary>
			/// Имя параметра задающего разрешение сканирования. Параметр имеет тип System.Interger.
			/// </summary>
			public const string Resolution = "ScannerResolution";


			/// <summary>
			/// Имя параметра задающего яркость изображения. Параметр имеет тип System.Interger.
			/// </summary>
			public const string Brightness = "ScannerBrightness";

			/// <summary>
			/// Имя параметра задающего контрастность изображения. Параметр имеет тип System.Interger.
			/// </summary>
			public const string Contrast = "ScannerContrast";

			/// <summary>
			/// Имя параметра задающего гамма-коррекцию. Параметр имеет тип System.Interger.
			/// </summary>
			public const string Gamma = "ScannerGamma";

			/// <summary>
			/// Имя параметра, задающего необходимость скрывать диалог выбора сканера. Параметр имеет тип System.Boolean.
			/// </summary>
			public const string HideScannerInterface = "ScannerHideScannerInterface";

			/// <summary>
			/// Имя параметра, задающего использование интерфейса Twain. Параметр имеет тип System.Boolean.
			/// </summary>
			public const string UseTwain = "ScannerUseTwain";

			#endregion Константы
		}

		
		/// <summary>
		/// Имя группы настроек для карточек.
		/// </summary>
		public static class Cards
		{
			#region Константы

			/// <summary>
			/// Имя группы настроек.
			/// </summary>
			public const string Name = "CardSettings";

			/// <summary>
			/// Параметры ограничений на размер прикрепляемых файлов.
			/// </summary>
			public static class FileSizeRestrictions
			{
				#region Константы

				/// <summary>
				/// Имя группы настроек.
				/// </summary>
				public const string Name = "FileSizeRestrictionsSettings";

				/// <summary>
				/// Имя настройки. Тип System.String. 
				/// </summary>
				public const string SettingName = "FileSizeRestrictionsSettingName";

				/// <summary>
				/// Код подразделения, для которого задаются ограничения. Имя параметра типа System.String. 
				/// </summary>
				public const string Department = "FileSizeRestrictionsDepartment";

				/// <summary>
				/// Максимальное значение размеров прикрепленных файлов. Имя параметра AllFilesMaxSize типа System.Int32. 
				/// </summary>
				public const string AllFilesMaxSize = "FileSizeRestrictionsAllFilesMaxSize";

				/// <summary>
				/// Разрешенный максимальный размер одного файла. Имя параметра SingleFileMaxSize типа System.Int32. 
				/// </summary>
				public const string SingleFileMaxSize = "FileSizeRestrictionsSingleFileMaxSize";

				/// <summary>
				/// Признак наличия группы, к которой применяются ограничения. Имя параметра HasExclusiveGroup. 
				/// </summary>
				public const string HasExclusiveGroup = "FileSizeRestrictionsHasExclusiveGroup";
				
				/// <summary>
				/// Хранение ссылки на карточку группы, к которой применяются ограничения. Имя параметра ExclusiveGroupId типа System.Guid.
				/// </summary>
				public const string ExclusiveGroupId = "FileSizeRestrictionsExclusiveGroupId";

				/// <summary>
				/// Содержит набор типов файлов, для которых устанавливаются ограничения.
				/// </summary>
				public static class FileTypeRestrictionsSettings
				{
					#region Константы

					/// <summary>
					/// Имя группы настроек.
					/// </summary>
					public const string Name = "FileTypeRestrictionsSettings";

					/// <summary>
					/// Имя настройки. Тип System.String.
					/// </summary>
					public const string SettingName = "FileTypeRestrictionsSettingName";

					/// <summary>
					/// Хрнанение расширения файла. Настройка FileExt типа System.String.
					/// </summary>
					public const string FileExt = "FileTypeRestrictionsFileExtension";

					/// <summary>
					/// Максимально допустимый размер файла указанного типа. Настройка FileSize типа System.Int32.
					/// </summary>
					public const string FileSize = "FileTypeRestrictionsFileSize";
					
					/// <summary>
					/// Признак запрета добавления в список файлов данного типа. Настройка ForbidAdding типа System.Boolean.
					/// </summary>
					public const string ForbidAddingFile = "FileTypeRestrictionsForbidAddingFileType";

					#endregion Константы
				}

				#endregion Константы
			}

			#endregion Константы
		}
		
		/// <summary>
		/// Имя группы настроек для безопасности.
		/// </summary>
		public static class Security
		{
			#region Константы

			/// <summary>
			/// Имя группы настроек.
			/// </summary>
			public const string Name = "SecuritySettings";

			/// <summary>
			/// Индивидуальные права на группы.
			/// </summary>
			public const string DiscreteGroupRights = "DiscreteGroupRights";

			#endregion Константы
		}
	}
}
