/*
 * An abstract text box that stores a selected Guid and shows text derived from it, with a button
 * on its right edge. Derived classes supply the chooser dialog (ChooseValue) and the Guid-to-text
 * mapping (GetTextValue). Setting Value writes the text, underlines the font, marks the value as
 * resolved and raises ValueChanged. Any later text change removes the underline and clears
 * ValueResolved, so the underline shows whether the visible text still matches Value. The editable
 * area is narrowed with EM_SETRECT so text stays clear of the button, and a tooltip repeats the
 * text when the mouse is over that area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;

using CalleFen.Platform.Interop;
using CalleFen.Platform.WinForms.DataSource;

namespace CalleFen.Platform.WinForms.Controls
{
    /// <summary>
    /// Элемент управления, позволяющий выбрать одно значение из списка
    /// </summary>
    public abstract class ChooseBox : TextBox
    {
        /// <summary>
        /// Unique key objects for the control's Events list, so a handler slot exists only once
        /// something subscribes.
        /// </summary>
        private static class ControlEvents
        {
            public static readonly object ValueChanged = new object();
            public static readonly object ValueFormatting = new object();
        }

        /// <summary>
        /// Constants, so the constructor and the DefaultValue attributes use the same values and
        /// the designer does not serialize them.
        /// </summary>
        private static class Defaults
        {
            public const string SearchDelimiter = " ";
            public const bool SearchSubstring = false;
            public const bool HideNotAvailable = false;
        }

        /// <summary>
        /// Backing field for Value; it keeps the last assigned Guid even after the user edits the
        /// text.
        /// </summary>
        private Guid selectedId;
        private string formatString;
        /// <summary>
        /// True only between a Value assignment and the next text change that drops the underline.
        /// </summary>
        private bool valueResolved;
        /// <summary>
        /// Keeps OnMouseMove from calling Show again on every move while the tooltip is up; it is
        /// reset on mouse leave.
        /// </summary>
        private bool toolTipShown;

        private SplitButton splitButton;
        private ToolTip toolTip;
        private System.ComponentModel.IContainer components;

        protected ChooseBox()
        {
            this.InitializeComponent();
            this.SearchDelimiter = Defaults.SearchDelimiter;
            this.SearchSubstring = Defaults.SearchSubstring;
            this.HideNotAvailable = Defaults.HideNotAvailable;
        }

        /// <summary>
        /// Отобразить диалоговое окно выбора значения
        /// </summary>
        /// <param name="quickSearch">Режим быстрого поиска - указывает, что нужно автоматически проводить поиск по шаблону введенному пользователя</param>
        public abstract void ChooseValue(bool quickSearch);

        /// <summary>
        /// Получить текст для конкретного идентификатора
        /// </summary>
        /// <remarks>
        /// Метод должен внутри себя применять строку форматирования
        /// </remarks>
        /// <param name="selectedId">Идентификатор</param>
        /// <returns>Текст</returns>
        protected abstract string GetTextValue(Guid selectedId);

        /// <summary>
        /// Меню со списком команд. Присутствует только для элемента управления, который поддерживает возможность выбора нескольких значений
        /// </summary>
        [DefaultValue(null)]
        [ResDescription("ChooseBox_CommandMenuStrip")]
        [ResCategory("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ContextMenuStrip CommandMenuStrip
        {
            // The menu is stored on the button itself; when it is non-null, splitButton_Click no
            // longer opens the chooser.
            get { return this.splitButton.ContextMenuStrip; }
            set { this.splitButton.ContextMenuStrip = value; }
        }

        /// <summary>
        /// Строка форматирования текста в формате .NET Framework
        /// </summary>
        [ResDescription("ChooseBox_FormatString")]
        [ResCategory("Data")]
        [DefaultValue(null)]
        public string FormatString
        {
            get { return this.formatString; }
            set
            {
                // The text is re-rendered only on a real change. Only the text is refreshed, not
                // Value, so if the text differs OnTextChanged removes the underline and clears
                // ValueResolved.
                if (this.formatString != value)
                {
                    this.formatString = value;
                    this.SetText(this.GetTextValue(this.Value));
                }
            }
        }

        /// <summary>
        /// Разделитель для нескольких шаблонов для полнотекстового поиска
        /// </summary>
        [ResCategory("Behavior")]
        [DefaultValue(Defaults.SearchDelimiter)]
        [ResDescription("ChooseBox_SearchDelimiter")]
        public string SearchDelimiter { get; set; }

        /// <summary>
        /// Осуществлять поиск по подстроке
        /// </summary>
        [ResDescription("ChooseBox_SearchSubstring")]
        [ResCategory("Behavior")]
        [DefaultValue(Defaults.SearchSubstring)]
        public bool SearchSubstring { get; set; }

        /// <summary>
        /// Не отображать значения, к которым текущий пользователь не имеет доступа (или которые были удалены)
        /// </summary>
        [ResDescription("ChooseBox_HideNotAvailable")]
        [ResCategory("Behavior")]
        [DefaultValue(Defaults.HideNotAvailable)]
        public bool HideNotAvailable { get; set; }

        /// <summary>
        /// Заголовок формы выбора значения
        /// </summary>
        [ResDescription("ChooseBox_Caption")]
        [ResCategory("Behavior")]
        [DefaultValue(null)]
        public string Caption { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // Only clearing is accepted: null or empty resets the selection through Value, and
                // any other text throws.
                if (!string.IsNullOrEmpty(value))
                    throw new NotSupportedException();

                this.Value = Guid.Empty;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid Value
        {
            get { return this.selectedId; }
            set
            {
                // Order matters. SetText raises OnTextChanged, which clears valueResolved if the
                // old font was underlined. valueResolved is set to true only afterwards, so it
                // ends up true. The underline is applied after the text, so that same call does
                // not strip it.
                this.SetText(this.GetTextValue(value));
                this.Font = new Font(this.Font, FontStyle.Underline);

                // Устанавливать свойство ValueResolved перед свойством Value!
                this.valueResolved = true;
                // ValueChanged fires only for a different Guid. Re-assigning the same Guid still
                // refreshes the text and the underline.
                if (this.selectedId != value)
                {
                    this.selectedId = value;
                    this.OnValueChanged(this, EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ValueResolved
        {
            get { return this.valueResolved; }
        }

        [ResCategory("PropertyChanged")]
        [ResDescription("ChooseBox_ValueChanged")]
        public event EventHandler ValueChanged
        {
            add { this.Events.AddHandler(ControlEvents.ValueChanged, value); }
            remove { this.Events.RemoveHandler(ControlEvents.ValueChanged, value); }
        }

        /// <summary>
        /// Invokes the delegate stored under the ValueChanged key, always passing this control as
        /// sender whatever sender argument it was given.
        /// </summary>
        protected virtual void OnValueChanged(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[ControlEvents.ValueChanged] as EventHandler;
            if (eh != null)
                eh(this, e);
        }

        [ResCategory("Behavior")]
        [ResDescription("ChooseBox_ValueFormatting")]
        public event EventHandler<DataItemFormattingEventArgs> ValueFormatting
        {
            add { this.Events.AddHandler(ControlEvents.ValueFormatting, value); }
            remove { this.Events.RemoveHandler(ControlEvents.ValueFormatting, value); }
        }

        /// <summary>
        /// Raises ValueFormatting in the same way as OnValueChanged, with this control as sender.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        protected virtual void OnValueFormatting(object sender, DataItemFormattingEventArgs e)
        {
            EventHandler<DataItemFormattingEventArgs> eh = this.Events[ControlEvents.ValueFormatting] as EventHandler<DataItemFormattingEventArgs>;
            if (eh != null)
                eh(this, e);
        }

        /// <summary>
        /// The single path for programmatic text updates. It writes base.Text directly, bypassing
        /// the Text override that only allows clearing.
        /// </summary>
        protected virtual void SetText(string text)
        {
            base.Text = text;
        }

        #region UI Behavior

        // Метод, используемый для отображения текста в два приема: 
        // 1. Вначале при запросе GetTextValue отображается UserName
        // 2. Уже когда файбер вычитает данные, выполняется вызов SetText с правильным значением
        protected override void OnTextChanged(EventArgs e)
        {
            // Снятие подчеркивания при изменении текста
            if (this.Font.Style == FontStyle.Underline)
            {
                // The check compares the style exactly with Underline, so a font with Underline
                // combined with another style would not be reset here.
                this.Font = new Font(this.Font, FontStyle.Regular);
                this.valueResolved = false;
            }
            base.OnTextChanged(e);
        }

        #region Обработчики для всплывающих подсказок

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!this.toolTipShown)
            {
                // The area excludes the button, so hovering over the button shows no tooltip.
                if (this.GetTooltipRect().Contains(e.Location))
                {
                    this.toolTip.Show(this.Text, this);
                    this.toolTipShown = true;
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            Rectangle toolTipRect = this.GetTooltipRect();
            // The cursor position is read here because the enter event carries no location; it is
            // converted from screen to client coordinates.
            Point pos = this.PointToClient(Control.MousePosition);

            if (toolTipRect.Contains(pos))
            {
                this.toolTip.Show(this.Text, this);
                this.toolTipShown = true;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.toolTip.Hide(this);
            this.toolTipShown = false;
            base.OnMouseLeave(e);
        }

        #endregion

        protected override void OnClientSizeChanged(EventArgs e)
        {
            // EM_SETRECT sets the edit control's formatting rectangle. It is sent whenever the
            // computed area differs from the client rectangle, which keeps the text inside the
            // computed area after each resize.
            Rectangle rect = this.GetPreferredTextRect();
            if (this.ClientRectangle != rect)
            {
                NativeMethods.RECT nr = new NativeMethods.RECT { top = rect.Top, left = rect.Left, bottom = rect.Bottom, right = rect.Right };
                NativeMethods.SendMessage(new System.Runtime.InteropServices.HandleRef(this, this.Handle), NativeMethods.EM_SETRECT, IntPtr.Zero, ref nr);
            }

            base.OnClientSizeChanged(e);
        }

        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+K opens the chooser in quick-search mode, using the typed text as the pattern.
            if (keyData == (Keys.Control | Keys.K))
            {
                this.ChooseValue(true);
                return true;
            }
            else if (keyData == (Keys.Control | Keys.J))
            {
                // Ctrl+J runs the same quick search with substring matching forced on. The
                // previous SearchSubstring value is restored after ChooseValue returns.
                bool ss = this.SearchSubstring;
                this.SearchSubstring = true;
                this.ChooseValue(true);
                this.SearchSubstring = ss;
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                // components owns the tooltip. The button is a child in Controls and is disposed
                // by the base Control disposal.
                this.components.Dispose();
                this.components = null;
            }
            base.Dispose(disposing);
        }

        #region Методы для расчета области отображения внутри элемента панели

        // Область видимости элементов управления TextBox зависит как от отступов, 
        // заданных свойствами Margin и Padding, так и от размера шрифта, заданного в Windows. 
        // Шрифты, которые отображаются на основе сглаживания текста (например Segoe UI) 
        // отображаются выше по сравнению со шрифтами, которые отображаются без сглаживания
        private Rectangle GetPreferredTextRect()
        {
            // Example: Height 24 and PreferredHeight 20 give top 2. A client width of 150, a
            // button width of 20 and a border of 1 give right 129. The result is (0, 2, 129, 20),
            // with Bottom 22, so the text is centred vertically.
            int contentHeight = this.PreferredHeight;
            int top = (this.Height - contentHeight) / 2;
            int left = this.ClientRectangle.Left;
            int right = this.ClientRectangle.Right - this.splitButton.Width - SystemInformation.BorderSize.Width;

            // Rectangle takes a width, not a right edge. Using right as the width holds because
            // ClientRectangle.Left is 0.
            return new Rectangle(left, top, right, contentHeight);
        }

        private Rectangle GetTooltipRect()
        {
            // Covers the full client height, unlike the text area, so the tooltip appears anywhere
            // left of the button.
            int height = this.ClientRectangle.Height;
            int top = this.ClientRectangle.Top;
            int left = this.ClientRectangle.Left;
            int right = this.ClientRectangle.Right - this.splitButton.Width - SystemInformation.BorderSize.Width;

            return new Rectangle(left, top, right, height);
        }

        #endregion

        #region Обработчики для вложенных элементов

        private void splitButton_Click(object sender, EventArgs e)
        {
            // With a command menu attached, clicking the button does nothing here, and the chooser
            // is reached through the keyboard shortcuts.
            if (this.CommandMenuStrip == null)
            {
                this.ChooseValue(false);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Creates the tooltip inside components, and lays out the button from the ChooseBox
        /// resources. SplitMode is false, so the button acts as a single button, and it is added as
        /// a child of the text box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseBox));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.splitButton = new SplitButton();
            this.SuspendLayout();
            // 
            // splitButton
            // 
            resources.ApplyResources(this.splitButton, "splitButton");
            this.splitButton.Name = "splitButton";
            this.splitButton.SplitMode = false;
            this.splitButton.UseVisualStyleBackColor = true;
            this.splitButton.Click += new System.EventHandler(this.splitButton_Click);
            // 
            // ChooseBox
            // 
            this.Controls.Add(this.splitButton);
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
    }
}
