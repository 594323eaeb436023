/*
 * Holds one layout attribute's display settings: tab order, visibility, required and read-only
 * flags, border options, its owning layout, and fonts and colors. Fonts and colors are stored as
 * XML strings, made by XmlSerializer from the FontInfo and ColorInfo schema types, and converted
 * on each get and set. All conversion errors are swallowed. Bad stored text reads as a null font
 * or Color.Empty, and a failed conversion stores an empty string. The two serializers are built on
 * first use and shared by all instances.
 */
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using CalleFen.Platform.ObjectModel;

using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class LayoutsLayoutAttribute : ObjectBase
    {
        public static readonly ObjectProperty TabIndexProperty;
        public static readonly ObjectProperty TabStopProperty;
        public static readonly ObjectProperty FontProperty;
        public static readonly ObjectProperty FontColorProperty;
        public static readonly ObjectProperty LabelFontProperty;
        public static readonly ObjectProperty LabelFontColorProperty;
        public static readonly ObjectProperty VisibilityProperty;
        public static readonly ObjectProperty RequiredProperty;
        public static readonly ObjectProperty ReadOnlyProperty;
        public static readonly ObjectProperty LayoutProperty;
        public static readonly ObjectProperty BackgroundColorProperty;
        public static readonly ObjectProperty ShowBorderProperty;
        public static readonly ObjectProperty ShowBorderInReadOnlyModeProperty;

        static LayoutsLayoutAttribute()
        {
            TabIndexProperty = ObjectProperty.Register("TabIndex", typeof(int), typeof(LayoutsLayoutAttribute));
            TabStopProperty = ObjectProperty.Register("TabStop", typeof(bool), typeof(LayoutsLayoutAttribute));
            FontProperty = ObjectProperty.Register("Font", typeof(string), typeof(LayoutsLayoutAttribute));
            FontColorProperty = ObjectProperty.Register("FontColor", typeof(string), typeof(LayoutsLayoutAttribute));
            LabelFontProperty = ObjectProperty.Register("LabelFont", typeof(string), typeof(LayoutsLayoutAttribute));
            LabelFontColorProperty = ObjectProperty.Register("LabelFontColor", typeof(string), typeof(LayoutsLayoutAttribute));
            VisibilityProperty = ObjectProperty.Register("Visibility", typeof(LayoutsLayoutAttributeVisibility), typeof(LayoutsLayoutAttribute));
            RequiredProperty = ObjectProperty.Register("Required", typeof(bool), typeof(LayoutsLayoutAttribute));
            ReadOnlyProperty = ObjectProperty.Register("ReadOnly", typeof(bool), typeof(LayoutsLayoutAttribute));
            // Registered under the name "LayoutID", but the value type is the LayoutsLayout object
            // itself, which the Layout property casts to.
            LayoutProperty = ObjectProperty.Register("LayoutID", typeof(LayoutsLayout), typeof(LayoutsLayoutAttribute));
            BackgroundColorProperty = ObjectProperty.Register("BackgroundColor", typeof(string), typeof(LayoutsLayoutAttribute));
            ShowBorderProperty = ObjectProperty.Register("ShowBorder", typeof(bool), typeof(LayoutsLayoutAttribute));
            ShowBorderInReadOnlyModeProperty = ObjectProperty.Register("ShowBorderInReadOnlyMode", typeof(bool), typeof(LayoutsLayoutAttribute));
        }
        public LayoutsLayoutAttribute()
        {
        }
        internal LayoutsLayoutAttribute(ObjectInitializationData data)
            : base(data)
        {
        }

        /// <summary>
        /// Индекс вкладки
        /// </summary>
        public int TabIndex
        {
            get { return (int)GetValue(TabIndexProperty); }
            set { SetValue(TabIndexProperty, value); }
        }
        /// <summary>
        /// TabStop для управляющих элементов
        /// </summary>
        public bool TabStop
        {
            get { return (bool)GetValue(TabStopProperty); }
            set { SetValue(TabStopProperty, value); }
        }
        /// <summary>
        /// Шрифт
        /// </summary>
        public Font Font
        {
            // Each read deserializes the stored XML and builds a new Font object. The getter
            // returns null when nothing is stored or the text cannot be turned into a font.
            get
            {
                string font = GetValue(FontProperty) as string;
                if (string.IsNullOrEmpty(font))
                    return null;
                return ConvertToFont(font);
            }
            // Null is stored as an empty string, which the getter turns back into null.
            set
            {
                SetValue(FontProperty, value != null ? ConvertToString(value) : string.Empty);
            }
        }
        /// <summary>
        /// Цвет шрифта
        /// </summary>
        public Color FontColor
        {
            // An empty stored string means no color. Setting Color.Empty stores an empty string
            // through ConvertToString.
            get
            {
                string color = GetValue(FontColorProperty) as string;
                if (string.IsNullOrEmpty(color))
                    return Color.Empty;
                return ConvertToColor(color);
            }
            set
            {
                SetValue(FontColorProperty, ConvertToString(value));
            }
        }
        /// <summary>
        /// Шрифт метки
        /// </summary>
        public Font LabelFont
        {
            get
            {
                string font = GetValue(LabelFontProperty) as string;
                if (string.IsNullOrEmpty(font))
                    return null;
                return ConvertToFont(font);
            }
            set
            {
                SetValue(LabelFontProperty, value != null ? ConvertToString(value) : string.Empty);
            }
        }
        /// <summary>
        /// Цвет шрифта метки
        /// </summary>
        public Color LabelFontColor
        {
            // Same conversion as FontColor, kept in its own property.
            get
            {
                string color = GetValue(LabelFontColorProperty) as string;
                if (string.IsNullOrEmpty(color))
                    return Color.Empty;
                return ConvertToColor(color);
            }
            set
            {
                SetValue(LabelFontColorProperty, ConvertToString(value));
            }
        }
        /// <summary>
        /// Видимость
        /// </summary>
        public LayoutsLayoutAttributeVisibility Visibility
        {
            get { return (LayoutsLayoutAttributeVisibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }
        /// <summary>
        /// Обязательный для заполнения
        /// </summary>
        public bool Required
        {
            get { return (bool)GetValue(RequiredProperty); }
            set { SetValue(RequiredProperty, value); }
        }
        /// <summary>
        /// Только для чтения
        /// </summary>
        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }
        /// <summary>
        /// Раскладка
        /// </summary>
        public LayoutsLayout Layout
        {
            get { return (LayoutsLayout)GetValue(LayoutProperty); }
            set { SetValue(LayoutProperty, value); }
        }
        /// <summary>
        /// Цвет фона
        /// </summary>
        public Color BackgroundColor
        {
            // Same storage rule as the other colors: an empty string reads as Color.Empty.
            get
            {
                string color = GetValue(BackgroundColorProperty) as string;
                if (string.IsNullOrEmpty(color))
                    return Color.Empty;
                return ConvertToColor(color);
            }
            set
            {
                SetValue(BackgroundColorProperty, ConvertToString(value));
            }
        }
        /// <summary>
        /// Отображать границы
        /// </summary>
        public bool ShowBorder
        {
            get { return (bool)GetValue(ShowBorderProperty); }
            set { SetValue(ShowBorderProperty, value); }
        }
        /// <summary>
        /// Отображать границы в режиме только для чтения
        /// </summary>
        public bool ShowBorderInReadOnlyMode
        {
            get { return (bool)GetValue(ShowBorderInReadOnlyModeProperty); }
            set { SetValue(ShowBorderInReadOnlyModeProperty, value); }
        }

        /// <summary>
        /// XmlSerializer construction for a type is costly, so one instance per schema type is
        /// created on first access and reused.
        /// </summary>
        internal static XmlSerializer FontSerializer
        {
            get
            {
                if (fontSerializer == null)
                    fontSerializer = new XmlSerializer(typeof(Xml.Schemas.FontInfo));
                return fontSerializer;
            }
        }
        internal static XmlSerializer ColorSerializer
        {
            get
            {
                if (colorSerializer == null)
                    colorSerializer = new XmlSerializer(typeof(Xml.Schemas.ColorInfo));
                return colorSerializer;
            }
        }

        /// <summary>
        /// Copies the bold, italic, strikeout and underline flags, the family name, the size, and
        /// the unit as an integer. The output includes an XML declaration, because XmlWriter.Create
        /// uses default settings. Any exception gives an empty string, which the Font getter reads
        /// as null.
        /// </summary>
        private static string ConvertToString(Font font)
        {
            try
            {
                Xml.Schemas.FontInfo fontInfo;
                fontInfo = new Xml.Schemas.FontInfo();
                fontInfo.Bold = font.Bold;
                fontInfo.Italic = font.Italic;
                fontInfo.Name = font.Name;
                fontInfo.Strikeout = font.Strikeout;
                fontInfo.Underline = font.Underline;
                fontInfo.GraphicsUnit = (int)font.Unit;
                fontInfo.Size = font.Size;

                StringBuilder builder = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(builder))
                {
                    FontSerializer.Serialize(writer, fontInfo);
                }
                return builder.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// A known color is stored by its KnownColor enum value with the Wellknown flag. Any other
        /// color is stored as its four ARGB bytes. For example, Color.Red is stored by name value,
        /// while Color.FromArgb(255, 0, 0) is not a known color and is stored as A=255, R=255, G=0,
        /// B=0.
        /// </summary>
        private static string ConvertToString(Color color)
        {
            try
            {
                Xml.Schemas.ColorInfo colorInfo;
                colorInfo = new Xml.Schemas.ColorInfo();
                if (color.IsKnownColor)
                {
                    // XmlSerializer writes a member that has a matching bool ending in Specified
                    // only when that bool is true. Setting these flags makes Name, or A, R, G and
                    // B, appear in the XML.
                    colorInfo.Wellknown = colorInfo.NameSpecified = true;
                    colorInfo.Name = (int)color.ToKnownColor();
                }
                else
                {
                    // Color.Empty is not a known color, so it reaches this branch and is stored as
                    // an empty string, not as zero bytes.
                    if (color == Color.Empty)
                    {
                        return string.Empty;
                    }
                    colorInfo.A = color.A;
                    colorInfo.R = color.R;
                    colorInfo.G = color.G;
                    colorInfo.B = color.B;
                    colorInfo.ASpecified = colorInfo.RSpecified = colorInfo.GSpecified = colorInfo.BSpecified = true;
                }

                StringBuilder builder = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(builder))
                {
                    ColorSerializer.Serialize(writer, colorInfo);
                }
                return builder.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Rebuilds the style by OR-ing one flag per stored boolean. For example, bold plus
        /// underline gives FontStyle.Bold | FontStyle.Underline. The FontFamily constructor throws
        /// for a family name that is not installed, and the catch then returns null.
        /// </summary>
        private static Font ConvertToFont(string strFont)
        {
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(strFont)))
                {
                    Xml.Schemas.FontInfo fontInfo = (Xml.Schemas.FontInfo)FontSerializer.Deserialize(reader);
                    FontStyle fontStyle = FontStyle.Regular;
                    if (fontInfo.Bold)
                        fontStyle |= FontStyle.Bold;
                    if (fontInfo.Italic)
                        fontStyle |= FontStyle.Italic;
                    if (fontInfo.Strikeout)
                        fontStyle |= FontStyle.Strikeout;
                    if (fontInfo.Underline)
                        fontStyle |= FontStyle.Underline;
                    return new Font(new FontFamily(fontInfo.Name), fontInfo.Size, fontStyle, (GraphicsUnit)fontInfo.GraphicsUnit);
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// The known-color path is tried first. An all-zero ARGB value reads as Color.Empty, so a
        /// color saved as FromArgb(0, 0, 0, 0) comes back as Color.Empty. Unreadable XML also gives
        /// Color.Empty.
        /// </summary>
        private static Color ConvertToColor(string strColor)
        {
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(strColor)))
                {
                    Xml.Schemas.ColorInfo colorInfo = (Xml.Schemas.ColorInfo)ColorSerializer.Deserialize(reader);
                    if (colorInfo.Wellknown && colorInfo.NameSpecified)
                        return Color.FromKnownColor((KnownColor)colorInfo.Name);
                    if ((colorInfo.A == 0) && (colorInfo.R == 0) && (colorInfo.G == 0) && (colorInfo.B == 0))
                        return Color.Empty;
                    return Color.FromArgb(colorInfo.A, colorInfo.R, colorInfo.G, colorInfo.B);
                }
            }
            catch
            {
                return Color.Empty;
            }
        }

        /// <summary>
        /// Backing fields for the lazily created serializers, shared by all instances.
        /// </summary>
        private static XmlSerializer fontSerializer;
        private static XmlSerializer colorSerializer;
    }
}
