using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Workflow.Objects;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Makes business processes from process XML over the workflow library of the context's
	/// session (the same library, over the same session, that BaseCardService starts a kind's
	/// processes in).
	/// </summary>
	internal sealed class ManageProcessService : ContextService, IManageProcessService
	{
		private Library workflowLibrary;

		private UserSession Session
		{
			get { return Context.GetService<UserSession>(); }
		}

		public Library WorkflowLibrary
		{
			get
			{
				if (this.workflowLibrary == null)
				{
					this.workflowLibrary = new Library(Session, 1, 1, false);
				}

				return this.workflowLibrary;
			}
		}

		/// <summary>
		/// The process is new, not started: the caller sets its variables and starts it. It runs
		/// in the given mode on behalf of the given account.
		/// </summary>
		public Process GetProcess(string processXmlData, string processName, ProcessExecutionMode executionMode, string accountName)
		{
			if (string.IsNullOrEmpty(processXmlData))
				throw ServiceError.ArgumentNull("processXmlData");
			if (string.IsNullOrEmpty(accountName))
				throw ServiceError.ArgumentNull("accountName");

			Process process = this.WorkflowLibrary.LoadProcess(processXmlData, processName);
			process.RunMode = (ProcessRunMode)executionMode;
			process.Owner = accountName;
			return process;
		}
	}
}
