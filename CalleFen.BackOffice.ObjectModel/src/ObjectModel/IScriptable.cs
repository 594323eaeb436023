namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Интерфейс объекта, содержащего в себе скрипт.
	/// </summary>
	public interface IScriptable
	{
		/// <summary>
		/// The script can be both read and replaced through this interface.
		/// </summary>
		ScriptingScript Script { get; set; }
	}
}
