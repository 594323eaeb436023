using System;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;

namespace CalleFen.Platform
{
	/// <summary>Fonts installed on this computer.</summary>
	internal static class Fonts
	{
		/// <summary>The font of an installed family of that name (any case); null when none is installed.</summary>
		public static Font TryGetFont(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet, bool gdiVerticalFont)
		{
			if (String.IsNullOrEmpty(familyName))
				return null;
			using (InstalledFontCollection installed = new InstalledFontCollection())
			{
				FontFamily family = installed.Families.FirstOrDefault(f => String.Equals(f.Name, familyName, StringComparison.OrdinalIgnoreCase));
				return family == null ? null : new Font(family, emSize, style, unit, gdiCharSet, gdiVerticalFont);
			}
		}
	}
}
