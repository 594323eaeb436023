using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.Cards.Constants;

namespace CalleFen.Platform.SystemCards.ObjectModel.Mapping
{
    /// <summary>
    /// Выполняет загрузку данных об уровнях доступа из карточки "Мандатный доступ".
    /// </summary>
	/// <pa:LocalizationTable Project="SystemCards.ObjectModel" File="Ext\Mapping\MandatoryAccessAccessLevelMapper.cs"/>
    internal sealed class MandatoryAccessAccessLevelMapper : DictionaryRowMapper<MandatoryAccessAccessLevel>
	{
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="MandatoryAccessAccessLevelMapper"/>.
        /// </summary>
        /// <param name="context">Контекст объектов.</param>
        public MandatoryAccessAccessLevelMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает информацию о вложенных объектах уровней доступа.
		/// </summary>
        protected override ObjectMap GetObjectMap()
        {
			// Rows come from the AccessLevels section of the Mandatory Access card.
			ObjectMap result = new ObjectMap
				{
					ParentObjectId = MandatoryAccessCard.ID,
					ObjectTypeId = MandatoryAccessCard.AccessLevels.ID,
				};

            // Level and the three NoReadUp, NoWriteUp and NoExecuteUp flags map one to one to
            // columns of the same names.
            result.Field(MandatoryAccessAccessLevel.LevelProperty, "Level");
			result.Field(MandatoryAccessAccessLevel.NameProperty, "Name");
			result.Field(MandatoryAccessAccessLevel.CommentsProperty, "Comments");
			result.Field(MandatoryAccessAccessLevel.NoReadUpProperty, "NoReadUp");
			result.Field(MandatoryAccessAccessLevel.NoWriteUpProperty, "NoWriteUp");
			result.Field(MandatoryAccessAccessLevel.NoExecuteUpProperty, "NoExecuteUp");

			return result;
        }

		/// <summary>
		/// Возвращает новый экземпляр объекта, который поступает на вход.
		/// </summary>
		/// <param name="data">Полное состояние объекта.</param>
		/// <returns>Экземпляр <see cref="MandatoryAccessAccessLevel"/>.</returns>
		protected override MandatoryAccessAccessLevel CreateObject(ObjectInitializationData data)
        {
            return new MandatoryAccessAccessLevel(data);
        }
	}
}
