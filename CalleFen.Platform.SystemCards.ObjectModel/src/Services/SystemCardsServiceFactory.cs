using System;

namespace CalleFen.Platform.SystemCards.ObjectModel.Services
{
	public class SystemCardsServiceFactory : Platform.ObjectModel.ServiceFactory
	{
		/// <summary>Gets the service of specified type.</summary>
		/// <param name="serviceType">Type object that represents the desired type.</param>
		/// <returns>The service instance specified by a given type.</returns>
		protected override object GetService(Type serviceType)
		{
			// Each call creates a new service instance; unknown service types yield null so the
			// base factory can report them as unsupported.
			if (serviceType == typeof(IMandatoryAccessService))
			{
				return new MandatoryAccessService();
			}
			if (serviceType == typeof(IFolderPropertiesService))
			{
				return new FolderPropertiesService();
			}
			if (serviceType == typeof(IComponentsService))
			{
				return new ComponentsService();
			}
			if (serviceType == typeof(IViewService))
			{
				return new ViewService();
			}
			return null;
		}
	}
}
