namespace CalleFen.Platform.ObjectModel.Mapping
{
    /// <summary>
    /// Содержит соответствие поля источника и загружаемого поля.
    /// </summary>
    public class LinkedFieldMap
    {
        /// <summary>
        /// Both names are stored as given, with no check for null, empty or duplicate; a map built
        /// this way can hold any pair.
        /// </summary>
        public LinkedFieldMap(string fieldName, string sourceFieldName)
        {
            FieldName = fieldName;
            SourceFieldName = sourceFieldName;
        }

        /// <summary>
        /// Возвращает имя поля загружаемого объекта.
        /// </summary>
        public string FieldName { get; private set; }

        /// <summary>
        /// Возвращает имя загружаемого поля источника.
        /// </summary>
        public string SourceFieldName { get; private set; }
    }
}
