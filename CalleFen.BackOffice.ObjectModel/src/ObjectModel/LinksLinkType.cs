/*
 * Describes one link type as a property-bag object. Each value lives in the base object's store
 * behind GetValue and SetValue, under a metadata key registered once in the static constructor,
 * and the typed properties only cast on the way out. DisplayString and ToString build the text
 * shown for the type from DisplayName, falling back to LinkName. Security can only be read here
 * and starts from a default value registered with the property.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System.Runtime.CompilerServices;
    using CalleFen.Platform.ObjectModel;

    /// <summary>
    /// Тип связи.
    /// </summary>
    public class LinksLinkType : ObjectBase
    {
        #region Конструкторы

        /// <summary>
        /// The parameterless constructor is public, so callers outside this assembly can create new
        /// link types. The inlining attribute is only a hint to the JIT and does not change
        /// behaviour.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public LinksLinkType()
            : base()
        { }

        /// <summary>
        /// Building from initialization data is internal, so only code in this assembly can create
        /// instances this way.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal LinksLinkType(ObjectInitializationData data)
            : base(data)
        { }

        #endregion Конструкторы


        #region Static Свойства

        /// <summary> 
        /// Метаданные свойства "LinkName".
        /// </summary>
        public static ObjectProperty LinkNameProperty;


        /// <summary> 
        /// Метаданные свойства "OppositeLinkName".
        /// </summary>
        public static ObjectProperty OppositeLinkNameProperty;


        /// <summary> 
        /// Метаданные свойства "DisplayName".
        /// </summary>
        public static ObjectProperty DisplayNameProperty;


        /// <summary> 
        /// Метаданные свойства "NotAvailable".
        /// </summary>
        public static ObjectProperty NotAvailableProperty;


        /// <summary> 
        /// Метаданные свойства "Security".
        /// </summary>
        public static ObjectProperty SecurityProperty;
        #endregion Static Свойства


        #region Public Свойства
        /// <summary> 
        /// Имя.
        /// </summary>
        public string LinkName
        {
            get
            {
                // GetValue looks the value up by its metadata key. The static constructor assigns
                // that key, and the runtime runs it before the first instance is built, so the key
                // is always set when this getter runs.
                return (string)this.GetValue(LinkNameProperty);
            }
            set
            {
                this.SetValue(LinkNameProperty, value);
            }
        }
        

        /// <summary> 
        /// Обратное.
        /// </summary>
        public string OppositeLinkName
        {
            get
            {
                return (string)this.GetValue(OppositeLinkNameProperty);
            }
            set
            {
                this.SetValue(OppositeLinkNameProperty, value);
            }
        }


        /// <summary> 
        /// Отображаемое имя.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return (string)this.GetValue(DisplayNameProperty);
            }
            set
            {
                this.SetValue(DisplayNameProperty, value);
            }
        }


        /// <summary> 
        /// Недоступен.
        /// </summary>
        public bool NotAvailable
        {
            get
            {
                // The value is unboxed to bool. If the store ever held null here, this cast would
                // throw rather than yield false.
                return (bool)this.GetValue(NotAvailableProperty);
            }
            set
            {
                this.SetValue(NotAvailableProperty, value);
            }
        }


        /// <summary> 
        /// Дополнительный контроль доступа.
        /// </summary>
        public ObjectBaseSecurity Security
        {
            // There is no setter, so callers cannot assign a different security object through
            // this property.
            get
            {
                return (ObjectBaseSecurity)GetValue(SecurityProperty);
            }
        }


        /// <summary> 
        /// Отображаемая строка: отображаемое имя, а если оно не задано, то имя.
        /// </summary>
        public string DisplayString
        {
            get
            {
                // DisplayName is read once into a local, so its getter runs once per call.
                // Example: an empty DisplayName with LinkName "Parent" gives "Parent", while a
                // DisplayName of " " is not empty, so the single space is returned.
                string displayName = this.DisplayName;
                if (!string.IsNullOrEmpty(displayName))
                {
                    return displayName;
                }
                // This is reached when DisplayName is null or empty. LinkName may itself be null,
                // so DisplayString, and therefore ToString, can return null.
                return this.LinkName;
            }
        }
        #endregion Public Свойства


        /// <summary> 
        /// Возвращает отображаемую строку.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayString;
        }
        
        /// <summary> 
        /// Статический конструктор класса.
        /// </summary>
        static LinksLinkType()
        {
            // Регистрация свойств.
            LinkNameProperty = ObjectProperty.Register("LinkName", typeof(string), typeof(LinksLinkType));
            OppositeLinkNameProperty = ObjectProperty.Register("OppositeLinkName", typeof(string), typeof(LinksLinkType));
            DisplayNameProperty = ObjectProperty.Register("DisplayName", typeof(string), typeof(LinksLinkType));
            NotAvailableProperty = ObjectProperty.Register("NotAvailable", typeof(bool), typeof(LinksLinkType));
            // Unlike the other registrations, this one passes explicit options and a default value
            // built by ObjectBaseSecurity.GetDefaultValue for ObjectAccessControlType.New. The
            // Security property has no setter, so this registered default is the only value this
            // file supplies for it.
            SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(LinksLinkType), ObjectPropertyOptions.None, ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.New));
        }
    }
}
