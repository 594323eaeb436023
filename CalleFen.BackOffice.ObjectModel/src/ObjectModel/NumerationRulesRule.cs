/*
 * One numbering rule held in NumerationRules.Rules. It has a name, a card type Guid, a
 * leading-zeros flag and a collection of NumerationRulesRuleItem entries. Scalar values go through
 * registered descriptors with GetValue and SetValue. The items collection has a getter only and is
 * edited in place.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    ///  ????? ????????? "???????? ?????????? ?? ???????"
    /// </summary>
    public class NumerationRulesRule : ObjectBase
    {
        #region Static properties

        /// <summary>
        /// ???????? "??? ???????"
        /// </summary>
        public static readonly ObjectProperty RuleNameProperty =
            ObjectProperty.Register("RuleName", typeof(string), typeof(NumerationRulesRule));

        /// <summary>
        /// ???????? "??????? ?????????"
        /// </summary>
        public static readonly ObjectProperty CardTypeIdProperty =
            ObjectProperty.Register("CardTypeId", typeof(Guid), typeof(NumerationRulesRule));

        /// <summary>
        /// ???????? "????????? ????????"
        /// </summary>
        public static readonly ObjectProperty LeadingZerosProperty =
            ObjectProperty.Register("LeadingZeros", typeof(bool), typeof(NumerationRulesRule));

        /// <summary>
        /// ???????? "???????? ??????"
        /// </summary>
        public static readonly ObjectProperty ItemsProperty =
            ObjectProperty.Register("Items", typeof(ObjectCollection<NumerationRulesRuleItem>), typeof(NumerationRulesRule));

        #endregion

        #region Constructors

        /// <summary>
        /// ?????????????? ????? ????????? "???????? ?????????? ?? ???????"
        /// </summary>
        public NumerationRulesRule()
            : base()
        {
        }

        /// <summary>
        /// Builds the rule from ObjectInitializationData; no setup beyond ObjectBase.
        /// </summary>
        internal NumerationRulesRule(ObjectInitializationData data)
            : base(data)
        {
        }
        #endregion

        #region Properties

        #region Name property

        /// <summary>
        /// ???????? "??? ???????" 
        /// </summary>
        public string Name
        {
            // Name is backed by RuleNameProperty, registered as "RuleName", so the stored name
            // differs from the CLR name.
            get { return (string)GetValue(RuleNameProperty); }
            set { SetValue(RuleNameProperty, value); }
        }

        #endregion

        #region CardTypeId property

        /// <summary>
        /// ???????? "??????? ?????????"
        /// </summary>
        public Guid CardTypeId
        {
            // Unboxing cast: the stored value must be a Guid, or the read throws.
            get { return (Guid)GetValue(CardTypeIdProperty); }
            set { SetValue(CardTypeIdProperty, value); }
        }

        #endregion

        #region LeadingZeros property

        /// <summary>
        /// ???????? "????????? ????????"
        /// </summary>
        public bool LeadingZeros
        {
            // bool is unboxed here, so a stored value of any other type makes the cast throw
            // InvalidCastException.
            get { return (bool)GetValue(LeadingZerosProperty); }
            set { SetValue(LeadingZerosProperty, value); }
        }

        #endregion

        #region Items property

        /// <summary>
        ///  ???????? "???????? ??????"
        /// </summary>
        public ObjectCollection<NumerationRulesRuleItem> Items
        {
            // Read-only collection of items. Each item carries its own Order value, and this class
            // neither sorts the items nor keeps their position in line with Order.
            get { return (ObjectCollection<NumerationRulesRuleItem>)GetValue(ItemsProperty); }
        }

        #endregion

        #endregion

    }
}
