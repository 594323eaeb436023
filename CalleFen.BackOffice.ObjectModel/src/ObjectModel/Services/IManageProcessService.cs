/*
 * Internal contract that exposes a workflow Library and builds a Process from process XML, a name,
 * an execution mode and an account name.
 */
using System.Diagnostics.CodeAnalysis;
using CalleFen.Workflow.Objects;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for managing processes.</summary>
	internal interface IManageProcessService
	{
		Library WorkflowLibrary
		{
			get;
		}

		Process GetProcess(string processXmlData, string processName, ProcessExecutionMode executionMode, string accountName);
	}
}
