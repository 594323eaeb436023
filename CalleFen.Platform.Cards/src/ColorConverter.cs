/*
 * Turns an integer color from a grid binding into a WPF SolidColorBrush. The low three bytes are
 * read as red, green and blue, and the two system-scheme codes it recognizes are replaced by the
 * current Windows colors. Conversion works in one direction only.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using drawing = System.Drawing;
using media = System.Windows.Media;

namespace CalleFen.Platform.Cards
{
    /// <summary>
    /// Преобразовывает цвет из int(цветовая схема ОСРВ) в кисть
    /// </summary>
    [ValueConversion(typeof(Object), typeof(System.Windows.Media.Brush))]
    public class ColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;


            media.Color mediaColor;
            // A value that ConvertHelper cannot turn into a number yields 0, which becomes an
            // opaque black brush.
            uint intColor = (uint)ConvertHelper.ToInt32(value).GetValueOrDefault();
            // Byte 0 is red, byte 1 green and byte 2 blue, and the top byte is ignored; FromRgb
            // always sets alpha to 255. Example: 0x0000FF gives pure red and 0xFF0000 gives pure
            // blue.
            mediaColor = media.Color.FromRgb((byte)((intColor & 0x000000FF) >> 0),
                                                 (byte)((intColor & 0x0000FF00) >> 8),
                                                 (byte)((intColor & 0x00FF0000) >> 16));
            //с цветами из системной цветовой схемы битовые операции не проходят. прописываем их вручную
            switch (intColor)
            {
                case 0x80000005://Текущий цвет фона окна
                    {
                        drawing.Color color = drawing.Color.FromKnownColor(drawing.KnownColor.Window);
                        // Alpha is copied along with the color channels, so the brush matches the
                        // system color exactly.
                        mediaColor = media.Color.FromArgb(color.A, color.R, color.G, color.B);
                        break;
                    }
                case 0x80000008://Текущий цвет текста в ячейках
                    {
                        drawing.Color color = drawing.Color.FromKnownColor(drawing.KnownColor.WindowText);
                        mediaColor = media.Color.FromArgb(color.A, color.R, color.G, color.B);
                        break;
                    }
            };

            return new media.SolidColorBrush(mediaColor);
        }

        /// <summary>
        /// Always throws, so any binding that uses this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
