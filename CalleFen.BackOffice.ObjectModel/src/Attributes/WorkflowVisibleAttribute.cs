using System;

using CalleFen.Workflow.Enums;

namespace CalleFen.Workflow.Attributes
{
	/// <summary>
	/// Marks a service interface or member that the workflow designer offers to a business process,
	/// and where it offers it (<see cref="WorkflowVisibility"/>). Without an argument the member is
	/// offered everywhere.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class WorkflowVisibleAttribute : Attribute
	{
		public WorkflowVisibleAttribute()
			: this(WorkflowVisibility.All)
		{
		}

		public WorkflowVisibleAttribute(WorkflowVisibility visibility)
		{
			this.Visibility = visibility;
		}

		public WorkflowVisibility Visibility { get; }
	}
}

namespace CalleFen.Workflow.Enums
{
	/// <summary>
	/// Where the workflow designer offers a member marked with WorkflowVisibleAttribute.
	/// </summary>
	public enum WorkflowVisibility
	{
		/// <summary>In the designer's function lists and in script code.</summary>
		All = 0,

		/// <summary>Only in script code.</summary>
		Code = 1,

		/// <summary>Hidden from the designer's lists, callable from the processes of the product itself.</summary>
		Protected = 2,
	}
}
