using System;
using System.Linq;
using System.Runtime.InteropServices;

using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// The bridge to the navigator and its card hosts, which hand the client's objects over as COM
	/// interface pointers. Here the host runs in the client's own process: the pointer of an object
	/// is the IUnknown of its COM callable wrapper (<see cref="Marshal.GetIUnknownForObject"/>), and
	/// the object is found again from that pointer.
	/// </summary>
	public static class ComFactory
	{
		/// <summary>
		/// The session whose pointer the host gives, for the caller to keep and dispose: it calls the
		/// server through the server's <see cref="LocalProxy"/>, so its logout leaves the host's session open.
		/// </summary>
		public static UserSession GetUserSession(IntPtr session)
		{
			UserSession host = FromIntPtr<UserSession>(session);
			return new Helpers.UserSessionImpl(InProcessApplication.CreateSessionProxy(host.Server, null, host.Id), host.Id, host.Properties);
		}

		/// <summary>The session the host gives as an object: the session itself or its pointer.</summary>
		public static UserSession GetUserSession(object session)
		{
			if (session is IntPtr)
				return GetUserSession((IntPtr)session);
			UserSession result = session as UserSession;
			if (result == null)
				throw new ArgumentException("The object is no session of this client.", "session");
			return result;
		}

		/// <summary>The data of the card whose pointer the host gives, as the session knows it.</summary>
		public static CardData GetCardData(IntPtr cardData, UserSession session)
		{
			return FromIntPtr<CardData>(session, cardData);
		}

		/// <summary>
		/// The object the host takes for a client object (a row of a view, a saved view): in this
		/// process the host is given the object itself, through its COM callable wrapper.
		/// </summary>
		public static object GetNativeObject(object managed)
		{
			if (managed == null)
				throw new ArgumentNullException("managed");
			return managed;
		}

		/// <summary>The pointer the host is given for a client object; the caller releases it.</summary>
		internal static IntPtr ToIntPtr(object managed)
		{
			return Marshal.GetIUnknownForObject(managed);
		}

		/// <summary>The client object of a pointer that belongs to the session.</summary>
		internal static T FromIntPtr<T>(UserSession session, IntPtr pointer) where T : class
		{
			if (session == null)
				throw new ArgumentNullException("session");
			return FromIntPtr<T>(pointer);
		}

		private static T FromIntPtr<T>(IntPtr pointer) where T : class
		{
			if (pointer == IntPtr.Zero)
				throw new ArgumentNullException("pointer");
			T result = Marshal.GetObjectForIUnknown(pointer) as T;
			if (result == null)
				throw new ArgumentException("The pointer is no " + typeof(T).Name + " of this client.", "pointer");
			return result;
		}
	}

	/// <summary>The rows of a view as the host hands them over.</summary>
	public static class InfoRowCollectionImpl
	{
		public static InfoRowCollection FromIntPtr(UserSession session, IntPtr pointer)
		{
			return ComFactory.FromIntPtr<InfoRowCollection>(session, pointer);
		}
	}

	public sealed partial class InfoRowCollection : IDisposable
	{
		/// <summary>Whether the rows' cursor is still open on the server (a view read page by page).</summary>
		internal bool CursorOpen { get; set; }

		/// <summary>Closes the rows' cursor on the server when it is still open.</summary>
		public void Dispose()
		{
			if (CursorOpen)
			{
				CursorOpen = false;
				Session.Server.CursorClose(Session.Id, CursorID);
			}
		}

		/// <summary>
		/// Reads the request's page again and puts the card's new row in place of its old one (or
		/// takes it out when the view no longer shows the card).
		/// </summary>
		public void UpdateRow(Guid instanceId, ViewReadRequest request)
		{
			InfoRow row;
			using (InfoRowCollection fresh = Session.CardManager.ReadViewData(request))
				row = fresh.FirstOrDefault(r => r.GetGuid("_InstanceID") == instanceId);
			int index = rows.FindIndex(r => r.GetGuid("_InstanceID") == instanceId);
			if (index < 0)
			{
				if (row != null)
					rows.Add(row);
			}
			else if (row == null)
			{
				rows.RemoveAt(index);
			}
			else
			{
				rows[index] = row;
			}
		}
	}
}
