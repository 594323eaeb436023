/*
 * Names the theme elements that the navigation strips draw with, each as a class name plus a part
 * and a state passed to VisualStyleElement.CreateElement. Every property creates a new element on
 * each read, and nothing is cached. Creating an element does not check the current theme. A
 * VisualStyleRenderer built from an element the theme lacks throws, so
 * VisualStyleRenderer.IsElementDefined tells whether it can be drawn.
 */
using System.Windows.Forms.VisualStyles;

namespace CalleFen.Platform.WinForms.VisualStyles
{
	/// <summary>
	/// The theme elements (class, part, state) of the explorer-style navigation bar that the
	/// navigation tool strips draw with: the back and forward buttons, the rebar behind them, the
	/// address band and the breadcrumb bar with its tool bar buttons.
	/// </summary>
	internal static class VisualStyleElements
	{
		public static class Navigation
		{
			/// <summary>
			/// Shared by Previous and Next, which differ only in part number: 1 for Previous and 2
			/// for Next. In both, the state runs 1 to 4 from Normal to Disabled.
			/// </summary>
			private const string ClassName = "Navigation";

			public static class Previous
			{
				public static VisualStyleElement Normal { get { return VisualStyleElement.CreateElement(ClassName, 1, 1); } }
				public static VisualStyleElement Hot { get { return VisualStyleElement.CreateElement(ClassName, 1, 2); } }
				public static VisualStyleElement Pressed { get { return VisualStyleElement.CreateElement(ClassName, 1, 3); } }
				public static VisualStyleElement Disabled { get { return VisualStyleElement.CreateElement(ClassName, 1, 4); } }
			}

			public static class Next
			{
				public static VisualStyleElement Normal { get { return VisualStyleElement.CreateElement(ClassName, 2, 1); } }
				public static VisualStyleElement Hot { get { return VisualStyleElement.CreateElement(ClassName, 2, 2); } }
				public static VisualStyleElement Pressed { get { return VisualStyleElement.CreateElement(ClassName, 2, 3); } }
				public static VisualStyleElement Disabled { get { return VisualStyleElement.CreateElement(ClassName, 2, 4); } }
			}
		}

		public static class NavigationRebar
		{
			public static class Background
			{
				/// <summary>
				/// The class name is passed as written, "::" included, and this element is asked
				/// for with state 0.
				/// </summary>
				public static VisualStyleElement Normal { get { return VisualStyleElement.CreateElement("Navigation::Rebar", 6, 0); } }
			}
		}

		public static class AddressBand
		{
			public static class Background
			{
				/// <summary>
				/// AddressBand and BreadcrumbBar pass their class names directly rather than
				/// through a shared constant.
				/// </summary>
				public static VisualStyleElement Normal { get { return VisualStyleElement.CreateElement("AddressBand", 1, 1); } }
				public static VisualStyleElement Hot { get { return VisualStyleElement.CreateElement("AddressBand", 1, 2); } }
			}
		}

		public static class BreadcrumbBar
		{
			public static class Border
			{
				public static VisualStyleElement Normal { get { return VisualStyleElement.CreateElement("BreadcrumbBar", 1, 1); } }
			}
		}

		public static class BreadcrumbBarToolbar
		{
			/// <summary>
			/// Button, SplitButton and SplitButtonDropDown use parts 1, 3 and 4 of this class. In
			/// each of them, states 1 to 3 are Normal, Hot and Pressed.
			/// </summary>
			private const string ClassName = "BreadcrumbBar::Toolbar";

			public static class Button
			{
				public static VisualStyleElement Normal { get { return VisualStyleElement.CreateElement(ClassName, 1, 1); } }
				public static VisualStyleElement Hot { get { return VisualStyleElement.CreateElement(ClassName, 1, 2); } }
				public static VisualStyleElement Pressed { get { return VisualStyleElement.CreateElement(ClassName, 1, 3); } }
			}

			public static class SplitButton
			{
				public static VisualStyleElement Normal { get { return VisualStyleElement.CreateElement(ClassName, 3, 1); } }
				public static VisualStyleElement Hot { get { return VisualStyleElement.CreateElement(ClassName, 3, 2); } }
				public static VisualStyleElement Pressed { get { return VisualStyleElement.CreateElement(ClassName, 3, 3); } }
				/// <summary>
				/// OtherSideHot uses state 8, outside the 1 to 3 run that the other states follow.
				/// </summary>
				public static VisualStyleElement OtherSideHot { get { return VisualStyleElement.CreateElement(ClassName, 3, 8); } }
			}

			public static class SplitButtonDropDown
			{
				public static VisualStyleElement Normal { get { return VisualStyleElement.CreateElement(ClassName, 4, 1); } }
				public static VisualStyleElement Hot { get { return VisualStyleElement.CreateElement(ClassName, 4, 2); } }
				public static VisualStyleElement Pressed { get { return VisualStyleElement.CreateElement(ClassName, 4, 3); } }
				public static VisualStyleElement OtherSideHot { get { return VisualStyleElement.CreateElement(ClassName, 4, 8); } }
			}
		}
	}
}
