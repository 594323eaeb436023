namespace CalleFen.Platform.Cards
{
    /// <summary>
    /// One grouping level, identified by the name of the property the rows are grouped by.
    /// </summary>
    public sealed class GroupingState
    {
        /// <summary>
        /// Системное имя свойства 
        /// </summary>
        public string PropertyName { get; set; }
    }
}
