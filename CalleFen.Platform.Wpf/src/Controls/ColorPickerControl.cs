/*
 * A combo box whose items are its Palette array, bound one way to ItemsSource, with fifteen named
 * colors as the default. Reading SelectedColor unboxes the selected item. Writing it selects the
 * palette entry whose ARGB value matches.
 */
using System.Windows;
using System.Windows.Data;
using System.Drawing;
using System.Windows.Controls;

namespace CalleFen.Platform.Wpf.Controls
{
	public partial class ColorPickerControl : ComboBox
	{
		public static DependencyProperty PaletteProperty = DependencyProperty.Register("Palette", typeof(Color[]), typeof(ColorPickerControl));

		public Color[] Palette
		{
			get { return (Color[])this.GetValue(PaletteProperty); }
			set { this.SetValue(PaletteProperty, value); }
		}

		public Color SelectedColor
		{
			get { return (Color)this.SelectedItem; }
			set { this.SelectColor(value); }
		}

		public ColorPickerControl()
		{
			this.InitializeComponent();

			this.SetBinding();

			// This runs after SetBinding, so the default palette reaches ItemsSource through the
			// binding.
			this.Palette = defaultPalette;
		}

		private void SetBinding()
		{
			Binding binding = new Binding("Palette");
			binding.Mode = BindingMode.OneWay;
			binding.Source = this;

			BindingOperations.SetBinding(this, ItemsSourceProperty, binding);
		}

		private void SelectColor(Color color)
		{
			// System.Drawing.Color equality also compares the color's name. Matching on ToArgb
			// lets an unnamed Color.FromArgb(255, 0, 0) select Color.Red.
			int colorArgbValue = color.ToArgb();

			foreach (Color paletteColor in Items)
			{
				if (paletteColor.ToArgb() == colorArgbValue)
				{
					this.SelectedItem = paletteColor;
					return;
				}
			}

			// This is reached only when no palette entry has the same ARGB value.
			Error.ArgumentOutOfRange("color", null);
		}

		private static Color[] defaultPalette = new Color[] { Color.LightGray, Color.Gray, Color.Black,
			Color.DarkOrange, Color.Yellow, Color.SaddleBrown, Color.Pink, Color.Red, Color.DarkRed,
			Color.LightGreen, Color.YellowGreen, Color.Green, Color.LightBlue, Color.Blue, Color.DarkBlue };
	}
}
