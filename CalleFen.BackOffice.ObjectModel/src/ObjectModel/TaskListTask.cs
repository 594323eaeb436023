/*
 * Represents one row of a task list card, pointing at a task and recording whether it is on
 * control and which employee controls it. Each value sits under a registered property and goes
 * through GetValue and SetValue, while TaskId reads the same Task property as a raw reference.
 * TaskList holds these rows in its Tasks collection.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Строка секции Задания карточки Лист заданий
	/// </summary>
	public class TaskListTask : BaseCardSectionRow
	{
        internal TaskListTask()
        {
        }

        internal TaskListTask(ObjectInitializationData data) : base(data)
        {
        }

        #region Свойства
        #region Task

        /// <summary>
        /// Свойство "Задание"
        /// </summary>
        public static ObjectProperty TaskProperty = ObjectProperty.Register("Task", typeof(Task), typeof(TaskListTask));

        /// <summary>
        /// Задание
        /// </summary>
        public Task Task
        {
            get { return (Task)GetValue(TaskProperty); }
            set { SetValue(TaskProperty, value); }
        }

        /// <summary>
        /// Id задания
        /// </summary>
        public Guid? TaskId
        {
            // Returns the stored reference of TaskProperty as a nullable Guid, instead of the Task
            // object that the Task getter casts to.
            get { return GetReferenceValue(TaskProperty); }
        }

        #endregion

        #region OnControl

        /// <summary>
        /// Свойство "На выполнении"
        /// </summary>
        public static ObjectProperty OnControlProperty = ObjectProperty.Register("OnControl", typeof(bool), typeof(TaskListTask));

        /// <summary>
        /// На выполнении
        /// </summary>
        public bool OnControl
        {
            get { return (bool)GetValue(OnControlProperty); }
            set { SetValue(OnControlProperty, value); }
        }
        #endregion
        #region Controller

        /// <summary>
        /// Свойство "Назначен контролером"
        /// </summary>
        public static ObjectProperty ControllerProperty = ObjectProperty.Register("Controller", typeof(StaffEmployee), typeof(TaskListTask));

        /// <summary>
        /// Назначен контролером
        /// </summary>
        public StaffEmployee Controller
        {
            // Controller is a separate employee reference from the task itself; setting it changes
            // neither OnControl nor Task.
            get { return (StaffEmployee)GetValue(ControllerProperty); }
            set { SetValue(ControllerProperty, value); }
        }
        #endregion

        #endregion


    }
}
