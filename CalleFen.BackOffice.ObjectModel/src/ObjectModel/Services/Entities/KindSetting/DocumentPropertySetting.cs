/*
 * Describes one document card field or section entry with a property name, a link direction and a
 * collection flag, each stored as an extension setting in the Properties category.
 */
using CalleFen.Platform.ObjectModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Поле или секция карточки документа.
	/// </summary>
	[ExtensionSettingGroup("Properties")]
	public sealed class DocumentPropertySetting : CardFieldSetting, IDocumentPropertySetting
	{
		internal DocumentPropertySetting(KindsCardExtendedSettingGroup group)
			: base(group)
		{
			// Sections gets an empty stack here, so it is not null on a freshly built object.
			this.Sections = new Stack<Guid>();
		}

		/// <summary>
		/// Has no summary of its own; stored under the setting key PropertyName.
		/// </summary>
		[ExtensionSetting("PropertyName")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Properties")]
		[ResDisplayName("PropertyName")]
		[ResDescription("PropertyName")]
		public String PropertyName
		{
			get;
			set;
		}

		/// <summary>
		/// Направление связи.
		/// </summary>
		[ExtensionSetting("Direction")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Properties")]
		[ResDisplayName("Direction")]
		[ResDescription("Direction")]
		public DocumentPropertyDirection Direction
		{
			get;
			set;
		}

		/// <summary>
		/// Признак коллекции.
		/// </summary>
		[ExtensionSetting("Collection")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("Properties")]
		[ResDisplayName("Collection")]
		[ResDescription("Collection")]
		public Boolean Collection
		{
			get;
			set;
		}
	}
}
