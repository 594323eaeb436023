using System;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib;
namespace CalleFen.BackOffice.CardLib.CardDefs
{
    /// <summary>
    /// Holds the section and field aliases of the signature labels directory card as compile-time
    /// strings.
    /// </summary>
    public static class RefSignatureLabels
    {
        /// <summary>
        /// Alias для группы карточек "RefSignatureLabels"
        /// </summary>
        public const string Alias = "RefSignatureLabels";
        /// <summary>
        /// The card type identifier is read at run time and must match the stored card type.
        /// </summary>
        public static readonly Guid ID = new Guid("97b7bb8d-751d-4a58-87f1-4135d771c7ea");

        /// <summary>
        /// Группа карточек "Labels"
        /// Метки
        /// </summary>
        public static class Labels
        {
            /// <summary>
            /// Alias группы карточек "Labels"
            /// </summary>
            public const string Alias = "Labels";
            /// <summary>
            /// Section identifier for labels. CanDelete is a bool flag on each label.
            /// </summary>
            public static readonly Guid ID = new Guid("0617ed64-4f47-46a0-9d25-6b03929c3b4a");
            /// <summary>
            /// 
            /// Алиас поля "Label"
            /// Тип строка
            ///
            /// Н.л.
            /// </summary>
            public const string Label = "Label";
            /// <summary>
            /// 
            /// Алиас поля "CanDelete"
            /// Тип bool
            ///
            /// Можно удалять
            /// </summary>
            public const string CanDelete = "CanDelete";
        }
        /// <summary>
        /// Группа карточек "LabelNames"
        /// Метки подписей
        /// </summary>
        public static class LabelNames
        {
            /// <summary>
            /// Alias группы карточек "LabelNames"
            /// </summary>
            public const string Alias = "LabelNames";
            /// <summary>
            /// Section identifier for localized label names. LocaleID is an Int32 language code, so
            /// one label can have one Name per language.
            /// </summary>
            public static readonly Guid ID = new Guid("f944d53e-9e21-4038-a2a9-ec55b1f0a6ee");
            /// <summary>
            /// 
            /// Алиас поля "LocaleID"
            /// Тип Int32
            ///
            /// Код языка
            /// </summary>
            public const string LocaleID = "LocaleID";
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Отображаемое название
            /// </summary>
            public const string Name = "Name";
        }
    }
}
