using System;
using System.Collections.Generic;
using System.Threading;

namespace CalleFen.Platform.StorageServer.View
{
	/// <summary>
	/// Обеспечивает изоляцию выполнения кода для представления. Устраняет необходимость общей блокировки для потоков, выполняющих модификацию данных
	/// </summary>
	internal static class ViewLock
	{
		/// <summary>
		/// One lock object per view ID; entries are never removed, so the dictionary grows with the
		/// number of distinct views used.
		/// </summary>
		private static Dictionary<Guid, object> syncTags = new Dictionary<Guid, object>();

		public static void Enter(Guid viewId, Action action)
		{
			object syncObject = GetSyncObject(viewId);
			Monitor.Enter(syncObject);
			try
			{
				action();
			}
			finally
			{
				Monitor.Exit(syncObject);
			}
		}

		private static object GetSyncObject(Guid viewId)
		{
			// The dictionary lock is held only while the per-view object is looked up, so actions
			// for different views run in parallel.
			lock (syncTags)
			{
				object result = null;

				if (!syncTags.TryGetValue(viewId, out result))
				{
					result = new object();
					syncTags.Add(viewId, result);
				}
				return result;
			}
		}
	}
}
