namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Тип данных расширенной настройки вида карточки (хранится в поле Type как Int32).
    /// CardReference, CardType, Catalog, FileVersion and Section values are stored as Guid text.
    /// </summary>
    public enum KindsCardExtendedSettingDataType
    {
        Unknown = 0,
        Int = 1,
        Real = 2,
        Bool = 3,
        Text = 4,
        CardReference = 5,
        CardType = 6,
        Catalog = 7,
        FileVersion = 8,
        Section = 9
    }
}
