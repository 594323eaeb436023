using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

namespace CalleFen.Platform
{
	/// <summary>
	/// The fonts that barcodes are printed with, which the client's installation puts on the machine.
	/// </summary>
	internal static class Fonts
	{
		private static readonly string[] FamilyNames = { "IDAutomationHC39M" };

		/// <summary>The families of the barcode fonts.</summary>
		public static IEnumerable<string> GetFontFamiliesNames()
		{
			return FamilyNames;
		}

		/// <summary>The font of an installed family of that name; null when none is installed.</summary>
		public static Font TryGetFont(string name, float size, FontStyle style, GraphicsUnit unit, byte gdiCharSet, bool gdiVerticalFont)
		{
			using (InstalledFontCollection installed = new InstalledFontCollection())
			{
				foreach (FontFamily family in installed.Families)
				{
					if (String.Equals(family.Name, name, StringComparison.OrdinalIgnoreCase))
						return new Font(family, size, style, unit, gdiCharSet, gdiVerticalFont);
				}
			}
			return null;
		}
	}
}
