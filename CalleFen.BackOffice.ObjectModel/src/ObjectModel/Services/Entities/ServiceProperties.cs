/*
 * Declares contracts for cancellable, pausable long processes that log messages, and for loading
 * and saving document property values against a document, driven by per-property settings.
 */
using System;
using System.Collections.Generic;
using CalleFen.Platform.IO;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	public interface ILongProcessManager : IMessageLogger
	{
		bool CancellationPending { get; }
		void Cancel();
		bool PausePending { get; }
	}

	public interface IMessageLogger
	{
		void LogMessage(string message);
	}

	public interface IDocumentPropertySetting
	{
		string PropertyName { get; set; }
		DocumentPropertyDirection Direction { get; set; }
		bool Collection { get; set; }

		/// <summary>
		/// Getter only: callers push and pop on the stack instance the implementation provides.
		/// </summary>
		Stack<Guid> Sections { get;  }
		string SectionName { get; set; }

		string FieldAlias { get; set; }
		string FieldName { get; set; }
	}

	/// <summary>
	/// Flags enum: Both equals 3, the bitwise OR of Forward and Backward; None is 0.
	/// </summary>
	[Flags]
	public enum DocumentPropertyDirection
	{
		None = 0,
		Forward = 1,
		Backward = 2,
		Both = Forward | Backward,
	}

	public interface IDocumentPropertySyncronizer
	{
		bool Load(DocumentPropertyCollection properties, Document document, IList<IDocumentPropertySetting> propertySettings);
		bool Save(Document document, DocumentPropertyCollection properties, IList<IDocumentPropertySetting> propertySettings);
	}
}
