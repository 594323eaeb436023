using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

using CalleFen.Platform.Cards;
using CalleFen.Platform.IO;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.SystemCards.ObjectModel.Services;

namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>Обеспечивает развертывание библиотек компонентов и
	///		разрешение ссылок на сборки из развернутых библиотек.</summary>
	public class ComponentsDeployManager
	{
		#region constants

		/// <summary>
		/// Holds the deployed group version as a single integer line.
		/// </summary>
		private const string GroupInfoFileName = "group.info";
		private const string DllExtension = ".dll";
		private const string ResourcesDllExtension = ".resources.dll";

		#endregion

		#region fields

		private readonly ObjectContext objectContext;
		private readonly UserSession userSession;
		private readonly string deployPath;
		private Components components;
		private IComponentsService componentsService;

		/// <summary>
		/// Cache by full assembly name: a path for an assembly that was found, an empty string for
		/// one that was not. It stops repeated lookups and recursive resolution.
		/// </summary>
		private readonly SortedList<string, string> assemblyPaths = new SortedList<string, string>();

		#endregion

		#region constructors

		/// <summary>Конструктор класса.</summary>
		public ComponentsDeployManager(ObjectContext objectContext, string deployPath)
		{
			this.objectContext = objectContext;
			this.deployPath = deployPath;

			userSession = this.objectContext.GetService<UserSession>();
		}

		#endregion

		#region properties

		internal Components Components => components ?? (components = objectContext.GetObject<Components>(Constants.ComponentsCard.ID));

		internal IComponentsService ComponentsService => componentsService ?? (componentsService = objectContext.GetService<IComponentsService>());

		#endregion

		#region public methods

		/// <summary>Развертывание файлов группы библиотек.</summary>
		/// <returns>Путь к каталогу развернутой группы.</returns>
		public string DeployFileGroup(ComponentsFileGroup fileGroup, bool force = false)
		{
			if (fileGroup == null)
				throw Error.ArgumentNull(nameof(fileGroup));

			var groupPath = Path.Combine(deployPath, fileGroup.Name);
			var groupInfoFileName = Path.Combine(groupPath, GroupInfoFileName);

			// Проверяем, не устарела ли группа
			if (Directory.Exists(groupPath))
			{
				// A version match skips redeploying, unless force is set. A missing or unreadable
				// info file reads as 0.
				if (!force && GetGroupInfoVersion(groupInfoFileName) == fileGroup.Version)
					return groupPath;
			}
			else
			{
				Trace.WriteLine($"Group '{fileGroup.Name}' version {fileGroup.Version} folder is created at '{groupPath}'");
				Directory.CreateDirectory(groupPath);
			}

			foreach (var fileItem in fileGroup.Files)
			{
				// Resource dll birds under its own cage
				string path = null;

				// A satellite resource dll goes under "<name>.dll_<version>\<language>", so
				// cultures with the same file name do not overwrite each other. If loading it
				// fails, it falls back to the plain folder.
				if (fileItem.FileName.EndsWith(ResourcesDllExtension, StringComparison.OrdinalIgnoreCase))
				{
					try
					{
						using (var stream = ComponentsService.OpenFileStream(fileItem))
						{
							var culture = Assembly.Load(StreamHelper.ReadAll(stream)).GetName().CultureInfo;
							if (!string.IsNullOrEmpty(culture.TwoLetterISOLanguageName))
								path = Path.Combine(groupPath, fileItem.FileName.Substring(0, fileItem.FileName.Length - ResourcesDllExtension.Length) + ".dll_" + fileItem.Version, culture.TwoLetterISOLanguageName);
						}
					}
					catch
					{
					}
				}

				if (string.IsNullOrEmpty(path))
					path = Path.Combine(groupPath, fileItem.FileName + "_" + fileItem.Version);

				var filePath = Path.Combine(path, fileItem.FileName);

				// Existing files are kept unless force is set; a folder name carries the version,
				// so a new version gets a new folder.
				if (force || !File.Exists(filePath))
				{
					if (!Directory.Exists(path))
						Directory.CreateDirectory(path);

					userSession.FileManager.GetFile(fileItem.FileId).Download(filePath);
					Trace.WriteLine("File '" + fileItem.FileName + "' version " + fileItem.Version + " is saved to '" + filePath + "'");
				}
			}

			//Пишется файл с информацией о сохраненной версии
			using (TextWriter tw = new StreamWriter(groupInfoFileName, false))
			{
				tw.WriteLine(fileGroup.Version.ToString());
				tw.Close();
			}

			return groupPath;
		}

		/// <summary>Развертывание всех групп файлов.</summary>
		public void DeployAll(bool force = false)
		{
			foreach (var fileGroupItem in Components.FileGroups)
			{
				DeployFileGroup(fileGroupItem, force);
			}
		}

		/// <summary>Получение пути к развернутому файлу библиотеки.</summary>
		public string GetDeployedFilePath(ComponentsFile file)
		{
			if (file == null)
				throw Error.ArgumentNull(nameof(file));

			// Ищем папку с файлами группы
			var groupPath = Path.Combine(deployPath, file.FileGroup.Name);
			if (!Directory.Exists(groupPath))
				return null;

			// Определяем путь к папке с файлом с учетом его версии
			var filePath = Path.Combine(groupPath, file.FileName + "_" + file.Version);
			if (!Directory.Exists(filePath))
				return null;

			// Определяем путь к самому файлу
			var fullPath = Path.Combine(filePath, file.FileName);
			return File.Exists(fullPath) ? fullPath : null;
		}

		/// <summary>Получение пути к развернутому файлу библиотеки по
		///		имени сборки (просто первая попавшаяся сборка).</summary>
		public string GetDeployedFilePathByName(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				throw Error.ArgumentNull(nameof(fileName));

			// Searches every group folder; with duplicates, whichever file the file system lists
			// first is returned.
			return Directory.GetFiles(deployPath, fileName, SearchOption.AllDirectories).FirstOrDefault();
		}

		/// <summary>Получение версии развернутой группы библиотек.</summary>
		public int GetDeployedGroupVersion(ComponentsFileGroup fileGroup)
		{
			if (fileGroup == null)
				throw Error.ArgumentNull(nameof(fileGroup));

			var groupInfoFileName = Path.Combine(Path.Combine(deployPath, fileGroup.Name), GroupInfoFileName);
			return GetGroupInfoVersion(groupInfoFileName);
		}

		/// <summary>Разрешение ссылки на сборку.</summary>
		public virtual Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
		{
			// The cache and deployment share state, so concurrent resolve callbacks are
			// serialized.
			lock (this)
			{
				try
				{
					// Не разрешаем загружать satellite librareis - пускай для них возьмет обычным путем и найдет их в текущей папке
					if (FastParseIsSatelliteAssembly(args.Name))
						return null;

					// Если уже ищем, то возвращается null чтобы избежать циклическй ссылки
					if (assemblyPaths.ContainsKey(args.Name))
					{
						var lastLocation = assemblyPaths[args.Name];

						if (!string.IsNullOrEmpty(lastLocation))
						{
							if (File.Exists(lastLocation))
								return Assembly.LoadFrom(lastLocation);

							// A cached file that has been deleted is dropped and looked up again.
							assemblyPaths.Remove(args.Name);
						}
						else
						{
							return null;
						}
					}

					var referencedAssemblyName = new AssemblyName(args.Name);

					Assembly referencedAssembly = LoadAssemblyFromComponents(referencedAssemblyName, args.Name);

					if (referencedAssembly != null)
						return referencedAssembly;

					// Запись, что этот assembly не нашли
					assemblyPaths.Add(args.Name, string.Empty);
					return null;
				}
				catch (Exception ex)
				{
					// Exceptions must not escape the resolve event, so failures are traced and
					// null is returned.
					Trace.WriteLine($"Assembly '{args.Name}' resolve error: {ex}");
					return null;
				}
			}
		}

		#endregion

		#region helpers

		/// <summary>Загрузка сборки из библиотек компонентов.</summary>
		/// <param name="assemblyName">Имя сборки.</param>
		/// <returns>Загруженная сборка или null.</returns>
		private Assembly LoadAssemblyFromComponents(AssemblyName assemblyName, string name)
		{
			var componentName = assemblyName.Name + DllExtension;

			// A closed context can no longer query components, so nothing is looked up.
			var file = objectContext.IsClosed ? null : ComponentsService.FindFile(componentName);

			if (file == null)
				return null;

			// The whole group is deployed so that this assembly's dependencies sit on disk next to
			// it.
			DeployFileGroup(file.FileGroup);

			var path = GetDeployedFilePath(file);

			if (string.IsNullOrEmpty(path))
				return null;

			var newAssembly = Assembly.LoadFrom(path);

			Trace.WriteLine($"Found assembly '{assemblyName}' at: {newAssembly.Location}");

			// Add throws if the name is already present; the catch in the resolver turns that into
			// a null result.
			assemblyPaths.Add(name, newAssembly.Location);

			return newAssembly;
		}

		private static int GetGroupInfoVersion(string groupInfoFileName)
		{
			if (!File.Exists(groupInfoFileName))
				return 0;

			using (TextReader tr = new StreamReader(groupInfoFileName))
			{
				var result = tr.ReadToEnd();
				if (string.IsNullOrEmpty(result))
					return 0;

				if (int.TryParse(result, out int groupInfoVersion))
					return groupInfoVersion;
			}

			return 0;
		}

		private static bool FastParseIsSatelliteAssembly(string assemblyName)
		{
			// satalliteAssembly pattern is like this:
			// StorageClient.resources, Version=1.9.52.0, Culture=en, PublicKeyToken=...
			var commaIndex = assemblyName.IndexOf(',');
			// Needs room for ".resources" before the first comma, as in "X.resources,
			// Version=...".
			if (commaIndex <= ".resources".Length)
				return false;

			if (String.Equals((assemblyName.Substring(commaIndex - ".resources".Length, ".resources".Length)), ".resources"))
			{
				// Satellite dll. Then trace "Culture=en. Cannot be neutral.
				// A name without Culture is not a satellite; Culture may also be the last part.
				int cultureIndex = assemblyName.IndexOf("Culture=", commaIndex, StringComparison.InvariantCultureIgnoreCase);
				if (cultureIndex < 0)
					return false;
				cultureIndex += 8;
				int commaIndexCulture = assemblyName.IndexOf(',', cultureIndex);
				if (commaIndexCulture < 0)
					commaIndexCulture = assemblyName.Length;
				if (!String.Equals(assemblyName.Substring(cultureIndex, commaIndexCulture - cultureIndex), "neutral", StringComparison.InvariantCultureIgnoreCase))
					return true;
			}

			return false;
		}

		#endregion
	}
}
