// Stand-in for the workflow engine's log objects (CalleFen.Workflow.ObjectModel): the kind of a logged
// event and of a log, and a search of the log by them, as 006's log service names them. The values a
// log item carries are the event type's numbers.
namespace CalleFen.Workflow.ObjectModel
{
	using System;

	public enum EventType
	{
		SystemEvent = 0,
		UserEvent = 1,
	}

	public enum LogType
	{
		File = 0,
	}

	public sealed class LogSearchQuery
	{
		public LogType LogType { get; set; }

		public EventType EventType { get; set; }

		public Guid TypeId { get; set; }
	}
}
