using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.Cards.Constants;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных о мандатном доступе из карточки "Мандатный доступ".
    /// </summary>
    internal sealed class MandatoryAccessMapper : DictionaryMapper<MandatoryAccess>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="MandatoryAccessMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public MandatoryAccessMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// The root has no parent id. Both sections of the card hang directly off it.
			ObjectMap result = new ObjectMap
				{
					ObjectTypeId = MandatoryAccessCard.ID
				};

			// Levels and employee access rows are two separate, flat collections.
			result.Collection(MandatoryAccess.AccessLevelsProperty, MandatoryAccessCard.AccessLevels.ID);
			result.Collection(MandatoryAccess.EmployeesAccessProperty, MandatoryAccessCard.EmployeesAccess.ID);

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="MandatoryAccess"/>.</returns>
		protected override MandatoryAccess CreateObject(ObjectInitializationData data)
        {
            return new MandatoryAccess(data);
        }
	}
}
