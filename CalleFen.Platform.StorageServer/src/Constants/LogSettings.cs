namespace CalleFen.Platform.StorageServer.Constants
{
	/// <summary>
	/// Names of the event logs. All lists every constant, so a new log name has to be added to All
	/// as well.
	/// </summary>
	internal sealed class LogSettings
	{
		/// <summary>
		/// Имя лога "System".
		/// </summary>
		public const string System = "System";

		/// <summary>
		/// Имя лога "Security".
		/// </summary>
		public const string Security = "Security";

		/// <summary>
		/// Имя лога "Application".
		/// </summary>
		public const string Application = "Application";

		/// <summary>
		/// Массив со всеми поддерживаемыми именами логов.
		/// </summary>
		public static readonly string[] All = new string[] { System, Security, Application };
	}
}
