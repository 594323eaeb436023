/*
 * Holds the general barcode printing settings: card barcode format, print order, server name, and
 * a collection of per-case BarcodePrintSettings. The constructor builds that collection once from
 * the child setting group "BarcodePrintSettings". The collection is exposed read-only for the
 * property grid.
 */
using System.ComponentModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common
{
    /// <summary>
    /// Параметры печати штриходов
    /// </summary>
    internal class BarcodeSettings : PropertyObject
    {
        #region Поля
        #region Приватные поля
        /// <summary>
        /// barcodeOrder is initialised to the member named in DefaultValue, since the enum's zero
        /// member is not that member; barcodeFormat's zero member is its default.
        /// </summary>
        private BarcodeFormat barcodeFormat;
        private BarcodeOrder barcodeOrder = BarcodeOrder.Department;
        /// <summary>
        /// Assigned only in the constructor and exposed without a setter, so callers change its
        /// items rather than replace it.
        /// </summary>
        private PropertyObjectCollection<BarcodePrintSettings> barcodePrint;
        private string serverName;
        #endregion

        #endregion

        #region Конструктор
        public BarcodeSettings(SettingGroup group) :
            base(group)
        {
            // The child group name matches the ExtensionSettingGroup on BarcodePrint. The
            // collection is handed that group's own SettingGroups, and each BarcodePrintSettings
            // takes a SettingGroup in its constructor.
            barcodePrint = new PropertyObjectCollection<BarcodePrintSettings>(group.SettingGroups.GetGroup("BarcodePrintSettings").SettingGroups);
        }
        #endregion

        #region Открытые свойства
        /// <summary>
        /// Тип партриходов на печатаемой карточке
        /// </summary>
        [ExtensionSetting("BarcodeFormat")]
        [Browsable(true)]
        [ResCategory("PrintBarcode")]
        [ResDisplayName("BarcodeFormat")]
        [ResDescription("BarcodeFormat")]
        [DefaultValue(BarcodeFormat.Number)]
        public BarcodeFormat BarcodeFormat
        {
            get { return barcodeFormat; }
            set { barcodeFormat = value; }
        }
        
        /// <summary>
        /// Порядок печати штриходов
        /// </summary>
        [ExtensionSetting("BarcodeOrder")]
        [Browsable(true)]
        [ResCategory("PrintBarcode")]
        [ResDisplayName("BarcodeOrder")]
        [ResDescription("BarcodeOrder")]
        [DefaultValue(BarcodeOrder.Department)]
        public BarcodeOrder BarcodeOrder
        {
            get { return barcodeOrder; }
            set { barcodeOrder = value; }
        }
        
        /// <summary>
        /// Сервер для генерации штриходов
        /// </summary>
        [ExtensionSetting("BarcodeServerName")]
        [Browsable(true)]
        [ResCategory("PrintBarcode")]
        [ResDisplayName("BarcodeServerName")]
        [ResDescription("BarcodeServerName")]
        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }
        
        /// <summary>
        /// Параметры печати штриходом
        /// </summary>
        [ExtensionSettingGroup("BarcodePrintSettings")]
        [Browsable(true)]
        [ResCategory("Misc")]
        [ResDisplayName("BarcodePrintSettings")]
        [ResDescription("BarcodePrintSettings")]
        [TypeConverter(typeof(Design.BarcodePrintSettingsCollectionConverter))]
        public PropertyObjectCollection<BarcodePrintSettings> BarcodePrint
        {
            // Returns the same collection instance built in the constructor on every call.
            get { return barcodePrint; }
        }

        #endregion
    }
}
