namespace CalleFen.BackOffice.Cards.Settings
{
	/// <summary>
	/// Stored names of settings on the settings card. Each constant's value is the key used to save
	/// and read a setting, so changing a value stops existing data from being found under it. The
	/// nested classes only group the keys: in each one, Name is the group name and the other
	/// members are field names. The internal keys (BarcodePosition, BarcodeFont, StampPosition,
	/// StampSize, StampFont, and the scan Position and Size) share a prefix with the public X/Y,
	/// Width/Height and font part keys listed beside them. The two Crypt encryption flags hold 0 or
	/// 1.
	/// </summary>
	internal static class BackOfficeSettings
	{
		/// <summary>
		/// Системный идентификатор расширения.
		/// </summary>
		public const string ExtensionName = "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension";
		/// <summary>
		/// Системное имя карточки настроек.
		/// </summary>
		public const string Name = "BackOfficeSettings";

		/// <summary>
		/// Блок настроек штрих-кодирования.
		/// </summary>
		public static class Barcode
		{
			/// <summary>
			/// Системное имя группы настроек.
			/// </summary>
			public const string Name = "BarcodeSettings";
			/// <summary>
			/// Порядок следования штрихкодов.
			/// </summary>
			public const string Order = "BarcodeOrder";
			/// <summary>
			/// Формат штриход.
			/// </summary>
			public const string Format = "BarcodeFormat";

			/// <summary>
			/// Блок настроек "Покарточное создание документов" печати штрих-кодов.
			/// </summary>
			public static class BarcodeDocCreation
			{
				/// <summary>
				/// Системное имя группы настроек.
				/// </summary>
				public const string Name = "BarcodeDocCreationSettings";
				/// <summary>
				/// Имя набора настроек.
				/// </summary>
				public const string SettingName = "BarcodeDocCreationSettingName";
				/// <summary>
				/// Список размеров печатаемых этикеток.
				/// </summary>
				public const string Unit = "BarcodeDocCreationUnit";
				/// <summary>
				/// Вид карточки.
				/// </summary>
				public const string CardKind = "BarcodeDocCreationCardKind";
				/// <summary>
				/// Папка.
				/// </summary>
				public const string DocumentFolder = "BarcodeDocCreationFolder";
				/// <summary>
				/// Использовать набор настроек по умолчанию.
				/// </summary>
				public const string UseByDefault = "BarcodeDocCreationUseByDefault";
			}

			/// <summary>
			/// Блок настроек "Печать штрихкодов" печати штрихкодов.
			/// </summary>
			public static class BarcodePrint
			{
				/// <summary>
				/// Системное имя группы настроек.
				/// </summary>
				public const string Name = "BarcodePrintSettings";

				/// <summary>
				/// Имя набора настроек.
				/// </summary>
				public const string SettingName = "BarcodePrintSettingName";
				/// <summary>
				/// Список размеров печатаемых этикеток.
				/// </summary>
				public const string Unit = "BarcodePrintUnit";
				/// <summary>
				/// Вид карточки.
				/// </summary>
				public const string CardKind = "BarcodePrintCardKind";
				/// <summary>
				/// Не печатать штрих-код.
				/// </summary>
				public const string SkipBarcode = "BarcodePrintSkipBarcode";

				/// <summary>
				/// Положение штрих-кода.
				/// </summary>
				internal const string BarcodePosition = "BarcodePrintBarcodePosition";

				/// <summary>
				/// Положение штрих-кода по оси X.
				/// </summary>
				public const string BarcodePositionX = "BarcodePrintBarcodePositionX";

				/// <summary>
				/// Положение штрих-кода по оси Y.
				/// </summary>
				public const string BarcodePositionY = "BarcodePrintBarcodePositionY";

				/// <summary>
				/// Шрифт штрих-кода.
				/// </summary>
				internal const string BarcodeFont = "BarcodePrintBarcodeFont";

				/// <summary>
				/// Наименование шрифта.
				/// </summary>
				public const string BarcodeFontName = "BarcodePrintBarcodeFontName";

				/// <summary>
				/// Размер шрифта.
				/// </summary>
				public const string BarcodeFontSize = "BarcodePrintBarcodeFontSize";

				/// <summary>
				/// Единица измерения размера шрифта.
				/// </summary>
				public const string BarcodeFontUnit = "BarcodePrintBarcodeFontUnit";

				/// <summary>
				/// Кодировка шрифта (только GDI).
				/// </summary>
				public const string BarcodeFontGdiCharSet = "BarcodePrintBarcodeFontGdiCharSet";

				/// <summary>
				/// Вертикальный шрифт (только GDI).
				/// </summary>
				public const string BarcodeFontGdiVerticalFont = "BarcodePrintBarcodeFontGdiVerticalFont";

				/// <summary>
				/// Курсив.
				/// </summary>
				public const string BarcodeFontItalic = "BarcodePrintBarcodeFontItalic";

				/// <summary>
				/// Перечеркнутый.
				/// </summary>
				public const string BarcodeFontStrikeout = "BarcodePrintBarcodeFontStrikeout";

