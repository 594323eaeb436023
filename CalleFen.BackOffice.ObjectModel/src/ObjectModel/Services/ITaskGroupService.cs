using System;

using CalleFen.Platform.ObjectModel;

using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    /// <summary>
    /// Предоставляет методы работы с набором заданий.
    /// </summary>
    public interface ITaskGroupService
    {
        /// <summary>
        /// Создает карточку набора заданий с указанным видом.
        /// </summary>
        TaskGroup CreateTaskGroup(KindsCardKind kind);

        /// <summary>
        /// Создает карточку вложенного набора заданий с указанным видом и вариантами предустановки.
        /// </summary>
        TaskGroup CreateChildTaskGroup(Task parentTask, KindsCardKind kind, BaseCard parentCard, TaskList taskList);

        /// <summary>
        /// Добавляет в медод выполнения заданий нового исполнителя - сотрудника.
        /// </summary>
        TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, StaffEmployee employee);

        /// <summary>
        /// Добавляет в медод выполнения заданий нового исполнителя - подразделение.
        /// </summary>
        TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, StaffUnit unit);

        /// <summary>
        /// Добавляет в медод выполнения заданий нового исполнителя - рабочая группа.
        /// </summary>
        TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, StaffGroup group);

        /// <summary>
        /// Добавляет в медод выполнения заданий нового исполнителя - роль.
        /// </summary>
        TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, StaffRole role);

        /// <summary>
        /// Добавляет в медод выполнения заданий нового исполнителя - условное обозначение.
        /// </summary>
        TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, Guid searchWordId);

        /// <summary>
        /// Получает настройку набора заданий по умолчанию для вида.
        /// </summary>
        TaskGroupSetting GetKindSettings(KindsCardKind kind);

        /// <summary>
        /// Проверяет возможность отправки набора заданий на исполнение.
        /// </summary>
        bool ValidateBeforeSendToPerformance(TaskGroup assignment, out string errorMessage);

        /// <summary>
        /// Проверяет отсутствие недееспобных исполнителей.
        /// </summary>
        bool ValidateInactivePerformers(TaskGroup taskGroup, out string errorMessage);

        /// <summary>
        /// Отправить набор заданий на исполнение по умолчанию.
        /// </summary>
        void SendToPerformance(TaskGroup taskGroup, KindsCardKind taskKind);

        /// <summary>
        /// Отправить набор заданий на исполнение по умолчанию.
        /// </summary>
        void SendToPerformance(TaskGroup taskGroup, KindsCardKind taskKind, KindsCardKind taskKindResponsiblePerformer);

        /// <summary>
        /// Отзывает набор заданий.
        /// </summary>
        string RecallTaskGroup(TaskGroup taskGroup);

        /// <summary>
        /// Добавляет новый пресет заместителя указанного сотрудника.
        /// </summary>
        TaskGroupPresetsDelegate AddDelegatePreset(TaskGroupPresets presets, StaffEmployee employee);

        /// <summary>
        /// Добавляет новый пресет заместителя указанного подразделения.
        /// </summary>
        TaskGroupPresetsDelegate AddDelegatePreset(TaskGroupPresets presets, StaffUnit unit);

        /// <summary>
        /// Добавляет новый пресет заместителя указанной рабочей группы.
        /// </summary>
        TaskGroupPresetsDelegate AddDelegatePreset(TaskGroupPresets presets, StaffGroup group);

        /// <summary>
        /// Добавляет новый пресет заместителя указанной роли.
        /// </summary>
        TaskGroupPresetsDelegate AddDelegatePreset(TaskGroupPresets presets, StaffRole role);

        /// <summary>
        /// Добавляет новый пресет заместителя для указанного условного обозначения.
        /// </summary>
        TaskGroupPresetsDelegate AddDelegatePresetSearchWord(TaskGroupPresets presets, Guid searchWordId);

        /// <summary>
        /// Устанавливает порядок выполнения для указанных исполнителей.
        /// </summary>
        void ReorderSelectedPerformers(ObjectCollection<TaskGroupSelectedPerformer> selectedPerformers);

        /// <summary>
        /// Возвращает информацию для формирования и отправки уведомления о завершении набора заданий.
        /// </summary>
        MailNotificationInfo GetTaskGroupCompletionMailNotificationInfo(TaskGroup taskGroup, string taskGroupCardUrl);
    }
}
