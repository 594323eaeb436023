using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Permissions;
using System.Threading;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Performance;
using CalleFen.Platform.Security.AccessControl;

namespace CalleFen.Platform.StorageServer
{
	#region ServerRequest

	/// <summary>
	/// Класс, который инкапсулирует параметры для одного запроса к серверу
	/// и сопутствующие ресурсы. Экземпляр создается вне зависимости
	/// от метода, который будет вызван.
	/// </summary>
	public sealed class SessionRequest : IDisposable
	{
		#region Fields

		private static long lastRequestID;

		private long requestID;
		private SessionParameters sessionParams;
		private string methodName;
		private bool sessionChecked;
		private SessionRequest prevRequest;

		private DatabaseConnection connection;
		private ServerPerformance serverPerformance;
		private Stack<ICounter> counters = new Stack<ICounter>();
		private bool disposed = false;

		#endregion

		#region Construction
		
		internal SessionRequest(SessionParameters sessionParams, string methodName)
		{
			this.sessionParams = sessionParams;
			this.methodName = methodName;
			// Interlocked keeps request ids unique across threads handling requests at the same
			// time.
			requestID = Interlocked.Increment(ref lastRequestID);
			sessionChecked = false;

			// Requests nest per thread: the previous one is saved here and restored on Dispose, so
			// Dispose must run on the creating thread and in reverse order of creation.
			prevRequest = Thread.GetData(dataSlot) as SessionRequest;
			Thread.SetData(dataSlot, this);

			serverPerformance = new ServerPerformance(!sessionParams.UseCounters);
			serverPerformance.Start();
		}

		#endregion

		#region Properties

		public static SessionRequest Current
		{
			[SecurityPermission(SecurityAction.Demand,
			 Flags = SecurityPermissionFlag.UnmanagedCode | SecurityPermissionFlag.Infrastructure)]
			get { return Thread.GetData(dataSlot) as SessionRequest; }
		}

		internal static ServerPerformance Counters
		{
			get { return Current.serverPerformance; }
		}

		internal long RequestID
		{
			get { return requestID; }
		}

		internal string MethodName
		{
			get { return methodName; }
		}

		/// <summary>
		/// Параметры сессии.
		/// </summary>
		public SessionParameters Session
		{
			get
			{
				this.CheckDisposed();
				return sessionParams;
			}
		}

		/// <summary>
		/// Параметры базы.
		/// </summary>
		public DatabaseParameters Base
		{
			get
			{
				this.CheckDisposed();
				return sessionParams.Base;
			}
		}

		/// <summary>
		/// Менеджер безопасности.
		/// </summary>
		/// <exception cref="StorageServerException">
		/// В случае, если схема безопасности не установлена.
		/// </exception>
		public SecurityManager SecurityManager
		{
			get
			{
				this.CheckDisposed();
				return sessionParams.Base.SecurityManager;
			}
		}

		/// <summary>
		/// Соединение с базой.
		/// </summary>
		/// <exception cref="StorageServerException">
		/// В случае, если сессия невалидна -- больше не существует в таблице Session.
		/// </exception>
		public DatabaseConnection Connection
		{
			// The connection opens on first use, and the session is checked against the database
			// only once per request.
			get
			{
				this.CheckDisposed();
				if (connection == null)
				{
					connection = sessionParams.Base.OpenConnection();
				}
				if (!sessionChecked)
				{
					CheckSession(connection);
					sessionChecked = true;
				}
				return connection;
			}
		} 

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (!disposed)
			{
				if (serverPerformance != null)
				{
					serverPerformance.Stop();
					serverPerformance = null;
				}
				if (connection != null)
				{
					connection.Dispose();
					connection = null;
				}
				Thread.SetData(dataSlot, prevRequest);

				this.sessionParams = null;
				this.prevRequest = null;
				this.disposed = true;
			}
		}

		#endregion

		#region Private and Internal methods

		/// <summary>
		/// Only the innermost counter runs; starting one pauses the outer counter, and disposing
		/// the returned helper stops it and resumes the outer one, so the helpers must be disposed
		/// in reverse order.
		/// </summary>
		internal IDisposable StartCounter(ICounter perfCounter)
		{
			if (counters.Count > 0)
			{
				ICounter current = counters.Peek();
				current.Stop();
			}

			perfCounter.Start();
			counters.Push(perfCounter);

			return new CounterHelper();
		}

		internal void StopCounter()
		{
			ICounter current = counters.Pop();
			current.Stop();

			if (counters.Count > 0)
			{
				current = counters.Peek();
				current.Start();
			}
		}

		private sealed class CounterHelper : IDisposable
		{
#region IDisposable Members

			public void Dispose()
			{
				Current.StopCounter();
			}

#endregion
		}

		/// <summary>
		/// Returns a connection for audit records.
		/// </summary>
		/// <param name="needToClose">True if a separate connection was opened and must be closed by the caller.</param>
		/// <returns></returns>
		internal DatabaseConnection GetAuditConnection(out bool needToClose)
		{
			// With a SQL version below 9 a separate connection is opened, which the caller must
			// close; otherwise the request's own connection is shared.
			if (Base.SqlVersion < 9)
			{
				needToClose = true;
				return Base.OpenConnection();
			}
			needToClose = false;
			return Connection;
		}

		private void CheckDisposed()
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}
		}
		
		private void CheckSession(DatabaseConnection conn)
		{
			// Temporary sessions skip the database check.
			if (Session.Temporary)
			{
				// чтобы не выполнять лишние вызовы к БД, если сессия больше не нужна
				return;
			}

			using (DatabaseCommand sprocCheckSession = conn.PrepareProcedure("dvsys_session_check"))
			{
				sprocCheckSession.SetParameter("SessionID", Session.SessionID);
				// A zero result means the session row no longer exists; its cached parameters are
				// discarded before the error is raised.
				bool check = ((int)sprocCheckSession.ExecuteScalar() != 0);
				if (!check)
				{
					// сессия была удалена со времени предыдущей проверки
					ApplicationHelper.DestroySessionParams(Session.Application, Session);
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidSession);
				}
			}
		}

		#endregion


		private static readonly LocalDataStoreSlot dataSlot = 
			Thread.AllocateNamedDataSlot("CalleFen.Platform.StorageServer.SessionRequest");
	} 
	#endregion
}