				/// <summary>
				/// Подчеркнутый.
				/// </summary>
				public const string BarcodeFontUnderline = "BarcodePrintBarcodeFontUnderline";

				/// <summary>
				/// Полужирный.
				/// </summary>
				public const string BarcodeFontBold = "BarcodePrintBarcodeFontBold";

				/// <summary>
				/// Ширина.
				/// </summary>
				public const string BarcodeFontWidth = "BarcodePrintBarcodeFontWidth";

				/// <summary>
				/// Длина штриход.
				/// </summary>
				public const string BarcodeLength = "BarcodePrintBarcodeLength";

				/// <summary>
				/// Вертикальное расположение штрих-кода.
				/// </summary>
				public const string BarcodeIsVertical = "BarcodePrintBarcodeIsVertical";

				/// <summary>
				/// Не выводить штамп.
				/// </summary>
				public const string SkipStamp = "BarcodePrintSkipStamp";

				/// <summary>
				/// Положение штампа.
				/// </summary>
				internal const string StampPosition = "BarcodePrintStampPosition";

				/// <summary>
				/// Положение штампа по оси X.
				/// </summary>
				public const string StampPositionX = "BarcodePrintStampPositionX";

				/// <summary>
				/// Положение штампа по оси Y.
				/// </summary>
				public const string StampPositionY = "BarcodePrintStampPositionY";

				/// <summary>
				/// Размер штампа.
				/// </summary>
				internal const string StampSize = "BarcodePrintStampSize";

				/// <summary>
				/// Ширина штампа.
				/// </summary>
				public const string StampSizeWidth = "BarcodePrintStampSizeWidth";

				/// <summary>
				/// Высота штампа.
				/// </summary>
				public const string StampSizeHeight = "BarcodePrintStampSizeHeight";

				/// <summary>
				/// Содержит заголовок.
				/// </summary>
				public const string StampTitle = "BarcodePrintStampTitle";

				/// <summary>
				/// Шрифт штампа.
				/// </summary>
				internal const string StampFont = "BarcodePrintStampFont";

				/// <summary>
				/// Наименование шрифта.
				/// </summary>
				public const string StampFontName = "BarcodePrintStampFontName";

				/// <summary>
				/// Размер шрифта.
				/// </summary>
				public const string StampFontSize = "BarcodePrintStampFontSize";

				/// <summary>
				/// Единица измерения размера шрифта.
				/// </summary>
				public const string StampFontUnit = "BarcodePrintStampFontUnit";

				/// <summary>
				/// Кодировка шрифта (только GDI).
				/// </summary>
				public const string StampFontGdiCharSet = "BarcodePrintStampFontGdiCharSet";

				/// <summary>
				/// Вертикальный шрифт (только GDI).
				/// </summary>
				public const string StampFontGdiVerticalFont = "BarcodePrintStampFontGdiVerticalFont";

				/// <summary>
				/// Курсив.
				/// </summary>
				public const string StampFontItalic = "BarcodePrintStampFontItalic";

				/// <summary>
				/// Перечеркнутый.
				/// </summary>
				public const string StampFontStrikeout = "BarcodePrintStampFontStrikeout";

				/// <summary>
				/// Подчеркнутый.
				/// </summary>
				public const string StampFontUnderline = "BarcodePrintStampFontUnderline";

				/// <summary>
				/// Полужирный.
				/// </summary>
				public const string StampFontBold = "BarcodePrintStampFontBold";

				/// <summary>
				/// Вертикальное расположение штампа.
				/// </summary>
				public const string StampIsVertical = "BarcodePrintStampIsVertical";

				/// <summary>
				/// Произвольный формат надписи.
				/// </summary>
				public const string StampCustomFormat = "BarcodePrintStampCustomFormat";

				/// <summary>
				/// Цвет штампа.
				/// </summary>
				public const string StampColor = "BarcodePrintStampColor";

				/// <summary>
				/// Не выводить рамку штампа.
				/// </summary>
				public const string StampHideBorder = "BarcodePrintStampHideBorder";

				/// <summary>
				/// Блок настроек штампа.
				/// </summary>
				public static class StampFormatField
				{
					/// <summary>
					/// Системное имя группы настроек.
					/// </summary>
					public const string Name = "BarcodePrintStampFormatFields";

					/// <summary>
					/// Имя поля.
					/// </summary>
					public const string FieldName = "BarcodePrintStampFormatFieldName";

					/// <summary>
					/// Информация об источнике.
					/// </summary>
					public const string SectionAlias = "BarcodePrintStampFormatSectionAlias";

					/// <summary>
					/// Вставляется перед именем поля.
					/// </summary>
					public const string Prefix = "BarcodePrintStampFormatPrefix";

					/// <summary>
					/// Вставляется после имени поля.
					/// </summary>
					public const string Suffix = "BarcodePrintStampFormatSuffix";
				}
			}

