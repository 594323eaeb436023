using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Специальный атрибут, указывающий, а то свойство которое его содержит, будет очищаться, перед разбором настроек.
	/// </summary>
	public sealed class ExtensionSettingClearValueAttribute : Attribute
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ExtensionSettingClearValueAttribute" />.
		/// </summary>
		public ExtensionSettingClearValueAttribute()
		{
		}
	}
}
