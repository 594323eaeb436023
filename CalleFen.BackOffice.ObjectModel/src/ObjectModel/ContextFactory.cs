/*
 * Builds a fully configured ObjectContext for a user session. It creates the context over a
 * service provider, registers mapper and service factories, initializes the object manager
 * service, and then adds persistence, metadata and crypto-related services. Optional services are
 * resolved from type names stored in the CryptSettings group of the back-office settings card.
 * They are attached through the context's non-public AddService(Type, object) method, found by
 * reflection. The factories are registered before any GetService call that resolves the object
 * manager or settings card service. If any step throws, the partly built context is disposed and
 * the cause is wrapped in a generic Exception.
 */
using System;
using CalleFen.BackOffice.ObjectModel.Mapping;
using CalleFen.BackOffice.WinForms;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.SystemCards.ObjectModel.Mapping;
using CalleFen.Platform.SystemCards.ObjectModel.Services;

namespace CalleFen.BackOffice.ObjectModel
{
    public static class ContextFactory
    {
        /// <summary>
        /// Wraps the session in a SessionServiceProvider, so the only outside service the context
        /// can obtain is the UserSession itself. A null session fails with ArgumentNullException
        /// from that provider's constructor.
        /// </summary>
        public static ObjectContext CreateContext(UserSession session)
        {
            var serviceProvider = new SessionServiceProvider(session);

            return CreateContext(serviceProvider, session);
        }

        /// <summary>
        /// Same as the three-argument overload, with no CardData passed to the object manager
        /// service.
        /// </summary>
        public static ObjectContext CreateContext(IServiceProvider serviceProvider, UserSession session)
        {
            return CreateContext(serviceProvider, session, null);
        }

        /// <summary>
        /// Both serviceProvider and session are required, while cardData may be null and is only
        /// handed to ObjectManagerService.Initialize. The returned context belongs to the caller,
        /// who must dispose it. On failure it is disposed here and an Exception carrying the cause
        /// as InnerException is thrown instead.
        /// </summary>
        public static ObjectContext CreateContext(IServiceProvider serviceProvider, UserSession session, CardData cardData)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            if (session == null)
                throw new ArgumentNullException("session");

            // Declared outside the try so that the catch block can dispose a context that was
            // created but not finished.
            ObjectContext objContext = null;

            try
            {
                objContext = new ObjectContext(serviceProvider);

                IObjectMapperFactoryRegistry objMapperFactoryRegistry = objContext.GetService<IObjectMapperFactoryRegistry>();
                objMapperFactoryRegistry.RegisterFactory(typeof(SystemCardsMapperFactory));
                objMapperFactoryRegistry.RegisterFactory(typeof(BackOfficeMapperFactory));

                IServiceFactoryRegistry serviceFactoryRegistry = objContext.GetService<IServiceFactoryRegistry>();
                serviceFactoryRegistry.RegisterFactory(typeof(SystemCardsServiceFactory));
                serviceFactoryRegistry.RegisterFactory(typeof(Services.BackOfficeServiceFactory));
                serviceFactoryRegistry.RegisterFactory(typeof(WinForms.ObjectManagerServiceFactory));

                // Resolved only after its factory is registered above. The persistent store added
                // next is built from this initialized instance, so Initialize must run first.
                var objectManagerService = objContext.GetService<WinForms.ObjectManagerService>();
                objectManagerService.Initialize(session, cardData);


                // These services are added directly rather than produced by a factory. The same
                // metadata provider instance backs both IMetadataProvider and the metadata
                // manager.
                objContext.AddService<IPersistentStore>(
                  CalleFenObjectFactory.CreatePersistentStore(session, objectManagerService));
                var metadataProvider =
                  CalleFenObjectFactory
                    .CreateMetadataProvider(new ObjectModel.SessionProvider(session));
                objContext.AddService<Platform.Data.Metadata.IMetadataProvider>(metadataProvider);
                objContext.AddService<Platform.Data.Metadata.IMetadataManager>(
                  CalleFenObjectFactory.CreateMetadataManager(metadataProvider, session));

                // If the setting is empty or names a type that cannot be instantiated, the service
                // is simply not added and creation continues.
                LoadServiceFromSettings<Services.ITspService>(objContext,
                  "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
                  "CryptSettings", "TspAssemblyName");

                LoadServiceFromSettings<Services.IOcspService>(objContext,
                  "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
                  "CryptSettings", "OcspAssemblyName");

                LoadServiceFromSettings<CalleFen.BackOffice.ObjectModel.Services.ICustomSignatureServices>(objContext,
                  "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
                  "CryptSettings", "OcspAssemblyName");

                // Tries the OCSP setting first and then the TSP setting. The fixed default
                // assembly name is used only when neither setting yields an instance.
                LoadServiceFromSettings<DigitalSignature.IComplexSignatureService>(objContext,
                  "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
                  "CryptSettings",
                  new[] { "OcspAssemblyName", "TspAssemblyName" },
                  "CalleFen.BackOffice.ObjectModel.CryptoPro, Version=5.5.0.0, PublicKeyToken=7148AFE997F90519, Culture=neutral");

                // Registers ICryptService only when the configured provider and algorithm resolve.
                // Errors inside are caught there, so this step never aborts context creation.
                LoadCryptServiceFromSettings(objContext);

            }
            catch (Exception ex)
            {
                // Disposing here means the caller never receives a partly configured context.
                if (objContext != null)
                {
                    objContext.Dispose();
                    objContext = null;
                }
                throw new Exception("Failed to initialize object context", ex);
            }

