using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Расширение вида карточки.
    /// </summary>
    public class KindsCardExtension : ObjectBase
    {
        #region Static

        /// <summary>
        /// Тип расширения.
        /// </summary>
        public static readonly ObjectProperty TypeNameProperty =
            ObjectProperty.Register("TypeName", typeof(string), typeof(KindsCardExtension));

        /// <summary>
        /// Название.
        /// </summary>
        public static readonly ObjectProperty NameProperty =
            ObjectProperty.Register("Name", typeof(string), typeof(KindsCardExtension));

        /// <summary>
        /// Включено.
        /// </summary>
        public static readonly ObjectProperty EnabledProperty =
            ObjectProperty.Register("Enabled", typeof(bool), typeof(KindsCardExtension));

        #endregion

        #region Constructors

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KindsCardExtension" />.
        /// </summary>
        internal KindsCardExtension()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KindsCardExtension" />, используя <see cref="ObjectInitializationData"/>.
        /// </summary>
        /// <param name="data">Объект <see cref="ObjectInitializationData"/>.</param>
        internal KindsCardExtension(ObjectInitializationData data)
            : base(data)
        {

        }
            
        #endregion

        #region Properties

        /// <summary>
        /// Возвращает или задает тип расширения
        /// </summary>
        public string TypeName
        {
            get { return (string)GetValue(TypeNameProperty); }
            set { SetValue(TypeNameProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает название.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает признак того, что расширение включено.
        /// </summary>
        public bool Enabled
        {
            get { return (bool) GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }
        #endregion

    }
}
