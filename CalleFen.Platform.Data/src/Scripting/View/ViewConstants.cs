namespace CalleFen.Platform.Data.Scripting.View
{
    static class ViewConstants
    {
        /// <summary>
        /// Максимальный размер строки, используемый при генерации вьюх для MS SQL Server 2000
        /// </summary>
        public const int Sql2kMaxRowSize = 7000;

        /// <summary>
        /// Limit on sort size, kept separate from the row-size limit.
        /// </summary>
        public const int MaxSortSize = 8000;
    }
}
