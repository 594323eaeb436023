/*
 * Holds one localized name of a signature label: a locale identifier paired with the text for that
 * locale. SignatureLabel.LocalizedName compares LocaleID with the current UI culture's LCID to
 * decide which entry to display.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.Platform.ObjectModel;

    public class SignatureLabelName : ObjectBase
    {
        /// <summary>
        /// Идентификатор языка
        /// </summary>
        public static ObjectProperty LocaleIDProperty;

        /// <summary>
        /// Наименование
        /// </summary>
        public static ObjectProperty NameProperty;

        static SignatureLabelName()
        {
            LocaleIDProperty = ObjectProperty.Register("LocaleID", typeof(int), typeof(SignatureLabelName));
            NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(SignatureLabelName));
        }
        internal SignatureLabelName()
        {
        }

        internal SignatureLabelName(ObjectInitializationData data) 
            : base(data)
        {
        }

        #region Свойства
        /// <summary>
        /// Compared with CultureInfo.LCID, so it holds a numeric locale identifier; the getter
        /// casts directly to int, so the stored value must be an int.
        /// </summary>
        public int LocaleID
        {
            get { return (int)GetValue(LocaleIDProperty); }
            set { SetValue(LocaleIDProperty, value); }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        #endregion
    }
}
