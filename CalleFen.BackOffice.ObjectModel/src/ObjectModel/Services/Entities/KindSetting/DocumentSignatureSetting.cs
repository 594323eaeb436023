/*
 * Holds the document signature settings for a card kind: an attachments-only flag, a warning flag,
 * label settings and field settings. Each collection is bound to a named subgroup of this
 * setting's group. Private helpers resolve the settings, kind and state services from the object
 * context and find the preferred card kind that owns this group.
 */
using System;
using System.ComponentModel;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройки подписи для документа.
	/// </summary>
	[ExtensionSettingGroup("DocumentSignature")]
	public sealed class DocumentSignatureSetting : ContextualPropertyObject
	{
		private ContextualPropertyObjectCollection<SignatureLabelSetting> labels;

		private PropertyObjectCollection<CardFieldSetting> fields;

		private static readonly Guid BuiltInId = new Guid("{F74EC9A2-8BC0-4745-AAE3-6F9DBF26E676}");

		internal DocumentSignatureSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			// Labels and fields live in the "Labels" and "Fields" subgroups; both collections are
			// created once here and exposed without setters.
			this.labels = new ContextualPropertyObjectCollection<SignatureLabelSetting>(group.Groups.GetGroup("Labels").Groups, context);
			this.fields = new PropertyObjectCollection<CardFieldSetting>(group.Groups.GetGroup("Fields").Groups);
			// The warning starts enabled for a new object.
			this.WarningAboutChangingSignedObjects = true;
		}

		private ISettingsService SettingsService
		{
			get
			{
				// Services are looked up from the context on every access, not cached.
				return this.Context.GetService<ISettingsService>();
			}
		}

		private IKindService KindService
		{
			get
			{
				return this.Context.GetService<IKindService>();
			}
		}

		private IStateService StateService
		{
			get
			{
				return this.Context.GetService<IStateService>();
			}
		}

		private KindsCardKind Kind
		{
			get
			{
				// Walks up from this group to the owning KindsCardKind; when none is found, the
				// property returns null without asking the kind service.
				var kind = ObjectHelper.GetParent<KindsCardKind>(this.Group);
				if (kind != null)
				{
					// The found kind is replaced by the one the kind service reports as preferred
					// for it.
					kind = this.KindService.GetPreferredCardKind(kind);
				}

				return kind;
			}
		}

		/// <summary>
		/// Подписывать только файл.
		/// </summary>
		[ExtensionSetting("SignAttachments")]
		[Browsable(true), ResCategory("DocumentSignature"), ResDisplayName("SignAttachments"), ResDescription("SignAttachments")]
		public bool SignAttachments
		{
			get;
			set;
		}

		/// <summary>
		/// Выдавать предупреждение при изменении подписанных объектов.
		/// </summary>
		[ExtensionSetting("WarningAboutChangingSignedObjects")]
		[Browsable(true), ResCategory("DocumentSignature"), ResDisplayName("WarningAboutChangingSignedObjects"), ResDescription("WarningAboutChangingSignedObjects")]
		public bool WarningAboutChangingSignedObjects
		{
			get;
			set;
		}

		/// <summary>
		/// Надписи.
		/// </summary>
		[ExtensionSettingGroup("Labels")]
		[Browsable(true), ResCategory("DocumentSignature"), ResDisplayName("Labels"), ResDescription("Labels")]
		public ContextualPropertyObjectCollection<SignatureLabelSetting> Labels
		{
			get
			{
				return this.labels;
			}
		}

		/// <summary>
		/// Поля.
		/// </summary>
		[ExtensionSettingGroup("Fields")]
		[Browsable(true), ResCategory("DocumentSignature"), ResDisplayName("Fields"), ResDescription("Fields")]
		public PropertyObjectCollection<CardFieldSetting> Fields
		{
			get
			{
				return this.fields;
			}
		}
	}
}
