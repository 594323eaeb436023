using System;
using System.IO;
using System.Drawing;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;
using System.IO.Compression;

namespace CalleFen.Platform.SystemCards.ObjectModel.Services
{
	/// <summary>
	/// Сервис для работы с файлами и группами файлов внешних компонентов
	/// </summary>
	public interface IComponentsService
	{
		/// <summary>
		/// Добавить группу файлов
		/// </summary>
		/// <param name="name">Имя группы файлов</param>
		/// <param name="iconFileId">Идентификатор файла иконки, соответствующей группе</param>
		/// <param name="description">Описание группы файлов</param>
		/// <returns>Группа файлов компонентов</returns>
		ComponentsFileGroup AddGroup(string name, Guid iconFileId, string description);

		/// <summary>
		/// Добавить группу файлов
		/// </summary>
		/// <param name="name">Имя группы файлов</param>
		/// <param name="icon">Иконка, соответствующая группе файлов</param>
		/// <param name="description">Описание группы файлов</param>
		/// <returns>Группа файлов компонентов</returns>
		ComponentsFileGroup AddGroup(string name, Icon icon, string description);

		/// <summary>
		/// Добавить файл
		/// </summary>
		/// <param name="fileGroup">Группа файлов, к которой добавляется файл</param>
		/// <param name="fileId">Идентификатор добавленного файла</param>
		/// <param name="version">Версия файла</param>
		/// <returns>Файл компонента</returns>
		ComponentsFile AddFile(ComponentsFileGroup fileGroup, Guid fileId, string version);

		/// <summary>
		/// Добавить файл с локальной машины
		/// </summary>
		/// <param name="fileGroup">Группа файлов, к которой добавляется файл</param>
		/// <param name="fileStream">Поток данных файла</param>
		/// <param name="fileName">Имя файла</param>
		/// <param name="version">Версия файла</param>
		/// <returns>Файл компонента</returns>
		ComponentsFile AddFile(ComponentsFileGroup fileGroup, Stream fileStream, string fileName, string version);

		/// <summary>
		/// Добавить файл с локальной машины
		/// </summary>
		/// <param name="fileGroup">Группа файлов, к которой добавляется файл</param>
		/// <param name="filePath">Путь к файлу на локальной машине</param>
		/// <returns>Файл компонента</returns>
		ComponentsFile AddFile(ComponentsFileGroup fileGroup, string filePath);

		/// <summary>
		/// Удалить группу файлов
		/// </summary>
		/// <param name="fileGroup">Удаляемая группа файлов</param>
		/// <exception cref="AccessDeniedException">Отсутствуют права на группу файлов/отказано в доступе</exception>
		void DeleteFileGroup(ComponentsFileGroup fileGroup);

		/// <summary>
		/// Удалить файл
		/// </summary>
		/// <param name="file">Удаляемый файл</param>
		/// <exception cref="AccessDeniedException">Отсутствуют права на файл/отказано в доступе</exception>
		void DeleteFile(ComponentsFile file);

		/// <summary>
		/// Скачать файл и сохранить во временной папке с оригинальным именем
		/// </summary>
		/// <param name="file">Файл для скачивания</param>
		/// <returns>Путь на локальном диске к скачанному файлу</returns>
		string DownloadFile(ComponentsFile file);

		/// <summary>
		/// Скачать файл и сохранить по указанному пути
		/// </summary>
		/// <param name="file">Файл для скачивания</param>
		/// <param name="filePath">Полный путь на локальном диске, по которому необходимо сохранить файл</param>
		/// <returns>Путь на локальном диске к скачанному файлу</returns>
		string DownloadFile(ComponentsFile file, string filePath);

		/// <summary>
		/// Открыть поток для чтения файла
		/// </summary>
		/// <param name="file">Файл для чтения</param>
		/// <returns>Поток для чтения файла</returns>
		Stream OpenFileStream(ComponentsFile file);

		/// <summary>
		/// Найти карточку группы файлов по имени
		/// </summary>
		/// <param name="groupName">Имя группы файлов</param>
		/// <returns>Найденная карточка группы файлов. Если группа файлов не была найдена, то возвращается <see langword="null"/></returns>
		ComponentsFileGroup FindGroup(string groupName);

		/// <summary>
		/// Найти карточку файла по имени
		/// </summary>
		/// <param name="fileName">Имя файла</param>
		/// <returns>Найденная карточка файла</returns>
		/// <remarks>При наличии в системе нескольких версий файлов с одним именем, возвращается последняя.</remarks>
		ComponentsFile FindFile(string fileName);

		/// <summary>
		/// Найти карточку файла по имени и версии
		/// </summary>
		/// <param name="fileName">Имя файла</param>
		/// <param name="version">Версия файла</param>
		/// <returns>Найденная карточка файла</returns>
		ComponentsFile FindFile(string fileName, string version);

		/// <summary>
		/// Получить иконку для карточки группы файлов
		/// </summary>
		/// <param name="fileGroup">Группа файлов</param>
		/// <returns>Иконка для карточки группы файлов размерами 16х16 пикселей</returns>
		Icon GetGroupIcon(ComponentsFileGroup fileGroup);

		/// <summary>
		/// Получить иконку для карточки группы файлов заданного размера
		/// </summary>
		/// <param name="fileGroup">Группа файлов</param>
		/// <param name="width">Ширина иконки</param>
		/// <param name="height">Высота иконки</param>
		/// <returns>Иконка для карточки группы файлов</returns>
		Icon GetGroupIcon(ComponentsFileGroup fileGroup, int width, int height);

		/// <summary>
		/// Обновить иконку для карточки группы файлов
		/// </summary>
		/// <param name="fileGroup">Группа файлов</param>
		/// <param name="iconFilePath">Путь к файлу, хранящему иконку</param>
		/// <returns>Идентификатор файла иконки</returns>
		Guid UpdateGroupIcon(ComponentsFileGroup fileGroup, string iconFilePath);
	}

}
