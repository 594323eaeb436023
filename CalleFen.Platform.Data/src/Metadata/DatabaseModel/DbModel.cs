using System;
using System.Xml;
using System.Xml.Serialization;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Представляет описание модели данных, схемы базы данных.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class DbModel : DbObject
    {
        private readonly DbNamedObjectCollection<DbSchema> schemas;
        /// <summary>
        /// Shared by every instance; XmlSerializer is costly to build, so it is created only once.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Xml.Schemas.DbModel));

		/// <summary>
		/// Инициализирует новый экземпляр объекта <see cref="DbModel"/>.
		/// </summary>
		public DbModel()
        {
            this.schemas = new DbNamedObjectCollection<DbSchema>(this);
        }

		/// <summary>
		/// Возвращает коллекцию схем базы данных модели.
		/// </summary>
		public DbNamedObjectCollection<DbSchema> Schemas => this.schemas;

		/// <summary>
		/// Передает интерфейсу <see cref="DbObjectVisitor"/> объект, предоставляющий
		/// доступ к составу данного объекта базы данных.
		/// </summary>
		/// <param name="visitor">Объект <see cref="DbObjectVisitor"/>, через который
		/// осуществляется доступ к объекту БД.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="visitor"/> равен
		/// <b>null</b> в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		public override void Accept(DbObjectVisitor visitor)
        {
            if(visitor == null)
                throw Error.ArgumentNull("visitor");

            if( visitor.PreVisit(this) )
            {
                this.schemas.Accept(visitor);
                visitor.Visit(this);
            }
        }

		/// <summary>
		/// Загружает информацию о схеме базы данных из заданного объекта <see cref="XmlReader"/>.
		/// </summary>
		/// <param name="reader">Объект типа <see cref="XmlReader"/>, через который осуществляется
		/// загрузка данных.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="reader"/> равен
		/// <b>null</b> в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		public void Load(XmlReader reader)
		{
			if(reader == null)
				throw Error.ArgumentNull("reader");

			// Deserialization errors come out of the serializer as they are; nothing is loaded in
			// that case.
			Xml.Schemas.DbModel modelInfo = (Xml.Schemas.DbModel) serializer.Deserialize(reader);

			if(modelInfo.Schemas != null)
			{
				foreach(Xml.Schemas.DbSchema schemaInfo in modelInfo.Schemas)
				{
					// Load adds to the existing schemas and does not clear them first.
					DbSchema schema = new DbSchema(schemaInfo);

					// Схемы складываем во внутреннюю коллекцию,
					// но если схема уже была добавлена, то используем слияние
					if(schemas.Contains(schema.Name))
						schemas[schema.Name].Merge(schema);
					else
						schemas.Add(schema);
				}
			}
		}
    }
}
