/*
 * Holds a card model log definition: a named object that owns a collection of operations and a
 * collection of columns, with the log passed to each collection's constructor. Accept walks the
 * operations, then the columns, and then visits the log itself. Clone builds a detached copy with
 * fresh collections owned by the copy. LoadSchema fills the object from a LogType schema object,
 * SaveSchema builds one back, and both handle columns before operations.
 */
using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    public sealed class Log : CardNamedObject, ICloneable
    {
        public Log()
        {
            this.operations = new CardNamedObjectCollection<LogOperation>(this);
            this.columns = new CardNamedObjectCollection<LogColumn>(this);
        }

        public CardNamedObjectCollection<LogOperation> Operations
        {
            get { return this.operations; }
        }

        public CardNamedObjectCollection<LogColumn> Columns
        {
            get { return this.columns; }
        }

        public override void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // When PreVisit returns false, neither collection nor the log itself is visited.
            if (visitor.PreVisit(this))
            {
                this.operations.Accept(visitor);
                this.columns.Accept(visitor);
                visitor.Visit(this);
            }
        }

        public Log Clone()
        {
            Log c = (Log)MemberwiseClone();
            // The copy starts without a parent or user data, so it can be added to another owner.
            c.UserData = null;
            c.Parent = null;

            // A null DisplayName stays null in the copy through the memberwise copy.
            if (this.DisplayName != null)
                c.DisplayName = this.DisplayName.Clone();

            c.operations = new CardNamedObjectCollection<LogOperation>(c);
            foreach (LogOperation o in this.Operations)
            {
                c.Operations.Add(o.Clone());
            }           

            c.columns = new CardNamedObjectCollection<LogColumn>(c);
            foreach (LogColumn col in this.Columns)
            {
                LogColumn newCol = col.Clone();
                c.Columns.Add(newCol);
            }          

            return c;
        }

        #region Schema load/save

        internal void LoadSchema(LogType logDef)
        {
            // The schema's Alias becomes Name and the schema's Name becomes the localized
            // DisplayName, and SaveSchema maps them back the same way.
            this.Name = logDef.Alias;
            if (logDef.Name != null)
                this.DisplayName = SchemaHelper.GetLocalizedString(logDef.Name);

            // Items are appended to the existing collections without clearing them, so loading
            // twice into one log adds the items twice.
            if (logDef.Columns != null)
            {
                foreach (LogColumnType columnDef in logDef.Columns)
                {
                    LogColumn column = new LogColumn();
                    column.LoadSchema(columnDef);
                    this.Columns.Add(column);
                }
            }

            if (logDef.Operations != null)
            {
                foreach (LogOperationType operationDef in logDef.Operations)
                {
                    LogOperation operation = new LogOperation();
                    operation.LoadSchema(operationDef);
                    Operations.Add(operation);
                }
            }
        }

        internal LogType SaveSchema()
        {
            LogType logDef = new LogType();
            logDef.Alias = this.Name;
            logDef.Name = SchemaHelper.GetLocalizedString(this.DisplayName);

            // An array is assigned only when there are items, so an empty collection leaves the
            // schema field at its default.
            if (this.Columns.Count > 0)
            {
                logDef.Columns = new LogColumnType[Columns.Count];
                for (int i = 0; i < Columns.Count; i++)
                {
                    logDef.Columns[i] = Columns[i].SaveSchema();
                }
            }

            if (this.Operations.Count > 0)
            {
                logDef.Operations = new LogOperationType[Operations.Count];
                for (int i = 0; i < Operations.Count; i++)
                {
                    logDef.Operations[i] = Operations[i].SaveSchema();
                }
            }
            return logDef;
        }

        #endregion

        /// <summary>
        /// The explicit interface member returns the typed Clone result, so both entry points
        /// produce the same copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        private CardNamedObjectCollection<LogOperation> operations;

        private CardNamedObjectCollection<LogColumn> columns;
    }
}
