/*
 * Defines a dictionary card built on BaseDictionaryCard whose only data of its own is the
 * CardKindSettings collection of LayoutsCardKindSettings. The collection is registered once in the
 * static constructor and exposed through a getter-only property, so callers change its items
 * rather than replace it.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.StorageServer;
using System.Xml.Serialization;

namespace CalleFen.BackOffice.ObjectModel
{
    public sealed class Layouts : BaseDictionaryCard
    {
        #region Поля

        public static readonly ObjectProperty CardKindSettingsProperty;

        #endregion //Поля

        #region Конструктор и инициализация

        internal Layouts()
            : base() { }

        internal Layouts(ObjectInitializationData data)
            : base(data) { }

        static Layouts()
        {
            // "CardKindSettings" is the key the collection is stored under in the ObjectBase
            // store.
            CardKindSettingsProperty = ObjectProperty.Register("CardKindSettings", typeof(ObjectCollection<LayoutsCardKindSettings>), typeof(Layouts));
        }

        #endregion //Конструктор и инициализация

        #region Методы свойств

        /// <summary>
        ///	Настройки видов разметок для карточки
        /// </summary>
        public ObjectCollection<LayoutsCardKindSettings> CardKindSettings
        {
            get { return (ObjectCollection<LayoutsCardKindSettings>)GetValue(CardKindSettingsProperty); }
        }

        #endregion //Методы свойств

    }
}
