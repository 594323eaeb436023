using System;
using System.Reflection;

namespace CalleFen.Platform.StorageServer.Extensibility
{
	/// <summary>
	/// Базовый класс расширения сервера хранилища. The host names each extension in
	/// <see cref="IApplication.Extensions"/> and hands it out through <see cref="IApplication.GetExtension"/>;
	/// the server initializes it before every use and disposes it afterwards. Its methods that clients may
	/// call are public instance methods marked with <see cref="ExtensionMethodAttribute"/>.
	/// </summary>
	public abstract class StorageServerExtension : IDisposable
	{
		private IApplication application;

		/// <summary>
		/// Хост сервера; null до вызова <see cref="Initialize"/>.
		/// </summary>
		protected IApplication Application
		{
			get { return application; }
		}

		/// <summary>
		/// Инициализирует расширение.
		/// </summary>
		/// <param name="application">Хост сервера.</param>
		public virtual void Initialize(IApplication application)
		{
			this.application = application;
		}

		/// <summary>
		/// Выполняет метод расширения по имени. The method must be a public instance method marked with
		/// <see cref="ExtensionMethodAttribute"/> that takes as many parameters as are given, and the
		/// roles of the current session's user must meet the roles the attribute allows.
		/// </summary>
		/// <param name="methodName">Имя метода.</param>
		/// <param name="parameters">Значения параметров по порядку.</param>
		/// <returns>Результат метода.</returns>
		public virtual object ExecuteMethod(string methodName, object[] parameters)
		{
			if (parameters == null)
				parameters = new object[0];

			MethodInfo method = null;
			foreach (MethodInfo candidate in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				if (candidate.Name == methodName && candidate.GetParameters().Length == parameters.Length &&
					candidate.IsDefined(typeof(ExtensionMethodAttribute), true))
				{
					method = candidate;
					break;
				}
			}
			if (method == null)
				throw Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidExtensionMethod,
					GetType().FullName, methodName, String.Empty, String.Empty);

			ExtensionMethodAttribute attribute = (ExtensionMethodAttribute)method.GetCustomAttributes(typeof(ExtensionMethodAttribute), true)[0];
			SessionRequest request = SessionRequest.Current;
			if (request != null && (request.Session.User.UserRoles & attribute.AllowedUserRoles) == 0)
				throw Helpers.ExceptionHelper.CreateException(ErrorCodeEnum.AccessDenied);

			try
			{
				return method.Invoke(this, parameters);
			}
			catch (TargetInvocationException ex)
			{
				Exception inner = ex.InnerException ?? ex;
				if (inner is StorageServerException)
					throw inner;
				throw new ExtensionException(String.Format(Resources.Error_InvalidExtensionMethod,
					GetType().FullName, methodName, inner.Message, inner.StackTrace), inner);
			}
		}

		/// <summary>
		/// Освобождает ресурсы расширения.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Освобождает ресурсы расширения.
		/// </summary>
		/// <param name="disposing">true при вызове из <see cref="Dispose()"/>.</param>
		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
