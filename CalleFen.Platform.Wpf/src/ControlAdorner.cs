/*
 * Hosts one Control as the only visual child of an adorner drawn over another element. Setting
 * Child swaps that visual child. Layout measures the child, then arranges it to cover the adorned
 * element's rendered size. Hit testing is off unless a caller turns it back on.
 */
namespace CalleFen.Platform.Wpf
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;
	
	/// <summary>
	///	Allows injecting a UIElement in an Adorner.
	/// </summary>
	public class ControlAdorner : Adorner
	{
		private Control child;

		public ControlAdorner(UIElement adornedElement) : base(adornedElement)
		{
			//By default we don't want the element to be hit
			//testable.
			IsHitTestVisible = false;
		}

		protected override int VisualChildrenCount
		{
			// Always reports one child, so GetVisualChild(0) returns null while Child is unset.
			get { return 1; }
		}

		protected override Visual GetVisualChild(int index)
		{
			if (index != 0)
				throw new ArgumentOutOfRangeException();
			
			return child;
		}

		public Control Child
		{
			get { return child; }
			set
			{
				if (child != null)
					RemoveVisualChild(child);
					
				child = value;
				
				if (child != null)
					AddVisualChild(child);
			}
		}

		protected override Size MeasureOverride(Size constraint)
		{
			// Child must be set before layout runs, because measure and arrange call it directly.
			child.Measure(constraint);
			return child.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// The child is placed at the origin and sized to the adorned element, not to
			// finalSize.
			child.Arrange(new Rect(new Point(), AdornedElement.RenderSize));
			return new Size(child.ActualWidth, child.ActualHeight);
		}
	}
}
