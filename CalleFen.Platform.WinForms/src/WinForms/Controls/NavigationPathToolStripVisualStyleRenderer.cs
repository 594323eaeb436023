/*
 * Paints the navigation path strip and its buttons with theme elements. One VisualStyleRenderer is
 * shared by every method and is re-targeted with SetParameters just before each DrawBackground, so
 * each drawing step must set its element first. Hover states come from comparing the cursor,
 * converted to the owner strip's coordinates, with item bounds, while drawing uses item-relative
 * rectangles. The split and drop-down button backgrounds call DrawArrow, which ends in
 * OnRenderArrow and paints the themed drop-down segment over the body.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using CalleFen.Platform.WinForms.VisualStyles;

namespace CalleFen.Platform.WinForms.Controls
{
    /// <summary>
    /// Класс, отвечающий за отрисовку панели пути навигации.
    /// </summary>
    internal sealed class NavigationPathToolStripVisualStyleRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Рисует стилизованные графические элементы.
        /// </summary>
        private VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Rebar.Band.Normal);

        /// <summary>
        /// Конструктор.
        /// </summary>
        public NavigationPathToolStripVisualStyleRenderer()
            : base(new NavigationToolStripColorTable())
        {
            // Turns off the base renderer's rounded strip corners so they are not drawn around the
            // themed background.
            this.RoundedEdges = false;
        }

        /// <summary>
        /// Признак поддержки визуальных стилей.
        /// </summary>
        public static bool IsSupported
        {
            get
            {
                // Returns true only when the system supports visual styles and the current theme
                // defines the address band background. The renderer field needs visual styles,
                // because VisualStyleRenderer's constructor throws when they are unavailable.
                return VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElements.AddressBand.Background.Normal);
            }
        }

        /// <summary>
        /// Отрисовывает фон панели пути навигации.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // Only a NavigationPathToolStrip gets a background here; this method paints nothing
            // for any other strip passed to it.
            NavigationPathToolStrip pathToolStrip = e.ToolStrip as NavigationPathToolStrip;
            if (pathToolStrip != null)
            {
                // In edit mode, a plain window-colored fill replaces the themed look and the
                // method stops.
                if (pathToolStrip.InEditMode)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, pathToolStrip.ClientRectangle);
                    return;
                }

                // Order matters: the surface is cleared, the breadcrumb border is drawn, and then
                // the address band background in hot or normal state is laid over it.
                e.Graphics.Clear(SystemColors.Window);

                renderer.SetParameters(VisualStyleElements.BreadcrumbBar.Border.Normal);
                renderer.DrawBackground(e.Graphics, e.ToolStrip.ClientRectangle);

                Point location = e.ToolStrip.PointToClient(Cursor.Position);
                if (e.ToolStrip.ClientRectangle.Contains(location))
                {
                    renderer.SetParameters(VisualStyleElements.AddressBand.Background.Hot);
                }
                else
                {
                    renderer.SetParameters(VisualStyleElements.AddressBand.Background.Normal);
                }

                // For a partly transparent theme part, the parent control's background is drawn
                // first so that it shows through.
                if (renderer.IsBackgroundPartiallyTransparent())
                {
                    renderer.DrawParentBackground(e.Graphics, e.ToolStrip.ClientRectangle, e.ToolStrip);
                }

                renderer.DrawBackground(e.Graphics, e.ToolStrip.ClientRectangle);
            }
        }

        /// <summary>
        /// Отрисовывает фон кнопки.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // The direct cast assumes only ToolStripButton items reach this method; any other item
            // type would throw InvalidCastException.
            ToolStripButton button = (ToolStripButton)e.Item;

            // States take precedence in this order: pressed, then hot when the cursor is over the
            // button, else normal.
            if (button.Pressed)
            {
                renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.Button.Pressed);
            }
            else
            {
                // Cursor.Position is in screen coordinates. Converting it to the owner's client
                // space makes it comparable with Bounds, which are relative to the owner.
                Point location = button.Owner.PointToClient(Cursor.Position);
                if (button.Bounds.Contains(location))
                {
                    renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.Button.Hot);
                }
                else
                {
                    renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.Button.Normal);
                }
            }

            // The rectangle starts at 0,0 and covers the whole button.
            Rectangle bounds = new Rectangle(0, 0, button.Width, button.Height);
            renderer.DrawBackground(e.Graphics, bounds);
        }

        /// <summary>
        /// Отрисовывает фон кнопки с выпадающим списком.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripSplitButton button = (ToolStripSplitButton)e.Item;

            // A press on the main part takes precedence. Otherwise the drop-down part is tested
            // before the whole button, because it lies inside the button's bounds.
            if (button.ButtonPressed)
            {
                renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButton.Pressed);
            }
            else
            {
                Point location = button.Owner.PointToClient(Cursor.Position);

                Rectangle dropDownButtonBounds = button.DropDownButtonBounds;
                // DropDownButtonBounds are relative to the item, so they are shifted by the item's
                // position. For example, an item at (40,3) with drop-down bounds (50,0,11,22) is
                // tested against (90,3,11,22).
                dropDownButtonBounds.Offset(button.Bounds.Left, button.Bounds.Top);

                if (dropDownButtonBounds.Contains(location))
                {
                    // With the cursor over the drop-down part, the main part shows OtherSideHot,
                    // which matches the drop-down segment that OnRenderArrow draws hot.
                    renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButton.OtherSideHot);
                }
                else if (button.Bounds.Contains(location))
                {
                    renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButton.Hot);
                }
                else
                {
                    renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButton.Normal);
                }
            }

            Rectangle bounds = new Rectangle(0, 0, button.Width, button.Height);
            renderer.DrawBackground(e.Graphics, bounds);

            // DrawArrow ends in OnRenderArrow, whose split-button branch paints the themed
            // drop-down segment into DropDownButtonBounds over the body drawn above.
            DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, button, button.DropDownButtonBounds, SystemColors.ControlText, ArrowDirection.Down));
        }

        /// <summary>
        /// Отрисовывает фон выпадающей кнопки.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripDropDownButton button = (ToolStripDropDownButton)e.Item;

            if (button.Pressed)
            {
                // Drop-down buttons reuse the split-button element states for their body.
                renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButton.Pressed);
            }
            else
            {
                Point location = button.Owner.PointToClient(Cursor.Position);
                if (button.Bounds.Contains(location))
                {
                    renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButton.Hot);
                }
                else
                {
                    renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButton.Normal);
                }
            }

            Rectangle bounds = new Rectangle(0, 0, button.Width, button.Height);
            renderer.DrawBackground(e.Graphics, bounds);

            // This arrow call covers the whole button; the drop-down branch of OnRenderArrow then
            // lays the SplitButtonDropDown element over the body.
            DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, button, bounds, SystemColors.ControlText, ArrowDirection.Down));
        }

        /// <summary>
        /// Отрисовывает фон кнопки перехода возможных сегментов пути.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
		protected override void OnRenderOverflowButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // ToolStripOverflowButton derives from ToolStripDropDownButton, so the cast in
            // OnRenderDropDownButtonBackground succeeds and the overflow button gets the same
            // themed body and segment.
            DrawDropDownButtonBackground(new ToolStripItemRenderEventArgs(e.Graphics, e.Item));

            Rectangle arrowRectangle = new Rectangle(0, 0, 12, e.Item.Height);
            // This call also reaches OnRenderArrow, where the overflow button takes the drop-down
            // branch.
            DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, arrowRectangle, SystemColors.WindowText, ArrowDirection.Left));
        }

        /// <summary>
        /// Загружает изображение стрелки в указанном направлении.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // For split buttons, this method paints only the themed drop-down segment into
            // ArrowRectangle; the base renderer's arrow glyph is not drawn.
            ToolStripSplitButton button = e.Item as ToolStripSplitButton;
            if (button != null)
            {
                if (button.DropDownButtonPressed)
                {
                    renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButtonDropDown.Pressed);
                }
                else
                {
                    Point location = button.Owner.PointToClient(Cursor.Position);

                    Rectangle dropDownButtonBounds = button.DropDownButtonBounds;
                    // The bounds are shifted into owner coordinates in the same way as in
                    // OnRenderSplitButtonBackground.
                    dropDownButtonBounds.Offset(e.Item.Bounds.Left, e.Item.Bounds.Top);

                    // The roles are mirrored here: the cursor on the drop-down part makes this
                    // segment Hot, and the cursor on the rest of the button gives OtherSideHot.
                    if (dropDownButtonBounds.Contains(location))
                    {
                        renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButtonDropDown.Hot);
                    }
                    else
                    {
                        if (button.Bounds.Contains(location))
                        {
                            renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButtonDropDown.OtherSideHot);
                        }
                        else
                        {
                            renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButtonDropDown.Normal);
                        }
                    }
                }

                renderer.DrawBackground(e.Graphics, e.ArrowRectangle);
            }
            else
            {
                // Any item that is not a split button is treated as a drop-down button; other item
                // types leave this variable null and are drawn by the base renderer.
                ToolStripDropDownButton dropDownButton = e.Item as ToolStripDropDownButton;
                // Items of other types, such as menu items in a drop-down, fall back to the base
                // renderer's plain arrow.
                if (dropDownButton == null)
                {
                    base.OnRenderArrow(e);
                    return;
                }

                // The pressed, hot and normal states follow the same precedence as in
                // OnRenderDropDownButtonBackground.
                if (dropDownButton.Pressed)
                {
                    renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButtonDropDown.Pressed);
                }
                else
                {
                    Point location = dropDownButton.Owner.PointToClient(Cursor.Position);
                    if (dropDownButton.Bounds.Contains(location))
                    {
                        renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButtonDropDown.Hot);
                    }
                    else
                    {
                        renderer.SetParameters(VisualStyleElements.BreadcrumbBarToolbar.SplitButtonDropDown.Normal);
                    }
                }

                // The whole button is its drop-down part; the graphics are in item coordinates.
                renderer.DrawBackground(e.Graphics, new Rectangle(0, 0, dropDownButton.Width, dropDownButton.Height));
            }
        }

        /// <summary>
        /// Отрисовывает рамку выпадающего списка.
        /// </summary>
        /// <param name="e">Аргументы.</param>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // Only drop-downs get the base border; the strip itself relies on the breadcrumb
            // border drawn with its background.
            if (e.ToolStrip is ToolStripDropDown)
            {
                base.OnRenderToolStripBorder(e);
            }
        }
    }
}
