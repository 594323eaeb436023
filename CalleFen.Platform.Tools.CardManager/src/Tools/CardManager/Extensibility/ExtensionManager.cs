/*
 * Finds every concrete Extension subclass in the running assembly, creates each one, initializes
 * it with the shared service provider and keeps it in load order. Unloading and disposal walk that
 * same list. GetConfigurationSection looks up settings inside one fixed section group of the
 * Configuration it was given, and can create the group and section when they are absent.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
    internal sealed class ExtensionManager : IExtensionManager, IDisposable
    {
        private const string sectionGroupName = "callefen.platform.tools.cardmanager";

        #region Fields

        private readonly IServiceProvider serviceProvider;
        private readonly Configuration configuration;
        private readonly List<Extension> extensions;

        #endregion

        #region Constructors

        public ExtensionManager(IServiceProvider serviceProvider, Configuration configuration)
        {
            if (serviceProvider == null)
                throw Error.ArgumentNull("serviceProvider");

            this.serviceProvider = serviceProvider;
            this.configuration = configuration;
            this.extensions = new List<Extension>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The wrapper reads the live list, so extensions loaded or cleared later show up through a
        /// view taken earlier.
        /// </summary>
        public ReadOnlyCollection<Extension> Extensions
        {
            get { return this.extensions.AsReadOnly(); }
        }

        #endregion

        #region Methods

        public void LoadExtensions()
        {
            Extension ext;
            var assembly = Assembly.GetExecutingAssembly();

            // Each call makes fresh instances, so calling LoadExtensions twice registers every
            // extension type twice.
            foreach (var type in assembly.GetTypes())
            {
                if (typeof(Extension).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    // Activator.CreateInstance needs a public parameterless constructor, so an
                    // extension without one makes loading throw.
                    ext = (Extension)Activator.CreateInstance(type);
                    ext.Initialize(this.serviceProvider);

                    // регистрация расширения
                    this.extensions.Add(ext);
                }
            }
        }

        public void UnloadExtensions(CancelEventArgs e)
        {
            // Extensions are asked in load order, and the loop stops at the first one that sets
            // Cancel, so later ones are never notified; if Cancel is already true on entry, only
            // the first extension is called.
            foreach (var ext in this.extensions)
            {
                ext.OnUnload(e);

                if (e.Cancel) break;
            }
        }

        public T GetConfigurationSection<T>(string sectionName, bool createIfMissing)
            where T : ConfigurationSection, new()
        {
            if (sectionName == null)
                throw Error.ArgumentNull("sectionName");

            T configurationSection = null;
            // With createIfMissing false and no group, the method returns null.
            ConfigurationSectionGroup configurationSectionGroup = configuration.SectionGroups[sectionGroupName];

            if (configurationSectionGroup == null)
            {
                // отсутствует
                if (createIfMissing)
                {
                    configurationSectionGroup = new ConfigurationSectionGroup();
                    configuration.SectionGroups.Add(sectionGroupName, configurationSectionGroup);
                }
            }

            if (configurationSectionGroup != null)
            {
                var sectionCollection = configurationSectionGroup.Sections;
                // The as cast turns a section of some other type into null, so it is handled the
                // same way as a missing one.
                configurationSection = sectionCollection[sectionName] as T;

                if (configurationSection == null)
                {
                    if (createIfMissing)
                    {
                        // The new group and section exist only in the in-memory Configuration
                        // until the caller saves it.
                        configurationSection = new T();
                        sectionCollection.Add(sectionName, configurationSection);
                    }
                }
            }

            return configurationSection;
        }

        public void Dispose()
        {
            IDisposable disposable;

            foreach (var ext in this.extensions)
            {
                disposable = ext as IDisposable;
                if (disposable != null) disposable.Dispose();
            }

            // Clearing after disposal leaves the list and any read-only view of it empty.
            this.extensions.Clear();
        }

        #endregion
    }
}