			/// <summary>
			/// Блок настроек сканирования штрихкодов.
			/// </summary>
			public static class BarcodeScan
			{
				/// <summary>
				/// Системное имя группы настроек.
				/// </summary>
				public const string Name = "BarcodeScanSettings";
				/// <summary>
				/// Имя набора настроек.
				/// </summary>
				public const string SettingName = "BarcodeScanSettingName";
				/// <summary>
				/// Использовать набор по умолчанию.
				/// </summary>
				public const string UseByDefault = "BarcodeScanUseByDefault";
				/// <summary>
				/// Разрешение.
				/// </summary>
				public const string Resolution = "BarcodeScanResolution";
				/// <summary>
				/// Не выводить программный интерфейс сканера.
				/// </summary>
				public const string HideScannerInterface = "BarcodeScanHideScannerInterface";

				/// <summary>
				/// Положение.
				/// </summary>
				internal const string Position = "BarcodeScanPosition";
				/// <summary>
				/// Положение по оси X.
				/// </summary>
				public const string PositionX = "BarcodeScanPositionX";
				/// <summary>
				/// Положение по оси Y.
				/// </summary>
				public const string PositionY = "BarcodeScanPositionY";

				/// <summary>
				/// Размер.
				/// </summary>
				internal const string Size = "BarcodeScanSize";
				/// <summary>
				/// Ширина.
				/// </summary>
				public const string SizeWidth = "BarcodeScanSizeWidth";
				/// <summary>
				/// Высота.
				/// </summary>
				public const string SizeHeight = "BarcodeScanSizeHeight";

				/// <summary>
				/// Тип штрих-кода.
				/// </summary>
				public const string BarcodeType = "BarcodeScanBarcodeType";
				/// <summary>
				/// Интервал ожидания.
				/// </summary>
				public const string WaitInterval = "BarcodeScanWaitInterval";
				/// <summary>
				/// Включить внешнее распознавание.
				/// </summary>
				public const string ExternalRecognition = "BarcodeScanExternalRecognition";
				/// <summary>
				/// Формат имени файла для внешнего распознавания.
				/// </summary>
				public const string FileNameFormat = "BarcodeScanFileNameFormat";
			}
		}

		/// <summary>
		/// Блок настроек карточек.
		/// </summary>
		public static class Cards
		{
			/// <summary>
			/// Системное имя группы настроек.
			/// </summary>
			public const string Name = "CardsSettings";

			/// <summary>
			/// Имя параметра, выключающего предупреждения при открытии документа на чтение.
			/// </summary>
			public const string DisableReadOnlyWarning = "DisableReadOnlyWarning";
		}

		/// <summary>
		/// Блок настроек национальных алгоритмов электронной подписи.
		/// </summary>
		public static class Crypt
		{
			/// <summary>
			/// Системное имя группы национальных алгоритмов электронной подписи.
			/// </summary>
			public const string Name = "CryptSettings";

			/// <summary>
			/// Признак - проверять СОС при проверке сертификата.
			/// </summary>
			public const string CheckCrl = "CryptCheckCrl";

			/// <summary>
			/// Системное имя поставщика шифрования.
			/// </summary>
			public const string Provider = "CryptProvider";

			/// <summary>
			/// Тип поставщика шифрования.
			/// </summary>
			public const string ProviderType = "CryptProviderType";

			/// <summary>
			/// Наименование поставщика шифрования.
			/// </summary>
			public const string ProviderName = "CryptProviderName";

			/// <summary>
			/// Алгоритм шифрования.
			/// </summary>
			public const string EncryptionAlg = "CryptEncryptionAlg";

			/// <summary>
			/// Способ выбора длины ключа шифровального алгоритма.
			/// </summary>
			public const string EncryptionKeyLengthType = "CryptEncryptionKeyLengthType";

			/// <summary>
			/// Длина ключа шифровального алгоритма.
			/// </summary>
			public const string EncryptionAlgKeyLength = "CryptEncryptionAlgKeyLength";

			/// <summary>
			/// Идентификатор шифровального алгоритма.
			/// </summary>
			public const string EncryptionAlgId = "CryptEncryptionAlgId";

			/// <summary>
			/// Алгоритм хэширования.
			/// </summary>
			public const string SignatureAlg = "CryptSignatureAlg";

			/// <summary>
			/// Идентификатор алгоритма хэширования.
			/// </summary>
			public const string SignatureAlgId = "CryptSignatureAlgId";

			/// <summary>
			/// Имя сборки, содержащей реализацию сервиса работы с TSP.
			/// </summary>
			public const string TspAssemblyName = "TspAssemblyName";

			/// <summary>
			/// URL службы TSP.
			/// </summary>
			public const string TspServiceAddress = "TspServiceAddress";

			/// <summary>
			/// Имя сборки, содержащей реализацию сервиса работы с OCSP.
			/// </summary>
			public const string OcspAssemblyName = "OcspAssemblyName";

			/// <summary>
			/// URL службы OCSP.
			/// </summary>
			public const string OcspServiceAddress = "OcspServiceAddress";

			/// <summary>
			/// Шифровать основные файлы документов (значение: 0 или 1)
			/// </summary>
			public const string EncryptMainFiles = "EncryptMainFiles";

			/// <summary>
			/// Шифровать дополнительныеe файлы документов (значение: 0 или 1)
			/// </summary>
			public const string EncryptAdditionalFiles = "EncryptAdditionalFiles";
		}
	}
}
