using System;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.IO
{
	#region ICustomProperty

	/// <summary>
	/// Элемент коллекции пользовательских значений.
	/// </summary>
	/// <remarks>
	/// Интерфейс <b>ICustomProperty</b> описывает пользовательское значение,
	/// которые можно вносить в <see cref="DocumentPropertyCollection"/>.
	/// Пользовательское значение представляет собой текстовую строку, связанную с уникальным
	/// именем, которое задается при добавлении значения.
	/// </remarks>
	/// <seealso cref="DocumentPropertyCollection"/>
	[ComImport,
	Guid("8F1DDDEF-1AD2-4813-A35C-796C55AF54FB"),
	InterfaceType(ComInterfaceType.InterfaceIsDual)]
	internal interface ICustomProperty
	{
		/// <summary>
		/// Значение свойства.
		/// </summary>
		/// <remarks>
		/// Свойство позволяет задать или получить значение свойства.
		/// </remarks>
		[DispId(/* DISPID_VALUE */ 0)]
		object Value { [return: MarshalAs(UnmanagedType.Struct)] get; [param: MarshalAs(UnmanagedType.Struct)] set; }

		/// <summary>
		/// Имя свойства.
		/// </summary>
		/// <remarks>
		/// Свойство возвращает имя свойства.
		/// </remarks>
		string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
	}
	#endregion
}
