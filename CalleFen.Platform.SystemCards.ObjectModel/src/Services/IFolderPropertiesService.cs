using System;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.SystemCards.ObjectModel.Services
{
	/// <summary>
	/// Сервис-обёртка для операций с папками.
	/// </summary>
	public interface IFolderPropertiesService
	{
		/// <summary>
		/// Устанавливает свойства для Обычный папки из указанного типа папки.
		/// </summary>
		/// <remarks>
		/// Функция выполняется отдельной транзакцией.
		/// </remarks>
		/// <param name="folderTypeExtId">Тип папки,который будет назначен "Обычной папке".</param>
		/// <param name="folderId">Идентификатор папки, которая получит новый тип.</param>
		void ApplyExtTypeToRegularFolder(Guid folderTypeExtId, Guid folderId);
	}
}
