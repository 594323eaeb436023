using System;
using System.Collections.Generic;
using System.Drawing;
using CalleFen.BackOffice.Helpers.SettingsCard;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Настройки печати штрихкода
    /// </summary>
    public sealed class BarcodePrintSettingsCollection : IEnumerable<BarcodePrintSettings>
    {
        /// <summary>
        /// Создает коллекцию настроек печати штрихкода
        /// </summary>
        /// <param name="printSettingsRows">Строки настроек в карточке</param>
        internal BarcodePrintSettingsCollection(IEnumerable<RowData> printSettingsRows)
        {
            if (printSettingsRows == null)
            {
                throw new System.ArgumentNullException("printSettingsRows");
            }

            this.printSettingsRows = printSettingsRows;
        }

        #region IEnumerable<BarcodePrintSettings> implementation

        /// <summary>
        /// Создает энумератор настроек печати штрихкода
        /// </summary>
        public IEnumerator<BarcodePrintSettings> GetEnumerator()
        {
            // Each pass over the rows wraps them again in new BarcodePrintSettings objects, so the
            // values each row caches are not kept from one enumeration to the next.
            return new SettingRowsEnumerator<BarcodePrintSettings>(printSettingsRows, row => new BarcodePrintSettings(row));
        }

        /// <summary>
        /// Создает энумератор настроек печати штрихкода
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Fields declarations
        /// <summary>
        /// Список строк с настройками печати
        /// </summary>
        private readonly IEnumerable<RowData> printSettingsRows;
        #endregion
    }

    /// <summary>
    /// Настройки печати штрихкода
    /// </summary>
    public sealed class BarcodePrintSettings
    {
        #region Private

        #region Methods

        #region Instance Methods

        #region Constructors

        /// <summary>
        /// Создает экземпляр класса <see cref="BarcodePrintSettings"/>.
        /// </summary>
        /// <param name="rowBarcodeSettings">Строка карточки настроек печати ШК</param>
        internal BarcodePrintSettings(RowData rowBarcodeSettings)
        {
            if (rowBarcodeSettings == null)
            {
                throw new ArgumentNullException("rowBarcodeSettings");
            }

            // Each named setting is read from the first child section of the row, by finding the
            // entry whose Name matches the setting key.
            rowReaderHelper = new SettingsRowReaderHelper(rowBarcodeSettings, (rowData, settingName) => rowData.ChildSections[0].Rows.Find("Name", settingName));
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="BarcodePrintSettings"/>.
        /// </summary>
        private BarcodePrintSettings()
        {
            // Hardcoded values for a new row that has not yet been saved. The stub reader means
            // nothing is read from a card, and the cached fields hold these values instead.
            isPrinting = true;
            fontName = "IDAutomationHC39M";
            fontSize = 12;
            fontStyle = FontStyle.Regular;
            graphicsUnit = GraphicsUnit.Pixel;
            isPrintVertical = true;
            position = new Point(5, 202);
            barcodeLength = 7;
            barcodeWidth = 75;

            rowReaderHelper = new SettingsRowReaderHelperStub();
        }

        #endregion

        #endregion

        #endregion

        #region Fields declarations

        /// <summary>
        /// Расчимат ли штрихкод
        /// </summary>
        private bool? isPrinting;

        /// <summary>
        /// Название шрифта
        /// </summary>
        private string fontName;

        /// <summary>
        /// Размер шрифта
        /// </summary>
        private float? fontSize;

        /// <summary>
        /// Стиль шрифта
        /// </summary>
        private FontStyle? fontStyle;

        /// <summary>
        /// Размерность измерений
        /// </summary>
        private GraphicsUnit? graphicsUnit;

        /// <summary>
        /// Печатать ли вертикальный штрихкод
        /// </summary>
        private bool? isPrintVertical;

        /// <summary>
        /// Координаты печати
        /// </summary>
        private Point? position;

        /// <summary>
        /// Длина штрихкода
        /// </summary>
        private int? barcodeLength;

        /// <summary>
        /// Ширина штрихкода при печати в точках (пикселях, дюймах или т.п.)
        /// </summary>
        private int? barcodeWidth;

        /// <summary>
        /// Помощник для получения значения параметра из карточки настроек печати штрихкода
        /// </summary>
        private readonly SettingsRowReaderHelper rowReaderHelper;

        /// <summary>
        /// Настройки печати штрихкода по умолчанию для новой строки, не сохранненой в БД. 
        /// Инициализируется при первом обращении к свойству <see cref="BarcodePrintSettings.DefaultSettings"/>
        /// </summary>
        private static BarcodePrintSettings defaultSettings;

        #region Constants

        /// <summary>
        /// Название шрифта
        /// </summary>
        private const string BarcodeFontName = "BarcodePrintBarcodeFontName";

        /// <summary>
        /// Размер шрифта
        /// </summary>
        private const string BarcodeFontSize = "BarcodePrintBarcodeFontSize";

        /// <summary>
        /// Делает ли этот элемент полужирный шрифт
        /// </summary>
        private const string BarcodeFontBold = "BarcodePrintBarcodeFontBold";

        /// <summary>
        /// Делает ли этот элемент шрифтом, отображаемым курсивом
        /// </summary>
        private const string BarcodeFontItalic = "BarcodePrintBarcodeFontItalic";

        /// <summary>
        /// Делает ли шрифт элемента зачеркнутым
        /// </summary>
        private const string BarcodeFontStrikeout = "BarcodePrintBarcodeFontStrikeout";

        /// <summary>
        /// Делает ли этот элемент подчеркнутым шрифтом
        /// </summary>
        private const string BarcodeFontUnderline = "BarcodePrintBarcodeFontUnderline";

        /// <summary>
        /// Размерность измерений
        /// </summary>
        private const string BarcodeFontUnit = "BarcodePrintBarcodeFontUnit";

        /// <summary>
        /// Ширина штрихкода при печати в точках (пикселях, дюймах или т.п.)
        /// </summary>
        private const string BarcodeFontWidth = "BarcodePrintBarcodeFontWidth";

        /// <summary>
        /// Печатать ли вертикальный штрихкод
        /// </summary>
        private const string BarcodeIsVertical = "BarcodePrintBarcodeIsVertical";

        /// <summary>
        /// х координаты печати
        /// </summary>
        private const string BarcodePositionX = "BarcodePrintBarcodePositionX";

        /// <summary>
        /// y координаты печати
        /// </summary>
        private const string BarcodePositionY = "BarcodePrintBarcodePositionY";

        /// <summary>
        /// Длина штрихкода
        /// </summary>
        private const string BarcodePrintLength = "BarcodePrintBarcodeLength";

        /// <summary>
        /// Не печатать ли штрихкод
        /// </summary>
        private const string SkipBarcode = "BarcodePrintSkipBarcode";

        #endregion

        #endregion

        #endregion

        #region Public

        #region Static properties

        /// <summary>
        /// Настройки печати штрихкода по умолчанию для новой строки, не сохранненой в БД
        /// </summary>
        public static BarcodePrintSettings DefaultSettings
        {
            // Created on first access without any locking, and shared by all callers from then on.
            get { return defaultSettings ?? (defaultSettings = new BarcodePrintSettings()); }
        }
        #endregion

        #region Instance properties

        /// <summary>
        /// Длина штрихкода
        /// </summary>
        public int BarcodeLength { get { return rowReaderHelper.GetSettingValue(ref barcodeLength, BarcodePrintLength, 7); } }

        /// <summary>
        /// Ширина штрихкода при печати в точках (пикселях, дюймах или т.п.)
        /// </summary>
        public int BarcodeWidth { get { return rowReaderHelper.GetSettingValue(ref barcodeWidth, BarcodeFontWidth, 75); } }

        /// <summary>
        /// Название шрифта
        /// </summary>
        public string FontName { get { return rowReaderHelper.GetSettingValue(ref fontName, BarcodeFontName, "IDAutomationHC39M"); } }

        /// <summary>
        /// Размер шрифта
        /// </summary>
        public float FontSize { get { return rowReaderHelper.GetSettingValue(ref fontSize, BarcodeFontSize, 12f); } }

        /// <summary>
        /// Стиль шрифта
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                if (fontStyle == null)
                {
                    fontStyle = FontStyle.Regular;

                    // The style starts as Regular and each flag that is set is combined in with
                    // OR. For example, Bold plus Underline gives Bold | Underline. The result is
                    // computed once and cached in fontStyle.
                    if (rowReaderHelper.GetSettingValue<bool>(BarcodeFontBold))
                    {
                        fontStyle |= FontStyle.Bold;
                    }

                    if (rowReaderHelper.GetSettingValue<bool>(BarcodeFontUnderline))
                    {
                        fontStyle |= FontStyle.Underline;
                    }

                    if (rowReaderHelper.GetSettingValue<bool>(BarcodeFontItalic))
                    {
                        fontStyle |= FontStyle.Italic;
                    }

                    if (rowReaderHelper.GetSettingValue<bool>(BarcodeFontStrikeout))
                    {
                        fontStyle |= FontStyle.Strikeout;
                    }
                }

                return fontStyle.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Размерность измерений
        /// </summary>
        public GraphicsUnit GraphicsUnit { get { return rowReaderHelper.GetSettingValue(ref graphicsUnit, BarcodeFontUnit, GraphicsUnit.Pixel); } }

        /// <summary>
        /// Расчимат ли штрихкод
        /// </summary>
        public bool IsPrinting
        {
            get
            {
                // Unlike the other properties, this value is read again on every call instead of
                // being cached. A missing SkipBarcode setting counts as false, which means the
                // barcode is printed.
                bool? skipBarcode = null;
                rowReaderHelper.GetSettingValue(ref skipBarcode, SkipBarcode);
                isPrinting = !skipBarcode.GetValueOrDefault();

                return isPrinting.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Печатать ли вертикальный штрихкод
        /// </summary>
        public bool IsPrintVertical { get { return rowReaderHelper.GetSettingValue(ref isPrintVertical, BarcodeIsVertical, true); } }

        /// <summary>
        /// Координаты печати
        /// </summary>
        public Point Position
        {
            get
            {
                if (position == null)
                {
                    // A missing coordinate is read as the default for int, which is 0. Because
                    // position is set here, the fallback of (5, 202) is used only while position
                    // is still null, as it is for the values cached for the default settings.
                    var newPosition = new Point { X = rowReaderHelper.GetSettingValue<int>(BarcodePositionX), Y = rowReaderHelper.GetSettingValue<int>(BarcodePositionY) };
                    position = newPosition;
                }

                return position.GetValueOrDefault(new Point(5, 202));
            }
        }
        #endregion

        #endregion
    }
}
