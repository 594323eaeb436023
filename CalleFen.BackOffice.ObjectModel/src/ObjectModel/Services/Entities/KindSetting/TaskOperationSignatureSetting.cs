/*
 * Describes a digital signature directive for operations on a task: a signature name, whether the
 * document is signed, which card fields go into the signed data, and which state operations are
 * signed. The operations live in memory as StatesOperation objects and are stored as one
 * pipe-separated string of ids, which Serialize writes before the base call and Deserialize parses
 * after it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройка директивы цифровой подписи при операции с заданием на визирование.
	/// </summary>
	public sealed class TaskOperationSignatureSetting : ContextualPropertyObject
	{
		private PropertyObjectCollection<CardFieldSetting> fields;
		/// <summary>
		/// Created once and only cleared or filled in place, so a list obtained from
		/// SignedOperations stays the live one.
		/// </summary>
		private List<StatesOperation> signedOperations = new List<StatesOperation>();

		internal TaskOperationSignatureSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			this.fields = new PropertyObjectCollection<CardFieldSetting>(group.Groups.GetGroup("Fields").Groups);
		}

		/// <summary>
		/// Название подписи.
		/// </summary>
		[ExtensionSetting("SignatureName")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("OperationSignatures")]
		[ResDisplayName("SignatureName")]
		[ResDescription("SignatureName")]
		public string SignatureName
		{
			get;
			set;
		}

		/// <summary>
		/// В качестве подписываемого объекта выступает документ.
		/// </summary>
		[ExtensionSetting("SignDocument")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("OperationSignatures")]
		[ResDisplayName("SignDocument")]
		[ResDescription("SignDocument")]
		public bool SignDocument
		{ 
			get;
			set; 
		}

		/// <summary>
		/// Поля, которые должны войти в подписываемые данные.
		/// </summary>
		[ExtensionSettingGroup("Fields")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("OperationSignatures")]
		[ResDisplayName("Fields")]
		[ResDescription("Fields")]
		public PropertyObjectCollection<CardFieldSetting> Fields
		{ 
			get { return this.fields; }
		}

		/// <summary>
		/// Persisted form of SignedOperations; kept in sync only by Serialize and Deserialize.
		/// </summary>
		[ExtensionSetting("SignedOperations")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("OperationSignatures")]
		[ResDisplayName("SignedOperations")]
		[ResDescription("SignedOperations")]
		public string SignedOperationIds
		{
			get;
			set;
		}

		public List<StatesOperation> SignedOperations
		{
			get { return this.signedOperations; }
		}

		public override void Serialize()
		{
			StringBuilder sb = new StringBuilder();
			foreach (StatesOperation op in this.SignedOperations)
				sb.AppendFormat("|{0:B}", this.Context.GetObjectRef(op).Id);
			// For two operations the builder holds |{a}|{b}; Substring(1) drops the leading pipe
			// to give {a}|{b}, and an empty list gives String.Empty.
			this.SignedOperationIds = sb.Length > 0 ? sb.ToString().Substring(1) : String.Empty;
			// Runs after SignedOperationIds is rebuilt, so the string is current when the base
			// call runs.
			base.Serialize();
		}

		public override void Deserialize()
		{
			// The base call comes first, before SignedOperationIds is parsed.
			base.Deserialize();
			this.SignedOperations.Clear();
			// Each part is parsed with new Guid, which accepts the braced form Serialize writes;
			// an empty string leaves the list empty.
			if (!String.IsNullOrEmpty(this.SignedOperationIds))
				foreach (string id in this.SignedOperationIds.Split('|'))
					this.SignedOperations.Add(this.Context.GetObject<StatesOperation>(new Guid(id)));
		}

	}
}
