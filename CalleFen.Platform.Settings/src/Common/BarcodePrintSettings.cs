/*
 * Holds the settings for printing one barcode (font, position, print-area width, length,
 * orientation, skip flag, department, card type and name) and shows them in a property grid.
 * Composite values are split into hidden primitive properties that carry the ExtensionSetting
 * keys. BarcodeFont is shown in the grid and is rebuilt from six font fields, which the hidden
 * font properties also read and write one at a time. BarcodePosition works the same way over the X
 * and Y fields. The constructor fills in defaults and retries the barcode font family when GDI+
 * substitutes another one, and ToString names an unnamed instance the first time it is called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using CalleFen.Platform.Settings.Common.Design;

namespace CalleFen.Platform.Settings.Common
{
    /// <summary>
    /// Класс, атрибутами которого являются настройки печати штрихкода
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class BarcodePrintSettings : PropertyObject
    {
        #region Поля
        //шрифт штрихкода по умолчанию
        private const string DEFAULT_BARCODE_FONT = "IDAutomationHC39M";
        //длина штрихкода по умолчанию
        private const int DEFAULT_BARCODE_LENGTH = 7;
        //ширина области печати штрихкода по умолчанию
        private const int DEFAULT_BARCODE_WIDTH = 75;
        //координата х по умолчанию
        private const int DEFAULT_BARCODE_X = 5;
        //координата y по умолчанию
        private const int DEFAULT_BARCODE_Y = 202;

        #region Приватные поля
        /// <summary>
        /// These six fields (charset through unit) are the parts of the barcode Font. The
        /// BarcodeFont setter writes all of them together and its getter rebuilds a Font from them.
        /// The hidden BarcodeFont* properties each change one field, so their changes appear in the
        /// next BarcodeFont read.
        /// </summary>
        private byte barcodeFontGdiCharSet;
        private bool barcodeFontGdiVerticalFont;
        private string barcodeFontName;
        private float barcodeFontSize;
        private FontStyle barcodeFontStyle;
        private GraphicsUnit barcodeFontUnit;
        /// <summary>
        /// Backs BarcodeFontWidth. The constructor sets it to DEFAULT_BARCODE_WIDTH (75).
        /// </summary>
        private int barcodeFontWidth;
        private bool barcodeIsVertical;
        private int barcodeLength;
        /// <summary>
        /// Backs both BarcodePositionX/Y and the composite BarcodePosition, so a change through
        /// either route shows in the other.
        /// </summary>
        private int barcodePositionX;
        private int barcodePositionY;
        /// <summary>
        /// Both are Guid.Empty until set.
        /// </summary>
        private Guid department;
        private Guid documentType;
        /// <summary>
        /// Can be filled in by ToString when it is still null or empty.
        /// </summary>
        private string settingName;
        private bool skipBarcode;
        #endregion

        #endregion

        #region Конструктор
        public BarcodePrintSettings(SettingGroup group) :
            base(group)
        {
            barcodePositionX = DEFAULT_BARCODE_X;
            barcodePositionY = DEFAULT_BARCODE_Y;
            // The setter copies size 12, GraphicsUnit.Point, regular style and the font's GDI
            // charset and vertical flag into the fields. If the family is not installed, GDI+
            // substitutes another one, so the stored name can differ from DEFAULT_BARCODE_FONT.
            BarcodeFont = new Font(DEFAULT_BARCODE_FONT, 12f);
            // The getter rebuilds the font from the fields just stored, so this comparison is true
            // only when GDI+ substituted a family.
            if (BarcodeFont.Name != DEFAULT_BARCODE_FONT)
            {
                // The arguments are the fields the setter has just filled, so this call must come
                // after the assignment above. If TryGetFont returns null, the substitute font is
                // written back unchanged. A non-null result passes through the setter again and
                // replaces all six font fields.
                BarcodeFont = Fonts.TryGetFont(DEFAULT_BARCODE_FONT, barcodeFontSize, barcodeFontStyle, barcodeFontUnit,
                    barcodeFontGdiCharSet, barcodeFontGdiVerticalFont) ?? BarcodeFont;
            }
            barcodeFontWidth = DEFAULT_BARCODE_WIDTH;
            barcodeLength = DEFAULT_BARCODE_LENGTH;
            // These defaults do not depend on the font fields, so their place after the font
            // handling does not matter.
            barcodeIsVertical = true;
        }
        #endregion

        #region Открытые свойства
        /// <summary>
        /// Подразделение
        /// </summary>
        [ExtensionSetting("BarcodePrintDepartment")]
        [Browsable(true)]
        [ResCategory("BarcodePrint")]
        [ResDisplayName("BarcodePrintDepartment")]
        [ResDescription("BarcodePrintDepartment")]
        [Editor(typeof(DepartmentEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(DepartmentTypeConverter))]
        public Guid Department
        {
            get { return department; }
            set { department = value; }
        }
        
        /// <summary>
        /// Тип карточки
        /// </summary>
        [ExtensionSetting("BarcodePrintDocumentType")]
        [Browsable(true)]
        [ResCategory("BarcodePrint")]
        [ResDisplayName("BarcodePrintDocumentType")]
        [ResDescription("BarcodePrintDocumentType")]
        [Editor(typeof(CardTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(CardTypeConverter))]
        public Guid DocumentType
        {
            get { return documentType; }
            set { documentType = value; }
        }
        
        /// <summary>
        /// Имя
        /// </summary>
        [ExtensionSetting("BarcodePrintSettingName")]
        [Browsable(true)]
        [ResCategory("BarcodePrint")]
        [ResDisplayName("BarcodePrintSettingName")]
        [ResDescription("BarcodePrintSettingName")]
        public string SettingName
        {
            get { return settingName; }
            set { settingName = value; }
        }
        
        /// <summary>
        /// Ширина области печати штриход
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontWidth")]
        [Browsable(true)]
        [ResCategory("BarcodePrint")]
        [ResDisplayName("BarcodePrintBarcodeFontWidth")]
        [ResDescription("BarcodePrintBarcodeFontWidth")]
        [DefaultValue(180)]
        public int BarcodeFontWidth
        {
            get { return barcodeFontWidth; }
            set { barcodeFontWidth = value; }
        }
        
        /// <summary>
        /// Печать штрихода вертикально
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeIsVertical")]
        [Browsable(true)]
        [ResCategory("BarcodePrint")]
        [ResDisplayName("BarcodePrintBarcodeIsVertical")]
        [ResDescription("BarcodePrintBarcodeIsVertical")]
        [DefaultValue(true)]
        public bool BarcodeIsVertical
        {
            get { return barcodeIsVertical; }
            set { barcodeIsVertical = value; }
        }
        
        /// <summary>
        /// Длина штрихкода
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeLength")]
        [Browsable(true)]
        [ResCategory("BarcodePrint")]
        [ResDisplayName("BarcodePrintBarcodeLength")]
        [ResDescription("BarcodePrintBarcodeLength")]
        [DefaultValue(DEFAULT_BARCODE_LENGTH)]
        public int BarcodeLength
        {
            get { return barcodeLength; }
            set { barcodeLength = value; }
        }
        
        /// <summary>
        /// Не печатать штрихкод
        /// </summary>
        [ExtensionSetting("BarcodePrintSkipBarcode")]
        [Browsable(true)]
        [ResCategory("BarcodePrint")]
        [ResDisplayName("BarcodePrintSkipBarcode")]
        [ResDescription("BarcodePrintSkipBarcode")]
        [DefaultValue(false)]
        public bool SkipBarcode
        {
            get { return skipBarcode; }
            set { skipBarcode = value; }
        }

        /// <summary>
        /// Координаты целевого расположения штрихкода на изображении
        /// </summary>
        [Browsable(true)]
        [ResCategory("PrintBarcode")]
        [ResDisplayName("BarcodePrintBarcodePosition")]
        [ResDescription("BarcodePrintBarcodePosition")]
        [DefaultValue(typeof(Point), "5, 202")]
        public Point BarcodePosition
        {
            get
            {
                // Point is a struct, so a new value is built from the two fields on every read.
                // Changing X on a returned Point leaves the settings unchanged; assign a whole
                // Point or use BarcodePositionX/Y.
                return new Point(barcodePositionX, barcodePositionY);
            }
            set 
            { 
                // BarcodePosition has no ExtensionSetting of its own; the two hidden coordinate
                // properties over these fields carry the keys.
                barcodePositionX = value.X;
                barcodePositionY = value.Y;
            }
        }

        /// <summary>
        /// Координата x целевого расположения штрихкода на изображении
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodePositionX")]
        [Browsable(false)]
        public int BarcodePositionX
        {
            get { return barcodePositionX; }
            set { barcodePositionX = value; }
        }
        /// <summary>
        /// Координата y целевого расположения штрихкода на изображении
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodePositionY")]
        [Browsable(false)]
        public int BarcodePositionY
        {
            get { return barcodePositionY; }
            set { barcodePositionY = value; }
        }
        
        /// <summary>
        /// Шрифт штрихкода
        /// </summary>
        [Browsable(true)]
        [ResCategory("BarcodePrint")]
        [ResDisplayName("BarcodePrintBarcodeFont")]
        [ResDescription("BarcodePrintBarcodeFont")]
        [AmbientValue(null)]
        public Font BarcodeFont
        {
            get
            {
                // With no name stored, size, style and the other font fields are ignored and the
                // system default font is returned.
                if (string.IsNullOrEmpty(barcodeFontName))
                    return SystemFonts.DefaultFont;
                // A new Font object is created on each read. For example, fields "Arial", 10,
                // Bold, Point give a 10-point bold Arial.
                Font font = new Font(barcodeFontName, barcodeFontSize, barcodeFontStyle, barcodeFontUnit, barcodeFontGdiCharSet, barcodeFontGdiVerticalFont);
                // Same substitution check as in the constructor. If TryGetFont returns null, the
                // substituted font is returned.
                if (font.Name != barcodeFontName)
                {
                    font = Fonts.TryGetFont(barcodeFontName, barcodeFontSize, barcodeFontStyle, barcodeFontUnit,
                        barcodeFontGdiCharSet, barcodeFontGdiVerticalFont) ?? font;
                }
                return font;
            }
            set
            {
                // The value must not be null, because each of its members is read. Only the six
                // components are kept, not the Font object itself.
                barcodeFontName = value.Name;
                barcodeFontSize = value.Size;
                barcodeFontUnit = value.Unit;
                barcodeFontGdiCharSet = value.GdiCharSet;
                barcodeFontGdiVerticalFont = value.GdiVerticalFont;
                barcodeFontStyle = value.Style;
            }
        }
        /// <summary>
        /// Жирный шрифт
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontBold")]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool BarcodeFontBold
        {
            // FontStyle is a flag set (Bold 1, Italic 2, Underline 4, Strikeout 8), so this tests
            // one bit. For example, a style of 3 (Bold|Italic) reads as true.
            get { return ((barcodeFontStyle & FontStyle.Bold) != 0); }
            // Only the Bold bit changes. For example, 3 (Bold|Italic) set to false gives 3 & ~1 =
            // 2, which is Italic alone.
            set { barcodeFontStyle = value ? (barcodeFontStyle | FontStyle.Bold) : (barcodeFontStyle & ~FontStyle.Bold); }
        }
        /// <summary>
        /// GdiCharSet
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontGdiCharSet")]
        [Browsable(false)]
        public byte BarcodeFontGdiCharSet
        {
            get { return barcodeFontGdiCharSet; }
            set
            {
                barcodeFontGdiCharSet = value;
            }
        }
        /// <summary>
        /// GdiVerticalFont
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontGdiVerticalFont")]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool BarcodeFontGdiVerticalFont
        {
            get
            {
                return barcodeFontGdiVerticalFont;
            }
            set
            {
                barcodeFontGdiVerticalFont = value;
            }
        }
        /// <summary>
        /// Наклонный шрифт
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontItalic")]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool BarcodeFontItalic
        {
            get { return ((barcodeFontStyle & FontStyle.Italic) != 0); }
            // Same bit pattern as BarcodeFontBold, using the Italic bit (2).
            set { barcodeFontStyle = value ? (barcodeFontStyle | FontStyle.Italic) : (barcodeFontStyle & ~FontStyle.Italic); }
        }
        /// <summary>
        /// Имя барокода
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontName")]
        [Browsable(false)]
        public string BarcodeFontName
        {
            get { return barcodeFontName; }
            // Setting this to null or empty makes BarcodeFont return SystemFonts.DefaultFont.
            set { barcodeFontName = value; }
        }
        /// <summary>
        /// Размер шрифта
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontSize")]
        [Browsable(false)]
        public float BarcodeFontSize
        {
            get { return barcodeFontSize; }
            set { barcodeFontSize = value; }
        }
        /// <summary>
        /// Зачеркнутый шрифт
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontStrikeout")]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool BarcodeFontStrikeout
        {
            get { return ((barcodeFontStyle & FontStyle.Strikeout) != 0); }
            // Same bit pattern as BarcodeFontBold, using the Strikeout bit (8).
            set { barcodeFontStyle = value ? (barcodeFontStyle | FontStyle.Strikeout) : (barcodeFontStyle & ~FontStyle.Strikeout); }
        }
        /// <summary>
        /// Подчеркнутый шрифт
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontUnderline")]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool BarcodeFontUnderline
        {
            get { return ((barcodeFontStyle & FontStyle.Underline) != 0); }
            // Same bit pattern as BarcodeFontBold, using the Underline bit (4).
            set { barcodeFontStyle = value ? (barcodeFontStyle | FontStyle.Underline) : (barcodeFontStyle & ~FontStyle.Underline); }
        }
        /// <summary>
        /// Еденица измерения шрифота
        /// </summary>
        [ExtensionSetting("BarcodePrintBarcodeFontUnit")]
        [Browsable(false)]
        [DefaultValue(GraphicsUnit.Point)]
        public GraphicsUnit BarcodeFontUnit
        {
            // The field starts as Point because the constructor assigns a 12-point Font through
            // BarcodeFont, which matches DefaultValue.
            get { return barcodeFontUnit; }
            set { barcodeFontUnit = value; }
        }

        #endregion

        #region Перегруженные методы
        
        public override string ToString()
        {
            // The generated name is written into settingName, so SettingName returns it from then
            // on. For example, a base string "X" with three groups in the parent collection gives
            // "X2".
            if (String.IsNullOrEmpty(settingName))
                settingName = base.ToString() + (Group.ParentGroupCollection.Count - 1).ToString();

            // Once a name has been stored, every later call returns the same string without
            // recomputing it.
            return settingName;
        }
        #endregion
    }
}
