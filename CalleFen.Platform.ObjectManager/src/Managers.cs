using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Xml;
using System.Xml.Serialization;

using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// Access control of the session's objects: the database's security schema, access checks and
	/// security descriptors (SecurityGetSchema, SecurityCheckAccess, SecurityGet/SetObjectDescriptorEx).
	/// </summary>
	public sealed partial class AccessManager
	{
		private string securitySchema;

		internal AccessManager(UserSession session)
		{
			Session = session;
		}

		public UserSession Session { get; private set; }

		/// <summary>The security schema XML of the database.</summary>
		public string SecuritySchema
		{
			get
			{
				if (securitySchema == null)
					Session.Server.SecurityGetSchema(Session.Id, out securitySchema);
				return securitySchema;
			}
		}

		/// <summary>Whether the session's user has the rights of the mask on the object.</summary>
		public bool AccessCheck(SecureObjectType objectType, Guid objectId, Guid locationId, int accessMask)
		{
			bool allowed;
			Session.Server.SecurityCheckAccess(Session.Id, ToServer(objectType), locationId, objectId, unchecked((uint)accessMask), out allowed);
			return allowed;
		}

		/// <summary>The object's security descriptor (its sections that are asked for), self-relative.</summary>
		public byte[] GetRawAccessControl(SecureObjectType objectType, Guid objectId, Guid locationId, AccessControlSections sections)
		{
			byte[] descriptor;
			Session.Server.SecurityGetObjectDescriptorEx(Session.Id, ToServer(objectType), objectId, locationId, ToSecurityInformation(sections), out descriptor);
			return descriptor;
		}

		/// <summary>Sets the sections of the object's security descriptor; the propagation is the server's.</summary>
		public void SetRawAccessControl(SecureObjectType objectType, Guid objectId, Guid locationId, byte[] descriptor, AccessControlSections sections, AccessControlPropagation propagation)
		{
			Guid descriptorId;
			byte[] newDescriptor;
			Session.Server.SecuritySetObjectDescriptorEx(Session.Id, ToServer(objectType), objectId, locationId, descriptor, ToSecurityInformation(sections), out descriptorId, out newDescriptor);
		}

		/// <summary>The data of an encrypted object (CryptoGetObjectByID).</summary>
		public byte[] GetCryptObject(Guid cryptoId)
		{
			byte[] data;
			Session.Server.CryptoGetObjectByID(Session.Id, cryptoId, out data);
			return data;
		}

		public void DeleteCryptObject(Guid cryptoId)
		{
			Session.Server.CryptoDeleteObjectByID(Session.Id, cryptoId);
		}

		/// <summary>
		/// The encrypted objects of a type kept for an object (its CryptoID and information), those of a
		/// certificate and of the user the session's user stands for when given (CryptoListObjects).
		/// </summary>
		public InfoRowCollection GetCryptObjects(Guid objectId, CryptObjectType type, string certThumbprint, Guid representUserId)
		{
			string xml;
			Session.Server.CryptoListObjects(Session.Id, objectId, (CryptoDataTypeEnum)(int)type,
				representUserId == Guid.Empty ? null : ServerXml.GuidText(representUserId), certThumbprint, out xml);
			return new InfoRowCollection(Session, xml);
		}

		internal static SecureObjectEnum ToServer(SecureObjectType objectType)
		{
			switch (objectType)
			{
				case SecureObjectType.Card:
					return SecureObjectEnum.Card;
				case SecureObjectType.File:
					return SecureObjectEnum.File;
				case SecureObjectType.Report:
					return SecureObjectEnum.Report;
				case SecureObjectType.CardType:
					return SecureObjectEnum.CardType;
				case SecureObjectType.Object:
					return SecureObjectEnum.Object;
				default:
					// Rows, tasks and sections are rows of a card's section.
					return SecureObjectEnum.Row;
			}
		}

		/// <summary>The SECURITY_INFORMATION bits of the sections (owner 1, group 2, DACL 4, SACL 8).</summary>
		private static int ToSecurityInformation(AccessControlSections sections)
		{
			return ((sections & AccessControlSections.Owner) != 0 ? 1 : 0)
				| ((sections & AccessControlSections.Group) != 0 ? 2 : 0)
				| ((sections & AccessControlSections.Access) != 0 ? 4 : 0)
				| ((sections & AccessControlSections.Audit) != 0 ? 8 : 0);
		}
	}

	/// <summary>
	/// Locks of cards, rows and files (LockSet, LockClear, LockGetInfo).
	/// </summary>
	public sealed class LockManager
	{
		internal LockManager(UserSession session)
		{
			Session = session;
		}

		public UserSession Session { get; private set; }

		/// <summary>The lock state of a resource as this session sees it.</summary>
		public LockStatus GetLockStatus(Guid resourceId)
		{
			LockStatusEnum status;
			string owner;
			Session.Server.LockGetInfo(Session.Id, resourceId, out status, out owner);
			return ToLockStatus(status, resourceId);
		}

		/// <summary>
		/// The resources this session has checked out (LockSet with checkOut): the server tells only
		/// whose lock it is, and the BackOffice services see their own check-out as CheckedOut.
		/// </summary>
		private readonly HashSet<Guid> checkedOut = new HashSet<Guid>();

		private LockStatus ToLockStatus(LockStatusEnum status, Guid resourceId)
		{
			switch (status)
			{
				case LockStatusEnum.LockedByYou:
					return checkedOut.Contains(resourceId) ? LockStatus.CheckedOut : LockStatus.OwnerLocked;
				case LockStatusEnum.LockedByOtherUser:
					return LockStatus.Locked;
				default:
					return LockStatus.Free;
			}
		}

		/// <summary>Who holds the lock of a resource; empty when nobody does.</summary>
		public string GetLockOwner(Guid resourceId)
		{
			LockStatusEnum status;
			string owner;
			Session.Server.LockGetInfo(Session.Id, resourceId, out status, out owner);
			return owner ?? String.Empty;
		}

		/// <summary>The lock state and owner of a resource, read once.</summary>
		public LockableObject GetLockableObject(Guid resourceId)
		{
			LockStatusEnum status;
			string owner;
			Session.Server.LockGetInfo(Session.Id, resourceId, out status, out owner);
			return new LockableObject(resourceId, ToLockStatus(status, resourceId), owner ?? String.Empty);
		}

		internal void PlaceLock(Guid resourceId, ResourceTypeEnum resourceType, Guid sectionId, Guid cardId, bool checkOut)
		{
			Session.Server.LockSet(Session.Id, resourceId, resourceType, sectionId, cardId, checkOut);
			if (checkOut)
				checkedOut.Add(resourceId);
		}

		internal void RemoveLock(Guid resourceId)
		{
			Session.Server.LockClear(Session.Id, resourceId, false);
			checkedOut.Remove(resourceId);
		}
	}

	/// <summary>
	/// A resource's lock state and owner as they were read.
	/// </summary>
	public sealed class LockableObject
	{
		internal LockableObject(Guid id, LockStatus lockStatus, string lockOwner)
		{
			Id = id;
			LockStatus = lockStatus;
			LockOwner = lockOwner;
		}

		public Guid Id { get; private set; }

		public LockStatus LockStatus { get; private set; }

		public string LockOwner { get; private set; }
	}

	/// <summary>
	/// The server extensions' methods (ExtensionExecuteMethod).
	/// </summary>
	public sealed class ExtensionManager
	{
		internal ExtensionManager(UserSession session)
		{
			Session = session;
		}

		public UserSession Session { get; private set; }

		/// <summary>A call of a method of a server extension, without parameters yet.</summary>
		public ExtensionMethod GetExtensionMethod(string extensionName, string methodName)
		{
			return new ExtensionMethod(Session, extensionName, methodName);
		}
	}

	/// <summary>
	/// A call of a server extension's method: its parameters, then its execution.
	/// </summary>
	public sealed class ExtensionMethod
	{
		internal ExtensionMethod(UserSession session, string extensionName, string methodName)
		{
			Session = session;
			ExtensionName = extensionName;
			Name = methodName;
			Parameters = new MethodParameterCollection();
		}

		public UserSession Session { get; private set; }

		public string ExtensionName { get; private set; }

		public string Name { get; private set; }

		public MethodParameterCollection Parameters { get; private set; }

		/// <summary>
		/// Runs the method and returns the value it gives: the server sends it as a &lt;Parameter Type&gt;
		/// whose text is the value (nothing for null, which comes back as empty text).
		/// </summary>
		public object Execute()
		{
			string result;
			Session.Server.ExtensionExecuteMethod(Session.Id, Parameters.GetMethodCallXml(ExtensionName, Name), false, out result);
			if (String.IsNullOrEmpty(result))
				return result;
			MethodCallParameter value;
			using (StringReader reader = new StringReader(result))
				value = (MethodCallParameter)ResultSerializer.Deserialize(reader);
			return ParseResult(value.Value, value.Type);
		}

		private static readonly XmlSerializer ResultSerializer = new XmlSerializer(typeof(MethodCallParameter));

		private static object ParseResult(string text, MethodCallParameterType type)
		{
			switch (type)
			{
				case MethodCallParameterType.@bool:
					return text == "1" || "true".Equals(text, StringComparison.OrdinalIgnoreCase);
				case MethodCallParameterType.@byte:
				case MethodCallParameterType.@short:
				case MethodCallParameterType.integer:
					return text == null ? 0 : Int32.Parse(text, CultureInfo.InvariantCulture);
				case MethodCallParameterType.@long:
					return text == null ? 0L : Int64.Parse(text, CultureInfo.InvariantCulture);
				case MethodCallParameterType.single:
				case MethodCallParameterType.@double:
					return text == null ? 0.0 : Double.Parse(text, CultureInfo.InvariantCulture);
				case MethodCallParameterType.@decimal:
					return text == null ? 0m : Decimal.Parse(text, CultureInfo.InvariantCulture);
				case MethodCallParameterType.datetime:
					return text == null ? (object)null : DateTime.Parse(text, CultureInfo.InvariantCulture);
				case MethodCallParameterType.uniqueidentifier:
					return text == null ? Guid.Empty : new Guid(text);
				case MethodCallParameterType.binary:
					return text == null ? null : Convert.FromBase64String(text);
				default:
					return text ?? String.Empty;
			}
		}

		/// <summary>Runs a method that gives rows (ExtensionExecuteCursorMethod).</summary>
		public InfoRowCollection ExecuteReader()
		{
			CursorInfo cursor;
			Session.Server.ExtensionExecuteCursorMethod(Session.Id, Parameters.GetMethodCallXml(ExtensionName, Name), false, out cursor);
			return new InfoRowCollection(Session, ServerXml.ReadCursor(Session, cursor), cursor.ID);
		}
	}

	/// <summary>
	/// A parameter of an extension method or a report: its name, type and value.
	/// </summary>
	public sealed class MethodParameter
	{
		internal MethodParameter(string name, ParameterValueType valueType, object value)
		{
			Name = name;
			ValueType = valueType;
			Value = value;
		}

		public string Name { get; private set; }

		public ParameterValueType ValueType { get; private set; }

		public object Value { get; set; }
	}

	public sealed class MethodParameterCollection : KeyedCollection<string, MethodParameter>
	{
		private static readonly XmlSerializer MethodCallSerializer = new XmlSerializer(typeof(MethodCall));

		internal MethodParameterCollection()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		public MethodParameter AddNew(string name, ParameterValueType valueType, object value)
		{
			MethodParameter parameter = new MethodParameter(name, valueType, value);
			Add(parameter);
			return parameter;
		}

		/// <summary>The &lt;MethodCall&gt; document of a call with these parameters.</summary>
		internal string GetMethodCallXml(string objectName, string methodName)
		{
			MethodCall call = new MethodCall
			{
				ObjectName = objectName,
				MethodName = methodName,
				Parameter = this.Select(p => new MethodCallParameter { Name = p.Name, Type = ToCallType(p.ValueType), Value = Format(p.Value) }).ToArray(),
			};
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				MethodCallSerializer.Serialize(writer, call);
				return writer.ToString();
			}
		}

		protected override string GetKeyForItem(MethodParameter item)
		{
			return item.Name;
		}

		private static MethodCallParameterType ToCallType(ParameterValueType type)
		{
			switch (type)
			{
				case ParameterValueType.Int:
					return MethodCallParameterType.integer;
				case ParameterValueType.Bool:
					return MethodCallParameterType.@bool;
				case ParameterValueType.DateTime:
					return MethodCallParameterType.datetime;
				case ParameterValueType.Guid:
					return MethodCallParameterType.uniqueidentifier;
				case ParameterValueType.Double:
					return MethodCallParameterType.@double;
				case ParameterValueType.Data:
					return MethodCallParameterType.text;
				default:
					return MethodCallParameterType.@string;
			}
		}

		private static string Format(object value)
		{
			if (value == null)
				return null;
			if (value is bool)
				return (bool)value ? "1" : "0";
			if (value is DateTime)
				return ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
			if (value is byte[])
				return Convert.ToBase64String((byte[])value);
			if (value is Guid)
				return ServerXml.GuidText((Guid)value);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// User profiles: the profile card of an account (UserProfileGetInfo, UserProfileSetInfo).
	/// </summary>
	public sealed class ProfileManager
	{
		internal ProfileManager(UserSession session)
		{
			Session = session;
		}

		public UserSession Session { get; private set; }

		/// <summary>The id of the account's profile card; Guid.Empty when it has none.</summary>
		public Guid GetProfileId(string accountName)
		{
			string currentName;
			Guid profileId;
			Session.Server.UserProfileGetInfo(Session.Id, accountName, out currentName, out profileId);
			return profileId;
		}

		/// <summary>Gives the profile of one account to another account name.</summary>
		public void ChangeProfile(string oldAccountName, string newAccountName)
		{
			Guid profileId = GetProfileId(oldAccountName);
			Session.Server.UserProfileSetInfo(Session.Id, oldAccountName, Guid.Empty);
			Session.Server.UserProfileSetInfo(Session.Id, newAccountName, profileId);
		}

		/// <summary>Takes the account's profile away.</summary>
		public void DeleteProfile(string accountName)
		{
			Session.Server.UserProfileSetInfo(Session.Id, accountName, Guid.Empty);
		}
	}

	/// <summary>
	/// The reports the session's user may read (ReportGetList).
	/// </summary>
	public sealed class ReportManager
	{
		private ReportCollection reports;

		internal ReportManager(UserSession session)
		{
			Session = session;
		}

		public UserSession Session { get; private set; }

		public ReportCollection Reports
		{
			get
			{
				if (reports == null)
				{
					string xml;
					Session.Server.ReportGetList(Session.Id, out xml);
					ReportCollection list = new ReportCollection();
					foreach (XmlElement row in ServerXml.Rows(xml))
						list.Add(new Report(Session, ServerXml.GuidValue(row, "ID"), ServerXml.Value(row, "Alias"), ServerXml.Value(row, "Name")));
					reports = list;
				}
				return reports;
			}
		}
	}

	public sealed class ReportCollection : KeyedCollection<Guid, Report>
	{
		protected override Guid GetKeyForItem(Report item)
		{
			return item.Id;
		}
	}

	/// <summary>
	/// A report that gives rows of information (ReportGetData).
	/// </summary>
	public class InfoReport
	{
		private MethodParameterCollection parameters;

		internal InfoReport(UserSession session, Guid id)
		{
			Session = session;
			Id = id;
		}

		public Guid Id { get; private set; }

		public UserSession Session { get; private set; }

		/// <summary>
		/// The report's parameters as the server describes them (ReportGetInfo: &lt;Param Name Type/&gt;
		/// elements), with the values to run the report with.
		/// </summary>
		public MethodParameterCollection Parameters
		{
			get
			{
				if (parameters == null)
				{
					MethodParameterCollection list = new MethodParameterCollection();
					string xml;
					Session.Server.ReportGetInfo(Session.Id, Id, out xml);
					foreach (XmlElement parameter in ServerXml.Load(xml).GetElementsByTagName("Param").Cast<XmlElement>())
					{
						ParameterValueType type;
						Enum.TryParse(parameter.GetAttribute("Type"), true, out type);
						list.AddNew(parameter.GetAttribute("Name"), type, null);
					}
					parameters = list;
				}
				return parameters;
			}
		}

		/// <summary>The rows of the report, run with the values of the parameters read so far.</summary>
		public InfoRowCollection GetData()
		{
			string call = parameters != null && parameters.Count > 0 ? parameters.GetMethodCallXml(null, null) : null;
			CursorInfo cursor;
			Session.Server.ReportGetData(Session.Id, Id, call, out cursor);
			return new InfoRowCollection(Session, ServerXml.ReadCursor(Session, cursor), cursor.ID);
		}
	}

	/// <summary>
	/// A report of the database: its name and parameters.
	/// </summary>
	public sealed class Report : InfoReport
	{
		internal Report(UserSession session, Guid id, string alias, string name)
			: base(session, id)
		{
			Alias = alias;
			Name = name ?? alias;
		}

		public string Alias { get; private set; }

		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
