using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Drawing.Imaging;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Описание вида преобразования.
	/// </summary>
	[ExtensionSettingGroup("Transformations")]
	public sealed class DocumentExportTransformSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Cache of the decoded text. The stored value is EncodedText.
		/// </summary>
		private String text;

		internal DocumentExportTransformSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// Наименование вида преобразования.
		/// </summary>
		[ExtensionSetting]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Transformations")]
		[ResDisplayName("Description")]
		[ResDescription("Description")]
		public String Description
		{
			get;
			set;
		}

		/// <summary>
		/// Вид преобразования по умолчанию.
		/// </summary>
		[ExtensionSetting]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Transformations")]
		[ResDisplayName("Default")]
		[ResDescription("Default")]
		public bool Default
		{
			get;
			set;
		}

		/// <remarks>
		/// Текст преобразования в кодировке Base64.
		/// Невидимый для пользователей параметр, требуемый для сохранения текстовых данных в карточке.
		/// </remarks>
		[ExtensionSetting("Text", ExtensionSettingType.LargeText)]
		[System.ComponentModel.Browsable(false)]
		public String EncodedText
		{
			get;
			set;
		}

		/// <remarks>
		/// Текст преобразования, декодированный из EncodedText.
		/// </remarks>
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Transformations")]
		[ResDisplayName("Text")]
		[ResDescription("Text")]
		public String Text
		{
			get
			{
				// Decoding happens only when the cache is empty and encoded text exists.
				if (String.IsNullOrEmpty(this.text) && !String.IsNullOrEmpty(this.EncodedText))
					this.text = new UnicodeEncoding().GetString(Convert.FromBase64String(this.EncodedText));
				return this.text;
			}
			set
			{
				// Empty or null text is stored as an empty string. For example, "A" becomes bytes
				// 41 00, which encode as "QQA=".
				this.EncodedText = !String.IsNullOrEmpty(value) ? Convert.ToBase64String(new UnicodeEncoding().GetBytes(value)) : String.Empty;
				// The cache is reset, so the next read decodes again from EncodedText.
				this.text = String.Empty;
			}
		}

		/// <summary>
		/// Переменная для получения ссылки на экспортируемый документ.
		/// </summary>
		[ExtensionSetting("LinkVariable")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Transformations")]
		[ResDisplayName("LinkVariable")]
		[ResDescription("LinkVariable")]
		public String LinkVariable
		{
			get;
			set;
		}

		/// <summary>
		/// Имя выходного файла.
		/// </summary>
		[ExtensionSetting("OutputFileName")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Transformations")]
		[ResDisplayName("OutputFileName")]
		[ResDescription("OutputFileName")]
		public String OutputFileName
		{
			get;
			set;
		}

		/// <remarks>
		/// Изображение в виде массива байтов в формате PNG.
		/// Невидимый для пользователей параметр, требуемый для сохранения изображения в карточке.
		/// </remarks>
		[ExtensionSetting("Image", ExtensionSettingType.Image)]
		[System.ComponentModel.Browsable(false)]
		public Byte[] ImageBytes
		{
			get;
			set;
		}
		/// <remarks>
		/// Изображение, представленное байтами ImageBytes.
		/// </remarks>
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Transformations")]
		[ResDisplayName("Image")]
		[ResDescription("Image")]
		public Image Image
		{
			get
			{
				// When no bytes are stored, the image is null.
				if (this.ImageBytes == null)
					return null;
				// A new Image is built on every read. The stream stays open because GDI+ needs it
				// for the image's lifetime.
				return Image.FromStream(new MemoryStream(this.ImageBytes));
			}
			set
			{
				if (value != null)
					using (var ms = new MemoryStream())
					{
						// Always saved as PNG, whatever the source format.
						value.Save(ms, ImageFormat.Png);
						// ToArray returns a copy holding exactly the written data.
						this.ImageBytes = ms.ToArray();
					}
				else
					this.ImageBytes = null;
			}
		}
		
	}
}
