using System;
using CalleFen.Platform.Tools.CardManager.Extensibility;
using CalleFen.Platform.Tools.CardManager.Extensibility.Commands;

namespace CalleFen.Platform.Tools.CardManager
{
	/// <summary>
	/// Представляет набор команд по умолчанию.
	/// </summary>
	internal sealed class MainCommandSet: CommandSet
	{
		#region Fields
		/// <summary>
		/// Команды.
		/// </summary>
		private readonly CommandSet.CommandSetItem[] commands;
        #endregion

        #region Constructors
        /// <summary>
		/// Инициализирует новый экземпляр класса <see cref="MainCommandSet"/>.
		/// </summary> 
		/// <param name="serviceProvider">Интерфейс сервиса программы.</param>
        public MainCommandSet(IServiceProvider serviceProvider) : base(serviceProvider)
        {
            // Each item binds a command ID to its handler. RegisterCommands is given the whole
            // array after it is built, so any new command must be added to this initializer.
            commands = new CommandSet.CommandSetItem[]
            {
                new CommandSet.CommandSetItem(MainCommands.Exit, new EventHandler(OnExit))
           };

           RegisterCommands(commands);
        }
		#endregion

        #region Main Menu
        /// <summary>
        /// Обработка команды "Выход".
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие.</param>
        /// <param name="e">Аргумент, который предоставляет обработчикам событий данные, относящиеся к событию.</param>
        private void OnExit(object sender, EventArgs e)
        {
            // Asks the message loop to close all forms and return from Application.Run instead of
            // terminating the process.
            System.Windows.Forms.Application.Exit();
        }
        #endregion
    }
}
