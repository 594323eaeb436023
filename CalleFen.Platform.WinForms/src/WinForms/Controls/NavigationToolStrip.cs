using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.Controls
{
    /// <summary>
    /// Элемент управления, используемый для навигации по разделам системы.
    /// </summary>
    [ResDescription("NavigationToolStrip")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(NavigationToolStrip), "NavigationToolStrip.png")]
    public class NavigationToolStrip : ToolStrip
    {
        /// <summary>
        /// Ключи событиям панели навигации.
        /// </summary>
        private static class ControlEvents
        {
            /// <summary>
            /// Событие, возникающее при установке поставщика пути.
            /// </summary>
            public static readonly object PathProviderChanged = new object();
            /// <summary>
            /// Событие, возникающее при изменении текущего пути.
            /// </summary>
            public static readonly object PathChanged = new object();
        }

        /// <summary>
        /// Поставщик пути.
        /// </summary>
        private INavigationPathProvider pathProvider;
        /// <summary>
        /// Текущий путь.
        /// </summary>
        private NavigationPath currentPath;
        /// <summary>
        /// Управляет историей навигации.
        /// </summary>
        private NavigationHistory history;

        /// <summary>
        /// Размер кнопок "вперед" и "назад".
        /// </summary>
        private Size buttonSize;
        /// <summary>
        /// Возникает, если событие инициировано панелью навигации.
        /// </summary>
        private bool internalEvent;

        /// <summary>
        /// Кнопка "Назад".
        /// </summary>
        private ToolStripButton backButton;
        /// <summary>
        /// Кнопка "Вперед".
        /// </summary>
        private ToolStripButton forwardButton;
        /// <summary>
        /// Панель, отображающая текущий путь навигации
        /// </summary>
        private NavigationPathToolStrip pathToolStrip;
        /// <summary>
        /// Обертка для панели пути навигации, 
        /// которая включает панель навигации в перечень элементов панели пути навигации.
        /// </summary>
        private ToolStripControlHost pathToolStripHost;

        #region Init

        /// <summary>
        /// Конструктор.
        /// </summary>
        public NavigationToolStrip()
        {
            // The history is created before the child controls because they take this instance as
            // owner.
            this.history = new NavigationHistory(this);

            this.InitializeComponent();
        }

        #endregion

        #region PathProvider

        /// <summary>
        /// Возвращает или задает поставщика пути.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public INavigationPathProvider PathProvider
        {
            get { return this.pathProvider; }
            set
            {
                if (this.pathProvider != value)
                {
                    this.pathProvider = value;
                    OnPathProviderChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Событие, возникающее при установке поставщика пути.
        /// </summary>
        public event EventHandler PathProviderChanged
        {
            add { this.Events.AddHandler(ControlEvents.PathProviderChanged, value); }
            remove { this.Events.RemoveHandler(ControlEvents.PathProviderChanged, value); }
        }

        /// <summary>
        /// При переопределении в классе дочернего элемента, вызывает событие <see cref="PathProviderChanged"/> с указанием аргументов.
        /// </summary>
        /// <param name="e">Аргументы события <see cref="EventArgs"/>, которые содержат событие.</param>
        protected virtual void OnPathProviderChanged(EventArgs e)
        {
            // Clearing sets Path to null while internalEvent is false, so null may be added to the
            // history before the history is emptied.
            this.Clear();

            EventHandler eh = (EventHandler) this.Events[ControlEvents.PathProviderChanged];
            if (eh != null)
                eh(this, e);

            // После установки поставщика пути устанавливаем текущим корневой путь,
            // потом обновляется вся панель.
            this.internalEvent = true;
            try
            {
                this.Path = this.pathProvider != null ? this.pathProvider.RootPath : null;
            }
            finally
            {
                this.internalEvent = false;
            }
        }

        #endregion

        #region Path

        /// <summary>
        /// Возвращает или задает текущий путь.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NavigationPath Path
        {
            get { return this.currentPath; }
            set
            {
                if (this.currentPath != value)
                {
                    this.currentPath = value;
                    this.OnPathChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Событие, возникающее при изменении текущего пути.
        /// </summary>
        public event EventHandler PathChanged
        {
            add { this.Events.AddHandler(ControlEvents.PathChanged, value); }
            remove { this.Events.RemoveHandler(ControlEvents.PathChanged, value); }
        }

        /// <summary>
        /// При переопределении в классе дочернего элемента, вызывает событие <see cref="PathChanged"/> с указанием аргументов.
        /// </summary>
        /// <param name="e">Аргументы события <see cref="EventArgs"/>, которые содержат событие.</param>
        protected virtual void OnPathChanged(EventArgs e)
        {
            // Moves made by this control set internalEvent so that back and forward do not push
            // new entries into the history.
            if (!this.internalEvent)
            {
                this.history.Add(this.currentPath);
            }

            // The breadcrumb is updated before the buttons and before subscribers are notified, so
            // handlers see a consistent control.
            this.pathToolStrip.ChangePath(this.currentPath);

            this.UpdateControls();

            EventHandler eh = (EventHandler)this.Events[ControlEvents.PathChanged];
            if (eh != null)
                eh(this, e);
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Возвращает историю навигации.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NavigationHistory History
        {
            get { return this.history; }
        }

        /// <summary>
        /// Осуществляет переход к предыдущему посещенному разделу системы с соответствующим путем навигации.
        /// </summary>
        public void MoveBackward()
        {
            // The button's enabled state acts as the guard, so calls are ignored when
            // UpdateControls found nothing to go back to.
            if (this.backButton.Enabled)
            {
                this.internalEvent = true;
                try
                {
                    this.Path = this.history.MoveBack();
                }
                finally
                {
                    this.internalEvent = false;
                }
            }
        }

        /// <summary>
        /// Осуществляет переход к следующему посещенному разделу системы с соответствующим путем навигации.
        /// </summary>
        public void MoveForward()
        {
            if (this.forwardButton.Enabled)
            {
                this.internalEvent = true;
                try
                {
                    this.Path = this.history.MoveForward();
                }
                finally
                {
                    this.internalEvent = false;
                }
            }
        }

        #endregion

        #region ToolStrip

        /// <summary>
        /// При переопределении в классе дочернего элемента, обрабатывает изменение размера компонента управления.
        /// </summary>
        /// <param name="e">Аргументы события <see cref="EventArgs"/>, которые содержат событие.</param>
        protected override void OnResize(EventArgs e)
        {
            this.SuspendLayout();
            if (NavigationToolStripVisualStyleRenderer.IsSupported)
            {
                // The height fits one line of text plus 15 pixels, or the button plus 3, whichever
                // is larger.
                Size size = TextRenderer.MeasureText(new string(new char[] { ' ' }), this.Font);
                this.Height = Math.Max(size.Height + 15, this.buttonSize.Height + 3);
                // The top margin centres the buttons vertically in the new height.
                this.backButton.Margin = new Padding(1, (this.Height - this.buttonSize.Height) / 2, 0, 0);
                this.forwardButton.Margin = new Padding(2, (this.Height - this.buttonSize.Height) / 2, 0, 0);
            }

            // The path host takes all width left after the other items and their margins, minus
            // the host's right margin and one pixel.
            int maxWidth = this.Width - this.pathToolStripHost.Margin.Right - 1;
            foreach (ToolStripItem item in this.Items)
            {
                if (!item.Equals(this.pathToolStripHost))
                {
                    maxWidth -= item.Width + item.Margin.Left + item.Margin.Right;
                }
            }

            this.pathToolStripHost.Width = maxWidth;

            this.ResumeLayout(false);
            base.OnResize(e);
        }

        /// <summary>
        /// При переопределении в классе дочернего элемента, обрабатывает удаление элемента.
        /// </summary>
        /// <param name="e">Аргументы события <see cref="EventArgs"/>, которые содержат событие.</param>
        protected override void OnItemRemoved(ToolStripItemEventArgs e)
        {
            base.OnItemRemoved(e);

            // The back button, forward button and path host are put back at positions 0, 1 and 2
            // whenever removed, so they cannot be taken off the bar.
            if (e.Item.Equals(this.backButton))
            {
                this.Items.Insert(0, e.Item);
            }
            else if (e.Item.Equals(this.forwardButton))
            {
                this.Items.Insert(1, e.Item);
            }
            else if (e.Item.Equals(this.pathToolStripHost))
            {
                this.Items.Insert(2, e.Item);
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.backButton = new ToolStripButton();
            this.forwardButton = new ToolStripButton();
            this.pathToolStrip = new NavigationPathToolStrip(this);
            this.pathToolStripHost = new ToolStripControlHost(this.pathToolStrip);

            if (NavigationToolStripVisualStyleRenderer.IsSupported)
            {
                NavigationToolStripVisualStyleRenderer renderer = new NavigationToolStripVisualStyleRenderer();

                using (Graphics g = this.CreateGraphics())
                {
                    this.buttonSize = renderer.GetButtonSize(g);
                }

                this.Renderer = renderer;
            }
            else
            {
                this.buttonSize = new Size(29, 29);
                this.Renderer = new NavigationToolStripRenderer();
            }

            Size size = TextRenderer.MeasureText(new string(new char[] { ' ' }), this.Font);
            this.Height = Math.Max(size.Height + 15, this.buttonSize.Height + 3);

            // 
            // BackButton
            // 
            this.backButton.Name = "backButton";
            this.backButton.AutoSize = false;
            this.backButton.Size = this.buttonSize;
            if (!NavigationToolStripVisualStyleRenderer.IsSupported)
            {
                this.backButton.RightToLeftAutoMirrorImage = true;
                this.backButton.Image = Resources.Image_BackCommand;
                this.backButton.ImageScaling = ToolStripItemImageScaling.None;
                this.backButton.Margin = NavigationToolStripVisualStyleRenderer.IsSupported
                    ? new Padding(3, 2, 0, 0) : new
                    Padding(3, 1, 0, 0);
            }

            this.backButton.Enabled = false;
            this.backButton.Click += this.backButton_Click;

            // 
            // ForwardButton
            // 
            this.forwardButton.Name = "forwardButton";
            this.forwardButton.AutoSize = false;
            this.forwardButton.Size = this.buttonSize;
            if (!NavigationToolStripVisualStyleRenderer.IsSupported)
            {
                this.forwardButton.RightToLeftAutoMirrorImage = true;
                this.forwardButton.Image = Resources.Image_ForwardCommand;
                this.forwardButton.ImageScaling = ToolStripItemImageScaling.None;
                this.forwardButton.Margin = NavigationToolStripVisualStyleRenderer.IsSupported
                    ? new Padding(0, 2, 0, 0) : new Padding(0, 1, 0, 0);
            }

            this.forwardButton.Enabled = false;
            this.forwardButton.Click += this.forwardButton_Click;

            // 
            // PathToolStrip
            // 
            this.pathToolStrip.Name = "pathToolStrip";

            // 
            // PathToolStripHost
            // 
            this.pathToolStripHost.AutoSize = false;
            this.pathToolStripHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pathToolStripHost.Margin = new Padding(0, 3, 3, 0);

            this.GripStyle = ToolStripGripStyle.Hidden;

            this.LayoutStyle = ToolStripLayoutStyle.Flow;

            this.Items.Add(this.backButton);
            this.Items.Add(this.forwardButton);
            this.Items.Add(this.pathToolStripHost);

            this.ResumeLayout(false);
        }

        #endregion

        #region Support Routines

        private void Clear()
        {
            this.Path = null;
            this.history.Clear();
        }

        internal void UpdateControls()
        {
            // Back is possible only past the first entry; forward only while entries lie after the
            // current one.
            this.backButton.Enabled = this.history.CurrentIndex > 0;
            this.forwardButton.Enabled = (this.history.CurrentIndex + 1) < this.history.Count;
            this.Invalidate();
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            this.MoveBackward();
        }

        private void forwardButton_Click(object sender, EventArgs e)
        {
            this.MoveForward();
        }

        #endregion
    }
}
