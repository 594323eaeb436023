using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    /// <summary>
    /// Класс метаданных, представляющий в базе данных карточки описание типа операции в логе.
    /// </summary>
    public sealed class LogOperation: CardNamedObject, ICloneable
    {
        #region Private Fields

        /// <summary>
        /// Дополнительные параметры операции (задается пользователем).
        /// </summary>
		private CardNamedObjectCollection<LogColumn> attributes;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LogOperation"/> class.
        /// </summary>
        public LogOperation()
		{
			attributes = new CardNamedObjectCollection<LogColumn>(this);
		}

        #endregion

        #region Public Properties

        #region PublicMembers

		/// <summary>
		/// Gets the attributes.
		/// </summary>
		/// <value>The attributes.</value>
        public CardNamedObjectCollection<LogColumn> Attributes
		{
			get
			{ 
				return attributes;
			}
		}

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Определяет метод, позволяющий реализовать шаблон Посетитель (Visitor Pattern) для объектов метамодели.
        /// </summary>
        /// <param name="visitor">Посетитель.</param>
        public override void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // The attributes are visited before Visit(this), so the visitor sees the children
            // first and the operation last. If PreVisit returns false, both are skipped.
            if (visitor.PreVisit(this))
            {
                this.attributes.Accept(visitor);

                visitor.Visit(this);
            }
        }

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
        public LogOperation Clone()
        {
            // MemberwiseClone shares references, so the user data and parent are cleared and the
            // display name and attribute collection are replaced, so the copy shares no mutable
            // state with the source.
            var clone = (LogOperation)this.MemberwiseClone();
            clone.UserData = null;
            clone.Parent = null;

            if (this.DisplayName != null)
            {
                clone.DisplayName = this.DisplayName.Clone();
            }

            // The new collection is owned by the clone; keeping the copied field would add items
            // to the source's collection.
            clone.attributes = new CardNamedObjectCollection<LogColumn>(clone);
            foreach (var item in this.Attributes)
            {
                clone.Attributes.Add(item.Clone());
            }

            return clone;
        }

        #region InternalMembers

		/// <summary>
		/// Loads the schema.
		/// </summary>
		/// <param name="operationDef">The operation def.</param>
        internal void LoadSchema(LogOperationType operationDef)
        {
            // The Id, name and display name come from the ID, Alias and Name fields of the
            // definition. Attributes are appended to the existing collection, not replacing it.
            this.Id = SchemaHelper.GetGuid(operationDef.ID);
            this.Name = operationDef.Alias;
            this.DisplayName = SchemaHelper.GetLocalizedString(operationDef.Name);

            if (operationDef.LogAttributes != null)
            {
				LogColumn item;
                foreach (var attr in operationDef.LogAttributes)
                {
                    item = new LogColumn();
                    item.LoadSchema(attr);
                    this.Attributes.Add(item);
                }
            }
        }

		/// <summary>
		/// Saves the schema.
		/// </summary>
		/// <returns></returns>
        internal LogOperationType SaveSchema()
        {
            var operationDef = new LogOperationType();

            operationDef.Alias = this.Name;
            operationDef.Name = SchemaHelper.GetLocalizedString(this.DisplayName);
            operationDef.ID = SchemaHelper.GetGuid(this.Id);

            // With no attributes, LogAttributes stays null instead of an empty array, which
            // matches the null check in LoadSchema.
            if (this.Attributes.Count > 0)
            {
                operationDef.LogAttributes = new LogColumnType[this.Attributes.Count];

                for (int i = 0; i < this.Attributes.Count; i++)
                {
                    operationDef.LogAttributes[i] = this.Attributes[i].SaveSchema();
                }
            }

            return operationDef;
        }

        #endregion

        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}
