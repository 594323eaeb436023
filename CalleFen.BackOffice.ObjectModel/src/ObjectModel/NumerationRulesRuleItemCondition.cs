/*
 * One condition attached to a rule item. It holds a section Guid and a field name, which together
 * form KeyName, a value of any type, and an operation given as a string. KeyName is computed from
 * SectionId and FieldName on each read. Every other value goes through the registered descriptors
 * with GetValue and SetValue.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// ????? ????????? "?????? ???? ????? ??????? ???????? ??????"
    /// </summary>
    public class NumerationRulesRuleItemCondition : ObjectBase
    {
        #region Static properties

        /// <summary>
        /// ???????? "GUID ??????, ???????? ????????? ????????"
        /// </summary>
        public static readonly ObjectProperty SectionIdProperty =
            ObjectProperty.Register("SectionID", typeof(Guid), typeof(NumerationRulesRuleItemCondition));

        /// <summary>
        /// ???????? "?????? ???? ??????? ?????????"
        /// </summary>
        public static readonly ObjectProperty FieldNameProperty =
            ObjectProperty.Register("FieldName", typeof(string), typeof(NumerationRulesRuleItemCondition));

        /// <summary>
        /// ???????? "???????? ??? ???????? ?? ???? ?????? ? ???? ????????"
        /// </summary>
        public static readonly ObjectProperty ValueProperty =
            ObjectProperty.Register("Value", typeof(object), typeof(NumerationRulesRuleItemCondition));

        /// <summary>
        /// ???????? "???????? ???? ???????"
        /// </summary>
        public static readonly ObjectProperty OperationProperty =
            ObjectProperty.Register("Operation", typeof(string), typeof(NumerationRulesRuleItemCondition));

        #endregion

        #region Constructors

        /// <summary>
        /// ?????????????? ????? ????????? "?????? ???? ????? ??????? ???????? ??????"
        /// </summary>
        public NumerationRulesRuleItemCondition()
            : base()
        {
        }

        /// <summary>
        /// Builds the condition from ObjectInitializationData through ObjectBase.
        /// </summary>
        internal NumerationRulesRuleItemCondition(ObjectInitializationData data)
            : base(data)
        {
        }
        #endregion

        #region Properties

        #region SectionId property

        /// <summary>
        /// ???????? "GUID ??????, ???????? ????????? ????????"
        /// </summary>
        public Guid SectionId
        {
            // The registered name is "SectionID" with a capital D, while the CLR property is
            // SectionId. The unboxing cast requires a Guid.
            get { return (Guid)GetValue(SectionIdProperty); }
            set { SetValue(SectionIdProperty, value); }
        }

        #endregion

        #region FieldName property

        /// <summary>
        /// ???????? "?????? ???? ??????? ?????????"
        /// </summary>
        public string FieldName
        {
            // Field name as a string. It also feeds KeyName below.
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }

        /// <summary>
        /// Computed, not stored, so it has no descriptor and no setter. It is rebuilt on each read
        /// and follows any change to SectionId or FieldName.
        /// </summary>
        public string KeyName
        {
            get
            {
                // Joins the Guid's default hyphenated 36-character text, a dot, and FieldName; for
                // a FieldName of "Status" the key ends in ".Status". A null FieldName is
                // concatenated as empty, which leaves a key ending in the dot. Two conditions on
                // the same section and field produce equal keys.
                return SectionId.ToString() + "." + FieldName;
            }
        }
        #endregion

        #region Value property

        /// <summary>
        /// ???????? "???????? ????"
        /// </summary>
        public object Value
        {
            // No cast here, because Value is typed object. Whatever was stored comes back as is,
            // and the caller has to check its runtime type.
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        #endregion

        #region Operation property

        /// <summary>
        /// ???????? "???????? ????? ?????????? ??????? ???????"
        /// </summary>
        public string Operation
        {
            // Operation is free text; this class enforces no set of allowed values.
            get { return (string)GetValue(OperationProperty); }
            set { SetValue(OperationProperty, value); }
        }

        #endregion

        #endregion
    }
}
