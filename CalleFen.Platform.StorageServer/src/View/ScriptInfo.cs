using System.Data;

namespace CalleFen.Platform.StorageServer.View
{
	/// <summary>
	/// Этот класс содержит информацию о скрипте
	/// </summary>
	internal sealed class ScriptInfo
	{
		#region Properties

		/// <summary>
		/// Script text, read according to CommandType.
		/// </summary>
		public string Text { get; set; }

		public CommandType CommandType { get; set; }

		#endregion
	}
}
