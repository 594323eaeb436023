/*
 * Shows a System.Drawing.Color as a rounded swatch made of two rectangles, colorRect and
 * substrateRect. The fill and stroke of those rectangles are bound one way to the control's own
 * Color property, and each binding turns the color into a gradient brush through a private
 * converter. Setting Size changes the width, height, stroke thickness and corner radii together,
 * so they keep the same proportions. The constructor must call InitializeComponent first, because
 * both SetBinding and Size use those rectangles.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using Color = System.Drawing.Color;

namespace CalleFen.Platform.Wpf.Controls
{
	public partial class ColorLabelControl : Label
	{
		public static DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(ColorLabelControl));

		public Color Color
		{
			get { return (Color)this.GetValue(ColorProperty); }
			set { this.SetValue(ColorProperty, value); }
		}

		private double size;
		public double Size
		{
			get { return this.size; }
			set
			{
				// Values below 16 are ignored without error, so the previous size stays. For
				// example, Size = 32 gives a stroke of 2 and corner radii of 8.
				if (value < 16)
					return;

				this.size = value;
				this.Width = value;
				this.Height = value;

				this.colorRect.StrokeThickness = value / 16;
				this.colorRect.RadiusX = value / 4;
				this.colorRect.RadiusY = value / 4;

				this.substrateRect.StrokeThickness = value / 16;
				this.substrateRect.RadiusX = value / 4;
				this.substrateRect.RadiusY = value / 4;
			}
		}


		public ColorLabelControl()
		{
			this.InitializeComponent();

			this.SetBinding();

			this.Size = 16;
		}

		private void SetBinding()
		{
			Binding binding = new Binding("Color");
			binding.Mode = BindingMode.OneWay;
			binding.Source = this;
			binding.Converter = new ColorToBackgroundBrushConverter();

			// The fill uses the vertical gradient brush, and both strokes use the darker radial
			// brush built below.
			BindingOperations.SetBinding(this.colorRect, Shape.FillProperty, binding);


			binding = new Binding("Color");
			binding.Mode = BindingMode.OneWay;
			binding.Source = this;
			binding.Converter = new ColorToBorderBrushConverter();

			// The same binding object serves the stroke of both rectangles, so the two outlines
			// always match.
			BindingOperations.SetBinding(this.colorRect, Shape.StrokeProperty, binding);
			BindingOperations.SetBinding(this.substrateRect, Shape.StrokeProperty, binding);
		}

		private class ColorToBackgroundBrushConverter : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				// Both the drawing and the media Color types are accepted. Any other value,
				// including null, returns null, so no brush is set.
				if (value is Color)
				{
					Color color = (Color)value;

					return CreateBackgroundBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
				}
				else if (value is System.Windows.Media.Color)
				{
					return CreateBackgroundBrush((System.Windows.Media.Color)value);
				}
				else
					return null;
			}

			public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				throw new NotSupportedException();
			}

			private LinearGradientBrush CreateBackgroundBrush(System.Windows.Media.Color color)
			{
				// Goes from the color at the top to a darker copy at the bottom. Each channel
				// drops by 20 and stops at 0, while alpha is kept. For example, R=200 becomes 180
				// and R=10 becomes 0.
				return new LinearGradientBrush()
				{
					StartPoint = new System.Windows.Point(0, 0),
					EndPoint = new System.Windows.Point(0, 1),

					GradientStops =
					{
						new GradientStop(color, 0),
						new GradientStop(System.Windows.Media.Color.FromArgb(color.A,
							color.R > 20 ? ((byte)(color.R - 20)) : (byte)0,
							color.G > 20 ? ((byte)(color.G - 20)) : (byte)0,
							color.B > 20 ? ((byte)(color.B - 20)) : (byte)0), 1)
					}
				};
			}
		}

		private class ColorToBorderBrushConverter : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				if (value is Color)
				{
					Color color = (Color)value;

					return CreateBorderBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
				}
				else if (value is System.Windows.Media.Color)
				{
					return CreateBorderBrush((System.Windows.Media.Color)value);
				}
				else
					return null;
			}

			/// <summary>
			/// Both converters are used only by one-way bindings, so converting back is never
			/// supported.
			/// </summary>
			public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				throw new NotSupportedException();
			}

			private RadialGradientBrush CreateBorderBrush(System.Windows.Media.Color color)
			{
				// The transparent stop at 0.716 leaves the centre clear. The darker color, with
				// each channel 60 lower and floored at 0, fills the ring from 0.793 out to the
				// edge.
				return new RadialGradientBrush()
				{
					SpreadMethod = GradientSpreadMethod.Reflect,
					GradientStops =
					{
						new GradientStop(System.Windows.Media.Color.FromArgb(color.A,
							color.R > 60 ? ((byte)(color.R - 60)) : (byte)0,
							color.G > 60 ? ((byte)(color.G - 60)) : (byte)0,
							color.B > 60 ? ((byte)(color.B - 60)) : (byte)0), 1),
						new GradientStop(System.Windows.Media.Color.FromArgb(color.A,
							color.R > 60 ? ((byte)(color.R - 60)) : (byte)0,
							color.G > 60 ? ((byte)(color.G - 60)) : (byte)0,
							color.B > 60 ? ((byte)(color.B - 60)) : (byte)0), 0.793),
						new GradientStop(System.Windows.Media.Colors.Transparent, 0.716)
					}
				};
			}
		}
	}
}
