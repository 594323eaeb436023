/*
 * Describes one process entry as a set of registered object properties, each read and written
 * through the base GetValue and SetValue calls. The icon property stores PNG bytes: the setter
 * shrinks any image larger than 16 by 16 pixels and encodes it, and the getter decodes a new image
 * from those bytes. The Policy value is kept as an int and cast to and from its enum type. The
 * Branches, Variables and Operations collections have getters only.
 */
using System;
using System.Text;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public sealed class KindsCardProcess : ObjectBase
	{
		public static readonly ObjectProperty TemplateIdProperty =
			ObjectProperty.Register("TemplateId", typeof(Guid), typeof(KindsCardProcess));

		public static readonly ObjectProperty NameProperty =
			ObjectProperty.Register("Name", typeof(string), typeof(KindsCardProcess));

		public static readonly ObjectProperty OperationProperty =
			ObjectProperty.Register("Operation", typeof(StatesOperation), typeof(KindsCardProcess));

		public static readonly ObjectProperty AllowViewProperty =
			ObjectProperty.Register("AllowView", typeof(bool), typeof(KindsCardProcess));

		public static readonly ObjectProperty NoErrorProperty =
			ObjectProperty.Register("NoError", typeof(bool), typeof(KindsCardProcess));

		/// <summary>
		/// Stored as a plain int; the Policy accessor converts it to and from
		/// KindsCardProcessPolicy.
		/// </summary>
		public static readonly ObjectProperty PolicyProperty =
			ObjectProperty.Register("Policy", typeof(int), typeof(KindsCardProcess));

		/// <summary>
		/// Although registered with the Image type, the Image accessor keeps a PNG byte array in
		/// this slot.
		/// </summary>
		public static readonly ObjectProperty ImageProperty =
			ObjectProperty.Register("Image", typeof(System.Drawing.Image), typeof(KindsCardProcess));

		public static readonly ObjectProperty LimitProperty =
			ObjectProperty.Register("Limit", typeof(int), typeof(KindsCardProcess));

		/// <summary>
		/// Branches, Variables and Operations are exposed through getters only, so callers change
		/// the contents of the collection, not the collection itself.
		/// </summary>
		public static readonly ObjectProperty BranchesProperty = ObjectProperty.Register(
			"Branches", typeof(ObjectCollection<KindsCardProcessBranch>), typeof(KindsCardProcess));

		public static readonly ObjectProperty VariablesProperty = ObjectProperty.Register(
			"Variables", typeof(ObjectCollection<KindsCardProcessVariable>), typeof(KindsCardProcess));

		public static readonly ObjectProperty OperationsProperty = ObjectProperty.Register(
			"Operations", typeof(ObjectCollection<KindsCardProcessOperation>), typeof(KindsCardProcess));

		internal KindsCardProcess()
		{
		}

		internal KindsCardProcess(ObjectInitializationData data)
			: base(data)
		{
		}

		/// <summary>
		/// Возвращает или задает уникальный идентификатор шаблона процесса.
		/// </summary>
		public Guid TemplateId
		{
			get { return (Guid)GetValue(TemplateIdProperty); }
			set { SetValue(TemplateIdProperty, value); }
		}

		/// <summary>
		/// Возвращает или задает операцию.
		/// </summary>
		public StatesOperation Operation
		{
			// Uses "as" rather than a cast, so a missing value, or one of another type, gives null
			// instead of an exception.
			get { return GetValue(OperationProperty) as StatesOperation; }
			set { SetValue(OperationProperty, value); }
		}

		/// <summary>
		/// Возвращает или задает имя процесса.
		/// </summary>
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		/// <summary>
		/// Возвращает или задает изображение иконки процесса.
		/// </summary>
		public System.Drawing.Image Image
		{
			get
			{
				// Each call decodes a fresh Image from the stored bytes, so two reads return two
				// separate objects.
				byte[] image = (byte[])GetValue(ImageProperty);
				if (image == null)
					return null;
				else
					return System.Drawing.Image.FromStream(new System.IO.MemoryStream(image));
			}
			set
			{
				if (value != null)
				{
					// A larger image is scaled when either side exceeds the limit: 32x16 or 10x20
					// both become 16x16. A 12x12 image is kept at its own size.
					if (value.Width > ImageMaxWidth || value.Height > ImageMaxHeight)
					{
						// The target is always exactly 16x16, so a non-square source is stretched
						// rather than scaled in proportion.
						var resizedImage = new System.Drawing.Bitmap(ImageMaxWidth, ImageMaxHeight);
						using (var gr = System.Drawing.Graphics.FromImage(resizedImage))
						{
							// These high-quality settings keep a large icon readable after it is
							// shrunk to 16x16.
							gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
							gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
							gr.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
							gr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
							gr.DrawImage(value, 0, 0, ImageMaxWidth, ImageMaxHeight);
						}
						// Replacing value makes the PNG encoding below use the scaled bitmap
						// instead of the source image.
						value = resizedImage;
					}

					using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
					{
						System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
						// A single encoder parameter sets quality to 100.
						myEncoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
						// The PNG encoder is found by its MIME type.
						value.Save(stream, this.GetImageEncoderInfo("image/png"), myEncoderParameters);
						// ToArray returns a copy holding exactly the written PNG.
						SetValue(ImageProperty, stream.ToArray());
					}
				}
				else
				{
					// Storing null clears the icon, and the getter then returns null.
					SetValue(ImageProperty, value);
				}
			}
		}

		/// <summary>
		/// Возвращает или задает признак - можно ли просматривать изменения без сохранения.
		/// </summary>
		public bool AllowView
		{
			get { return (bool)GetValue(AllowViewProperty); }
			set { SetValue(AllowViewProperty, value); }
		}

		/// <summary>
		/// Возвращает или задает, разрешено ли производить сохранение при незавершения процесса.
		/// </summary>
		public bool NoError
		{
			get { return (bool)GetValue(NoErrorProperty); }
			set { SetValue(NoErrorProperty, value); }
		}

		/// <summary>
		/// Возвращает или задает максимальное количество ожидающих исполнения заданий процесса, указанного в коллекции.
		/// </summary>
		public int Limit
		{
			get { return (int)GetValue(LimitProperty); }
			set { SetValue(LimitProperty, value); }
		}

		/// <summary>
		/// Возвращает или задает политику запуска процесса в случае превышения значении из Limit.
		/// </summary>
		public KindsCardProcessPolicy Policy
		{
			// The stored int is cast straight to the enum, so any int value passes through
			// unchanged.
			get { return (KindsCardProcessPolicy)GetValue(PolicyProperty); }
			set { SetValue(PolicyProperty, (int)value); }
		}

		/// <summary>
		/// Возвращает коллекцию веток состояний.
		/// </summary>
		public ObjectCollection<KindsCardProcessBranch> Branches
		{
			get { return (ObjectCollection<KindsCardProcessBranch>)GetValue(BranchesProperty); }
		}

		/// <summary>
		/// Возвращает коллекцию входящих в состав процесса переменных.
		/// </summary>
		public ObjectCollection<KindsCardProcessVariable> Variables
		{
			get { return (ObjectCollection<KindsCardProcessVariable>)GetValue(VariablesProperty); }
		}

		/// <summary>
		/// Возвращает коллекцию исполняемых операций, предоставляемых процессом.
		/// </summary>
		public ObjectCollection<KindsCardProcessOperation> Operations
		{
			get { return (ObjectCollection<KindsCardProcessOperation>)GetValue(OperationsProperty); }
		}

		/// <summary>
		/// Scans the installed encoders in order and returns the first one whose MimeType equals
		/// the argument exactly. It returns null if none matches.
		/// </summary>
		private System.Drawing.Imaging.ImageCodecInfo GetImageEncoderInfo(string mimeType)
		{
			var encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
			for (int index = 0; index < encoders.Length; index++)
			{
				if (encoders[index].MimeType == mimeType)
				{
					return encoders[index];
				}
			}
			return null;
		}


		/// <summary>
		/// The size limit used by the Image setter for both width and height.
		/// </summary>
		private const int ImageMaxWidth = 16;
		private const int ImageMaxHeight = 16;
	}
}
