/*
 * Maps a requested service interface type to a new instance of the class that implements it,
 * overriding the ServiceFactory hook. GetService compares the requested Type with each supported
 * interface in turn and returns on the first match. Each call therefore creates a fresh object,
 * and the factory keeps no state between calls. Types that match nothing fall through to null,
 * which the method's own contract defines as "this factory cannot supply the service".
 */
using System;
using System.Security.Principal;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.ObjectModel.Services.Entities;


namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Фабрика сервисов.
	/// </summary>
	public class BackOfficeServiceFactory : ServiceFactory
	{
		/// <summary>
		/// Возвращает экземпляр сервиса заданного типа
		/// </summary>
		/// <param name="serviceType">
		/// Тип сервиса, который нужно вернуть.
		/// </param>
		/// <returns>
		/// Экземпляр сервиса или null, если фабрика не в состоянии вернуть запрошенный сервис. Метод может
		/// бросать исключения.
		/// </returns>
		protected override object GetService(Type serviceType)
		{
			// Matching uses exact Type equality, so asking for a base interface or a concrete
			// class does not match here; only the interface types listed in these branches do.
			if(serviceType == typeof(IAccessCheckingService))
			{
				return new AccessCheckingService();
			}
			
			if(serviceType == typeof(IBaseCardService))
			{
				return new BaseCardService();
			}
			
			if(serviceType == typeof(IBaseUniversalService))
			{
				return new BaseUniversalService();
			}

			if(serviceType == typeof(ICategoriesService))
			{
				return new CategoriesService();
			}
			
			if(serviceType == typeof(ICategoryListService))
			{
				return new CategoryListService();
			}
			
			if(serviceType == typeof(IDocumentService))
			{
				return new DocumentService();
			}
			
			if(serviceType == typeof(IKindService))
			{
				return new KindService();
			}
			
			if(serviceType == typeof(ILayoutService))
			{
				return new LayoutService();
			}
			
			if(serviceType == typeof(ILinkService))
			{
				return new LinkService();
			}
			
			if(serviceType == typeof(ILockService))
			{
				return new LockService();
			}
			
			if(serviceType == typeof(ILogService))
			{
				return new LogService();
			}
			
			if(serviceType == typeof(INumerationRulesService))
			{
				return new NumerationRulesService();
			}
			
			if(serviceType == typeof(INumeratorCardService))
			{
				return new NumeratorCardService();
			}
			
			if(serviceType == typeof(IPartnersService))
			{
				return new PartnersService();
			}
			
			if(serviceType == typeof(IReferenceListService))
			{
				return new ReferenceListService();
			}

			if(serviceType == typeof(IRoleModelService))
			{
				return new RoleModelService();
			}
			
			if(serviceType == typeof(IScriptingService))
			{
				return new ScriptingService();
			}

			if(serviceType == typeof(IServerExtensionProxyService))
			{
				// The interface maps to a class whose name has no Service suffix, unlike most of
				// the other branches.
				return new ServerExtensionProxy();
			}


			if(serviceType == typeof(ISettingsService))
			{
				return new SettingsService();
			}

			if(serviceType == typeof(IStaffService))
			{
				return new StaffService();
			}
			
			if(serviceType == typeof(IStateService))
			{
				return new StateService();
			}
			
			if(serviceType == typeof(ISurveyService))
			{
				return new SurveyService();
			}
			
			if(serviceType == typeof(ITaskListService))
			{
				return new TaskListService();
			}
			
			if(serviceType == typeof(ITaskService))
			{
				return new TaskService();
			}

			if(serviceType == typeof(IUserProfileCardService))
			{
				return new UserProfileCardService();
			}
			
			if(serviceType == typeof(IVersionedFileCardService))
			{
				return new VersionedFileCardService();
			}

			if(serviceType == typeof(ITaskGroupService))
			{
				return new TaskGroupService();
			}
			
			if(serviceType == typeof(ICalendarService))
			{
				return new CalendarService();	
			}

			if(serviceType == typeof(ISignatureLabelService))
			{
				return new SignatureLabelService();
			}

			if(serviceType == typeof(ISettingsCardService))
			{
				return new SettingsCardService();
			}

			if(serviceType == typeof(IBarcodeService))
			{
				return new BarcodeService();
			}
			
			if(serviceType == typeof(IServersService))
			{
				return new ServersService();
			}
			
			if (serviceType == typeof(IFileRestrictionsService))
			{
				return new FileRestrictionsService();
			}
			
			if (serviceType == typeof(IObjectInfoHelperService))
			{
				// IObjectInfoHelperService is served by the back-office class
				// BackOfficeObjectInfoHelperService.
				return new BackOfficeObjectInfoHelperService();
			}

			if (serviceType == typeof(IDigitalSignatureService))
			{
				return new DigitalSignatureService();
			}
			
			if(serviceType == typeof(ICardViewService))
			{
				return new CardViewService();
			}

			if(serviceType == typeof(IFileStateService))
			{
				return new FileStateService();
			}
			
			// This is the last mapping, so a newly supported interface needs its own branch before
			// the final return.
			if (serviceType == typeof(IManageProcessService))
			{
				return new ManageProcessService();
			}

			// Reached for any type not listed above; this is a null result, not an exception.
			return null;
		}
	}
}
