using System;
using CalleFen.Platform.ObjectModel;
using System.Drawing;
using System.IO;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Аватар персоны
	/// </summary>
	public class StaffPicture : ObjectBase
	{
		#region Регистрация свойств
		/// <summary>
    /// Графический образ
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty PictureProperty = ObjectProperty.Register ("Picture", typeof (byte[]), typeof (StaffPicture));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Формат хранения графического образа
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty ImageFormatProperty = ObjectProperty.Register ("ImageFormat", typeof (StaffPictureImageFormat), typeof (StaffPicture));
		#pragma warning restore CS0618 // Тип или член устарел
		#endregion

		#region Бизнес-свойства
		/// <summary>
		/// The decoded image is built on first use and rebuilt each time Picture is set.
		/// </summary>
		private Lazy<Image> _image;
		#endregion

		#region Конструкторы
		/// <summary>
		/// The public constructor chains to the loading one with null data so that InitImage always
		/// runs.
		/// </summary>
		public StaffPicture() : this(null)
		{ 
		}

		internal StaffPicture(ObjectInitializationData data) : base(data)
		{
			InitImage();
		}

		private void InitImage()
		{
			// The lambda reads Picture only when Value is first asked for, so the bytes current at
			// that moment get decoded.
			_image = new Lazy<Image>(() => GetImageFromData(Picture));
		}

    private static Image GetImageFromData(byte[] pictureData)
    {
        
				// With no stored bytes there is no image, so Image returns null.
				if (pictureData == null)
				{
					return null;
				}
			  MemoryStream ms = new MemoryStream(pictureData, 0, pictureData.Length);
				{
					// Writing to a stream built over the same array overwrites those bytes with
					// themselves.
					ms.Write(pictureData, 0, pictureData.Length);
					// The stream stays open, as the image keeps reading from it for its lifetime.
					return Image.FromStream(ms, true);
				}
    }

		private static byte[] GetImageData(Image image)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				// Saves in the image's own raw format, so the bytes keep the format of the source
				// image; an in-memory bitmap has no encoder and is saved as PNG.
				var format = image.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.MemoryBmp.Guid
					? System.Drawing.Imaging.ImageFormat.Png
					: image.RawFormat;
				image.Save(ms, format);
				return ms.ToArray();
			}
		}

		#endregion

		#region Свойства
		/// <summary>
    /// Изображение
		/// </summary>
		public Image Image
		{
			get {
					return _image.Value;
				}
			set
			{
				// Comparing references skips storing again when the same object is assigned;
				// getting Value here forces a decode first.
				if (_image.Value == value)
					return;
				// The Picture setter rebuilds the lazy image, so the next get decodes from the new
				// bytes and returns a different object from the one assigned.
				Picture = value == null ? null : GetImageData(value);
			}
		}

		/// <summary>
    /// Графический образ
		/// </summary>
		public byte[] Picture
		{
        get { return (byte[]) GetValue (PictureProperty); }
        set { 
					// Store first, then reset the image and raise the Image change so that
					// listeners see the new picture.
					SetValue (PictureProperty, value); 
					InitImage();
					OnPropertyChanged("Image");
				}
		}
		/// <summary>
    /// Формат хранения графического образа
		/// </summary>
		public StaffPictureImageFormat ImageFormat
		{
			get { return (StaffPictureImageFormat) GetValue (ImageFormatProperty); }
			set { SetValue (ImageFormatProperty, value); }
		}
		#endregion
	}
}
