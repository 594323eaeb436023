using System;
using System.Collections.Generic;
using System.Xml;

using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// A session of the storage server: the managers of its cards, files, access, locks, extensions,
	/// profiles and reports, and the search queries built for it. It calls the server through
	/// <see cref="IStorageServer"/> with its session id.
	/// </summary>
	public partial class UserSession : IDisposable
	{
		private CardManager cardManager;
		private FileManager fileManager;
		private AccessManager accessManager;
		private LockManager lockManager;
		private ExtensionManager extensionManager;
		private ProfileManager profileManager;
		private ReportManager reportManager;
		private bool closed;

		/// <summary>
		/// The session <paramref name="id"/> of <paramref name="server"/>; its properties are the
		/// session settings the login returned, then the client's own (ConnectAddress, BaseName).
		/// </summary>
		protected internal UserSession(IStorageServer server, Guid id, SessionPropertyCollection properties)
		{
			if (server == null)
				throw new ArgumentNullException("server");
			Server = server;
			Id = id;
			Properties = properties ?? new SessionPropertyCollection();
		}

		public Guid Id { get; private set; }

		public SessionPropertyCollection Properties { get; private set; }

		public CardManager CardManager
		{
			get { return cardManager ?? (cardManager = new CardManager(this)); }
		}

		public FileManager FileManager
		{
			get { return fileManager ?? (fileManager = new FileManager(this)); }
		}

		public AccessManager AccessManager
		{
			get { return accessManager ?? (accessManager = new AccessManager(this)); }
		}

		public LockManager LockManager
		{
			get { return lockManager ?? (lockManager = new LockManager(this)); }
		}

		public ExtensionManager ExtensionManager
		{
			get { return extensionManager ?? (extensionManager = new ExtensionManager(this)); }
		}

		public ProfileManager ProfileManager
		{
			get { return profileManager ?? (profileManager = new ProfileManager(this)); }
		}

		public ReportManager ReportManager
		{
			get { return reportManager ?? (reportManager = new ReportManager(this)); }
		}

		/// <summary>The server this session calls.</summary>
		internal IStorageServer Server { get; private set; }

		/// <summary>A new, empty card search of this session.</summary>
		public SearchQuery CreateSearchQuery()
		{
			return new SearchQuery();
		}

		/// <summary>A new section query of this session, with an empty root condition group.</summary>
		public SectionQuery CreateSectionQuery()
		{
			return new SectionQuery();
		}

		/// <summary>The section query of that XML.</summary>
		public SectionQuery CreateSectionQuery(string xml)
		{
			SectionQuery query = new SectionQuery();
			query.ParseXml(xml);
			return query;
		}

		/// <summary>Ends the session on the server (a session borrowed through a proxy stays open).</summary>
		public void Close()
		{
			if (!closed)
			{
				closed = true;
				Server.SessionLogout(Id);
			}
		}

		public void Dispose()
		{
			Close();
		}
	}

	/// <summary>
	/// A setting of the session: its name, value and type.
	/// </summary>
	public sealed class SessionProperty
	{
		public SessionProperty(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public object Value { get; set; }

		public override string ToString()
		{
			return Name + "=" + Value;
		}
	}

	/// <summary>
	/// The settings of a session, by name (case-insensitive).
	/// </summary>
	public sealed class SessionPropertyCollection : System.Collections.ObjectModel.KeyedCollection<string, SessionProperty>
	{
		public SessionPropertyCollection()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		/// <summary>
		/// The settings of a &lt;Settings&gt; document (the login's answer): Int/Boolean settings as
		/// numbers and booleans, the others as text.
		/// </summary>
		internal static SessionPropertyCollection FromSettings(string settingsXml)
		{
			SessionPropertyCollection properties = new SessionPropertyCollection();
			if (!String.IsNullOrEmpty(settingsXml))
			{
				foreach (XmlNode node in ServerXml.Load(settingsXml).GetElementsByTagName("Setting"))
				{
					XmlElement setting = (XmlElement)node;
					string value = setting.GetAttribute("Value");
					string type = setting.GetAttribute("Type");
					object typed = value;
					if (type.Equals("int", StringComparison.OrdinalIgnoreCase))
						typed = Int32.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
					else if (type.Equals("Boolean", StringComparison.OrdinalIgnoreCase))
						typed = value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
					properties.Set(setting.GetAttribute("Name"), typed);
				}
			}
			return properties;
		}

		/// <summary>Sets the value of the named setting, adding it when missing.</summary>
		public void Set(string name, object value)
		{
			if (Contains(name))
				this[name].Value = value;
			else
				Add(new SessionProperty(name, value));
		}

		protected override string GetKeyForItem(SessionProperty item)
		{
			return item.Name;
		}
	}
}
