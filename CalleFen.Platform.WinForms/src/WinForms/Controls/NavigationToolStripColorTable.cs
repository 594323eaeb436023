using System.Drawing;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.Controls
{
    /// <summary>
    /// Цветовая таблица панели навигации.
    /// </summary>
    internal sealed class NavigationToolStripColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public NavigationToolStripColorTable()
        {
        }

        /// <summary>
        /// Возвращает цвет границ панели навигации.
        /// </summary>
        public override Color ToolStripBorder
        {
            // Used for the rounded outline of the non-themed path strip.
            get { return Color.FromArgb(163, 163, 124); }
        }

        /// <summary>
        /// Возвращает начальный цвет градиента фона панели навигации.
        /// </summary>
        public override Color ToolStripGradientBegin
        {
            // Used as the path strip's fill, and blended toward the window colour on hover.
            get { return Color.FromArgb(250, 249, 245); }
        }

        /// <summary>
        /// Возвращает конечный цвет градиента фона панели навигации.
        /// </summary>
        public override Color ToolStripGradientEnd
        {
            get { return Color.FromArgb(192, 192, 168); }
        }

        /// <summary>
        /// Возвращает цвет середины градиента фона панели навигации.
        /// </summary>
        public override Color ToolStripGradientMiddle
        {
            get { return Color.FromArgb(236, 231, 224); }
        }
    }
}
