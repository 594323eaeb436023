using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.Controls
{
    /// <summary>
    /// Класс, отвечающий за отрисовку панели навигации.
    /// </summary>
    internal sealed class NavigationToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Изображение, которое рисуется в качестве фона.
        /// </summary>
        private static readonly Bitmap backgroundImage = Resources.Image_NavigationToolBackground;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public NavigationToolStripRenderer()
            : base(new NavigationToolStripColorTable())
        {
            this.RoundedEdges = false;
        }

        /// <summary>
        /// Отрисовывает фон панели навигации.
        /// </summary>
        /// <param name="e">Параметры события. </param>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // The base gradient is drawn first so the image is painted over it.
            base.OnRenderToolStripBackground(e);

            DrawBackgroundImage(e);
        }

        /// <summary>
        /// Отрисовывает фоновое изображение панели навигации.
        /// </summary>
        /// <param name="e">Параметры события.</param>
        internal static void DrawBackgroundImage(ToolStripRenderEventArgs e)
        {
            Point location;
            if (e.ToolStrip.RightToLeft == RightToLeft.Yes)
            {
                // In right-to-left layout the image is pinned 4 pixels from the right edge instead
                // of 4 from the left, 1 pixel from the top in both cases.
                location = new Point(e.ToolStrip.ClientRectangle.Right - backgroundImage.Width - 4, 1);
            }
            else
            {
                location = new Point(4, 1);
            }

            // Drawn unscaled so the image keeps its pixel size regardless of the strip's size.
            e.Graphics.DrawImageUnscaled(backgroundImage, location);
        }
    }
}
