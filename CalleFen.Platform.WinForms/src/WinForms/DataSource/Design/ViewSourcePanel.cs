/*
 * Panel that keeps an info text box across its top, sized to the height of its measured text, and
 * pushes the other child controls below it. UpdateLayout runs from InitLayout, from every OnLayout
 * and whenever InfoText changes. It measures through GetInfoBounds and GetLineHeight, which each
 * create and dispose a Graphics from the text box and use one shared StringFormat.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal partial class ViewSourcePanel : Panel
    {
        /// <summary>
        /// Shared by all panels; the flags count trailing spaces toward the measured size and do
        /// not clip the text.
        /// </summary>
        private static readonly StringFormat TextFormat;

        static ViewSourcePanel()
        {
            TextFormat = new StringFormat(StringFormat.GenericDefault);
            TextFormat.FormatFlags =
                StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
        }

        public ViewSourcePanel()
        {
            InitializeComponent();
        }

        [Localizable(true)]
        public string InfoText
        {
            get { return txtInfo.Text; }
            set
            {
                // Only a real change to the text triggers a repaint and a new layout.
                if (txtInfo.Text != value)
                {
                    txtInfo.Text = value;
                    txtInfo.Invalidate();
                    UpdateLayout();
                }
            }
        }

        protected override void InitLayout()
        {
            base.InitLayout();
            UpdateLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            UpdateLayout();
        }

        private void UpdateLayout()
        {
            // How far the text box's bottom moved; controls enumerated before txtInfo see 0.
            int anchorOffset = 0;
            int lineHeight = GetLineHeight();

            Rectangle infoBounds = GetInfoBounds();

            foreach (Control control in Controls)
            {
                if (control.Equals(txtInfo))
                {
                    // The height is at least one line, so empty text still keeps one line's room.
                    // Example: if the old bottom was 20 and the text now measures 40, the offset
                    // is 20 and the box grows to 40.
                    anchorOffset = Math.Max(infoBounds.Bottom, lineHeight) - txtInfo.Bottom;
                    control.SetBounds(infoBounds.X, infoBounds.Y, infoBounds.Width, Math.Max(infoBounds.Bottom, lineHeight));
                }
                else
                {
                    // Other controls keep their left edge and width. Their top moves by
                    // anchorOffset but never rises above the info text, and their height is capped
                    // at the client height minus the text box height. Example: with an offset of
                    // 20, a control at top 50 moves to 70.
                    control.SetBounds(
                        control.Left,
                        Math.Max(infoBounds.Bottom, control.Top + anchorOffset),
                        control.Width,
                        Math.Min(control.Height, ClientRectangle.Height - txtInfo.Height));
                }
            }
        }

        /// <summary>
        /// Text wraps at the panel width less the text box's left and right margins; the height is
        /// rounded to an int, and the rectangle spans the full client width from its top-left
        /// corner.
        /// </summary>
        private Rectangle GetInfoBounds()
        {
            SizeF textSize;
            Rectangle infoBounds;
            using (Graphics graphics = txtInfo.CreateGraphics())
            {
                textSize = graphics.MeasureString(
                    txtInfo.Text, txtInfo.Font, Width - (txtInfo.Margin.Left + txtInfo.Margin.Right), TextFormat);

                infoBounds = new Rectangle(
                    ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width, Convert.ToInt32(textSize.Height));
            }
            return infoBounds;
        }

        /// <summary>
        /// One line's height is the measured height of a single "0" at the same width and format.
        /// </summary>
        private int GetLineHeight()
        {
            SizeF lineBounds;
            using (Graphics graphics = txtInfo.CreateGraphics())
            {
                lineBounds = graphics.MeasureString(
                    "0", txtInfo.Font, Width - (txtInfo.Margin.Left + txtInfo.Margin.Right), TextFormat);
            }
            return Convert.ToInt32(lineBounds.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
