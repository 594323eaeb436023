using System;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы получения метки поля переменной процесса бизнес-процессов.
    /// </summary>
    public class BusinessProcessVariableEventArgs : EventArgs
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="BusinessProcessVariableEventArgs"/>.
        /// </summary>
        /// <param name="property">Описатель переменной процесса.</param>
        public BusinessProcessVariableEventArgs(LayoutsProperty property)
        {
            if (property == null)
                throw Error.ArgumentNull("property");

            // LayoutElementLabelText starts null; a handler sets it to supply the label.
            this.Property = property;
        }

        /// <summary>
        /// Описатель переменной процесса.
        /// </summary>
        public LayoutsProperty Property
        {
            get;
            private set;
        }

        /// <summary>
        /// Текст метки поля переменной процесса.
        /// </summary>
        public string LayoutElementLabelText
        {
            get;
            set;
        }
    }
}
