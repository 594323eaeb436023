/*
 * Records and reads card log entries. AddLogMessage overloads take the operation either as a
 * StatesOperation or as a BuiltInOperation, and the event detail either as a string or as a
 * LogItemDetailsCollection. Some overloads add an immediate flag, and CommitLog is declared
 * separately. Reading goes through GetLogMessages, filtered by optional dates and a card. Message
 * descriptions come from registered resource managers or assemblies.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for working with log entries.</summary>
	public interface ILogService
	{
		/// <summary>
		/// Handlers receive LogMessageEventArgs.
		/// </summary>
		event EventHandler<LogMessageEventArgs> LogMessage;

		// methods for adding messages

		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Invalid StyleCop rule")]
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "Invalid StyleCop rule")]
		void AddLogMessage(BaseCard card, StatesOperation operation, string eventData);

		/// <summary>
		/// The CA1062 MessageId values select parameters by position, so 0 is card and 1 is
		/// operation; if the parameters are reordered the suppressions point at different
		/// arguments. They only quiet code analysis and check nothing at run time.
		/// </summary>
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Invalid StyleCop rule")]
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "Invalid StyleCop rule")]
		void AddLogMessage(BaseCard card, StatesOperation operation, LogItemDetailsCollection details);

		/// <summary>
		/// BuiltInOperation overloads suppress only position 0, the card.
		/// </summary>
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Invalid StyleCop rule")]
		void AddLogMessage(BaseCard card, BuiltInOperation operation, string eventData);

		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Invalid StyleCop rule")]
		void AddLogMessage(BaseCard card, BuiltInOperation builtInOperation, LogItemDetailsCollection details);

		/// <summary>
		/// The only BuiltInOperation overload that pairs a string eventData with the immediate
		/// flag.
		/// </summary>
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Invalid StyleCop rule")]
		void AddLogMessage(
			BaseCard card,
			BuiltInOperation builtInOperation,
			string eventData,
			bool immediate);


		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Invalid StyleCop rule")]
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "Invalid StyleCop rule")]
		void AddLogMessage(BaseCard card, StatesOperation operation, string eventData, bool immediate);

		/// <summary>
		/// Unlike its sibling overloads, this one carries no SuppressMessage attributes.
		/// </summary>
		void AddLogMessage(BaseCard card, BuiltInOperation builtInOperation, LogItemDetailsCollection details, bool immediate);

		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Invalid StyleCop rule")]
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "Invalid StyleCop rule")]
		void AddLogMessage(BaseCard card, StatesOperation operation, LogItemDetailsCollection details, bool immediate);


		// методы получения сообщений
		[SuppressMessage(
			"Microsoft.Design", 
			"CA1055", 
			MessageId = "CalleFen.BackOffice.ObjectModel.Services.LogMessage.get", 
			Justification = "Check after the call to the method")]
		[SuppressMessage(
			"Microsoft.Design", 
			"CA1057", 
			MessageId = "CalleFen.BackOffice.ObjectModel.Services.LogService.GetLogMessages(System.Nullable`1<System.DateTime>,System.Nullable`1<System.DateTime>,CalleFen.BackOffice.ObjectModel.BaseCard):System.Collections.ObjectModel.ReadOnlyCollection`1<CalleFen.BackOffice.ObjectModel.Services.LogMessage>", 
			Justification = "Check after the call to the method")]
		ReadOnlyCollection<LogMessage> GetLogMessages(DateTime? fromDate, DateTime? toDate, BaseCard baseCard);

		// методы фиксации сообщений
		void CommitLog();

		// методы для расширения механизма определения описания сообщений
		void AddMessageResources(Guid libraryId, ResourceManager resourceManager);

		/// <summary>
		/// Goes alongside AddMessageResources above. That method keys a ResourceManager by library
		/// id, while this one takes a whole Assembly with no id.
		/// </summary>
		void AddMessageAssembly(Assembly assembly);

		// метод получения описания сообщения
		string GetLogMessageDescription(LogMessage message);
	}

}
