/*
 * Maintains the component libraries held in the Components card: creating and removing file
 * groups, storing library files through the session's FileManager, and finding files, groups and
 * group icons for callers such as ComponentsDeployManager. Each operation that adds or removes a
 * file increments the group's Version, which is the number DeployFileGroup compares with its
 * group.info file to decide whether a deployed copy is stale. Library files added to a group are
 * claimed by the Components card through OwnerCardId. Components and Session are looked up from
 * the context on every access rather than cached.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using CalleFen.Platform.Cards;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.Platform.SystemCards.ObjectModel.Services
{
	/// <summary>Базовая реализация интерфейса сервиса <see cref="IComponentsService"/>.</summary>
	internal sealed class ComponentsService : ContextService, IComponentsService
	{
		private const string IconExtension = ".ico";

		internal Components Components => Context.GetObject<Components>(Constants.ComponentsCard.ID);
		internal UserSession Session => Context.GetService<UserSession>();

		/// <summary>Добавление новой группы файлов библиотек.</summary>
		public ComponentsFileGroup AddGroup(string name, Guid iconFileId, string description)
		{
			if (string.IsNullOrEmpty(name))
				throw Error.ArgumentNull(nameof(name));

			// New groups start at Version 1, while DeployFileGroup reads 0 when group.info is
			// missing, so a group never deployed before does not match and is laid out on first
			// use.
			var fileGroup = new ComponentsFileGroup { Name = name, Icon = iconFileId, Description = description, Version = 1 };
			Components.FileGroups.Add(fileGroup);
			return fileGroup;
		}

		/// <summary>Добавление файла иконки библиотеки и создание новой группы файлов.</summary>
		public ComponentsFileGroup AddGroup(string name, Icon icon, string description)
		{
			if (string.IsNullOrEmpty(name))
				throw Error.ArgumentNull(nameof(name));

			if (icon == null)
				return AddGroup(name, Guid.Empty, description);

			using (var stream = new MemoryStream())
			{
				icon.Save(stream);
				// The icon is serialized to memory and rewound so its bytes can be copied into a
				// newly created stored file named after the group plus .ico.
				stream.Seek(0, SeekOrigin.Begin);
				var iconFileData = Session.FileManager.CreateFile(name + IconExtension);

				using (var iconFileStream = iconFileData.OpenWriteStream())
				{
					// GetBuffer can return a buffer longer than the data, so only Length bytes are
					// written.
					iconFileStream.Write(stream.GetBuffer(), 0, (int)stream.Length);
					iconFileStream.Close();
				}
				stream.Close();
				return AddGroup(name, iconFileData.Id, description);
			}
		}

		///<summary>Добавление существующего файла в группу файлов.</summary>
		public ComponentsFile AddFile(ComponentsFileGroup fileGroup, Guid fileId, string version)
		{
			if (fileGroup == null)
				throw Error.ArgumentNull(nameof(fileGroup));

			if (fileId == Guid.Empty)
				throw Error.ArgumentNull(nameof(fileId));

			var fileData = Session.FileManager.GetFile(fileId);
			// Taking an existing file re-owns it to the Components card before it is listed in the
			// group.
			fileData.OwnerCardId = Components.GetObjectId();

			var file = new ComponentsFile
			{
				FileId = fileId,
				FileName = fileData.Name,
				CreateDate = fileData.CreateDate,
				ChangeDate = fileData.ChangeDate,
				Version = version
			};
			fileGroup.Files.Add(file);
			// Bumping Version marks deployments stale: a group deployed at 3 now reads 4 against
			// group.info's 3, so DeployFileGroup walks its files again.
			fileGroup.Version++;
			return file;
		}

		/// <summary>Добавление файла в библиотеку на сервере из потока.</summary>
		public ComponentsFile AddFile(ComponentsFileGroup fileGroup, Stream fileStream, string fileName, string version)
		{
			if (fileGroup == null)
				throw Error.ArgumentNull(nameof(fileGroup));

			if (fileStream == null)
				throw Error.ArgumentNull(nameof(fileStream));

			var fileData = Session.FileManager.CreateFile(fileName);
			fileData.OwnerCardId = Components.GetObjectId();

			using (var objectStream = fileData.OpenWriteStream())
			{
				using (var ms = new MemoryStream())
				{
					// The caller's stream is read to its end, from its current position, into
					// memory and then written to the stored file in one block; the caller's stream
					// is not closed here.
					fileStream.CopyTo(ms);
					ms.Seek(0, SeekOrigin.Begin);
					objectStream.Write(ms.GetBuffer(), 0, (int)ms.Length);
				}
				objectStream.Close();
			}

			var file = new ComponentsFile
			{
				FileId = fileData.Id,
				FileName = fileName,
				CreateDate = fileData.CreateDate,
				ChangeDate = fileData.ChangeDate,
				Version = version
			};
			fileGroup.Files.Add(file);
			fileGroup.Version++;
			return file;
		}

		/// <summary>Добавление файла в библиотеку на сервере.</summary>
		public ComponentsFile AddFile(ComponentsFileGroup fileGroup, string filePath)
		{
			if (fileGroup == null)
				throw Error.ArgumentNull(nameof(fileGroup));

			if (string.IsNullOrEmpty(filePath))
				throw Error.ArgumentNull(nameof(filePath));

			var fileInfo = new FileInfo(filePath);
			// Version comes from the file's version resource and the dates from the local file,
			// not from the uploaded copy.
			var fileVersionInfo = FileVersionInfo.GetVersionInfo(filePath);
			var fileData = Session.FileManager.CreateFile(fileInfo.Name);
			fileData.OwnerCardId = Components.GetObjectId();
			fileData.Upload(filePath);

			var file = new ComponentsFile
			{
				FileId = fileData.Id,
				FileName = fileInfo.Name,
				CreateDate = fileInfo.CreationTime,
				ChangeDate = fileInfo.LastWriteTime,
				Version = fileVersionInfo.FileVersion
			};
			fileGroup.Files.Add(file);
			fileGroup.Version++;
			return file;
		}

		/// <summary>Удаление группы файлов библиотек.</summary>
		public void DeleteFileGroup(ComponentsFileGroup fileGroup)
		{
			if (fileGroup == null)
				throw Error.ArgumentNull(nameof(fileGroup));

			Components.FileGroups.Remove(fileGroup);
		}

		/// <summary>Удаление файла библиотеки.</summary>
		public void DeleteFile(ComponentsFile file)
		{
			if (file == null)
				throw Error.ArgumentNull(nameof(file));

			file.FileGroup.Files.Remove(file);
			// Removal also bumps the group Version, so the group no longer matches its deployed
			// group.info.
			file.FileGroup.Version++;
		}

		/// <summary>Сохранение файла библиотеки во временный каталог.</summary>
		/// <returns>Возвращает полный путь к файлу.</returns>
		public string DownloadFile(ComponentsFile file)
		{
			if (file == null)
				throw Error.ArgumentNull(nameof(file));

			// Each call gets a fresh GUID-named folder under the temp path, so repeated downloads
			// of one file name never overwrite each other.
			var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(path);
			return DownloadFile(file, Path.Combine(path, file.FileName));
		}

		/// <summary>Сохранение файла библиотеки в каталог.</summary>
		/// <returns>Возвращает полный путь к файлу или null, если файл не найден.</returns>
		public string DownloadFile(ComponentsFile file, string filePath)
		{
			if (file == null)
				throw Error.ArgumentNull(nameof(file));

			// A file record whose stored file is gone yields null rather than an exception.
			if (!Session.FileManager.FileExists(file.FileId))
				return null;

			Session.FileManager.GetFile(file.FileId).Download(filePath);
			return filePath;
		}

		/// <summary>Открытие потока, настроенного на чтение из файла библиотеки.</summary>
		/// <returns>Возвращает выходное содержимое потока или null, если файл не найден.</returns>
		public Stream OpenFileStream(ComponentsFile file)
		{
			if (file == null)
				throw Error.ArgumentNull(nameof(file));

			// The returned stream belongs to the caller, which must dispose it, as DeployFileGroup
			// does with using.
			return !Session.FileManager.FileExists(file.FileId) ? null : Session.FileManager.GetFile(file.FileId).OpenReadStream();
		}

		/// <summary>Поиск группы файлов библиотек по имени.</summary>
		public ComponentsFileGroup FindGroup(string groupName)
		{
			if (string.IsNullOrEmpty(groupName))
				throw Error.ArgumentNull(nameof(groupName));

			// Group names match case-sensitively; the first group in collection order wins if
			// names repeat.
			return Components.FileGroups.FirstOrDefault(item => string.Equals(item.Name, groupName, StringComparison.InvariantCulture));
		}

		/// <summary>Поиск последней версии файла библиотеки по имени файла.</summary>
		public ComponentsFile FindFile(string fileName)
		{
			// The search spans every group and ignores case in file names, so a dll listed in two
			// groups competes on version alone; equal parsed versions fall back to comparing the
			// raw version strings.
			if (string.IsNullOrEmpty(fileName))
				throw Error.ArgumentNull(nameof(fileName));

			// Versions that parse are compared as version numbers, so "10.0" comes after "9.0";
			// the others sort below them, as strings.
			return Components.FileGroups.SelectMany(item => item.Files)
				.Where(item => string.Equals(item.FileName, fileName, StringComparison.InvariantCultureIgnoreCase))
				.OrderByDescending(item => Version.TryParse(item.Version, out var version) ? version : null)
				.ThenByDescending(item => item.Version)
				.FirstOrDefault();
		}

		/// <summary>Поиск файла библиотеки по имени и версии.</summary>
		public ComponentsFile FindFile(string fileName, string version)
		{
			if (string.IsNullOrEmpty(fileName))
				throw Error.ArgumentNull(nameof(fileName));

			// Unlike the single-argument overload, the version must match exactly as a string, and
			// the first match in group order is returned.
			return Components.FileGroups.SelectMany(item => item.Files)
				.FirstOrDefault(item => string.Equals(item.FileName, fileName, StringComparison.InvariantCultureIgnoreCase) && item.Version == version);
		}

		/// <summary>Получение иконки группы библиотек.</summary>
		public Icon GetGroupIcon(ComponentsFileGroup fileGroup)
		{
			// The one-argument form asks for a 16 by 16 icon.
			return GetGroupIcon(fileGroup, 16, 16);
		}

		/// <summary>Получение иконки группы библиотек.</summary>
		public Icon GetGroupIcon(ComponentsFileGroup fileGroup, int width, int height)
		{
			if (fileGroup == null)
				throw Error.ArgumentNull(nameof(fileGroup));

			// No icon id, or an id whose stored file no longer exists, yields null.
			if (fileGroup.Icon == Guid.Empty)
				return null;

			if (!Session.FileManager.FileExists(fileGroup.Icon))
				return null;

			// Any failure while reading or decoding the icon data is swallowed and also yields
			// null.
			try
			{
				using (var stream = Session.FileManager.GetFile(fileGroup.Icon).OpenReadStream())
				{
					return new Icon(stream, width, height);
				}
			}
			catch
			{ }

			return null;
		}

		/// <summary>Обновление иконки библиотеки.</summary>
		public Guid UpdateGroupIcon(ComponentsFileGroup fileGroup, string iconFilePath)
		{
			if (fileGroup == null)
				throw Error.ArgumentNull(nameof(fileGroup));

			if (string.IsNullOrEmpty(iconFilePath))
			{
				// An empty path clears the group's icon and returns Guid.Empty.
				fileGroup.Icon = Guid.Empty;
				return Guid.Empty;
			}

			// Each update uploads a new stored file named after the group and points Icon at its
			// Id.
			var file = Session.FileManager.CreateFile(fileGroup.Name + IconExtension);
			file.Upload(iconFilePath);
			fileGroup.Icon = file.Id;
			return file.Id;
		}
	}
}
