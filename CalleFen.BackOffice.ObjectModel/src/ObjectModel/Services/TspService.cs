using System;
using System.IO;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.Security.CryptUtil;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Сервис работы с TSP.
	/// </summary>
	/// <remarks>Базовый класс, используется в случае расширяемости сервиса.</remarks>
	public abstract class TspService: ContextService, ITspService, IServiceWithWorkingState
	{
		// Признак проведенной инициализации свойств экземпляра
		private bool initialized;
		private CryptAlgorithmInfo algorithmInfo;
		private string serviceAddress;

		/// <summary>
		/// Алгоритм подписи и дайджеста.
		/// </summary>
		public CryptAlgorithmInfo AlgorithmInfo
		{
			// Reading either property triggers the one-time load of crypto settings and throws if
			// the algorithm or address could not be resolved.
			get
			{
				EnsureInitialized();
				return algorithmInfo;
			}
		}

		/// <summary>
		/// Адрес.
		/// </summary>
		public string ServiceAddress
		{
			get
			{
				EnsureInitialized();
				return serviceAddress;
			}
		}

		private ISettingsCardService SettingsCardService { get { return Context.GetService<ISettingsCardService>(); } }

		/// <summary>
		/// Получить отметку времени файла-подписи.
		/// </summary>
		/// <param name="contentStream">Поток, в котором лежит файл-подпись.</param>
		/// <returns>Отметка времени файла-подписи.</returns>
		public abstract byte[] GetSignatureTimestamp(Stream contentStream);

		/// <summary>
		/// Получить дату и время из отметки.
		/// </summary>
		/// <param name="timestamp">Отметка.</param>
		/// <returns>Дата и время.</returns>
		public abstract DateTime GetTimestampDateTime(byte[] timestamp);

		/// <summary>
		/// Получить дату окончания срока действия таймстампа из отметки.
		/// </summary>
		/// <param name="timestamp">Отметка.</param>
		/// <returns>Дата окончания срока действия таймстампа.</returns>
		public virtual DateTime GetTimestampExpireDate(byte[] timestamp)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Получить информацию об отметке.
		/// </summary>
		/// <param name="timestamp">Отметка.</param>
		/// <returns>Метода не реализована.</returns>
		public virtual TimestampInfo GetTimestampInfo(byte[] timestamp)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Проверить метку TSP.
		/// </summary>
		/// <param name="timestamp">Метка TSP.</param>
		public abstract void Verify(byte[] timestamp);

		/// <summary>
		/// Определяет, находится ли сервис в рабочем состоянии.
		/// </summary>
		/// <param name="reason">Возвращает объяснение, если сервис не находится в рабочем состоянии.</param>
		/// <returns>true в рабочем состоянии, иначе false.</returns>
		public abstract bool IsInWorkingState(out string reason);

		/// <summary>
		/// Проводит инициализацию свойств экземпляра известными настройками сервиса.
		/// </summary>
		private void EnsureInitialized()
		{
			// Initialization runs at most once per instance: the finally block sets the flag even
			// when reading settings throws, so later calls skip the reads and fail on the checks
			// below instead.
			if (!initialized)
			{
				try
				{
					// All values come from the CryptSettings section of the back-office settings
					// card; the provider type and name select which crypto provider lists the
					// available hash algorithms.
					var cryptProviderType = SettingsCardService.GetSetting<int>(
						"CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
						"CryptSettings",
						"CryptProviderType");
					var provider = CryptProviderFactory.CreateProvider(
						cryptProviderType,
						SettingsCardService.GetSetting<string>(
							"CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
							"CryptSettings",
							"CryptProviderName"));
					var cryptAlgorithmId = SettingsCardService.GetSetting<int>(
						"CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
						"CryptSettings",
						"CryptEncryptionAlgId");
					foreach (var cryptAlgorithm in provider.GetSupportedAlgorithms(CryptAlgorithmType.Hash))
					{
						if (cryptAlgorithm.AlgID == cryptAlgorithmId)
						{
							algorithmInfo = cryptAlgorithm;
							break;
						}
					}

					// If the encryption algorithm ID matches no supported hash algorithm, the
					// signature algorithm ID is tried as a fallback against the same hash list.
					if (algorithmInfo == null)
					{
						cryptAlgorithmId = SettingsCardService.GetSetting<int>(
						"CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
						"CryptSettings",
						"CryptSignatureAlgId");
						foreach (var cryptAlgorithm in provider.GetSupportedAlgorithms(CryptAlgorithmType.Hash))
						{
							if (cryptAlgorithm.AlgID == cryptAlgorithmId)
							{
								algorithmInfo = cryptAlgorithm;
								break;
							}
						}
					}

					serviceAddress = SettingsCardService.GetSetting<string>(
						"CalleFen.BackOffice.Cards.Settings.AddIn.BackOfficeExtension",
						"CryptSettings",
						"TspServiceAddress");
				}
				finally
				{
					initialized = true;
				}
			}
			// These checks run on every property access, not only the first, so a missing
			// algorithm or empty address keeps throwing on each call.
			if (algorithmInfo == null)
			{
				throw Error.InvalidOperation(Resources.TspService_UnableToGetAlgorithmSettings);
			}
			if (string.IsNullOrEmpty(serviceAddress))
			{
				throw Error.InvalidOperation(Resources.TspService_UnableToGetServiceAddress);
			}
		}
	}
}
