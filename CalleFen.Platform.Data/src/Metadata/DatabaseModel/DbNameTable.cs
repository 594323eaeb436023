using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;

using CalleFen.Platform.Xml;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Представляет таблицу имен и их ссылок на объекты модели данных.
	/// </summary>
	/// <remarks>
	/// Объект данного класса применяются для генератора TransactSQL, которая использует модель данных.
	/// </remarks>
	/// <threadsafety static="true" instance="false"/>
	public sealed class DbNameTable
    {
		/// <summary>
		/// Keys compare through DbQualifiedName.Equals, so lookup ignores case.
		/// </summary>
		private readonly Dictionary<DbQualifiedName, Record> records;

		/// <summary>
		/// Инициализирует новый экземпляр объекта <see cref="DbNameTable"/>.
		/// </summary>
		public DbNameTable()
		{
			this.records = new Dictionary<DbQualifiedName, Record>();
		}

		/// <summary>
		/// Создает или возвращает запись, соответствующую заданному идентификатору объекта модели данных.
		/// </summary>
		/// <param name="qualifiedName">Идентификатор объекта модели данных.</param>
		/// <returns>Запись <see cref="Record" />, которая представляет объект в таблице имен.</returns>
		/// <exception cref="ArgumentNullException">Объект <paramref name="qualifiedName"/> равен <b>null</b>
		/// в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		public Record CreateRecord(DbQualifiedName qualifiedName)
		{
			if(qualifiedName == null)
				throw Error.ArgumentNull("qualifiedName");

			Record record;

			// A second call for an equal name returns the existing record and does not create a
			// new one.
			if(!this.records.TryGetValue(qualifiedName, out record))
			{
				record = new Record();

				this.records.Add(qualifiedName, record);
			}

			return record;
		}

	
		/// <summary>
		/// Возвращает запись таблицы имен, соответствующую заданному идентификатору
		/// объекта модели данных схемы базы данных<br />
		/// (читай, возвращает <see cref="Record" />, представляющий <see cref="DbObject"/>).
		/// </summary>
		/// <param name="name">Идентификатор объекта схемы базы данных.</param>
		/// <returns>Запись <see cref="Record" />, которая представляет объект в таблице имен.</returns>
		/// <exception cref="ArgumentNullException">Объект <paramref name="name"/> равен <b>null</b>
		/// в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		public Record LookupRecord(DbQualifiedName name)
		{
			if (name == null)
				throw Error.ArgumentNull("name");

			Record record;

			// Returns null when the name is missing; GetNameRecord throws instead.
			this.records.TryGetValue(name, out record);

			return record;
		}

		/// <summary>
		/// Возвращает запись таблицы имен, соответствующую заданному идентификатору
		/// объекта модели данных схемы базы данных<br />
		/// (читай, возвращает <see cref="Record" />, представляющий <see cref="DbObject"/>).
		/// </summary>
		/// <param name="name">Идентификатор объекта схемы базы данных.</param>
		/// <returns>Запись <see cref="Record" />, которая представляет объект в таблице имен.</returns>
		/// <exception cref="ArgumentNullException">Объект <paramref name="name"/> равен <b>null</b>
		/// в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		/// <exception cref="ArgumentException">Объект <paramref name="name"/> не был найден.</exception>
		public Record GetNameRecord(DbQualifiedName name)
		{
			if (name == null)
				throw Error.ArgumentNull("name");

			Record record;

			if (!this.records.TryGetValue(name, out record))
				throw MetdataError.InvalidSchemaReference("name", name);

			return record;
		}

		/// <summary>
		/// Возвращает имя объекта, соответствующее объекту модели данных.
		/// </summary>
		/// <param name="namedObject">Объект типа <see cref="DbNamedObject"/>.</param>
		/// <returns>Имя заданного объекта.</returns>
		public String GetName(DbNamedObject namedObject)
		{
			// A null namedObject fails with NullReferenceException, not ArgumentNullException.
			return this.GetNameRecord(namedObject.GetQualifiedName()).Name;
		}

		/// <summary>
		/// Возвращает имя объекта, соответствующее объекту модели данных.
		/// </summary>
		/// <param name="name">Идентификатор объекта модели данных.</param>
		/// <returns>Имя объекта, соответствующее объекту модели данных.</returns>
		/// <exception cref="ArgumentException">Указанное имя не было найдено.</exception>
		public String GetName(DbQualifiedName name)
		{
			return this.GetNameRecord(name).Name;
		}

		/// <summary>
		/// Возвращает полное имя заданного объекта типа <see cref="DbNamedObject"/>.
		/// </summary>
		/// <param name="namedObject">Именованный объект <see cref="DbNamedObject" />.</param>
		/// <returns>Полное имя объекта.</returns>
		public String GetFullName(DbNamedObject namedObject)
		{
			return this.GetNameRecord(namedObject.GetQualifiedName()).FullName;
		}

		/// <summary>
		/// Возвращает полное имя (последовательность частей имени, разделенных точкой),
		/// указанного идентификатором <see cref="DbQualifiedName"/>.
		/// </summary>
		/// <param name="name">Идентификатор объекта модели данных.</param>
		/// <returns>Полное имя (последовательность частей имени, разделенных точкой),
		/// указанного идентификатором <see cref="DbQualifiedName"/>.</returns>
		/// <exception cref="ArgumentException">Указанный идентификатор не найден.</exception>
		public String GetFullName(DbQualifiedName name)
		{
			return this.GetNameRecord(name).FullName;
		}

		/// <summary>
		/// Возвращает <see cref="DbObject"/> заданного имени.
		/// </summary>
		/// <typeparam name="T">Тип запрошенного объекта, производный от <see cref="DbNamedObject"/>.</typeparam>
		/// <param name="name">Идентификатор объекта модели данных.</param>
		/// <returns>Объект заданного имени.</returns>
		/// <exception cref="ArgumentException">Не был найден объект, соответствующий заданному идентификатору,
		/// или тип найденного объекта не совпадает с задаваемым типом <paramref name="name"/>.</exception>
		public T GetObject<T>(DbQualifiedName name) where T : DbNamedObject
		{
			// A missing record and a record of the wrong type both give the same
			// ArgumentException.
			T dbObject = this.GetNameRecord(name).Object as T;

			if (dbObject == null)
				throw MetdataError.InvalidSchemaReference("name", name);

			return dbObject;
		}

		/// <summary>
		/// Очищает таблицу имен.
		/// </summary>
		public void Clear()
		{
			this.records.Clear();
		}

		#region DbNameTable Diagnostics
		
		/// <summary>
		/// Calls are compiled away unless DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		internal void Dump(TextWriter writer)
		{
			writer.WriteLine("DbNameTable:");
			writer.WriteLine("------------");

			foreach (Record record in this.records.Values)
			{
				writer.WriteLine();
				writer.WriteLine("DbNameTable.Record:");
				writer.WriteLine("-------------------");
				writer.Write("Object: ");
				writer.WriteLine(record.Object);
				writer.Write("FullName: ");
				writer.WriteLine(record.FullName);
				writer.Write("Name: ");
				writer.WriteLine(record.Name);
			}
		}
		#endregion

        /// <summary>
        /// Запись именованного объекта базы данных в <see cref="DbNameTable"/>.
        /// </summary>
        public sealed class Record
		{
		    /// <summary>
		    /// Инициализирует новый экземпляр класса <see cref="Record"/>.
		    /// </summary>
		    public Record()
		    {
		    }

		    /// <summary>
			/// Получает или задает именованный объект базы данных.
			/// </summary>
			public DbNamedObject Object
			{
				get;
				set;
			}

			/// <summary>
			/// Получает или задает имя <see cref="Object"/>.
			/// </summary>
			public String Name
			{
				get;
				set;
			}

			/// <summary>
			/// Получает или задает полное имя <see cref="Object"/>.
			/// </summary>
			public String FullName
			{
				get;
				set;
			}

			/// <summary>
			/// Возвращает строковое представление объекта <see cref="Record"/>.
			/// </summary>
			public override String ToString()
            {
                // Null parts are shown as empty text.
                return this.Name + " (" + this.FullName + ")";
            }
        }
    }
}
