using System.ComponentModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common
{
    /// <summary>
    /// Класс, атрибутами которого являются параметры сканирования
    /// </summary>
    public sealed class ScannerSettings : PropertyObject
    {
        #region Поля
        #region Приватные поля
        /// <summary>
        /// These fields are initialised to the members named in DefaultValue, since the enum's zero
        /// member need not be that member.
        /// </summary>
        private ScannerImageFormat format = ScannerImageFormat.Tiff;
        private JPEGQuality quality = JPEGQuality.Default;
        private bool hideScannerInterface;
        #endregion

        #endregion

        #region Конструктор
        public ScannerSettings(SettingGroup group) :
            base(group)
        {
        }
        #endregion

        #region Открытые свойства
        /// <summary>
        /// Формат поскануруемого изображения
        /// </summary>
        [ExtensionSetting("ScannerFormat")]
        [Browsable(true)]
        [ResCategory("Image")]
        [ResDisplayName("ScannerFormat")]
        [ResDescription("ScannerFormat")]
        [DefaultValue(ScannerImageFormat.Tiff)]
        public ScannerImageFormat Format
        {
            get { return format; }
            set { format = value; }
        }
        
        /// <summary>
        /// Качество сохраняемого jpeg файла
        /// </summary>
        [ExtensionSetting("ScannerQuality")]
        [Browsable(true)]
        [ResCategory("Image")]
        [ResDisplayName("ScannerQuality")]
        [ResDescription("ScannerQuality")]
        [DefaultValue(JPEGQuality.Default)]
        public JPEGQuality Quality
        {
            get { return quality; }
            set { quality = value; }
        }
        
        /// <summary>
        /// Уровень сжатия файлов PDF
        /// </summary>
        [ExtensionSetting("ScannerPdfCompression")]
        [Browsable(true)]
        [ResCategory("Image")]
        [ResDisplayName("ScannerPdfCompression")]
        [ResDescription("ScannerPdfCompression")]
        [DefaultValue(PdfCompressionLevel.None)]
        public PdfCompressionLevel PdfCompressionLevel { get; set; }
        
        /// <summary>
        /// Скрывать интерфейс диалога выбора сканера
        /// </summary>
        [ExtensionSetting("ScannerHideScannerInterface")]
        [Browsable(true)]
        [ResCategory("Misc")]
        [ResDisplayName("ScannerHideScannerInterface")]
        [ResDescription("ScannerHideScannerInterface")]
        [DefaultValue(false)]
        public bool HideScannerInterface
        {
            get { return hideScannerInterface; }
            set { hideScannerInterface = value; }
        }
        
        /// <summary>
        /// Выбор драйвера сканера
        /// </summary>
        [ExtensionSetting("ScannerUseTwain")]
        [Browsable(true)]
        [ResCategory("Misc")]
        [ResDisplayName("ScannerUseTwain")]
        [ResDescription("ScannerUseTwain")]
        [DefaultValue(false)]
        public bool UseTwain { get; set; }

        #endregion
    }
}
