/*
 * A BaseDictionaryCard that carries two child collections, Rules and Numerators, each registered
 * as an ObjectProperty and read through GetValue. Neither collection has a setter, so entries are
 * added to or removed from the returned collections in place. The row types NumerationRulesRule
 * and NumerationRulesNumerator each keep their own values the same way.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// ????????? ???????? ?????????
    /// </summary>
    public class NumerationRules : BaseDictionaryCard
    {
        #region Static properties

        /// <summary>
        /// ???????? "??????"
        /// </summary>
        public static readonly ObjectProperty RulesProperty =
            ObjectProperty.Register("Rules", typeof(ObjectCollection<NumerationRulesRule>), typeof(NumerationRules));

        /// <summary>
        /// ???????? "??????????"
        /// </summary>
        public static readonly ObjectProperty NumeratorsProperty =
            ObjectProperty.Register("Numerators", typeof(ObjectCollection<NumerationRulesNumerator>), typeof(NumerationRules));

        #endregion

        #region Constructors

        /// <summary>
        /// Internal constructors, so cards of this type are created only inside this assembly,
        /// either empty or from ObjectInitializationData.
        /// </summary>
        internal NumerationRules()
            : base()
        {
        }

        /// <summary>
        /// Hands the initialization data to BaseDictionaryCard without further setup.
        /// </summary>
        internal NumerationRules(ObjectInitializationData data)
            : base(data)
        {
        }
        #endregion

        #region Properties

        #region Rules property

        /// <summary>
        /// ???????? "??????"
        /// </summary>
        public ObjectCollection<NumerationRulesRule> Rules
        {
            // Rules and Numerators are separate collections. A rule item holds a Guid NumeratorRef
            // value rather than an object link to a numerator row.
            get { return (ObjectCollection<NumerationRulesRule>)GetValue(RulesProperty); }
        }

        #endregion

        #region Numerators property

        /// <summary>
        /// ???????? "??????????"
        /// </summary>
        public ObjectCollection<NumerationRulesNumerator> Numerators
        {
            // Getter only; numerator rows are changed by editing the returned collection.
            get { return (ObjectCollection<NumerationRulesNumerator>)GetValue(NumeratorsProperty); }
        }

        #endregion

        #endregion
    }
}
