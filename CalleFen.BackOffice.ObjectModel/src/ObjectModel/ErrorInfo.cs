using System;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Представляет информацию об ошибке.
	/// </summary>
	[Serializable]
	public class ErrorInfo
	{
		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public ErrorInfo()
		{ }

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="errorCode">Код ошибки.</param>
		/// <param name="errorText">Текст ошибки.</param>
		/// <param name="stackTrace">Трассировка стека.</param>
		public ErrorInfo(int errorCode, string errorText, string stackTrace)
		{
			// Holds the error code, the text and the stack trace as given. No value is checked.
			this.Code = errorCode;
			this.Text = errorText;
			this.StackTrace = stackTrace;
		}

		/// <summary>
		/// Код ошибки.
		/// </summary>
		public int Code { get; set; }

		/// <summary>
		/// Текст ошибки.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// Трассировка стека.
		/// </summary>		
		public string StackTrace { get; set; }
	}
}
