using CalleFen.Platform.ObjectModel;
using System;
using System.ComponentModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Прилагаемый к документу файл по умолчанию.
	/// </summary>
	public sealed class DocumentAttachedFileSetting : PropertyObject
	{
		/// <summary>
		/// Has no context. It stores only the file id and the display name.
		/// </summary>
		internal DocumentAttachedFileSetting(KindsCardExtendedSettingGroup group)
			: base(group)
		{
		}

		/// <summary>
		/// Идентификатор файла прилагаемого к документу.
		/// </summary>
		[ExtensionSetting("File", ExtensionSettingType.File)]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("DefaultAttachedFiles")]
		[ResDisplayName("File")]
		[ResDescription("File")]
		public Guid File
		{
			get;
			set;
		}

		/// <summary>
		/// Наименование файла-вложения.
		/// </summary>
		[ExtensionSetting("FileName")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("DefaultAttachedFiles")]
		[ResDisplayName("FileName")]
		[ResDescription("FileName")]
		[DefaultValue("")]
		public string FileName
		{
			get;
			set;
		}
	}
}
