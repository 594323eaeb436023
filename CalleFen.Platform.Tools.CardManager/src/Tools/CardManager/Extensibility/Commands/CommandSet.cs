using System;
using System.ComponentModel.Design;

namespace CalleFen.Platform.Tools.CardManager.Extensibility.Commands
{
	/// <summary>
	/// A set of commands with their handlers, added to the program's menu command service.
	/// </summary>
	internal abstract class CommandSet
	{
		private readonly IServiceProvider serviceProvider;

		protected CommandSet(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw Error.ArgumentNull("serviceProvider");

			this.serviceProvider = serviceProvider;
		}

		protected IServiceProvider ServiceProvider
		{
			get { return serviceProvider; }
		}

		/// <summary>
		/// Adds one MenuCommand per item; a command ID that is already registered throws.
		/// </summary>
		protected void RegisterCommands(CommandSetItem[] commands)
		{
			if (commands == null)
				throw Error.ArgumentNull("commands");

			IMenuCommandService menuCommandService = ServiceUtil.GetService<IMenuCommandService>(serviceProvider);
			foreach (CommandSetItem item in commands)
			{
				menuCommandService.AddCommand(new MenuCommand(item.Handler, item.CommandID));
			}
		}

		/// <summary>
		/// A command ID and the handler that runs it.
		/// </summary>
		internal sealed class CommandSetItem
		{
			public CommandSetItem(CommandID commandID, EventHandler handler)
			{
				if (commandID == null)
					throw Error.ArgumentNull("commandID");
				if (handler == null)
					throw Error.ArgumentNull("handler");

				CommandID = commandID;
				Handler = handler;
			}

			public CommandID CommandID { get; private set; }

			public EventHandler Handler { get; private set; }
		}
	}
}
