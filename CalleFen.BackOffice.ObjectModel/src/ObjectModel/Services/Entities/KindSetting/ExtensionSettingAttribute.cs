using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Объявление настройки расширения видов карточек.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ExtensionSettingAttribute : Attribute
	{
		/// <summary>
		/// .ctor.
		/// </summary>
		public ExtensionSettingAttribute()
			: this(string.Empty, ExtensionSettingType.Generic)
		{
		}

		/// <summary>
		/// .ctor.
		/// </summary>
		public ExtensionSettingAttribute(string name)
			: this(name, ExtensionSettingType.Generic)
		{
		}

		/// <summary>
		/// .ctor.
		/// </summary>
		public ExtensionSettingAttribute(string name, ExtensionSettingType settingType)
		{
			this.Name = name;
			this.SettingType = settingType;
		}

		/// <summary>
		/// Имя.
		/// </summary>
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Тип.
		/// </summary>
		public ExtensionSettingType SettingType
		{
			get;
			set;
		}
	}
}
