// Stand-in for the workflow engine's process (CalleFen.Workflow.Objects.Process and its variables and
// document types): it keeps what the services set and read (variables, initial document, template,
// update scope, start and stop with the account and execution mode) and runs nothing.
namespace CalleFen.Workflow.Objects
{
	using System;
	using System.Collections;
	using System.Linq;

	public enum ExecutionModeEnum
	{
		Normal = 0,
		Imitating = 1,
	}

	public enum ProcessStateEnum
	{
		NotStarted = 0,
		Active = 1,
		Stopped = 2,
		Finished = 3,
	}

	public enum ProcessAfterFinishBehaviourEnum
	{
		Keep = 0,
		Erase = 1,
	}

	/// <summary>How the actions of a process run: side by side, one after another, or as a script.</summary>
	public enum ProcessRunMode
	{
		Parallel = 0,
		Sequential = 1,
		Scenario = 2,
	}

	public enum VarTypeEnum
	{
		Card = 0,
		String = 1,
		Integer = 2,
		Boolean = 3,
		DateTime = 4,
	}

	public sealed class Process
	{
		private bool inUpdate;

		internal Process(Guid id)
		{
			this.ID = id;
			this.Variables = new VariableCollection();
			this.DocTypes = new DocTypeCollection();
		}

		public Guid ID { get; }

		public string Name { get; set; }

		public ProcessStateEnum State { get; private set; }

		public ExecutionModeEnum ExecutionMode { get; set; }

		public ProcessAfterFinishBehaviourEnum AfterFinishBehavior { get; set; }

		/// <summary>The id of the card the process was started for, in "B" format.</summary>
		public string InitialDocument { get; set; }

		/// <summary>The template the instance was made from.</summary>
		public Guid TemplateProcess { get; set; }

		public bool ReadyToRun { get; set; }

		public ProcessRunMode RunMode { get; set; }

		/// <summary>The account the process runs on behalf of.</summary>
		public string Owner { get; set; }

		public VariableCollection Variables { get; }

		public DocTypeCollection DocTypes { get; }

		/// <summary>The account that started or stopped the process last.</summary>
		public string AccountName { get; private set; }

		/// <summary>The dictionary and mode of the last start.</summary>
		public FunctionDictionary StartDictionary { get; private set; }

		public ExecutionModeEnum StartMode { get; private set; }

		internal Library Library { get; set; }

		public void BeginUpdate()
		{
			this.inUpdate = true;
		}

		public void EndUpdate()
		{
			this.inUpdate = false;
		}

		/// <summary>Cancels the update of a new instance: the instance leaves its library.</summary>
		public void CancelUpdate()
		{
			this.inUpdate = false;
			this.Library?.Remove(this);
		}

		public void Start(string accountName, FunctionDictionary dictionary, ExecutionModeEnum executionMode, bool asynchronous)
		{
			if (this.inUpdate)
				throw new InvalidOperationException("The process " + this.Name + " is being updated.");
			if (this.State == ProcessStateEnum.Active)
				throw new InvalidOperationException("The process " + this.Name + " is already running.");
			this.AccountName = accountName;
			this.StartDictionary = dictionary;
			this.StartMode = executionMode;
			this.State = ProcessStateEnum.Active;
		}

		public void Stop(string accountName)
		{
			if (this.State != ProcessStateEnum.Active)
				throw new InvalidOperationException("The process " + this.Name + " is not running.");
			this.AccountName = accountName;
			this.State = ProcessStateEnum.Stopped;
		}

		internal Process Copy(Guid id)
		{
			var copy = new Process(id)
			{
				Name = this.Name,
				ExecutionMode = this.ExecutionMode,
				AfterFinishBehavior = this.AfterFinishBehavior,
				RunMode = this.RunMode,
				Owner = this.Owner,
			};
			foreach (DictionaryEntry entry in this.Variables)
				((Variable)entry.Value).CopyTo(copy.Variables.Add((Guid)entry.Key));
			foreach (DocType docType in this.DocTypes.Values)
				copy.DocTypes.Add(new DocType(docType.TypeID));
			return copy;
		}
	}

	/// <summary>The variables of a process by id; enumerating gives DictionaryEntry items.</summary>
	public sealed class VariableCollection : IEnumerable
	{
		private readonly Hashtable variables = new Hashtable();

		public int Count => this.variables.Count;

		public Variable this[Guid id] => (Variable)this.variables[id];

		public bool ContainsKey(Guid id) => this.variables.ContainsKey(id);

		public Variable AddNew() => this.Add(Guid.NewGuid());

		internal Variable Add(Guid id)
		{
			var variable = new Variable(id);
			this.variables[id] = variable;
			return variable;
		}

		public IDictionaryEnumerator GetEnumerator() => this.variables.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
	}

	public sealed class Variable
	{
		internal Variable(Guid id)
		{
			this.ID = id;
			this.Values = new VariableValueCollection();
		}

		public Guid ID { get; }

		public string Name { get; set; }

		public object Value { get; set; }

		public string DisplayValue { get; set; }

		public bool IsMultipleValued { get; set; }

		public VariableValueCollection Values { get; }

		public Guid GateID { get; set; }

		public int TypeID { get; set; }

		public string SubTypeID { get; set; }

		public VarTypeEnum VarType { get; set; }

		internal void CopyTo(Variable target)
		{
			target.Name = this.Name;
			target.Value = this.Value;
			target.DisplayValue = this.DisplayValue;
			target.IsMultipleValued = this.IsMultipleValued;
			target.GateID = this.GateID;
			target.TypeID = this.TypeID;
			target.SubTypeID = this.SubTypeID;
			target.VarType = this.VarType;
			foreach (VariableValue value in this.Values.Values)
			{
				var copy = target.Values.AddNew();
				copy.Identity = value.Identity;
				copy.Value = value.Value;
			}
		}
	}

	/// <summary>The values of a multiple-valued variable, in the order they were added.</summary>
	public sealed class VariableValueCollection
	{
		private readonly ArrayList values = new ArrayList();

		public int Count => this.values.Count;

		public ICollection Values => this.values;

		public VariableValue AddNew()
		{
			var value = new VariableValue();
			this.values.Add(value);
			return value;
		}

		public void Clear() => this.values.Clear();
	}

	public sealed class VariableValue
	{
		public int Identity { get; set; }

		public object Value { get; set; }
	}

	/// <summary>The card types a process accepts as its document, by type id.</summary>
	public sealed class DocTypeCollection
	{
		private readonly Hashtable docTypes = new Hashtable();

		public int Count => this.docTypes.Count;

		public ICollection Values => this.docTypes.Values;

		public void Add(DocType docType) => this.docTypes[docType.TypeID] = docType;
	}

	public sealed class DocType
	{
		public DocType(Guid typeId)
		{
			this.TypeID = typeId;
		}

		public Guid TypeID { get; }
	}
}
