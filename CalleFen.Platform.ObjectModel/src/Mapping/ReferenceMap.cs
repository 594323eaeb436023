using System.Collections.Generic;

namespace CalleFen.Platform.ObjectModel.Mapping
{
    /// <summary>
    /// Содержит настройки загрузки и выгрузки объектов-ссылок.
    /// </summary>
    public class ReferenceMap
    {
        public ReferenceMap(ObjectProperty objectProperty, string fieldName)
        {
            // Values are stored as given, with no check for null or empty.
            FieldName = fieldName;
            ObjectProperty = objectProperty;

            // Starts empty and is never replaced, so WithLinkedField can always append to it.
            LinkedFields = new List<LinkedFieldMap>();
        }

        /// <summary>
        /// Возвращает или задает имя поля таблицы, значение которого содержит идентификатор объекта-ссылки.
        /// </summary>
        public string FieldName { get; private set; }

        /// <summary>
        /// Возвращает список соответствий полей источника со значениями связанного объекта.
        /// </summary>
        public List<LinkedFieldMap> LinkedFields { get; private set; }

        /// <summary>
        /// Возвращает информацию о свойстве загружаемого объекта, в которое следует проецировать данные.
        /// </summary>
        public ObjectProperty ObjectProperty { get; private set; }

        /// <summary>
        /// Добавляет новое соответсвие поля в список <see cref="LinkedFields"/>.
        /// </summary>
        /// <param name="fieldName">Имя поля загружаемого объекта.</param>
        /// <param name="sourceFieldName">Имя загружаемого поля связанного объекта, какое следует записать в поле загружаемого объекта.</param>
        /// <returns>Ссылку на экземпляр, в котором был вызван этот метод.</returns>
        public ReferenceMap WithLinkedField(string fieldName, string sourceFieldName)
        {
            // Appends without checking for a repeated field name; every pair added is kept in call
            // order.
            var link = new LinkedFieldMap(fieldName, sourceFieldName);
            LinkedFields.Add(link);
            // Returning this lets calls be chained, for example map.WithLinkedField(a,
            // b).WithLinkedField(c, d) adds two entries.
            return this;
        }
    }
}
