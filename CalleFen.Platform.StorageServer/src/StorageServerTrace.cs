using System.Diagnostics;

namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Трассировка сервера хранилища. The source is configured by the host's configuration file
	/// (system.diagnostics, source "CalleFen.Platform.StorageServer"); without it nothing is written.
	/// </summary>
	internal static class StorageServerTrace
	{
		private static readonly TraceSource runtime = new TraceSource("CalleFen.Platform.StorageServer", SourceLevels.Off);

		/// <summary>Трассировка работы сервера: сессии, ошибки, запросы.</summary>
		public static TraceSource Runtime
		{
			get { return runtime; }
		}
	}
}
