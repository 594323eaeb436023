using System;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
	/// <summary>
	/// Класс описывает элемент условия (значение/перечисление).
	/// </summary>
	public sealed class DataConditionItem : ViewObject
	{
		/// <summary>
		/// конструктор класса <see cref="DataConditionItem"/>.
		/// </summary>
		public DataConditionItem()
		{
			// Unistring is the default type, used whenever the loaded schema does not specify one.
			this.Type = CardModel.DataType.Unistring;
		}

		/// <summary>
		/// значение элемента условия.
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// Название секции в котором лежит данная колонка.
		/// </summary>
		public string SectionName { get; set; }

		/// <summary>
		/// тип элемента условия.
		/// </summary>
		public CardModel.DataType Type { get; set; }

		/// <summary>
		/// является ли элемент условия параметром.
		/// <seealso cref="IsParam"/>
		/// </summary>
		public bool IsParam { get; set; }

		#region Overrides of ViewObject

		/// <summary>
		/// Задает выполнение операции над объектом
		/// </summary>
		/// <param name="visitor">Экземпляр <see cref="ViewObjectVisitor"/>.</param>
		public override void Accept(ViewObjectVisitor visitor)
		{
			if (visitor == null) throw Error.ArgumentNull("visitor");
			
			if (visitor.PreVisit(this))
			{
				visitor.Visit(this);
			}
		}

		#endregion

		#region SchemaHelper

		/// <summary>
		/// Fields flagged as unspecified in the XML keep their current values, so IsParam stays
		/// false and Type stays Unistring for a new instance.
		/// </summary>
		internal void LoadSchema(Xml.Schemas.ConditionConditionItem conditionItemDef)
		{
			if (conditionItemDef.IsParamSpecified)
			{
				this.IsParam = conditionItemDef.IsParam;
			}
			this.SectionName = conditionItemDef.SectionAlias;
			if (conditionItemDef.TypeSpecified)
			{
				this.Type = SchemaHelper.ConvertTypeInfo(conditionItemDef.Type);
			}
			this.Value = conditionItemDef.Value;
		}

		internal Xml.Schemas.ConditionConditionItem SaveSchema()
		{
			Xml.Schemas.ConditionConditionItem result = new Xml.Schemas.ConditionConditionItem();
			// IsParamSpecified follows the value, so false is omitted from the XML and loads back
			// as the default false.
			result.IsParam = result.IsParamSpecified = this.IsParam;
			result.SectionAlias = this.SectionName;
			// Type is always written, even when it is the default Unistring.
			result.TypeSpecified = true; result.Type = SchemaHelper.ConvertTypeInfo(this.Type);
			result.Value = this.Value;
			return result;
		}

		#endregion
	}
}