            return objContext;
        }

        /// <summary>
        /// Single-setting form of the loader below, with no default assembly.
        /// </summary>
        private static void LoadServiceFromSettings<T>(ObjectContext objectContext, string extensionName, string groupName,
          string settingName) where T : class
        {
            LoadServiceFromSettings<T>(objectContext, extensionName, groupName, new[] { settingName });
        }

        /// <summary>
        /// Reads each named setting in order and uses the first non-empty type name that
        /// AssemblyHelper.TryGetInstance turns into a T. For example, with {OcspAssemblyName,
        /// TspAssemblyName}, an empty OCSP value moves on to the TSP value. The instance is
        /// registered under typeof(T) by invoking the non-public AddService. If that method is not
        /// found, nothing is registered, but the setting still counts as loaded and the loop stops.
        /// defaultAssemblyName is tried only when no setting produced an instance.
        /// </summary>
        private static void LoadServiceFromSettings<T>(ObjectContext objectContext, string extensionName, string groupName,
          string[] settingNames, string defaultAssemblyName = null) where T : class
        {
            var settingsCardService = objectContext.GetService<Services.ISettingsCardService>();

            var loaded = false;
            foreach (var name in settingNames)
            {
                var typeName = settingsCardService.GetSetting<string>(extensionName, groupName, name);

                T serviceInstance;
                if (!string.IsNullOrEmpty(typeName) && Helpers.AssemblyHelper.TryGetInstance<T>(typeName, out serviceInstance))
                {
                    var method = objectContext.GetType().GetMethod("AddService",
                      System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
                      new[] { typeof(Type), typeof(object) }, null);
                    if (method != null)
                    {
                        method.Invoke(objectContext, new object[] { typeof(T), serviceInstance });
                    }

                    loaded = true;
                    break;
                }
            }
            if (!loaded && !string.IsNullOrEmpty(defaultAssemblyName))
            {
                T serviceInstance;
                if (Helpers.AssemblyHelper.TryGetInstance<T>(defaultAssemblyName, out serviceInstance))
                {
                    var method = objectContext.GetType().GetMethod("AddService",
                      System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
                      new[] { typeof(Type), typeof(object) }, null);
                    if (method != null)
                    {
                        method.Invoke(objectContext, new object[] { typeof(T), serviceInstance });
                    }
                }
            }
        }

        /// <summary>
        /// Creates a crypto provider from the CryptProviderType and CryptProviderName settings. It
        /// then looks for the supported encryption algorithm whose AlgID equals the
        /// CryptEncryptionAlgId setting. A new CryptService is registered as ICryptService only
        /// when both are found. Any exception, such as an unreadable setting or a provider that
        /// cannot be created, is caught and ignored.
        /// </summary>
        private static void LoadCryptServiceFromSettings(ObjectContext objectContext)
        {
            Platform.Security.CryptUtil.CryptProvider provider = null;
            Platform.Security.CryptUtil.CryptAlgorithmInfo algorithm = null;
            try
            {
                var settingsCardService = objectContext.GetService<Services.ISettingsCardService>();

                var providerType = settingsCardService.GetSetting<int>(
                  "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
                  "CryptSettings", "CryptProviderType");
                var providerName = settingsCardService.GetSetting<string>(
                  "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
                  "CryptSettings", "CryptProviderName");
                provider = Platform.Security.CryptUtil.CryptProviderFactory.CreateProvider(providerType, providerName);

                var encryptionAlgID = settingsCardService.GetSetting<int>(
                  "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
                  "CryptSettings", "CryptEncryptionAlgId");

                var algorithms = provider.GetSupportedAlgorithms(Platform.Security.CryptUtil.CryptAlgorithmType.Encryption);
                // The first algorithm with a matching ID wins. If none match, algorithm stays null
                // and no service is registered.
                foreach (var algorithmInfo in algorithms)
                {
                    if (algorithmInfo.AlgID == encryptionAlgID)
                    {
                        algorithm = algorithmInfo;
                        break;
                    }
                }

                var encryptionAlgKeyLength = settingsCardService.GetSetting<int>(
                  "CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
                  "CryptSettings", "CryptEncryptionAlgKeyLength");

                if (provider != null && algorithm != null)
                {
                    var method = objectContext.GetType().GetMethod("AddService",
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
                        new[] { typeof(Type), typeof(object) }, null);
                    if (method != null)
                    {
                        method.Invoke(objectContext,
                            new object[] { typeof(Services.ICryptService), new Services.CryptService() });
                    }
                }
            }
            catch (Exception)
            { }
        }
    }

    /// <summary>
    /// Minimal IServiceProvider that returns the constructor's session for requests of type
    /// UserSession and null for every other service type.
    /// </summary>
    class SessionServiceProvider : IServiceProvider
    {
        private UserSession session;

        public SessionServiceProvider(UserSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            this.session = session;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(UserSession))
                return this.session;

            return null;
        }
    }

    /// <summary>
    /// Plain data holder for a lock on a resource: the holder's account, user and employee IDs, the
    /// session, a boolean lock type and the lock status. It has no behaviour of its own.
    /// </summary>
    public class KindLockInfo
    {
        public KindLockInfo()
        {
        }

        public Guid ResourceId { get; set; }

        public string AccountName { get; set; }

        public Guid UserId { get; set; }

        public Guid EmployeeId { get; set; }

        public bool LockType { get; set; }

        public Guid SessionId { get; set; }

        public ObjectLockStatus Status { get; set; }
    }
}
