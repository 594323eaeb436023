using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Factories for the exceptions the object model throws. Callers throw the returned instance,
	/// so each message is built only on failure.
	/// </summary>
	internal static class ObjectModelError
	{
		public static Exception ServiceNotAvailable(string serviceName)
		{
			return new ServiceNotAvailableException(
				string.Format(Localization.Resources.Error_ServiceNotAvailable, serviceName));
		}

		/// <summary>
		/// Built-in операция не найдена.
		/// </summary>
		/// <param name="name">Имя операции.</param>
		/// <param name="paramName">Имя параметра.</param>
		public static Exception InvalidBuiltInOperationResourceName(string paramName, string name)
		{
			return new ArgumentException(
				string.Format("Invalid built in operation resource name '{0}' specified.", name),
				paramName);
		}

		/// <summary>
		/// Операция уже зарегистрирована.
		/// </summary>
		/// <param name="name">Имя операции.</param>
		public static Exception OperationAlreadyRegistered(string name)
		{
			return new InvalidOperationException(
				string.Format("Operation '{0}' already registered.", name));
		}

		/// <summary>
		/// Попытка зарегистрировать операцию с идентификатором '{0}' выполнена слишком много раз.
		/// </summary>
		/// <param name="name">Имя операции.</param>
		public static Exception TooManyOperationsRegistered(string name)
		{
			return new InvalidOperationException(
				string.Format("Unable to register operation '{0}'. Too many operations registered.", name));
		}

		/// <summary>
		/// Built-in состояние не найдено. 
		/// </summary>
		/// <param name="name">Имя состояния.</param>
		/// <param name="paramName">Имя параметра.</param>
		public static Exception InvalidBuiltInStateResourceName(string paramName, string name)
		{
			return new ArgumentException(
							string.Format("Invalid built in state resource name '{0}' specified.", name),
							paramName);
		}

		/// <summary>
		/// Состояние '{0}' уже зарегистрировано.
		/// </summary>
		/// <param name="name">Имя состояния.</param>
		public static Exception StateAlreadyRegistered(string name)
		{
			return new InvalidOperationException(
				string.Format("State '{0}' already registered.", name));
		}

		/// <summary>
		/// Попытка зарегистрировать состояние с идентификатором '{0}' выполнена слишком много раз.
		/// </summary>
		/// <param name="name">Имя состояния.</param>
		public static Exception TooManyStatesRegistered(string name)
		{
			return new InvalidOperationException(
				string.Format("Unable to register state '{0}'. Too many states registered.", name));
		}

		/// <summary>
		/// Built-in ветка не найдена.
		/// </summary>
		/// <param name="name">Имя ветки.</param>
		/// <param name="paramName">Имя параметра.</param>
		public static Exception InvalidBuiltInBranchName(string paramName, string name)
		{
			return new ArgumentException(
							string.Format("Invalid built in branch name '{0}' specified.", name),
							paramName);
		}

		/// <summary>
		/// Ветка '{0}' уже зарегистрирована.
		/// </summary>
		/// <param name="name">Имя ветки.</param>
		public static Exception BranchAlreadyRegistered(string name)
		{
			return new InvalidOperationException(
				string.Format("Branch '{0}' already registered.", name));
		}

		/// <summary>
		/// Попытка зарегистрировать ветку с идентификатором '{0}' выполнена слишком много раз.
		/// </summary>
		/// <param name="name">Имя ветки.</param>
		public static Exception TooManyBranchesRegistered(string name)
		{
			return new InvalidOperationException(
				string.Format("Unable to register branch '{0}'. Too many branches registered.", name));
		}

		/// <summary>
		/// Диаграмма '{0}' уже зарегистрирована.
		/// </summary>
		/// <param name="id">Идентификатор диаграммы.</param>
		public static Exception StateDiagramAlreadyRegistered(Guid id)
		{
			return new InvalidOperationException(
				string.Format("State diagram '{0}' already registered.", id.ToString()));
		}

		/// <summary>
		/// Попытка зарегистрировать диаграмму с идентификатором '{0}' выполнена слишком много раз.
		/// </summary>
		/// <param name="id">Идентификатор диаграммы.</param>
		public static Exception TooManyStateDiagramsRegistered(Guid id)
		{
			return new InvalidOperationException(
				string.Format("Unable to register state diagram '{0}'. Too many diagrams registered.", id.ToString()));
		}

        /// <summary>
        /// Возвращает инициализированное исключение NullReferenceException 
        /// для секции карточки с псевдонимом Alias и CardId.
        /// </summary>
        /// <param name="cardId">ID карточки.</param>
        /// <param name="alias">Псевдоним секции карточки.</param>
        /// <returns>Инициализированное исключение.</returns>
        public static Exception SectionNotFound(Guid cardId, string alias)
        {
            // A missing section is reported as a NullReferenceException with a localized message,
            // not as an argument error.
            return new NullReferenceException(
                string.Format(Localization.Resources.BaseCardMapper_ErrorSectionNotFound, alias, cardId.ToString()));
        }
	}
}
