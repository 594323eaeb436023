using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Группа настроек объекта.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class ExtensionSettingGroupAttribute : Attribute
	{
		/// <summary>
		/// .ctor.
		/// </summary>
		public ExtensionSettingGroupAttribute()
		{
		}

		/// <summary>
		/// .ctor.
		/// </summary>
		public ExtensionSettingGroupAttribute(string name)
		{
			this.Name = name;
		}

		/// <summary>
		/// Имя.
		/// </summary>
		public string Name
		{
			get;
			set;
		}
	}
}
