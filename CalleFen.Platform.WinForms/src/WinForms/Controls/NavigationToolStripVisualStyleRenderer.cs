/*
 * Paints a navigation tool strip with the Windows visual-style theme. The strip background comes
 * from the navigation rebar part. Items named "backButton" and "forwardButton" get the themed
 * previous and next glyphs. Other buttons, drop-down buttons and split buttons get toolbar parts
 * picked by disabled, pressed, hovered or normal state. A single VisualStyleRenderer is shared by
 * every method, and each drawing path calls SetParameters first, so no method depends on the
 * element another left behind. The border is suppressed, and anything the base class still draws
 * takes its colours from NavigationToolStripColorTable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using CalleFen.Platform.WinForms.VisualStyles;
namespace CalleFen.Platform.WinForms.Controls
{
    internal sealed class NavigationToolStripVisualStyleRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Constructed for the previous-button normal element, so creating this renderer throws
        /// when visual styles are off or that element is missing; every drawing path resets it to
        /// the element it needs.
        /// </summary>
        VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElements.Navigation.Previous.Normal);

        public NavigationToolStripVisualStyleRenderer()
            : base(new NavigationToolStripColorTable())
        {
            // Keeps the base professional renderer from rounding the strip's corners.
            this.RoundedEdges = false;
        }

        public static bool IsSupported
        {
            // Checks the same element the field initializer uses, so a true result means
            // construction will not fail on that element.
            get { return VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElements.Navigation.Previous.Normal); }
        }

        public Size GetButtonSize(Graphics graphics)
        {
            // Resets to the back glyph because the shared renderer may still hold whatever element
            // the last paint set. This is the true theme size that OnRenderButtonBackground also
            // draws the navigation buttons at.
            renderer.SetParameters(VisualStyleElements.Navigation.Previous.Normal);
            return renderer.GetPartSize(graphics, ThemeSizeType.True);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // Only a NavigationToolStrip gets the themed rebar background; any other strip falls
            // back to the professional renderer.
            NavigationToolStrip toolStrip = e.ToolStrip as NavigationToolStrip;
            if (toolStrip != null)
            {
                renderer.SetParameters(VisualStyleElements.NavigationRebar.Background.Normal);
                // Clearing first means the partly transparent theme part is drawn over an empty
                // surface rather than blended with earlier pixels.
                if (renderer.IsBackgroundPartiallyTransparent())
                {
                    e.Graphics.Clear(Color.Transparent);
                }

                renderer.DrawBackground(e.Graphics, toolStrip.ClientRectangle);
                // Runs after the theme background so the image is painted on top of it.
                NavigationToolStripRenderer.DrawBackgroundImage(e);
            }
            else
            {
                base.OnRenderToolStripBackground(e);
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // The cursor is mapped into strip client coordinates because item Bounds are relative
            // to the owning strip. The hot state comes from the live cursor position.
            Point mousePosition = e.ToolStrip.PointToClient(Cursor.Position);

            // The navigation buttons are recognised only by these exact item names; renaming them
            // sends them to the toolbar-button branch.
            if (e.Item.Name == "backButton" || e.Item.Name == "forwardButton")
            {
                if (e.Item.Name == "forwardButton")
                {
                    if (!e.Item.Enabled)
                    {
                        renderer.SetParameters(VisualStyleElements.Navigation.Next.Disabled);
                    }
                    else
                    {
                        // Disabled is tested first and pressed before hover, so a pressed button
                        // under the cursor shows pressed, not hot.
                        if (e.Item.Pressed)
                            renderer.SetParameters(VisualStyleElements.Navigation.Next.Pressed);
                        else if (e.Item.Bounds.Contains(mousePosition))
                            renderer.SetParameters(VisualStyleElements.Navigation.Next.Hot);
                        else
                            renderer.SetParameters(VisualStyleElements.Navigation.Next.Normal);
                    }
                }
                else
                {
                    if (!e.Item.Enabled)
                    {
                        renderer.SetParameters(VisualStyleElements.Navigation.Previous.Disabled);
                    }
                    else
                    {
                        if (e.Item.Pressed)
                            renderer.SetParameters(VisualStyleElements.Navigation.Previous.Pressed);
                        else if (e.Item.Bounds.Contains(mousePosition))
                            renderer.SetParameters(VisualStyleElements.Navigation.Previous.Hot);
                        else
                            renderer.SetParameters(VisualStyleElements.Navigation.Previous.Normal);
                    }
                }

                // The glyph is drawn at its true theme size from the item's origin, not stretched.
                // For example, a 30x30 part in a 40x34 item covers only the top-left 30x30.
                Size backgroundSize = renderer.GetPartSize(e.Graphics, ThemeSizeType.True);
                Rectangle backgroundBounds = new Rectangle(Point.Empty, backgroundSize);
                renderer.DrawBackground(e.Graphics, backgroundBounds);
            }
            else
            {
                // Split and drop-down buttons are skipped because their own overrides below draw
                // them.
                if (!(e.Item is ToolStripSplitButton) && !(e.Item is ToolStripDropDownButton) &&
                    !(e.Item is ToolStripSeparator)) // We can not draw visual style for wide separator.
                {
                    if (!e.Item.Enabled)
                    {
                        renderer.SetParameters(VisualStyleElement.ToolBar.Button.Disabled);
                    }
                    else
                    {
                        if (e.Item.Pressed)
                            renderer.SetParameters(VisualStyleElement.ToolBar.Button.Pressed);
                        else if (e.Item.Bounds.Contains(mousePosition))
                            renderer.SetParameters(VisualStyleElement.ToolBar.Button.Hot);
                        else
                            renderer.SetParameters(VisualStyleElement.ToolBar.Button.Normal);
                    }

                    // Plain toolbar buttons, unlike the navigation glyphs, fill the item's whole
                    // size.
                    Rectangle backgroundBounds = new Rectangle(Point.Empty, e.Item.Size);
                    renderer.DrawBackground(e.Graphics, backgroundBounds);
                }
            }
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Hot is tested only when not pressed; there is no disabled branch here.
            ToolStripDropDownButton item = (ToolStripDropDownButton)e.Item;
            if (item.Pressed)
            {
                renderer.SetParameters(VisualStyleElement.ToolBar.DropDownButton.Pressed);
            }
            else
            {
                // Uses the item's Owner for the coordinate mapping, matching the strip that item
                // Bounds are relative to.
                Point mousePosition = item.Owner.PointToClient(Cursor.Position);
                if (item.Bounds.Contains(mousePosition))
                {
                    renderer.SetParameters(VisualStyleElement.ToolBar.DropDownButton.Hot);
                }
                else
                {
                    renderer.SetParameters(VisualStyleElement.ToolBar.DropDownButton.Normal);
                }
            }

            Rectangle backgroundBounds = new Rectangle(0, 0, item.Width, item.Height);
            renderer.DrawBackground(e.Graphics, backgroundBounds);
        }

        protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripSplitButton item = (ToolStripSplitButton)e.Item;
            // ButtonPressed covers only the main part; the arrow part's state is chosen separately
            // below.
            if (item.ButtonPressed)
            {
                renderer.SetParameters(VisualStyleElement.ToolBar.SplitButton.Pressed);
            }
            else
            {
                Point mousePosition = item.Owner.PointToClient(Cursor.Position);
                if (item.Bounds.Contains(mousePosition))
                {
                    renderer.SetParameters(VisualStyleElement.ToolBar.SplitButton.Hot);
                }
                else
                {
                    renderer.SetParameters(VisualStyleElement.ToolBar.SplitButton.Normal);
                }
            }

            // The main part spans ButtonBounds' width and height from the item's origin.
            Rectangle backgroundBounds = new Rectangle(0, 0, item.ButtonBounds.Width, item.ButtonBounds.Height);
            renderer.DrawBackground(e.Graphics, backgroundBounds);

            if (item.DropDownButtonPressed)
            {
                renderer.SetParameters(VisualStyleElement.ToolBar.SplitButtonDropDown.Pressed);
            }
            else
            {
                Point mousePosition = item.Owner.PointToClient(Cursor.Position);
                // Both hot tests use the whole item Bounds, so hovering either part lights both
                // halves.
                if (item.Bounds.Contains(mousePosition))
                {
                    renderer.SetParameters(VisualStyleElement.ToolBar.SplitButtonDropDown.Hot);
                }
                else
                {
                    renderer.SetParameters(VisualStyleElement.ToolBar.SplitButtonDropDown.Normal);
                }
            }

            // The arrow part starts where the main part ends. With ButtonBounds 24 wide and
            // DropDownButtonBounds 12 wide, it covers x 24 to 36.
            Rectangle dropDownButtonBackgroundBounds = new Rectangle(item.ButtonBounds.Width, 0, item.DropDownButtonBounds.Width, item.DropDownButtonBounds.Height);
            renderer.DrawBackground(e.Graphics, dropDownButtonBackgroundBounds);
        }
    }
}
