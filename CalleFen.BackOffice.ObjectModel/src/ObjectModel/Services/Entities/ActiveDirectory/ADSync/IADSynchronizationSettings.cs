namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync
{
	/// <summary>
	/// Read-only view of directory synchronisation options; mode picks direction, flags choose
	/// which kinds of entries take part.
	/// </summary>
	public interface IADSynchronizationSettings
	{
		ADSynchronizationMode SynchronizationMode { get; }
		bool SynchronizeDepartments { get; }
		bool SynchronizeGroups { get; }
		bool SynchronizeRoles { get; }
		bool CreateFolders { get; }
		bool LoadCertificates { get; }
		bool LoadDisabled { get; }
		bool NotCheckDomain { get; }
		bool SynchronizeChildren { get; }
		/// <summary>
		/// Включить в синхронизацию новых работников, переместившихся в OU, которая уже подключена к текущему словарю
		/// </summary>
		bool SynchronizeNewMoved { get; }
		/// <summary>
		/// Удалять, если запись удалена из каталога или перемещена в не привязанную OU каталога
		/// </summary>
		bool DeleteItems { get; }
	}
}
