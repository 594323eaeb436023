/*
 * Holds the export conversion settings: a Boolean inheritance flag and a contextual collection of
 * transformation descriptions built over the Transformations subgroup.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройки преобразования при выгрузке.
	/// </summary>
	[ExtensionSettingGroup("Export")]
	public sealed class DocumentExportSetting : ContextualPropertyObject
	{
		private ContextualPropertyObjectCollection<DocumentExportTransformSetting> transformations;

		internal DocumentExportSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			// The subgroup name Transformations matches the property's ExtensionSettingGroup
			// attribute, and this object's context is passed on so each transformation item
			// receives it.
			this.transformations = new ContextualPropertyObjectCollection<DocumentExportTransformSetting>(group.Groups.GetGroup("Transformations").Groups, this.Context);
		}

		/// <summary>
		/// Наследовать с предыдущей версии.
		/// </summary>
		[ExtensionSetting]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Export")]
		[ResDisplayName("Inherited")]
		[ResDescription("Inherited")]
		public bool Inherited
		{
			get;
			set;
		}

		/// <summary>
		/// Описания видов преобразований.
		/// </summary>
		[ExtensionSettingGroup("Transformations")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Export")]
		[ResDisplayName("Transformations")]
		[ResDescription("Transformations")]
		public ContextualPropertyObjectCollection<DocumentExportTransformSetting> Transformations
		{
			// Returns the collection built in the constructor; the field is not reassigned.
			get { return this.transformations; }
		}
	}
}
