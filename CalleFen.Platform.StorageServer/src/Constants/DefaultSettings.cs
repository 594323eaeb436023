namespace CalleFen.Platform.StorageServer.Constants
{
	/// <summary>
	/// Defaults used when a setting is absent.
	/// </summary>
	internal static class DefaultSettings
	{
		public const bool UsingCompression       = true;
		public const bool StorePageInDatabase    = false;    // 2011-01-16 временный отказ от хранения страниц в базе на время нагрузочного тестирования
		/// <summary>
		/// true selects a keyset cursor, false a static one.
		/// </summary>
		public const bool ViewCursorType         = true;     // true - keyset, false - static
		public const int FileBlockSize           = 128;
		public const int MinCompressSize         = 4;
		public const int PageSize                = 64;
		public const int KeysetPageSize          = 40;
		public const int LocaleID                = 1033;
		public const int MaxCacheSize            = 10000;
		public const int MinStreamSize           = 1;
		public const int ResultLimit             = 2000;
		/// <summary>
		/// A value of -1 gives no limit on the keyset.
		/// </summary>
		public const int ViewKeysetLimit         = -1;
		/// <summary>
		/// Share of the cache to drop on reduction; with 10000 entries, 0.3 is 3000.
		/// </summary>
		public const float CacheReductionRatio   = 0.3f;      // Константа из be_optimize.pas
		public const bool UseStreaming           = true;      // use streaming API on client side to read/write file datastreams
	}
}
