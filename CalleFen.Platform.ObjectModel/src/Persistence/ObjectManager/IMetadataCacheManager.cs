namespace CalleFen.Platform.ObjectModel.Persistence.ObjectManager
{
	/// <summary>
	/// Описывает интерфейс управления кэшом метаданных ObjectManager.
	/// </summary>
	public interface IMetadataCacheManager
	{
		/// <summary>
		/// Сбрасывает кэш метаданных ObjectManager.
		/// </summary>
		void ResetMetadataCache();
	}
}
