using System;
using System.Collections.Generic;

using CalleFen.Platform.ObjectModel;

using CalleFen.BackOffice.ObjectModel.Services.Entities;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    /// <summary>
    /// Предоставляет методы работы с графиком работ.
    /// </summary>
    public interface ITaskListService
    {
        /// <summary>
        /// Создает блок "График работ"
        /// </summary>
        TaskList CreateTaskList();

        /// <summary>
        /// Делает задание элементом графика работ указанной карточки.
        /// </summary>
        TaskListTask AddTask(TaskList taskList, Task task, BaseCard parentCard);

        /// <summary>
        /// Делает задание элементом графика работ указанной карточки.
        /// </summary>
        TaskListTask AddTaskEx(TaskList taskList, Task task, BaseCard parentCard, bool lockAndSave);

        /// <summary>
        /// Создает на графике связанном с родительской картчоей задание для указанного вида.
        /// </summary>
        TaskListTask CreateTask(TaskList taskList, Task task, bool onControl, StaffEmployee controller);

        /// <summary>
        /// Создает на графике связанном с родительской картчоей задание для указанного вида.
        /// </summary>
        TaskListTask CreateTaskEx(TaskList taskList, Task task, bool onControl, StaffEmployee controller, bool lockAndSave);

        /// <summary>
        /// Создает на графике связанном с родительской картчоей копию задания для указанного вида.
        /// </summary>
        TaskListTask CopyTask(TaskList taskList, Task task, BaseCard parentCard);

        /// <summary>
        /// Удаляет указанное задание из указанного графика работ с карточкой назначения.
        /// </summary>
        void RemoveTask(TaskList taskList, Task task, BaseCard parentCard);

        /// <summary>
        /// Делает набор заданий элементом графика работ указанной карточки.
        /// </summary>
        TaskListTaskGroup AddTaskGroup(TaskList taskList, TaskGroup taskGroup, BaseCard parentCard);

        /// <summary>
        /// Делает набор заданий элементом графика работ указанной карточки.
        /// </summary>
        TaskListTaskGroup AddTaskGroupEx(TaskList taskList, TaskGroup taskGroup, BaseCard parentCard, bool lockAndSave);

        /// <summary>
        /// Создает на графике связанном с родительской картчоей набор заданий на графике работ.
        /// </summary>
        TaskListTaskGroup CreateTaskGroup(TaskList taskList, TaskGroup taskGroup);

        /// <summary>
        /// Создает на графике связанном с родительской картчоей набор заданий на графике работ.
        /// </summary>
        TaskListTaskGroup CreateTaskGroupEx(TaskList taskList, TaskGroup taskGroup, bool lockAndSave);

        /// <summary>
        /// Удаляет указанный набор заданий из указанного графика работ с карточкой назначения.
        /// </summary>
        void RemoveTaskGroup(TaskList taskList, TaskGroup taskGroup, BaseCard parentCard);

        /// <summary>
        /// Возвращает дерево в виде коллекции для графа майлстоунов.
        /// </summary>
        IEnumerable<TaskTreeInfo> GetTasksTree(TaskList taskList);

        /// <summary>
        /// Возвращает дерево в виде коллекции для графа майлстоунов.
        /// </summary>
        IEnumerable<TaskTreeInfo> GetTasksTree(TaskList taskList, IEnumerable<Guid> kindIds);

        /// <summary>
        /// Возвращает дерево в виде коллекции для графа майлстоунов по коллекции задач и наборов задач.
        /// </summary>
        IEnumerable<TaskTreeInfo> GetTasksTree(IEnumerable<Task> rootTasks, IEnumerable<TaskGroup> rootTaskGroups);

        /// <summary>
        /// Возвращает дерево в виде коллекции для графа майлстоунов по коллекции задач и наборов задач.
        /// </summary>
        IEnumerable<TaskTreeInfo> GetTasksTree(IEnumerable<Task> rootTasks, IEnumerable<TaskGroup> rootTaskGroups, IEnumerable<Guid> kindIds);

        /// <summary>
        /// Генерирует html-код для узла графа.
        /// </summary>
        string GetTaskNodeInfo(TaskTreeNodeInfo nodeInfo, Guid savedViewId);
    }
}
