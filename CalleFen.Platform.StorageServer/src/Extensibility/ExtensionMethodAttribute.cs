using System;

namespace CalleFen.Platform.StorageServer.Extensibility
{
	/// <summary>
	/// Визуальное отображение интегрированного метода сервера
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExtensionMethodAttribute : Attribute
	{
		UserRoles allowedUserRoles;

		/// <summary>
		/// Создание экземпляра ExtensionMethodAttribute с ролями, по умолчанию
		/// </summary>
		public ExtensionMethodAttribute() : this(UserRoles.All)
		{
		}
		
		/// <summary>
		/// Создание экземпляра ExtensionMethodAttribute с ролями, указанными пользователем
		/// </summary>
		/// <param name="allowedUserRoles">Роли пользователя</param>
		public ExtensionMethodAttribute(UserRoles allowedUserRoles)
		{
			this.allowedUserRoles = allowedUserRoles;
		}

		/// <summary>
		/// Роли пользователя
		/// </summary>
		public UserRoles AllowedUserRoles
		{ 
			get
			{
				return allowedUserRoles;
			}
			set
			{
				allowedUserRoles = value;
			}
		}
	}
}
