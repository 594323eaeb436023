using System;
using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Группа настроек, описывающие основной файл по умолчанию вида документа.
	/// </summary>
	public sealed class DocumentMainFileSetting : PropertyObject
	{
		/// <summary>
		/// Describes a default main file for a document kind; it needs no object context because it
		/// holds only values.
		/// </summary>
		internal DocumentMainFileSetting(KindsCardExtendedSettingGroup group) : base(group)
		{
		}

		/// <summary>
		/// Бинарные данные файла.
		/// </summary>
		[ExtensionSetting("File", ExtensionSettingType.File)]
		[Browsable(true)]
		[ResCategory("DefaultMainFiles")]
		[ResDisplayName("File")]
		[ResDescription("File")]
		public Guid File { get; set; }
		
		/// <summary>
		/// Имя файла.
		/// </summary>
		[ExtensionSetting("FileName")]
		[Browsable(true)]
		[ResCategory("DefaultMainFiles")]
		[ResDisplayName("FileName")]
		[ResDescription("FileName")]
		[DefaultValue("")]
		public string FileName { get; set; }
	}
}
