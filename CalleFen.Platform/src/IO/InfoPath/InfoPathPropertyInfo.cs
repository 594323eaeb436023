using System;

namespace CalleFen.Platform.IO.InfoPath
{
	/// <summary>
	/// Описывает индексируемое свойство InfoPath-документа.
	/// </summary>
	/// <remarks>
	/// Каждое свойство имеет имя (<see cref="Name"/>), xпуть к узлу
	/// XML-документа (<see cref="NodePath"/>) и тип значения (<see cref="ValueType"/>).
	/// </remarks>
	internal sealed class InfoPathPropertyInfo : ICloneable
	{
		/// <summary>
		/// These fields are set only by the constructors and strings are immutable, so Clone only
		/// needs to copy the three references.
		/// </summary>
		private string name;
		private string nodePath;
		private string valueType;

		/// <summary>
		/// Создаёт новый пустой экземпляр класса <see cref="InfoPathPropertyInfo"/>
		/// </summary>
		public InfoPathPropertyInfo()
		{
		}

		/// <summary>
		/// Создаёт новый экземпляр класса <see cref="InfoPathPropertyInfo"/> с указанными параметрами.
		/// </summary>
		/// <param name="name">Имя свойства.</param>
		/// <param name="nodePath">XPath-путь к узлу.</param>
		/// <param name="valueType">Тип значения.</param>
		public InfoPathPropertyInfo(
			string name,
			string nodePath,
			string valueType)
		{
			// There are no argument checks: any value may be null, and the matching property then
			// returns null.
			this.name = name;
			this.nodePath = nodePath;
			this.valueType = valueType;
		}

		private InfoPathPropertyInfo(InfoPathPropertyInfo other)
		{
			name = other.name;
			nodePath = other.nodePath;
			valueType = other.valueType;
		}

		/// <summary>
		/// Имя свойства.
		/// </summary>
		public string Name { get { return name; } }

		/// <summary>
		/// XPath-путь к узлу XML-документа, значение которого индексируется.
		/// </summary>
		public string NodePath { get { return nodePath; } }

		/// <summary>
		/// Тип значения.
		/// </summary>
		/// <remarks>
		/// Значения, принимаемые этим полем, приведены в описании <see cref="XmlValueTypes"/>.
		/// </remarks>
		public string ValueType { get { return valueType; } }

		/// <summary>
		/// The ICloneable version is implemented explicitly, so callers on the class get the typed
		/// Clone.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Создаёт копию экземпляра <see cref="InfoPathPropertyInfo"/>.
		/// </summary>
		public InfoPathPropertyInfo Clone()
		{
			return new InfoPathPropertyInfo(this);
		}
	}
}
