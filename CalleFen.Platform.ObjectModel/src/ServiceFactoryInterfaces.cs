/*
 * An internal factory returns a service by type, and a public registry registers factory types.
 */
using System;

namespace CalleFen.Platform.ObjectModel
{
	internal interface IServiceFactory
	{
		object GetService(Type serviceType);
	}

	public interface IServiceFactoryRegistry
	{
		void RegisterFactory(Type factoryType);
	}
}
