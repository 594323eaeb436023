using System;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Отображает стандартный курсор ожидания и восстанавливает предыдущий курсор по завершении
	/// </summary>
	/// <remarks>
	/// <para>
	/// Класс реализует часто встречающийся паттерн, при котором требуется отобразить курсор ожидания
	/// до тех пор, пока не будет завершана определенная операция, и после завершения операции необходимо
	/// восстановить прежний курсор.
	/// </para>
	/// <para>
	/// Класс <see cref="WaitCursor"/> реализует интерфейс <see cref="IDisposable"/> для согласованности с
	/// подходом, используемым в <see cref="Cursor"/>.
	/// </para>
	/// </remarks>
	/// <example>
	/// <para>
	/// Используется на примере кода ниже:
	/// </para>
	/// <code lang="C#">
	/// Cursor prevCursor = Cursor.Current;
	/// Cursor.Current = Cursors.WaitCursor;
	/// try
	/// {
	///     // ... perform lengthy operation ...
	/// }
	/// finally
	/// {
	///     Cursor.Current = prevCursor;
	/// }
	/// </code>
	/// </example>
	public sealed class WaitCursor : IDisposable
	{
		/// <summary>
		/// Captured once at construction; Restore always returns to this value, so calling Set and
		/// Restore repeatedly never loses the cursor that was showing before.
		/// </summary>
		private Cursor originalCursor;
		/// <summary>
		/// Null means the process-wide Cursor.Current is changed; otherwise only this control's
		/// Cursor property is changed.
		/// </summary>
		private Control control;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="WaitCursor"/>
		/// </summary>
		public WaitCursor()
		{
			originalCursor = Cursor.Current;
			Set();
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="WaitCursor"/>
		/// с указанием элемента управления, для которого необходимо установить курсор ожидания
		/// </summary>
		/// <param name="control">
		/// Элемент управления, для которого необходимо установить курсор ожидания.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Параметр <paramref name="control"/> имеет значение <b>null</b>.
		/// </exception>
		public WaitCursor(Control control)
		{
			if (control == null)
				throw Error.ArgumentNull("control");

			this.control = control;
			// The control's own Cursor is saved rather than Cursor.Current, so Restore puts back
			// exactly what this control had.
			originalCursor = control.Cursor;
			Set();
		}

		/// <summary>
		/// Отображает курсор ожидания
		/// </summary>
		public void Set()
		{
			if (control == null)
				Cursor.Current = Cursors.WaitCursor;
			else
				control.Cursor = Cursors.WaitCursor;
		}

		/// <summary>
		/// Отображает исходный курсор
		/// </summary>
		public void Restore()
		{
			if (control == null)
				Cursor.Current = originalCursor;
			else
				control.Cursor = originalCursor;
		}

		/// <summary>
		/// Explicit implementation, so Dispose is reached only through a using block or an
		/// IDisposable cast; it only restores and can run more than once.
		/// </summary>
		void IDisposable.Dispose()
		{
			Restore();
		}
	}
}
