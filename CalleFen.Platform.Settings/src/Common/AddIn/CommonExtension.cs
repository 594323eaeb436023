using System;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;

namespace CalleFen.Platform.Settings.Common.AddIn
{
	/// <summary>
	/// Расширение общих параметров. 
	/// Регистрирует свои страницы в форме "Параметры карточного проекта", а при закрытии
	/// показывает сообщение с просьбой перезапустить приложение.
	/// </summary>
	internal sealed class CommonExtension: Extension
	{
		#region Поля

		/// <summary>
		/// Признак необходимости выводить сообщения о перезапуске приложения при закрытии окна параметров карточного проекта.
		/// </summary>
		private bool closeMessageRequired;

		#endregion Поля


		#region Конструкторы

		/// <summary>
		/// Конструктор.
		/// </summary>
		public CommonExtension()
		{
		}

		#endregion Конструкторы


		#region Свойства

		/// <summary>
		/// Требуется ли выводить сообщение о перезапуске приложения при закрытии окна параметров карточного проекта.
		/// </summary>
		internal bool CloseMessageRequired
		{
			get { return closeMessageRequired; }
			set { closeMessageRequired = value; }
		}

		#endregion Свойства


		#region Методы

		/// <summary>
		/// Создать домашнюю страницу расширения.
		/// </summary>
		protected override ExtensionNode CreateNode()
		{
			return new CommonExtensionNode(this, CommonSettings.Name);
		}

		/// <summary>
		/// Получить значение, определяющее, какой способ запуска должен быть сразу 
		/// после установки пользовательских параметров.
		/// </summary>
		protected override RestartRequirement GetRestartRequirement()
		{
			// A session restart is requested only when a page has saved in this window and the
			// extension is not read-only.
			return closeMessageRequired && !ReadOnly ? RestartRequirement.Session : RestartRequirement.None;
		}

		/// <summary>
		/// Действия при закрытии окна настроек.
		/// </summary>
		/// <param name="serviceProvider">Провайдер служб.</param>
		/// <param name="showMessage">Нужно ли выводить сообщение.</param>
		protected override void Close(IServiceProvider serviceProvider, bool showMessage)
		{
			// Any failure while showing the restart message is swallowed, so closing always
			// proceeds.
			try
			{
				// Three conditions must all hold before the message is shown: the host asked for
				// messages, something was saved, and the extension is not read-only.
				if (showMessage && closeMessageRequired && !ReadOnly)
				{
					((ICardFrame) serviceProvider.GetService(typeof (ICardFrame))).ShowMessage(
						Resources.Name_CommonExtension, Resources.CloseMessage, null, MessageType.Information);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Порядок инициализации расширения.
		/// </summary>
		public override int Sequence
		{
			get { return 0; }
		}

		/// <summary>
		/// Задать значение, сообщающее, может ли окно быть закрыто без вывода сообщений.
		/// </summary>
		internal void SetCanBeClosed(bool canbeClosed, string reason = null)
		{
			// A null reason is stored as an empty string.
			CanBeClosed = new CanBeClosedResult(canbeClosed, reason ?? string.Empty);
		}

		#endregion Методы
	}
}
