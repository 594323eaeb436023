namespace CalleFen.Platform.Data.Scripting
{
    /// <summary>
    /// Перечисление параметров генерации вьюхи
    /// </summary>
    public enum ViewGenerationOptions
    {
        /// <summary>
        /// Default generation with no options set.
        /// </summary>
        None = 0,

        /// <summary>
        /// не создавать хранимые процедуры
        /// </summary>
        NoProcs = 1
    }
}
