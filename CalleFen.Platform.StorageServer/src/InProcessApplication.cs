namespace CalleFen.Platform.StorageServer
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Configuration;
	using System.IO;
	using System.Security.Principal;
	using System.Threading;
	using System.Xml;

	using CalleFen.Platform.StorageServer.Helpers;

	/// <summary>
	/// The host of a storage server that runs in the client's own process. Its settings come from the
	/// client's configuration file, section group "CalleFen.StorageServer":
	/// <code>
	/// &lt;configSections&gt;
	///   &lt;sectionGroup name="CalleFen.StorageServer"&gt;
	///     &lt;section name="appSettings" type="System.Configuration.NameValueSectionHandler" /&gt;
	///     &lt;section name="databases" type="System.Configuration.NameValueSectionHandler" /&gt;
	///     &lt;section name="extensions" type="System.Configuration.NameValueSectionHandler" /&gt;
	///   &lt;/sectionGroup&gt;
	/// &lt;/configSections&gt;
	/// &lt;CalleFen.StorageServer&gt;
	///   &lt;appSettings&gt;&lt;add key="DefaultBaseName" value="CardDB" /&gt;&lt;/appSettings&gt;
	///   &lt;databases&gt;&lt;add key="CardDB" value="(connection string, encrypted)" /&gt;&lt;/databases&gt;
	///   &lt;extensions&gt;&lt;add key="(name)" value="(assembly-qualified type name)" /&gt;&lt;/extensions&gt;
	/// &lt;/CalleFen.StorageServer&gt;
	/// </code>
	/// A database's connection string is kept as <see cref="EncryptHelper"/> writes it (or as plain text).
	/// The server reads the signed licence from <see cref="AppState"/>; this host puts none there.
	/// </summary>
	public sealed class InProcessApplication : IApplication
	{
		/// <summary>The section group of the client's configuration file that holds the server's settings.</summary>
		public const string SectionGroupName = "CalleFen.StorageServer";

		private readonly IDictionary appState = Hashtable.Synchronized(new Hashtable());
		private readonly NameValueCollection appSettings;
		private readonly NameValueCollection databases;
		private readonly NameValueCollection extensions;
		private readonly Dictionary<string, object> extensionInstances = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Creates the host from the server settings, the databases (name and connection string) and the
		/// extensions (name and type); a null collection is taken as empty.
		/// </summary>
		public InProcessApplication(NameValueCollection appSettings, NameValueCollection databases, NameValueCollection extensions)
		{
			this.appSettings = new NameValueCollection(appSettings ?? new NameValueCollection());
			this.databases = new NameValueCollection(databases ?? new NameValueCollection());
			this.extensions = new NameValueCollection(extensions ?? new NameValueCollection());
		}

		/// <summary>
		/// Creates the host from the configuration file of the running program.
		/// </summary>
		public static InProcessApplication FromConfiguration()
		{
			return FromConfiguration(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None));
		}

		/// <summary>
		/// Creates the host from the sections of <see cref="SectionGroupName"/> in the given configuration.
		/// </summary>
		public static InProcessApplication FromConfiguration(Configuration configuration)
		{
			if (configuration == null)
				throw new ArgumentNullException("configuration");

			return new InProcessApplication(ReadSection(configuration, "appSettings"),
				ReadSection(configuration, "databases"), ReadSection(configuration, "extensions"));
		}

		public IDictionary AppState
		{
			get { return appState; }
		}

		public NameValueCollection AppSettings
		{
			get { return appSettings; }
		}

		public NameValueCollection Databases
		{
			get { return databases; }
		}

		public NameValueCollection Extensions
		{
			get { return extensions; }
		}

		/// <summary>
		/// The principal of the calling thread; the server takes the process's Windows identity when it is
		/// not a Windows principal.
		/// </summary>
		public IPrincipal User
		{
			get { return Thread.CurrentPrincipal; }
		}

		/// <summary>
		/// The extension of that name: one instance of the type that <see cref="Extensions"/> names, made on
		/// first use; null for a name that is not configured.
		/// </summary>
		public object GetExtension(string name)
		{
			string typeName = extensions[name];
			if (String.IsNullOrEmpty(typeName))
				return null;

			lock (extensionInstances)
			{
				object instance;
				if (!extensionInstances.TryGetValue(name, out instance))
				{
					instance = Activator.CreateInstance(Type.GetType(typeName, true));
					extensionInstances.Add(name, instance);
				}
				return instance;
			}
		}

		/// <summary>
		/// A storage server over this host, acting for the process's user (through
		/// <see cref="LocalApplication"/>).
		/// </summary>
		public IStorageServer CreateStorageServer()
		{
			WindowsPrincipal user = User as WindowsPrincipal ?? new WindowsPrincipal(WindowsIdentity.GetCurrent());
			return new StorageServer(new LocalApplication(this, user));
		}

		/// <summary>
		/// The server for a caller that already holds a session: its login returns that session and its
		/// logout leaves it open (<see cref="LocalProxy"/>).
		/// </summary>
		public static IStorageServer CreateSessionProxy(IStorageServer storageServer, string sessionSettings, Guid sessionId)
		{
			return new LocalProxy(storageServer, sessionSettings, sessionId);
		}

		/// <summary>
		/// The add/remove/clear entries of a section of the group, read from the configuration file's XML
		/// whatever handler declares it; empty when the file or the section is absent.
		/// </summary>
		private static NameValueCollection ReadSection(Configuration configuration, string name)
		{
			NameValueCollection values = new NameValueCollection();
			if (!File.Exists(configuration.FilePath))
				return values;

			XmlDocument document = new XmlDocument();
			document.Load(configuration.FilePath);
			XmlNode section = document.DocumentElement.SelectSingleNode(SectionGroupName + "/" + name);
			if (section == null)
				return values;

			foreach (XmlNode node in section.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element == null)
					continue;
				switch (element.LocalName)
				{
					case "add":
						values[element.GetAttribute("key")] = element.GetAttribute("value");
						break;
					case "remove":
						values.Remove(element.GetAttribute("key"));
						break;
					case "clear":
						values.Clear();
						break;
				}
			}
			return values;
		}
	}
}
