using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace CalleFen.Platform.IO
{
	#region ICustomPropertyCollection

	/// <summary>
	/// Коллекция пользовательских значений.
	/// </summary>
	/// <remarks>
	/// Интерфес <b>ICustomPropertyCollection</b> описывает коллекцию пользовательских свойств.
	/// Пользовательское свойство представляет собой текстовую строку, связанную с уникальным
	/// именем, которое используется для доступа к свойству.
	/// </remarks>
	[ComImport,
	Guid("87F4C64C-862C-49E7-AB90-0CC3C3AB1C11"),
	InterfaceType(ComInterfaceType.InterfaceIsDual)]
	internal interface ICustomPropertyCollection : IEnumerable
	{
		/// <summary>
		/// Возвращает перечислитель элементов коллекции.
		/// </summary>
		/// <returns>Интерфейс <see cref="IEnumerator"/>, используемый для работы с коллекцией.</returns>
		/// <remarks>
		/// Метод <b>GetEnumerator</b> возвращает объект, реализующий служебный интерфейс
		/// <see cref="IEnumerator"/>, при помощи которого можно перебрать все пользовательские
		/// свойства в данной коллекции.
		/// </remarks>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler,
			MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// Пользовательское свойство.
		/// </summary>
		/// <remarks>
		/// Свойство <b>Item</b> обеспечивает доступ к пользовательскому свойству по имени или по номеру.
		/// Нумерация пользовательских свойств начинается с 1.
		/// </remarks>
		[DispId(/* DISPID_VALUE */ 0)]
		ICustomProperty this[[MarshalAs(UnmanagedType.Struct)] object index] { get; }

		/// <summary>
		/// Количество элементов в коллекции.
		/// </summary>
		/// <remarks>
		/// <para>Свойство <b>Count</b> позволяет узнать количество элементов в данной коллекции.</para>
		/// </remarks>
		int Count { get; }

		/// <summary>
		/// Добавляет пользовательское свойство в коллекцию.
		/// </summary>
		/// <param name="name">Имя свойства.</param>
		/// <param name="value">Значение свойства</param>
		/// <returns>Добавленное свойство</returns>
		/// <remarks>
		/// <para>Метод <b>Add</b> добавляет пользовательское свойство с заданным именем и заданным значением.
		/// Значениями могут быть строки, числа, даты и время.</para>
		/// <para>Если пользовательское свойство с заданным именем существует, метод <b>Add</b>
		/// возбудит служебное исключение <see cref="COMException"/>
		/// с кодом ошибки <see cref="Hresults.DV_E_DUPLICATE_NAME"/>.</para>
		/// </remarks>
		ICustomProperty Add([In, MarshalAs(UnmanagedType.BStr)] string name,
			[In, MarshalAs(UnmanagedType.Struct)] object value);

		/// <summary>
		/// Удаляет заданное пользовательское свойство из коллекции.
		/// </summary>
		/// <param name="index">Имя или номер удаляемого свойства.</param>
		void Remove([In, MarshalAs(UnmanagedType.Struct)] object index);

		/// <summary>
		/// Загружает существующий документ и его пользовательские свойства.
		/// </summary>
		/// <param name="fileName">Имя существующего структурированного файла, из которого загружается
		/// документ и его пользовательские свойства.</param>
		/// <param name="ignoreSpecial"><c>true</c>, если при загрузке документа нужно игнорировать
		/// специальные форматы документов, которые не связаны с данным приложением.</param>
		/// <remarks>
		/// Метод <b>Load</b> загружает документ <b>Microsoft Office</b> или <b>OpenDocument</b> и все значения
		/// <see cref="ICustomProperty"/> в <see cref="ICustomPropertyCollection"/>. Метод заменяет все свойства,
		/// которые уже установлены в объекте <see cref="DocumentProperties" />.
		/// </remarks>
		void Load([In, MarshalAs(UnmanagedType.BStr)] string fileName,
			[In, MarshalAs(UnmanagedType.VariantBool)] bool ignoreSpecial);

		/// <summary>
		/// Сохраняет документ и его пользовательские свойства.
		/// </summary>
		/// <param name="fileName">Имя структурированного файла, в который сохраняется
		/// документ и его пользовательские свойства..</param>
		void Save([In, MarshalAs(UnmanagedType.BStr)] string fileName);
	}
	#endregion
}
