/*
 * One item of a numbering rule. It holds a prefix and a suffix, each given as a
 * NumerationRulesRuleItemLexeme kind plus a text. It also holds a Guid numerator reference, an
 * explicit Order and a collection of conditions. Values live in the ObjectBase store under
 * registered descriptors, and the prefix and suffix follow the same two-property pattern.
 * Conditions has no setter, so conditions are changed by editing the returned collection.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    ///  ????? ????????? "??????? ???????? ??????"
    /// </summary>
    public class NumerationRulesRuleItem : ObjectBase
    {
        #region Static properties

        /// <summary>
        /// ???????? "????????"
        /// </summary>
        public static readonly ObjectProperty PrefixTypeProperty =
            ObjectProperty.Register("PrefixType", typeof(NumerationRulesRuleItemLexeme), typeof(NumerationRulesRuleItem));

        /// <summary>
        /// ???????? "??????? ??????????"
        /// </summary>
        public static readonly ObjectProperty PrefixProperty =
            ObjectProperty.Register("Prefix", typeof(string), typeof(NumerationRulesRuleItem));

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public static readonly ObjectProperty SuffixTypeProperty =
            ObjectProperty.Register("SuffixType", typeof(NumerationRulesRuleItemLexeme), typeof(NumerationRulesRuleItem));

        /// <summary>
        /// ???????? "??????? ?????????"
        /// </summary>
        public static readonly ObjectProperty SuffixProperty =
            ObjectProperty.Register("Suffix", typeof(string), typeof(NumerationRulesRuleItem));

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public static readonly ObjectProperty NumeratorRefProperty =
            ObjectProperty.Register("NumeratorRef", typeof(Guid), typeof(NumerationRulesRuleItem));

        /// <summary>
        /// ???????? "???? ? ???????"
        /// </summary>
        public static readonly ObjectProperty ConditionsProperty =
            ObjectProperty.Register("Conditions", typeof(ObjectCollection<NumerationRulesRuleItemCondition>), typeof(NumerationRulesRuleItem));

        /// <summary>
        /// ???????? "?????????? ???????????? ?????????? "?????""
        /// </summary>
        public static readonly ObjectProperty OrderProperty =
            ObjectProperty.Register("Order", typeof(int), typeof(NumerationRulesRuleItem));

        #endregion

        #region Constructors

        /// <summary>
        /// ?????????????? ????? ????????? "??????? ???????? ??????"
        /// </summary>
        public NumerationRulesRuleItem()
            : base()
        {
        }

        /// <summary>
        /// Builds the item from ObjectInitializationData through the base constructor only.
        /// </summary>
        internal NumerationRulesRuleItem(ObjectInitializationData data)
            : base(data)
        {
        }
        #endregion

        #region Properties

        #region PrefixType property

        /// <summary>
        /// ???????? "????????"
        /// </summary>
        public NumerationRulesRuleItemLexeme PrefixType
        {
            // PrefixType and Prefix are stored independently. This class does not keep them
            // consistent, so a kind can be set while Prefix stays null or empty, and the reverse.
            get { return (NumerationRulesRuleItemLexeme)GetValue(PrefixTypeProperty); }
            set { SetValue(PrefixTypeProperty, value); }
        }

        #endregion

        #region Prefix property

        /// <summary>
        /// ???????? "??????? ??????????"
        /// </summary>
        public string Prefix
        {
            // Prefix text as a string, returned exactly as it was set.
            get { return (string)GetValue(PrefixProperty); }
            set { SetValue(PrefixProperty, value); }
        }

        #endregion

        #region SuffixType property

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public NumerationRulesRuleItemLexeme SuffixType
        {
            // Mirrors the prefix pair: SuffixType goes with the Suffix text below, under the same
            // lack of cross-checks.
            get { return (NumerationRulesRuleItemLexeme)GetValue(SuffixTypeProperty); }
            set { SetValue(SuffixTypeProperty, value); }
        }

        #endregion

        #region Suffix property

        /// <summary>
        /// ???????? "??????? ?????????"
        /// </summary>
        public string Suffix
        {
            // Suffix text, stored and read like Prefix.
            get { return (string)GetValue(SuffixProperty); }
            set { SetValue(SuffixProperty, value); }
        }

        #endregion

        #region NumeratorRef property

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public Guid NumeratorRef
        {
            // A Guid value rather than an object link to a numerator row. Unboxing throws if the
            // stored value is not a Guid.
            get { return (Guid)GetValue(NumeratorRefProperty); }
            set { SetValue(NumeratorRefProperty, value); }
        }

        #endregion

        #region Conditions property

        /// <summary>
        /// ???????? "???? ? ???????"
        /// </summary>
        public ObjectCollection<NumerationRulesRuleItemCondition> Conditions
        {
            // Getter only; add or remove NumerationRulesRuleItemCondition entries on the returned
            // collection.
            get { return (ObjectCollection<NumerationRulesRuleItemCondition>)GetValue(ConditionsProperty); }
        }

        #endregion

        #region Order property
        /// <summary>
        /// ???????? "?????????? ???????????? ?????????? "?????""
        /// </summary>
        public int Order
        {
            // An int with no uniqueness or range check here, so two items can share an Order
            // value. Code that sorts by Order has to decide how to break ties.
            get { return (int)GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }
        #endregion

        #endregion
   }
}
