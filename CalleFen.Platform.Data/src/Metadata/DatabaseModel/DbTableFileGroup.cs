using System;
using System.Xml;
using System.Xml.Serialization;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
	/// <summary>
	/// Информация о файловой группе таблицы.
	/// </summary>
	public sealed class DbTableFileGroup : DbTableStorage, ICloneable
	{
		/// <summary>
		/// Создает новый объект DbTableFileGroup.
		/// </summary>
		public DbTableFileGroup()
		{
		}

		internal DbTableFileGroup(Xml.Schemas.DbTableFileGroup fileGroupInfo)
		{
			// Only the name is taken from the schema object; a null fileGroupInfo throws here.
			Name = fileGroupInfo.Name;
		}

		/// <summary>
		/// Gets or sets the name of the file group table.
		/// </summary>
		public string Name { get; set; }

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		object ICloneable.Clone()
		{
			// The explicit interface member forwards to the typed Clone so callers holding the
			// class get a DbTableFileGroup back.
			return Clone();
		}

		#endregion

		/// <summary>
		/// Triggers the VisitorPattern for visiting the object.
		/// </summary>
		/// <param name="visitor">Visitor class.</param>
		public override void Accept(DbObjectVisitor visitor)
		{
			if (visitor == null)
				throw Error.ArgumentNull("visitor");

			// The file group has no children, so Visit runs only when PreVisit allows it.
			if (visitor.PreVisit(this))
			{
				visitor.Visit(this);
			}
		}

		/// <summary>
		/// Creates a new DbTableFileGroup that is a copy of the current instance.
		/// </summary>
		public DbTableFileGroup Clone()
		{
			// Only Name is copied; the clone shares nothing mutable with the original, since a
			// string is immutable.
			return new DbTableFileGroup { Name = this.Name };
		}
	}
}
