using System;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Xml;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
	/// <summary>
	/// Вычисляемое поле объекта данных представления.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class ComputedField : ViewObject
	{
		private readonly ViewObjectCollection<CaseItem> resultSwitch;

		/// <summary>
		/// Инициализирует новый экземпляр объекта <see cref="ComputedField"/>.
		/// </summary>
		public ComputedField()
        {
			// The collection is created with this field as its owner, so added case items get it
			// as their parent.
			this.resultSwitch = new ViewObjectCollection<CaseItem>(this);
		}

		/// <summary>
		/// Получает коллекцию объектов условия для значения отдельного элемента
		/// столбца вычисляемых полей документа.
		/// </summary>
		public ViewObjectCollection<CaseItem> ResultSwitch => this.resultSwitch;

		/// <summary>
		/// Получает или задает группу вычислений вычисляемых полей документа.
		/// </summary>
		public ComputationGroup ComputationGroup
		{
			get;
			set;
		}

        /// <summary>
        /// Получает или задает псевдоним вычисляемого поля карточки в таблице SQL.
        /// </summary>
        public string Name
		{
			get;
			set;
        }

        /// <summary>
        /// Передает интерфейсу <see cref="ViewObjectVisitor"/> объект, предоставляющий
        /// доступ к составу данного объекта.
        /// </summary>
        /// <param name="visitor">Объект <see cref="ViewObjectVisitor"/>, через который
        /// осуществляется доступ к данному объекту.</param>
        /// <exception cref="ArgumentNullException">Объект <paramref name="visitor"/> не задан (равен
        /// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET).</exception>
        public override void Accept(ViewObjectVisitor visitor)
        {
            if(visitor == null)
                throw Error.ArgumentNull("visitor");

            if( visitor.PreVisit(this) )
			{
				// Children are visited before the field itself, so Visit sees them already
				// processed.
				this.resultSwitch.Accept(visitor);

				// ComputationGroup is optional and is skipped when null.
				if(this.ComputationGroup != null)
					this.ComputationGroup.Accept(visitor);

				visitor.Visit(this);
			}
        }

        internal void LoadSchema(Xml.Schemas.ComputedField computedFieldDef)
        {
			if(computedFieldDef.ComputationGroup != null)
			{
				this.ComputationGroup = new ComputationGroup();
				this.ComputationGroup.LoadSchema(computedFieldDef.ComputationGroup);
			}

            // The XML Alias maps onto Name.
            this.Name = computedFieldDef.Alias;

            if(computedFieldDef.ResultSwitch != null)
            {
                foreach (Xml.Schemas.CaseItem caseItemDef in computedFieldDef.ResultSwitch)
                {
                    CaseItem column = new CaseItem();
                    column.LoadSchema(caseItemDef);
                    this.ResultSwitch.Add(column);
                }
            }
        }

        internal Xml.Schemas.ComputedField SaveSchema()
        {
            Xml.Schemas.ComputedField computedFieldDef = new Xml.Schemas.ComputedField();

            computedFieldDef.Alias = this.Name;

			if(this.ComputationGroup != null)
			{
				computedFieldDef.ComputationGroup = this.ComputationGroup.SaveSchema();
			}

			// An empty switch is saved as a null array, not a zero-length one.
			if (this.ResultSwitch.Count > 0)
            {
                computedFieldDef.ResultSwitch = new Xml.Schemas.CaseItem[this.ResultSwitch.Count];
                for(int i = 0; i < this.ResultSwitch.Count; i++)
                    computedFieldDef.ResultSwitch[i] = this.ResultSwitch[i].SaveSchema();
            }

            return computedFieldDef;
		}
	}
}
