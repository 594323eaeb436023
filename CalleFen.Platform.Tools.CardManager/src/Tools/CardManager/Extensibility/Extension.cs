using System;
using System.ComponentModel;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
	/// <summary>
	/// A feature of the program that ExtensionManager finds in this assembly, creates with its
	/// public parameterless constructor and initializes with the program's service provider.
	/// </summary>
	internal abstract class Extension
	{
		protected IServiceProvider ServiceProvider { get; private set; }

		public virtual void Initialize(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw Error.ArgumentNull("serviceProvider");

			ServiceProvider = serviceProvider;
		}

		/// <summary>
		/// Called while the program closes; setting Cancel keeps it open.
		/// </summary>
		public virtual void OnUnload(CancelEventArgs e)
		{
		}
	}
}
