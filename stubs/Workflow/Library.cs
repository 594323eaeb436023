// Stand-in for the workflow engine's process library (CalleFen.Workflow.Objects.Library): it keeps the
// processes of a session in memory, makes instances from templates and from process XML, and hands out
// the function dictionary that a started process runs with. It runs no process: Start and Stop only
// record the state a real engine would leave (see Process.cs).
namespace CalleFen.Workflow.Objects
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	public sealed class Library
	{
		// Processes live as long as the session they were made in; every library over the same session sees them.
		private static readonly Dictionary<object, Dictionary<Guid, Process>> Stores = new Dictionary<object, Dictionary<Guid, Process>>();

		private readonly Dictionary<Guid, Process> processes;

		/// <param name="session">The session whose processes the library holds.</param>
		/// <param name="majorVersion">Version of the engine the caller expects.</param>
		/// <param name="minorVersion">Minor version of the engine the caller expects.</param>
		/// <param name="readOnly">Whether processes may be changed through this library.</param>
		public Library(object session, int majorVersion, int minorVersion, bool readOnly)
		{
			if (session == null)
				throw new ArgumentNullException(nameof(session));
			this.Session = session;
			this.ReadOnly = readOnly;
			this.Dictionary = new FunctionDictionary(majorVersion, minorVersion);
			lock (Stores)
			{
				if (!Stores.TryGetValue(session, out this.processes))
					Stores[session] = this.processes = new Dictionary<Guid, Process>();
			}
		}

		public object Session { get; }

		public bool ReadOnly { get; }

		/// <summary>The functions and gates a started process runs with.</summary>
		public FunctionDictionary Dictionary { get; }

		public Process GetProcess(Guid processId)
		{
			return this.GetProcess(processId, true);
		}

		/// <param name="throwIfNotFound">false returns null for an unknown id.</param>
		public Process GetProcess(Guid processId, bool throwIfNotFound)
		{
			lock (this.processes)
			{
				if (this.processes.TryGetValue(processId, out Process process))
					return process;
			}
			if (throwIfNotFound)
				throw new ArgumentException("The process " + processId.ToString("B") + " does not exist.", nameof(processId));
			return null;
		}

		/// <summary>A new process instance made from a template: its variables and document types are copied.</summary>
		public Process CreateProcess(Process template)
		{
			if (template == null)
				throw new ArgumentNullException(nameof(template));
			var process = template.Copy(Guid.NewGuid());
			process.TemplateProcess = template.ID;
			return this.Add(process);
		}

		/// <summary>A new process instance made from the template with the given id.</summary>
		public Process CreateCopy(Guid templateId)
		{
			return this.CreateProcess(this.GetProcess(templateId));
		}

		/// <summary>
		/// A new process read from its XML: the root's Name, ExecutionMode and AfterFinishBehavior attributes,
		/// its Variable elements (Id, Name, GateID, TypeID, SubTypeID, IsMultipleValued, Value) and DocType
		/// elements (TypeID).
		/// </summary>
		public Process LoadProcess(string processXml, string name)
		{
			var root = XElement.Parse(processXml);
			var process = new Process(Guid.NewGuid())
			{
				Name = name ?? (string)root.Attribute("Name"),
				ExecutionMode = ParseEnum(root, "ExecutionMode", ExecutionModeEnum.Normal),
				AfterFinishBehavior = ParseEnum(root, "AfterFinishBehavior", ProcessAfterFinishBehaviourEnum.Keep),
			};
			foreach (var element in root.Descendants("Variable"))
			{
				var variable = process.Variables.Add((Guid?)element.Attribute("Id") ?? Guid.NewGuid());
				variable.Name = (string)element.Attribute("Name");
				variable.GateID = (Guid?)element.Attribute("GateID") ?? Guid.Empty;
				variable.TypeID = (int?)element.Attribute("TypeID") ?? 0;
				variable.SubTypeID = (string)element.Attribute("SubTypeID");
				variable.IsMultipleValued = (bool?)element.Attribute("IsMultipleValued") ?? false;
				variable.Value = (string)element.Attribute("Value");
			}
			foreach (var element in root.Descendants("DocType"))
				process.DocTypes.Add(new DocType((Guid)element.Attribute("TypeID")));
			return this.Add(process);
		}

		private Process Add(Process process)
		{
			if (this.ReadOnly)
				throw new InvalidOperationException("The process library is read-only.");
			lock (this.processes)
				this.processes[process.ID] = process;
			process.Library = this;
			return process;
		}

		internal void Remove(Process process)
		{
			lock (this.processes)
				this.processes.Remove(process.ID);
		}

		private static T ParseEnum<T>(XElement root, string attribute, T defaultValue) where T : struct
		{
			var text = (string)root.Attribute(attribute);
			return text != null && Enum.TryParse(text, out T value) ? value : defaultValue;
		}
	}

	/// <summary>The engine's functions and gates, by version; a started process keeps the one it ran with.</summary>
	public sealed class FunctionDictionary
	{
		internal FunctionDictionary(int majorVersion, int minorVersion)
		{
			this.Version = new Version(majorVersion, minorVersion);
		}

		public Version Version { get; }
	}
}
