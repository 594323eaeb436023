using System;

namespace CalleFen.Platform.StorageServer.Security
{
	/// <summary>
	/// Классы безопасности объектов хранилища, как их называет схема безопасности базы данных
	/// (dvsys_globalinfo.SecuritySchema). Other objects use their location ID as the class.
	/// </summary>
	internal static class WellKnownSecurityClass
	{
		/// <summary>Карточки, их строки и типы карточек.</summary>
		public static readonly Guid Card = new Guid("{8E4B7F2A-5C31-4D8E-A6F0-1B2C3D4E5F60}");

		/// <summary>Файлы.</summary>
		public static readonly Guid File = new Guid("{3A9D6C1E-7B24-4F0A-9E85-2D4C6B8A0F71}");

		/// <summary>Отчеты.</summary>
		public static readonly Guid Report = new Guid("{C5E2A8F4-1D67-4B93-8A2E-5F7B9D1C3E82}");
	}
}
