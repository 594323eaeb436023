using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>
	/// Тип соединения вложенных условий
	/// </summary>
	public enum ConditionJoinOperation
	{
		/// <summary>
		/// Все условия должны выполниться только одновременно
		/// </summary>
		And = 0,

		/// <summary>
		/// Условия выполняются отдельно в зависимости от заданных критериев
		/// </summary>
		Or = 1	
	}
}
