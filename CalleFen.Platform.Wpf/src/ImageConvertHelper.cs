using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CalleFen.Platform.Wpf
{
	/// <summary>
	/// Turns System.Drawing images into WPF image sources.
	/// </summary>
	internal static class ImageConvertHelper
	{
		/// <summary>
		/// The icon is written to a stream and decoded from it; OnLoad reads the whole stream during
		/// EndInit, so the image does not depend on the stream afterwards. A null icon gives null.
		/// </summary>
		public static ImageSource ToImageSource( Icon icon )
		{
			if( icon == null )
				return null;

			var bitmap = new BitmapImage();
			bitmap.BeginInit();
			bitmap.CacheOption = BitmapCacheOption.OnLoad;
			bitmap.StreamSource = new MemoryStream();
			icon.Save( bitmap.StreamSource );
			bitmap.StreamSource.Position = 0;
			bitmap.EndInit();
			return bitmap;
		}
	}
}
