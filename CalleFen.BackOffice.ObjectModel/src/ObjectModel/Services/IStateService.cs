using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    public interface IStateService
    {
        /// <summary>
        /// Dictionary of states that the members of this service work against.
        /// </summary>
        StatesDictionary StatesDictionary { get; }

        /// <summary>
        /// Возвращает настройку статусов для указанного вида текущего сервера.
        /// Если настройка не найдена, то возвращает первую доступную.
        /// </summary>
        StatesCardKindStateSetting GetOrCreatePreferredCardKindSetting(KindsCardKind cardKind);

        /// <summary>
        /// Возвращает предпочтительную настройку статусов для указанного вида.
        /// Если настройка не найдена, то возвращает настройку статусов из предка.
        /// </summary>
        StatesCardKindStateSetting GetPreferredCardKindSetting(KindsCardKind cardKind);

        /// <summary>
        /// Возвращает настройку статусов для указанного вида.
        /// </summary>
        StatesCardKindStateSetting GetKindStateSetting(KindsCardKind cardKind);

        /// <summary>
        /// Удаляет настройку статусов для указанного вида.
        /// </summary>
        bool RemoveKindStateSetting(KindsCardKind cardKind);

        /// <summary>
        /// Создает описание графа статусов для указанной настройки статусов для текущего сервера.
        /// </summary>
        StatesStateMachineLayout CreateStateMachineLayout(StatesCardKindStateSetting settings);

        /// <summary>
        /// Возвращает состояния в виде коллекции для указанного вида.
        /// </summary>
        IList<StatesState> GetStates(KindsCardKind cardKind);

        /// <summary>
        /// Добавляет новое состояние в указанную настройку состояний.
        /// </summary>
        StatesState AddState(StatesCardKindStateSetting kindStateSettings);

        /// <summary>
        /// Создает или обновляет локализацию указанного состояния с указанным идентификатором локали.
        /// </summary>
        StatesStateName AddStateLocalizedName(StatesState state, int localeId, string name);

        /// <summary>
        /// Возвращает переходы в виде коллекции для указанного вида.
        /// </summary>
        IList<StatesStateMachineBranch> GetStateMachineBranches(KindsCardKind cardKind);

        /// <summary>
        /// Добавляет новый переход в указанную настройку состояний.
        /// </summary>
        StatesStateMachineBranch AddBranch(StatesCardKindStateSetting kindStateSettings, StatesState startState, StatesState endState, StatesOperation operation);

        /// <summary>
        /// Возвращает коллекцию переходов из указанного состояния, не являющихся переходами с запуском скрипта.
        /// </summary>
        IEnumerable<StatesStateMachineBranch> FindLineBranchesByStartState(StatesState state);

        /// <summary>
        /// Возвращает коллекцию переходов из указанного состояния, являющихся переходами с запуском скрипта.
        /// </summary>
        IEnumerable<StatesStateMachineBranch> FindScriptBranchesByStartState(StatesState state);

        /// <summary>
        /// Возвращает переход по указанному встроенному переходу, начиная из указанного состояния.
        /// </summary>
        StatesStateMachineBranch FindBranchByBuiltIn(BuiltInBranch builtInBranch, StatesState state);

        /// <summary>
        /// Возвращает действия в виде коллекции для указанного вида.
        /// </summary>
        IList<StatesOperation> GetOperations(KindsCardKind cardKind);

        /// <summary>
        /// Добавляет новое действие в указанную настройку состояний.
        /// </summary>
        StatesOperation AddOperation(StatesCardKindStateSetting kindStateSettings, bool editModeOnly);

        /// <summary>
        /// Добавляет новое действие в указанную настройку состояний.
        /// </summary>
        StatesOperation AddOperation(StatesCardKindStateSetting kindStateSettings, string name, bool editModeOnly);

        /// <summary>
        /// Создает или обновляет локализацию указанного действия с указанным идентификатором локали.
        /// </summary>
        StatesOperationName AddOperationLocalizedName(StatesOperation operation, int localeId, string name);

        /// <summary>
        /// Создает или обновляет локализацию описания указанного действия с указанным идентификатором локали.
        /// </summary>
        StatesOperationDescription AddOperationLocalizedDescription(StatesOperation operation, int localeId, string name);

        /// <summary>
        /// Проверяет, можно ли удалить указанное действие.
        /// </summary>
        bool CanDeleteOperation(StatesOperation operation);

        /// <summary>
        /// Проверяет, доступно ли действие на карточке имея только право на редактирование.
        /// </summary>
        bool IsOperationAllowed(StatesOperation operation, BaseCard baseCard);

        /// <summary>
        /// Проверяет, доступно ли действие на карточке имея только право на редактирование.
        /// </summary>
        bool IsOperationAllowed(BuiltInOperation builtInOperation, BaseCard baseCard);

        /// <summary>
        /// Проверяет, доступно ли действие на карточке.
        /// </summary>
        bool IsOperationAllowedFull(StatesOperation operation, BaseCard baseCard);

        /// <summary>
        /// Проверяет, доступно ли действие на карточке.
        /// </summary>
        bool IsOperationAllowedFull(BuiltInOperation builtInOperation, BaseCard baseCard);

        /// <summary>
        /// Проверяет, доступны ли действия на карточке имея только право на редактирование.
        /// </summary>
        IDictionary<BuiltInOperation, bool> AreOperationsAllowed(IEnumerable<BuiltInOperation> builtInOperations, BaseCard baseCard);

        /// <summary>
        /// Проверяет, доступны ли действия на карточке имея только право на редактирование.
        /// </summary>
        IDictionary<StatesOperation, bool> AreOperationsAllowed(IEnumerable<StatesOperation> statesOperations, BaseCard baseCard);

        /// <summary>
        /// Проверяет, доступны ли действия на карточке.
        /// </summary>
        IDictionary<BuiltInOperation, bool> AreOperationsAllowedFull(IEnumerable<BuiltInOperation> builtInOperations, BaseCard baseCard);

        /// <summary>
        /// Проверяет, доступны ли действия на карточке.
        /// </summary>
        IDictionary<StatesOperation, bool> AreOperationsAllowedFull(IEnumerable<StatesOperation> statesOperations, BaseCard baseCard);

        /// <summary>
        /// Возвращает состояние по указанному встроенному состоянию для указанной карточки.
        /// </summary>
        StatesState FindStateByBuiltIn(BuiltInState builtInState, BaseCard baseCard);

        /// <summary>
        /// Возвращает действие по указанному встроенному действию для указанной карточки.
        /// </summary>
        StatesOperation FindOperationByBuiltIn(BuiltInOperation builtInOperation, BaseCard baseCard);

        /// <summary>
        /// Возвращает состояние по указанному встроенному состоянию для указанного вида.
        /// </summary>
        StatesState FindStateByBuiltIn(BuiltInState builtInState, KindsCardKind kind);

        /// <summary>
        /// Возвращает действие по указанному встроенному действию для указанного вида.
        /// </summary>
        StatesOperation FindOperationByBuiltIn(BuiltInOperation builtInOperation, KindsCardKind kind);

        /// <summary>
        /// Возвращает xml-описание графа состояний для указанного вида.
        /// </summary>
        string GetStateMachineLayout(KindsCardKind cardKind);

        /// <summary>
        /// Совершает переход по статусам для указанной карточки по указанному переходу.
        /// </summary>
        void ChangeState(BaseCard card, StatesStateMachineBranch branch);

        /// <summary>
        /// Совершает переход по статусам для указанной карточки по указанному переходу.
        /// </summary>
        void ChangeState(BaseCard card, StatesStateMachineBranch branch, bool startBusinessProcess, out string startBusinessProcessErrors);

        /// <summary>
        /// Совершает переход по статусам для указанной карточки по указанному переходу.
        /// Запускает на выполнение переданные бизнес-процессы.
        /// </summary>
        void ChangeState(BaseCard card, StatesStateMachineBranch branch, IEnumerable<KindsCardProcess> checkedProcessesToStart, out string startBusinessProcessErrors);

        /// <summary>
        /// Совершает переход по статусам для указанной карточки в указанное состояние.
        /// </summary>
        void ChangeState(BaseCard card, StatesState endState);

        /// <summary>
        /// Совершает переход по статусам для указанной карточки в указанное состояние.
        /// </summary>
        void ChangeState(BaseCard card, StatesState endState, bool startBusinessProcess, out string startBusinessProcessErrors);
    }
}
