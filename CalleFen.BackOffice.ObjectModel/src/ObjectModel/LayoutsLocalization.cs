/*
 * Persistent object holding one localized variant of layout data: a locale ID, the localization
 * XML for that locale, and a Default flag. The static constructor registers the three properties
 * with ObjectProperty.Register once per type. Each CLR property reads and writes through the base
 * class's GetValue/SetValue, so the values live in the object's property store rather than in
 * fields.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class LayoutsLocalization : ObjectBase
    {
        public static readonly ObjectProperty LocaleIdProperty;
        public static readonly ObjectProperty LocalizationXmlProperty;
        public static readonly ObjectProperty DefaultProperty;
        static LayoutsLocalization()
        {
            LocaleIdProperty = ObjectProperty.Register("LocaleID", typeof(Int32), typeof(LayoutsLocalization));
            LocalizationXmlProperty = ObjectProperty.Register("LocalizationXml", typeof(String), typeof(LayoutsLocalization));
            DefaultProperty = ObjectProperty.Register("Default", typeof(Boolean), typeof(LayoutsLocalization));
        }

        public LayoutsLocalization()
        {
        }

        /// <summary>
        /// Used when an instance is built from stored ObjectInitializationData, while the public
        /// constructor creates a new, empty one.
        /// </summary>
        internal LayoutsLocalization(ObjectInitializationData data)
            : base(data)
        {
        }

        public Int32 LocaleId
        {
            get
            {
                return (Int32)GetValue(LocaleIdProperty);
            }
            set
            {
                SetValue(LocaleIdProperty, value);
            }
        }
        public String LocalizationXml
        {
            get
            {
                return (String)GetValue(LocalizationXmlProperty);
            }
            set
            {
                SetValue(LocalizationXmlProperty, value);
            }
        }
        public Boolean Default
        {
            get
            {
                return (Boolean)GetValue(DefaultProperty);
            }
            set
            {
                SetValue(DefaultProperty, value);
            }
        }
    }
}
