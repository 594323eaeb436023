using System;

namespace CalleFen.Platform.StorageServer.Licensing
{
	/// <summary>
	/// Функции лицензии, которые ограничивают сам сервер, а не программу клиента.
	/// </summary>
	public static class SystemFeatures
	{
		/// <summary>Число пользователей с персональной лицензией, чьи подключения не расходуют общие.</summary>
		public static readonly Guid PersonalLicenses = new Guid("{0C5B0E35-3F4A-4C8E-9A3B-2C1D6E0A7F11}");

		/// <summary>Число серверов, одновременно работающих с одной базой.</summary>
		public static readonly Guid ConcurrentServers = new Guid("{6F2E8D14-91B7-4B5A-8C0E-7D3A2B9F4E22}");
	}
}
