/*
 * Holds the signature settings for process operations and keeps the operations that trigger
 * signing in two forms: objects in SignedOperations and a '|'-joined string of braced ids in
 * SignedOperationIds. Serialize flattens the list into the string before the base call, and
 * Deserialize rebuilds the list from that string after the base call, resolving each id through
 * the object context.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройки подписи для операций процесса.
	/// </summary>
	public sealed class DocumentOperationSignatureSetting : ContextualPropertyObject
	{
		private PropertyObjectCollection<CardFieldSetting> fields;

		/// <summary>
		/// Owned by this instance and cleared and refilled in place by Deserialize, so callers edit
		/// it through SignedOperations rather than replacing it.
		/// </summary>
		private List<StatesOperation> signedOperations = new List<StatesOperation>();

		internal DocumentOperationSignatureSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			this.fields = new PropertyObjectCollection<CardFieldSetting>(group.Groups.GetGroup("Fields").Groups);
		}

		/// <summary>
		/// Наименование подписи.
		/// </summary>
		[ExtensionSetting("SignatureName")]
		[Browsable(true), ResCategory("OperationSignatures"), ResDisplayName("SignatureName"), ResDescription("SignatureName")]
		public string SignatureName
		{
			get;
			set;
		}

		/// <summary>
		/// Подписать карточку.
		/// </summary>
		[ExtensionSetting("SignDocument")]
		[Browsable(true), ResCategory("OperationSignatures"), ResDisplayName("SignDocument"), ResDescription("SignDocument")]
		public bool SignDocument
		{
			get;
			set;
		}

		/// <summary>
		/// Подписывать вложения.
		/// </summary>
		[ExtensionSetting("SignAttachments")]
		[Browsable(true), ResCategory("OperationSignatures"), ResDisplayName("SignAttachments"), ResDescription("SignAttachments")]
		public bool SignAttachments
		{
			get;
			set;
		}

		/// <summary>
		/// Поля.
		/// </summary>
		[ExtensionSettingGroup("Fields")]
		[Browsable(true), ResCategory("OperationSignatures"), ResDisplayName("Fields"), ResDescription("Fields")]
		public PropertyObjectCollection<CardFieldSetting> Fields
		{
			get
			{
				return this.fields;
			}
		}

		/// <summary>
		/// Список Id операций подписания.
		/// </summary>
		[ExtensionSetting("SignedOperations")]
		[Browsable(true), ResCategory("OperationSignatures"), ResDisplayName("SignedOperations"), ResDescription("SignedOperations"), ExtensionSettingClearValue]
		public string SignedOperationIds
		{
			get;
			set;
		}

		/// <summary>
		/// Список операций, при выполнении которых производится подписание.
		/// </summary>
		public List<StatesOperation> SignedOperations
		{
			get
			{
				return this.signedOperations;
			}
		}

		/// <summary>
		/// Сериализация объекта в настройки.
		/// </summary>
		public override void Serialize()
		{
			var signedOperationIds = new StringBuilder();
			foreach (var signedOperation in this.SignedOperations)
			{
				// Each operation is written as its context reference id in braced form; with
				// operations A and B the builder holds "|{A}|{B}".
				signedOperationIds.AppendFormat("|{0:B}", this.Context.GetObjectRef<StatesOperation>(signedOperation).Id);
			}

			// Substring(1) drops the leading separator, giving "{A}|{B}"; an empty list yields an
			// empty string.
			this.SignedOperationIds = signedOperationIds.Length > 0 ? signedOperationIds.ToString().Substring(1) : string.Empty;

			// The string is built first so SignedOperationIds is current when base.Serialize runs.
			base.Serialize();
		}

		/// <summary>
		/// Десериализация объекта из настроек.
		/// </summary>
		public override void Deserialize()
		{
			base.Deserialize();

			// Clearing first keeps repeated calls from appending duplicates; an empty or null id
			// string leaves the list empty.
			this.SignedOperations.Clear();
			if (!string.IsNullOrEmpty(this.SignedOperationIds))
			{
				var ids = this.SignedOperationIds.Split('|');
				foreach (var id in ids)
				{
					// Ids keep their stored order; each part must parse as a Guid, and the Guid
					// constructor accepts the braced form that Serialize writes.
					this.SignedOperations.Add(this.Context.GetObject<StatesOperation>(new System.Guid(id)));
				}
			}
		}
	}
}
