/*
 * Represents one signature label as a card section row with three stored values: the base name, a
 * flag for whether it may be deleted, and a collection of per-locale names. The static constructor
 * registers each value once, and the properties read and write them through GetValue and SetValue
 * on the base object. LocalizedName looks in the collection for the entry that matches the current
 * UI culture and falls back to Label when there is none. ToString returns LocalizedName, so a
 * label shown by its string form follows the user's interface language.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System.Globalization;
    using System.Linq;

    using CalleFen.Platform.ObjectModel;

    /// <summary>
    /// Метка ЭП
    /// </summary>
    public class SignatureLabel : BaseCardSectionRow
    {
        #region Static and constant fields

        /// <summary>
        /// Наименование
        /// </summary>
        public static readonly ObjectProperty LabelProperty;

        /// <summary>
        /// Backs CanDelete, which reads it with a direct cast to bool, so the stored value must be
        /// a boolean.
        /// </summary>
        public static readonly ObjectProperty CanDeleteProperty;

        /// <summary>
        /// Локализованные наименования
        /// </summary>
        public static ObjectProperty LabelNamesProperty;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор класса <see cref="SignatureLabel"/>.
        /// </summary>
        static SignatureLabel()
        {
            // Runs once before the type is first used, so all three fields are assigned before any
            // instance reads or writes a value.
            LabelProperty = ObjectProperty.Register("Label", typeof(string), typeof(SignatureLabel));
            CanDeleteProperty = ObjectProperty.Register("CanDelete", typeof(bool), typeof(SignatureLabel));
            // The collection type is what lets LocalizedName search the names with LINQ.
            LabelNamesProperty = ObjectProperty.Register("LabelNames", typeof(ObjectCollection<SignatureLabelName>), typeof(SignatureLabel));
        }

        /// <summary>
        /// Превентивный конструктор, используемый в картотеках
        /// </summary>
        internal SignatureLabel()
        {
        }

        /// <summary>
        /// Конструктор, используемый для создания объекта из БД
        /// </summary>
        /// <param name="data">Данные для создания объекта строки</param>
        internal SignatureLabel(ObjectInitializationData data)
            : base(data)
        {
        }

        #endregion
        #region Properties

        /// <summary>
        /// Наименование
        /// </summary>
        public string Label
        {
            get
            {
                return (string)this.GetValue(SignatureLabel.LabelProperty);
            }

            set
            {
                this.SetValue(SignatureLabel.LabelProperty, value);
            }
        }

        /// <summary>
        /// Возможность удаления 
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return (bool)this.GetValue(SignatureLabel.CanDeleteProperty);
            }

            set
            {
                this.SetValue(SignatureLabel.CanDeleteProperty, value);
            }
        }

        /// <summary>
        /// LocalizedName calls FirstOrDefault on this collection, so it must not be null when the
        /// localized name is read.
        /// </summary>
        public ObjectCollection<SignatureLabelName> LabelNames
        {
            get
            {
                return (ObjectCollection<SignatureLabelName>)this.GetValue(LabelNamesProperty);
            }

            set
            {
                this.SetValue(LabelNamesProperty, value);
            }
        }

        public string LocalizedName
        {
            get
            {
                // Compares each entry's LocaleID with the LCID of the current UI culture; with
                // Russian (Russia) as the UI culture (LCID 1049), only an entry with LocaleID 1049
                // matches, and the first one wins if there are several.
                SignatureLabelName name = LabelNames.FirstOrDefault(item => item.LocaleID == CultureInfo.CurrentUICulture.LCID);

                // No name for this culture, so the base Label is shown instead.
                if (name == null)
                {
                    return Label;
                }

                return name.Name;
            }
        }

        /// <summary>
        /// Delegates to LocalizedName, so the text depends on the thread's current UI culture at
        /// the time of the call.
        /// </summary>
        public override string ToString()
        {
            return LocalizedName;
        }

        #endregion
    }
}
