/*
 * Paints the navigation path strip without visual styles, using the colors of
 * NavigationToolStripColorTable passed to the base renderer. The background and the border trace
 * the same rounded rectangle from CreateGraphicsPath, so their outlines match. While the cursor is
 * over the strip, the background is lightened through BlendTwoColors. Arrows turn to match item
 * type, press state and right-to-left layout, and the overflow button draws its own arrow, which
 * OnRenderArrow leaves as it is.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.Controls
{
    /// <summary>
    /// Класс, отвечающий за отрисовку панели пути навигации.
    /// </summary>
    internal sealed class NavigationPathToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public NavigationPathToolStripRenderer()
            : base(new NavigationToolStripColorTable())
        {
        }

        /// <summary>
        /// Загружает изображение стрелки в указанном направлении.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // Overflow buttons keep the direction the caller set, such as the one chosen in
            // OnRenderOverflowButtonBackground.
            if (!(e.Item is ToolStripOverflowButton))
            {
                e.Direction = ArrowDirection.Right;
                if (e.Item.RightToLeft == RightToLeft.Yes)
                {
                    e.Direction = ArrowDirection.Left;
                }

                ToolStripSplitButton splitButton = e.Item as ToolStripSplitButton;
                // A split button whose drop-down part is held down shows a downward arrow.
                if (splitButton != null && splitButton.DropDownButtonPressed)
                {
                    e.Direction = ArrowDirection.Down;
                }

                ToolStripDropDownButton dropDownButton = e.Item as ToolStripDropDownButton;
                // A drop-down button at rest points back (left, or right in right-to-left layout);
                // a pressed one keeps the default set above. A split button is not a
                // ToolStripDropDownButton, so this case and the one above never both apply.
                if (dropDownButton != null && !dropDownButton.Pressed)
                {
                    e.Direction = ArrowDirection.Left;
                    if (e.Item.RightToLeft == RightToLeft.Yes)
                    {
                        e.Direction = ArrowDirection.Right;
                    }
                }
            }

            base.OnRenderArrow(e);
        }

        /// <summary>
        /// Отрисовывает фон кнопки перехода возможных сегментов пути.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnRenderOverflowButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripItem item = e.Item;
            // The drop-down button background is painted through the base renderer first, then the
            // arrow is drawn on top of it.
            DrawDropDownButtonBackground(new ToolStripItemRenderEventArgs(e.Graphics, item));
            // The arrow occupies a 12-pixel strip at the item's left edge over its full height, in
            // item coordinates.
            Rectangle arrowRectangle = new Rectangle(0, 0, 12, item.Height);
            ArrowDirection direction = ArrowDirection.Left;
            if (e.ToolStrip.RightToLeft == RightToLeft.Yes)
            {
                direction = ArrowDirection.Right;
            }

            DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, item, arrowRectangle, SystemColors.WindowText, direction));
        }

        /// <summary>
        /// Отрисовывает фон панели пути навигации.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            Rectangle bounds = e.ToolStrip.ClientRectangle;
            Point location = e.ToolStrip.PointToClient(Cursor.Position);
            bool mouseIn = e.ToolStrip.ClientRectangle.Contains(location);

            // Width - 1 and Height - 2 keep the outline inside the client area; a 200x24 strip
            // gives corners at (0,0) and (199,22), which leaves the bottom pixel row outside the
            // path.
            using (GraphicsPath path = CreateGraphicsPath(0, 0, bounds.Width - 1, bounds.Height - 2))
            {
                Color backgroundColor = ColorTable.ToolStripGradientBegin;
                if (mouseIn)
                {
                    // The hover shade is 20 percent of the gradient start color and 80 percent of
                    // the window color. With a white window the red channel becomes (20*250 +
                    // 80*255 + 50) / 100 = 254.
                    backgroundColor = BlendTwoColors(ColorTable.ToolStripGradientBegin, 20, SystemColors.Window);
                }

                using (SolidBrush brush = new SolidBrush(backgroundColor))
                {
                    e.Graphics.FillPath(brush, path);
                }
            }
        }

        /// <summary>
        /// Отрисовывает рамку панели пути навигации.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            Rectangle bounds = e.ToolStrip.ClientRectangle;
            // The border uses the same shape as the background fill, so the outline sits exactly
            // on the filled area.
            using (GraphicsPath path = CreateGraphicsPath(0, 0, bounds.Width - 1, bounds.Height - 2))
            {
                using (Pen drawingPen = new Pen(ColorTable.ToolStripBorder))
                {
                    e.Graphics.DrawPath(drawingPen, path);
                }
            }
        }

        /// <summary>
        /// Создает путь для отрисовки панели пути навигации.
        /// </summary>
        /// <param name="left">Левая граница.</param>
        /// <param name="top">Верхняя граница.</param>
        /// <param name="width">Ширина.</param>
        /// <param name="height">Высота.</param>
        /// <returns>Созданный путь.</returns>
        private static GraphicsPath CreateGraphicsPath(float left, float top, float width, float height)
        {
            // Builds a rounded rectangle with a 3-pixel corner radius (6x6 arc boxes), traced
            // clockwise from the top-left corner. Each line starts 3 pixels in from a corner so
            // that it meets the arc ends. The caller owns and disposes the returned path.
            GraphicsPath path = new GraphicsPath();
            path.AddArc(left, top, 6, 6, 180, 90);
            path.AddLine(left + 3, top, left + width - 3, top);
            path.AddArc(left + width - 6, top, 6, 6, -90, 90);
            path.AddLine(left + width, top + 3, left + width, top + height - 3);
            path.AddArc(left + width - 6, top + height - 6, 6, 6, 0, 90);
            path.AddLine(left + width - 3, top + height, left + 3, top + height);
            path.AddArc(left, top + height - 6, 6, 6, 90, 90);
            path.AddLine(left, top + 3, left, top + height - 3);
            return path;
        }

        /// <summary>
        /// Смешивает два цвета.
        /// </summary>
        /// <param name="color1">Первый цвет.</param>
        /// <param name="part">Процент смешивания. Если меньше 100, то выбирается масштаб 100, иначе 1000.</param>
        /// <param name="color2">Второй цвет.</param>
        /// <returns>Смешанный цвет.</returns>
        private static Color BlendTwoColors(Color color1, int part, Color color2)
        {
            int scale;
            int rest;
            // Values below 100 are read as percentages and the others as per mille, so part and
            // rest always add up to the scale. For example, part 20 gives rest 80 over 100, and
            // part 250 gives rest 750 over 1000.
            if (part < 100)
            {
                rest = 100 - part;
                scale = 100;
            }
            else
            {
                rest = 1000 - part;
                scale = 1000;
            }

            // Adding half the scale before the integer division rounds to the nearest value
            // instead of truncating.
            int red = ((part * color1.R) + (rest * color2.R) + (scale / 2)) / scale;
            int green = ((part * color1.G) + (rest * color2.G) + (scale / 2)) / scale;
            int blue = ((part * color1.B) + (rest * color2.B) + (scale / 2)) / scale;

            return Color.FromArgb(red, green, blue);
        }
    }
}
