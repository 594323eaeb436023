/*
 * One numerator row for a NumerationRules card: a Guid reference plus four zone values (type,
 * interval, day and date). Each value is kept under a registered ObjectProperty and read back with
 * GetValue. Unlike the card, this class has a public parameterless constructor, so callers can
 * create a row and add it to NumerationRules.Numerators.
 */
using System;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// ????? ????????? "?????????? ????????????? ?????????"
    /// </summary>
    public class NumerationRulesNumerator : ObjectBase
    {
        #region Static properties

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public static readonly ObjectProperty NumeratorProperty =
            ObjectProperty.Register("NumeratorID", typeof(Guid), typeof(NumerationRulesNumerator));

        /// <summary>
        /// ???????? "??? ?????? ?????????????"
        /// </summary>
        public static readonly ObjectProperty ZoneTypeProperty =
            ObjectProperty.Register("ZoneType", typeof(NumerationRulesNumeratorZoneType), typeof(NumerationRulesNumerator));

        /// <summary>
        /// ???????? "???????? ??????? ?????? ?? ???????"
        /// </summary>
        public static readonly ObjectProperty ZoneIntervalProperty =
            ObjectProperty.Register("ZoneInterval", typeof(int), typeof(NumerationRulesNumerator));

        /// <summary>
        /// ???????? "?????? ??? ? ??????"
        /// </summary>
        public static readonly ObjectProperty ZoneDayProperty =
            ObjectProperty.Register("ZoneDay", typeof(int), typeof(NumerationRulesNumerator));

        /// <summary>
        /// ???????? "???? ?????????? ? ??????"
        /// </summary>
        public static readonly ObjectProperty ZoneDateProperty =
            ObjectProperty.Register("ZoneDate", typeof(DateTime), typeof(NumerationRulesNumerator));

        #endregion

        #region Constructors

        /// <summary>
        /// ?????????????? ????? ????????? "?????????? ????????????? ?????????"
        /// </summary>
        public NumerationRulesNumerator()
            : base()
        {
        }

        /// <summary>
        /// Used when the row is built from ObjectInitializationData; all the work is left to
        /// ObjectBase.
        /// </summary>
        internal NumerationRulesNumerator(ObjectInitializationData data)
            : base(data)
        {
        }
        #endregion

        #region Properties

        #region NumeratorCardId property

        /// <summary>
        /// ???????? "?????????"
        /// </summary>
        public Guid NumeratorCardId
        {
            // The descriptor is NumeratorProperty and its registered name is "NumeratorID", while
            // the CLR property is NumeratorCardId. All three names differ, so search for each of
            // them when renaming. The unboxing cast requires the stored value to be a Guid.
            get { return (Guid)GetValue(NumeratorProperty); }
            set { SetValue(NumeratorProperty, value); }
        }

        #endregion

        #region ZoneType property

        /// <summary>
        /// ???????? "??? ?????? ?????????????"
        /// </summary>
        public NumerationRulesNumeratorZoneType ZoneType
        {
            // All zone values are stored regardless of ZoneType. This class does not clear or
            // check ZoneInterval, ZoneDay or ZoneDate when the type changes.
            get { return (NumerationRulesNumeratorZoneType)GetValue(ZoneTypeProperty); }
            set { SetValue(ZoneTypeProperty, value); }
        }

        #endregion

        #region ZoneInterval property

        /// <summary>
        /// ???????? "?????? ??? ??????"
        /// </summary>
        public int ZoneInterval
        {
            // An int with no range check in this class, so zero and negative values pass through
            // the setter unchanged. The getter unboxes, so the stored value must be an int.
            get { return (int)GetValue(ZoneIntervalProperty); }
            set { SetValue(ZoneIntervalProperty, value); }
        }

        #endregion

        #region ZoneDay property

        /// <summary>
        /// ???????? "????? ??? ? ??????"
        /// </summary>
        public int ZoneDay
        {
            // Also a plain int with no check here, so this class does not reject a day outside 1
            // to 31.
            get { return (int)GetValue(ZoneDayProperty); }
            set { SetValue(ZoneDayProperty, value); }
        }

        #endregion

        #region ZoneDate property

        /// <summary>
        /// ???????? "???? ???????????? ?? ??????? ??????????" ??????? "???? ???????????? ?????????"
        /// </summary>
        public DateTime ZoneDate
        {
            // DateTime is unboxed here. The time of day and the Kind are kept as they were set;
            // nothing in this class cuts the value down to a date.
            get { return (DateTime)GetValue(ZoneDateProperty); }
            set { SetValue(ZoneDateProperty, value); }
        }

        #endregion
          
        #endregion
    }
}
