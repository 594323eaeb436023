using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Always is zero, so an unset option shows the dialog.
	/// </summary>
	public enum TaskCompletionOptionAdditionalFieldShowDialog : int
	{
		/// <summary>
		/// Всегда
		/// </summary>
		Always = 0,

		/// <summary>
		/// Не отображать
		/// </summary>
		Never = 1,

		/// <summary>
		/// Если пусто
		/// </summary>
		IfEmpty = 2
	}
}
