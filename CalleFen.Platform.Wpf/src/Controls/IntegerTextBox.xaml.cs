/*
 * An integer entry field: a text box with up and down buttons, plus Value, MinValue and MaxValue
 * dependency properties. Coercion clamps Value into the bounds and writes the result into the
 * text. The changed callbacks keep the bounds ordered and enable or disable each button at its
 * limit. Typed text becomes Value only when focus is lost or Return is released, through
 * ParseValue.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace CalleFen.Platform.Wpf.Controls
{
	public partial class IntegerTextBox : UserControl
	{
		public static DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int?), typeof(IntegerTextBox),
			new PropertyMetadata(null, new PropertyChangedCallback(OnMaxValuePropertyChanged)));

		private static void OnMaxValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			int? maxValue = (int?)e.NewValue;
			IntegerTextBox textBox = sender as IntegerTextBox;

			// A null maximum removes the limit. Otherwise a minimum above
			// it is pulled down to match, and then Value is lowered.
			if (textBox != null && maxValue != null && maxValue.HasValue)
			{
				if (textBox.MinValue != null && textBox.MinValue.HasValue && maxValue < textBox.MinValue)
					textBox.MinValue = maxValue;

				if (maxValue < textBox.Value)
					textBox.Value = maxValue.Value;
			}

			// A null maximum leaves the up button enabled. Otherwise it is enabled only while
			// Value is below the maximum.
			if (textBox != null)
				textBox.btnIncDec.UpEnabled = maxValue == null || textBox.Value < maxValue.Value;
		}

		public int? MaxValue
		{
			get { return (int?)GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty, value); }
		}

		public static DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(int?), typeof(IntegerTextBox),
			new PropertyMetadata(null, new PropertyChangedCallback(OnMinValuePropertyChanged)));

		private static void OnMinValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			int? minValue = (int?)e.NewValue;
			IntegerTextBox textBox = sender as IntegerTextBox;

			// Mirrors the maximum handler. A null minimum removes the lower limit, and a maximum
			// below the new minimum is raised to match it.
			if (textBox != null && minValue != null && minValue.HasValue)
			{
				if (textBox.MaxValue != null && textBox.MaxValue.HasValue && minValue > textBox.MaxValue)
					textBox.MaxValue = minValue;

				if (minValue > textBox.Value)
					textBox.Value = minValue.Value;
			}

			if (textBox != null)
				textBox.btnIncDec.DownEnabled = minValue == null || textBox.Value > minValue.Value;
		}

		public int? MinValue
		{
			get { return (int?)GetValue(MinValueProperty); }
			set { SetValue(MinValueProperty, value); }
		}

		public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(IntegerTextBox),
			new PropertyMetadata(0, new PropertyChangedCallback(OnValuePropertyChanged), new CoerceValueCallback(CoerceValuePropertyChanged)));

		private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			int value = (int)e.NewValue;
			IntegerTextBox textBox = sender as IntegerTextBox;

			if (textBox != null)
			{
				// For example, with MinValue 0 and Value 0, the down button is disabled.
				textBox.btnIncDec.DownEnabled = textBox.MinValue == null || textBox.MinValue.HasValue && value > textBox.MinValue.Value;
				textBox.btnIncDec.UpEnabled = textBox.MaxValue == null || textBox.MaxValue.HasValue && value < textBox.MaxValue.Value;
			}
		}

		/// <summary>
		/// Runs on every set of Value, before the changed callback. The value is clamped first to
		/// the minimum and then to the maximum. For example, with bounds 1 and 10, setting 15
		/// stores 10 and shows "10".
		/// </summary>
		private static object CoerceValuePropertyChanged(DependencyObject sender, object e)
		{
			int value = (int)e;
			IntegerTextBox textBox = sender as IntegerTextBox;

			if (textBox != null)
			{
				if (textBox.MinValue != null && textBox.MinValue.HasValue && value < textBox.MinValue.Value)
					value = textBox.MinValue.Value;

				if (textBox.MaxValue != null && textBox.MaxValue.HasValue && value > textBox.MaxValue.Value)
					value = textBox.MaxValue.Value;
			}

			// The text is rewritten even when the clamped value equals the current one and no
			// change callback fires. This puts back a clamped number in place of whatever was
			// typed.
			textBox.txtValue.Text = value.ToString();

			return value;
		}

		public int Value
		{
			get { return (int)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public bool WithButtons
		{
			get { return this.btnIncDec.Visibility == Visibility.Visible; }
			set { this.btnIncDec.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
		}

		public IntegerTextBox()
		{
			this.InitializeComponent();

			this.WithButtons = true;
			// Setting Value here runs coercion, which fills the text box with the initial number.
			this.Value = 0;
		}

		private void btnIncDec_DownClick(object sender, EventArgs e)
		{
			// Both steps go through coercion, so Value stays within the bounds even if a button is
			// still enabled.
			this.Value--;
		}

		private void btnIncDec_UpClick(object sender, EventArgs e)
		{
			this.Value++;
		}


		private void txtValue_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Allowed keys are digits, keypad digits, minus only at the start, End through Right,
			// Backspace, Delete and Tab. Space and Return are always blocked here; Return is handled on
			// key up.
			e.Handled = (e.Key < Key.D0 || e.Key > Key.D9) &&
				(e.Key < Key.NumPad0 || e.Key > Key.NumPad9) &&
				!(e.Key == Key.OemMinus && this.txtValue.CaretIndex == 0) &&
				!(e.Key >= Key.End && e.Key <= Key.Right) &&
				e.Key != Key.Back &&
				e.Key != Key.Tab &&
				e.Key != Key.Delete ||
				e.Key == Key.Space ||
				e.Key == Key.Return;
		}

		/// <summary>
		/// Height is NaN when it is not set explicitly, and then the font size is left alone.
		/// </summary>
		private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (!Double.IsNaN(this.Height))
				this.txtValue.FontSize = this.Height / 2;
		}

		/// <summary>
		/// Parsing runs on both focus-loss events, and a second parse of the same text sets the
		/// same value again.
		/// </summary>
		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);
			this.ParseValue();
		}

		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
			this.ParseValue();
		}

		/// <summary>
		/// Text that does not parse, such as "" or "-", falls back to MinValue or 0. For example,
		/// "-" with MinValue 3 gives 3. A parsed number is still clamped by coercion.
		/// </summary>
		private void ParseValue()
		{
			int value;

			if (int.TryParse(this.txtValue.Text, out value))
				this.Value = value;
			else
				this.Value = this.MinValue ?? default(int);
		}

		private void txtValue_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.ParseValue();
			}
		}
	}
}
