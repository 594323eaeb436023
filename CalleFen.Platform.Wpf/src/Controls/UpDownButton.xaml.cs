/*
 * A pair of buttons whose clicks are passed on as UpClick and DownClick events. It exposes each
 * button's enabled state and tooltip as properties. IntegerTextBox listens to these events and
 * sets UpEnabled and DownEnabled from its bounds.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CalleFen.Platform.Wpf.Controls
{
	public partial class UpDownButton : System.Windows.Controls.UserControl
	{
		public event EventHandler UpClick	= null;
		public event EventHandler DownClick = null;

		public bool UpEnabled
		{
			get { return this.btnIncrementValue.IsEnabled; }
			set { this.btnIncrementValue.IsEnabled = value; }
		}

		public bool DownEnabled
		{
			get { return this.btnDecrementValue.IsEnabled; }
			set { this.btnDecrementValue.IsEnabled = value; }
		}

		public UpDownButton()
		{
			this.InitializeComponent();
		}

		public string UpTooltip
		{
			get { return (string)this.btnIncrementValue.ToolTip; }
			set { this.btnIncrementValue.ToolTip = value; }
		}

		public string DownTooltip
		{
			get { return (string)this.btnDecrementValue.ToolTip; }
			set { this.btnDecrementValue.ToolTip = value; }
		}
		
		private void btnIncrementValue_Click(object sender, RoutedEventArgs e)
		{
			// With no subscribers a click does nothing. Handlers receive the inner button as
			// sender and EventArgs.Empty instead of the routed arguments.
			if (this.UpClick != null)
				this.UpClick(sender, EventArgs.Empty);
		}

		private void btnDecrementValue_Click(object sender, RoutedEventArgs e)
		{
			if (this.DownClick != null)
				this.DownClick(sender, EventArgs.Empty);
		}
	}
}
