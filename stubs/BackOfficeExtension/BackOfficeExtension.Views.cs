// Part of the BackOffice extension stand-in (see BackOfficeExtension.cs): the card views that 006's
// CardViewService asks for (GetCardView, GetCardSystemView, GetObjectsView: the request's XML in, the
// response's XML out) and the card links of its CardLinksControlView (GetCardLinksInfo). A control's view data
// is what 006's own control view of the request's view type gives (LoadSettings, then GetViewData) over a
// client session of the calling session and the object context that 006's ContextFactory makes for it.
namespace CalleFen.Stubs.BackOfficeExtension
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;
	using System.Xml.Serialization;

	using CalleFen.BackOffice.ObjectModel;
	using CalleFen.BackOffice.ObjectModel.Controls;
	using CalleFen.BackOffice.ObjectModel.Services.Entities;
	using CalleFen.BackOffice.Xml.Schemas;
	using CalleFen.Platform.StorageServer;
	using CalleFen.Platform.StorageServer.Extensibility;

	using ClientSession = CalleFen.Platform.ObjectManager.UserSession;
	using ObjectContext = CalleFen.Platform.ObjectModel.ObjectContext;
	using ObjectInfo = CalleFen.BackOffice.ObjectModel.Services.Entities.ObjectInfo;

	public sealed partial class BackOfficeExtension
	{
		/// <summary>The card's id and, for each control request (and each built-in one), the view data of its control view.</summary>
		[ExtensionMethod]
		public string GetCardView(string request)
		{
			CardViewRequest card = CardViewRequest.Deserialize(request);
			CardViewResponse response = new CardViewResponse { CardId = card.CardId };
			using (ClientSession session = new CallerSession(Application))
			using (ObjectContext context = ContextFactory.CreateContext(session))
			{
				response.ControlViewResponses.AddRange(card.ControlViewRequests.Select(r => new ControlViewResponse(r.Name, ViewData(r, session, context))));
				response.BuiltInControlViewResponses.AddRange(card.BuiltInControlViewRequests.Select(r => new ControlViewResponse(r.Name, ViewData(r, session, context))));
			}
			return CardViewResponse.Serialize(response);
		}

		/// <summary>
		/// The card's id and the access info of its kind (the request's, when given) and state. The layout and the
		/// objects of the response are left out: nothing in the tree says what the system view holds in them.
		/// </summary>
		[ExtensionMethod]
		public string GetCardSystemView(string request)
		{
			CardSystemViewRequest card = CardSystemViewRequest.Deserialize(request);
			XElement system = SystemRow(card.CardId);
			return CardSystemViewResponse.Serialize(new CardSystemViewResponse
			{
				CardId = card.CardId,
				AccessInfo = AccessInfo(card.KindId ?? GuidAttribute(system, "Kind"), GuidAttribute(system, "State"), true),
			});
		}

		/// <summary>Each object of the request with the change date that the server holds for it (the card's info).</summary>
		[ExtensionMethod]
		public string GetObjectsView(string request)
		{
			StorageServer server = new StorageServer(Application);
			Guid session = SessionRequest.Current.Session.SessionID;
			return ObjectsViewResponse.Serialize(new ObjectsViewResponse
			{
				ObjectsInfo = (ObjectsViewRequest.Deserialize(request).ObjectsInfo ?? new List<ObjectInfo>()).Select(o =>
				{
					string info;
					server.CardGetInfo(session, o.Id, out info);
					return new ObjectInfo { Id = o.Id, ChangeDate = (DateTime)XElement.Parse(info).Element("row").Attribute("ChangeDateTime") };
				}).ToList(),
			});
		}

		/// <summary>
		/// The card links of a card (read through the server, which checks the card's access) as a CardLinksInfo
		/// document; 006's CardLinksInfo holds no members (the card links' schema is not in the tree).
		/// </summary>
		[ExtensionMethod]
		public string GetCardLinksInfo(Guid instanceID, int linkType, int viewDepth)
		{
			string info;
			new StorageServer(Application).CardGetInfo(SessionRequest.Current.Session.SessionID, instanceID, out info);
			using (StringWriter writer = new StringWriter())
			{
				new XmlSerializer(typeof(CardLinksInfo)).Serialize(writer, new CardLinksInfo());
				return writer.ToString();
			}
		}

		/// <summary>The view data of 006's control view of the request's view type; none when that type can't be made.</summary>
		private static string ViewData(ControlViewRequest request, ClientSession session, ObjectContext context)
		{
			// A name without its assembly is one of 006's.
			string name = request.ViewTypeName ?? String.Empty;
			Type type = Type.GetType(name.Contains(",") ? name : name + ", " + typeof(IControlView).Assembly.FullName, false);
			if (type == null || type.IsAbstract || !typeof(IControlView).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
				return null;
			IControlView view = (IControlView)Activator.CreateInstance(type);
			view.Session = session;
			view.ObjectContext = context;
			view.LoadSettings(request.Settings);
			return view.GetViewData(request.Data);
		}

		/// <summary>
		/// A client session of the calling session: the server's proxy for a caller that holds the session (its
		/// logout leaves the session open), with the settings the server keeps for the session.
		/// </summary>
		private sealed class CallerSession : ClientSession
		{
			public CallerSession(IApplication application)
				: base(InProcessApplication.CreateSessionProxy(new StorageServer(application), null, SessionRequest.Current.Session.SessionID),
					SessionRequest.Current.Session.SessionID, Settings(SessionRequest.Current.Session))
			{
			}

			private static CalleFen.Platform.ObjectManager.SessionPropertyCollection Settings(SessionParameters session)
			{
				CalleFen.Platform.ObjectManager.SessionPropertyCollection settings = new CalleFen.Platform.ObjectManager.SessionPropertyCollection();
				settings.Set("AccountName", session.UserAccount);
				settings.Set("UserID", session.UserID);
				settings.Set("EmployeeID", session.EmployeeID);
				settings.Set("LocaleID", session.LocaleID);
				settings.Set("IsAdmin", session.User.IsAdmin);
				settings.Set("Logging", (int)session.LogStrategy);
				settings.Set("ConnectAddress", String.Empty);
				settings.Set("BaseName", session.Base.Name);
				return settings;
			}
		}
	}
}
