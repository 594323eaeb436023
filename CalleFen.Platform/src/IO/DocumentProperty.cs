using System;
using System.Runtime.InteropServices;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.IO
{
	#region Property types

	#region DocumentProperty

	/// <summary>
	/// Содержит данные о свойстве в <see cref="DocumentPropertyCollection"/>.
	/// </summary>
	/// <remarks>
	/// Класс <b>DocumentProperty</b> описывает свойство в коллекции пользовательских
	/// свойств документа. Каждое свойство имеет имя (<see cref="Name"/>) и по значению
	/// (<see cref="Value"/>).
	/// </remarks>
	/// <seealso cref="DocumentPropertyCollection"/>
	[Guid(Guids.CLSID_DocumentProperty),
	ClassInterface(ClassInterfaceType.None),
	ComDefaultInterface(typeof(ICustomProperty)),
	ComVisible(true)]
	public sealed class DocumentProperty : ICustomProperty
	{
		/// <summary>
		/// With ClassInterfaceType.None, COM clients reach this object only through its default
		/// interface, ICustomProperty.
		/// </summary>
		private string name;
		private object value;

		/// <summary>
		/// Создаёт новый пустой экземпляр класса <see cref="DocumentProperty"/>.
		/// </summary>
		public DocumentProperty(string name)
		{
			// Name is fixed here and is never null. Value may stay null until it is set.
			if (name == null)
				throw Error.ArgumentNull("name");

			this.name = name;
		}

		/// <summary>
		/// Имя свойства.
		/// </summary>
		public string Name { get { return name; } }

		/// <summary>
		/// Значение свойства.
		/// </summary>
		public object Value { get { return value; } set { this.value = value; } }
	}
	#endregion

	#endregion
}
