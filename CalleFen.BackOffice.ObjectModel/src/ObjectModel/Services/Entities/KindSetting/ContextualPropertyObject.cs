using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
    /// <summary>
    /// Объект-свойство с контекстом.
    /// </summary>
    public abstract class ContextualPropertyObject : PropertyObject
    {
        /// <summary>
        /// Required for every instance. The constructor rejects null.
        /// </summary>
        private ObjectContext context;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ContextualPropertyObject" /> с указанными параметрами.
        /// </summary>
        /// <param name="group">Прикладная настройка.</param>
        /// <param name="context">Контекст значений элемента настройки.</param>
        protected ContextualPropertyObject(KindsCardExtendedSettingGroup group, ObjectContext context)
            : base(group)
        {
            // Null is checked after the base constructor has already run with the group.
            if (context == null)
                throw CalleFen.Platform.Error.ArgumentNull("context");
            this.context = context;
        }

        /// <summary>
        /// Контекст значений элемента настройки.
        /// </summary>
        protected ObjectContext Context
        {
            get { return this.context; }
        }
    }
}
