using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Группа настроек, описывающие настройки связей с объектом по умолчанию для маршрута.
	/// </summary>
	[ExtensionSettingGroup("RouteKindSettings")]
	[Obsolete("TODO: remove or use")]
	sealed class RouteSetting : ContextualPropertyObject
	{
		private RouteReferenceSetting referenceSetting;

		internal RouteSetting(KindsCardExtendedSettingGroup group, ObjectContext context) : base(group, context)
		{
			// The reference settings are created by the settings service from the nested groups,
			// so the service must be available in the context when this object is built.
			this.referenceSetting = this.SettingsService.CreateKindPropertyObject<RouteReferenceSetting>(group.Groups);
		}

		/// <summary>
		/// Группа настроек связей с объектом.
		/// </summary>
		[ExtensionSettingGroup("References")]
		[ResCategory("RouteKindSettings")]
		[ResDisplayName("References")]
		[ResDescription("References")]
		public RouteReferenceSetting Reference => this.referenceSetting;

		/// <summary>
		/// Тип карточки, который должен создаваться по умолчанию для связанного задания.
		/// </summary>
		[ExtensionSetting("DefaultTaskCardKind")]
		[ResCategory("RouteKindSettings")]
		[ResDisplayName("DefaultTaskCardKind")]
		[ResDescription("DefaultTaskCardKind")]
		public Guid DefaultTaskCardKind { get; set; }

		/// <summary>
		/// Тип карточки, который должен создаваться по умолчанию для связанного сообщения.
		/// </summary>
		[ExtensionSetting("DefaultMessageCardKind")]
		[ResCategory("RouteKindSettings")]
		[ResDisplayName("DefaultMessageCardKind")]
		[ResDescription("DefaultMessageCardKind")]
		public Guid DefaultMessageCardKind { get; set; }

		/// <summary>
		/// Resolved from the context on every access.
		/// </summary>
		private ISettingsService SettingsService => Context.GetService<ISettingsService>();
	}
}
