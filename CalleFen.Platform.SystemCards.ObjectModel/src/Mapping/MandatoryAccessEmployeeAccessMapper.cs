using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.Cards.Constants;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о сотрудниках из карточки "Мандатный доступ".
    /// </summary>
    internal sealed class MandatoryAccessEmployeeAccessMapper : DictionaryRowMapper<MandatoryAccessEmployeeAccess>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="MandatoryAccessEmployeeAccessMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public MandatoryAccessEmployeeAccessMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах сотрудников.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the EmployeesAccess section. The access level is mapped as a plain
			// field, not as a reference to a level row.
			ObjectMap result = new ObjectMap
				{
					ParentObjectId = MandatoryAccessCard.ID,
					ObjectTypeId = MandatoryAccessCard.EmployeesAccess.ID,
				};

			result.Field(MandatoryAccessEmployeeAccess.AccessLevelProperty, "AccessLevel");
			result.Field(MandatoryAccessEmployeeAccess.AccountNameProperty, "AccountName");

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="MandatoryAccessEmployeeAccess"/>.</returns>
		protected override MandatoryAccessEmployeeAccess CreateObject(ObjectInitializationData data)
        {
            return new MandatoryAccessEmployeeAccess(data);
        }
	}
}
