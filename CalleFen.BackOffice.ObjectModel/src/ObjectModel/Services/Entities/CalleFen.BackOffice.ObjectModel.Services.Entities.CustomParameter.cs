using System;
using CalleFen.BackOffice.Localization;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет абстрактный класс для реализации параметров проверки условий выполнения
	/// операции над карточкой как пользовательских скриптов.
	/// </summary>
	public abstract class CustomParameter
	{
		#region Constants

		/// <summary>
		/// These are private, so callers reach them only through GetDefaultScriptText. The template
		/// shows one CheckCondition override switching on operationAlias, so a script can handle
		/// several compare operations.
		/// </summary>
		private const String DEFAULT_SCRIPT_CSHARP = "using System;\r\nusing CalleFen.Platform.ObjectManager;\r\nusing CalleFen.BackOffice.ObjectModel;\r\n\r\nnamespace RoleModelExtension\r\n{\r\n    public class ScriptParameter : CustomParameter\r\n    {\r\n    \r\n    #region Methods\r\n        \r\n        public override bool CheckCondition(StaffEmployee user, CardData card, string operationAlias, object value)\r\n        {\r\n            bool result = false;\r\n\r\n            //add condition checking here\r\n\r\n            //if (operationAlias == \"CompareOperation1\")\r\n            //    result = CheckCompareOperation1(user, card, value);\r\n\r\n            return result;\r\n        }\r\n\r\n    #endregion\r\n\r\n    }\r\n}\r\n";
		private const String DEFAULT_SCRIPT_VB = "Imports System\r\nImports CalleFen.Platform.ObjectManager\r\nImports CalleFen.BackOffice.ObjectModel\r\n\r\nNamespace RoleModelExtension\r\n\r\n    Public Class ScriptParameter : Inherits CustomParameter\r\n\r\n    #Region \"Methods\"\r\n\r\n        Public Overrides Function CheckCondition(user As StaffEmployee, card As CardData, operationAlias As string, value As Object) As Boolean\r\n\r\n            Dim result As Boolean = False\r\n\r\n            ' add condition checking here\r\n\r\n            'If operationAlias = \"CompareOperation1\" Then\r\n            '    result = CheckCompareOperation1(user, card, value)\r\n\r\n            Return result\r\n\r\n        End Function\r\n\r\n    #End Region\r\n\r\n    End Class\r\n\r\nEnd Namespace\r\n";
		#endregion
		#region Methods

		/// <summary>
		/// Проверяет условие выполнения операции над карточкой по заданному сценарию.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <param name="card">Карточка.</param>
		/// <param name="operationAlias">Тип вызываемой условной операции.</param>
		/// <param name="value">Параметр.</param>
		/// <returns>Истина, если условие выполнено; иначе - ложь.</returns>
		public abstract bool CheckCondition(StaffEmployee user, CardData card, String operationAlias, Object value);

		/// <summary>
		/// Возвращает текст сценария по умолчанию на указанном языке программирования.
		/// </summary>
		/// <param name="language">Язык программирования.</param>
		/// <returns>Текст сценария по умолчанию.</returns>
		public static String GetDefaultScriptText(ScriptingLanguage language)
		{
			// Only Csharp and VB are supported. Any other value, including an undefined number
			// cast to the enum, throws ArgumentException for "language".
			switch (language)
			{
			case ScriptingLanguage.Csharp:
				return CustomParameter.DEFAULT_SCRIPT_CSHARP;
			case ScriptingLanguage.VB:
				return CustomParameter.DEFAULT_SCRIPT_VB;
			default:
				throw new ArgumentException(String.Format(Resources.CardTypeSetting_InvalidScriptLanguage, language), "language");
			}
		}
		#endregion
	}
}
