namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    using System;
	using System.Xml;

    using CalleFen.Platform.Data.Metadata.CardModel;

    /// <summary>
    /// Представляет агрегацию, вычисляемую для колонки представления.
    /// </summary>
    public sealed class Aggregation : ViewObject
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Aggregation"/>.
        /// </summary>
        public Aggregation()
            : base()
        {
        }

        /// <summary>
        /// Возврашает или задает агрегатную функцию.
        /// </summary>
        public AggregateFunction Function { get; set; }

        /// <summary>
        /// Возврашает или задает алиас секции, к реквизиту которой применяется
        /// агрегатная функция.
        /// </summary>
        public string SectionName { get; set; }

        /// <summary>
        /// Возврашает или задает разделитель, применяемый при агрегировании строковых значений.
        /// </summary>
        public string Delimiter { get; set; }

        /// <summary>
        /// Возврашает или задает имя первичного ключа секции, к данным
        /// которой применяется агрегатная функция <see cref="Function"/>.
        /// </summary>
        public string PrimaryKey { get; set; }

        /// <summary>
        /// Возврашает или задает значение, определяющее, будут ли исключены из вычислений одинаковые значения.
        /// </summary>
        public bool Distinct { get; set; }

        /// <summary>
        /// Возвращает или задает тип ключа создаваемого класса.
        /// </summary>
        public DataType KeyType { get; set; }

        /// <summary>
        /// Возврашает или задает тип результата, вычисленного при помощи
        /// агрегатной функции.
        /// </summary>
        public DataType Type { get; set; }

        /// <summary>
        /// Section and field used to order values before aggregation; neither is checked against
        /// SectionName here.
        /// </summary>
        public string OrderSection { get; set; }

        public string OrderField { get; set; }

        public bool OrderDescending { get; set; }

        /// <summary>
        /// Вызывает метод, относящийся к данной модели выражения,
        /// для объекта <see cref="ViewObjectVisitor"/>.
        /// </summary>
        /// <param name="visitor"><see cref="ViewObjectVisitor"/> who visits current expression.</param>
        public override void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // PreVisit lets the visitor skip this node; Visit runs only when it returns true.
            if (visitor.PreVisit(this))
            {
                visitor.Visit(this);
            }
        }

        internal void LoadSchema(CalleFen.Platform.Xml.Schemas.Aggregation aggregationDef)
        {
            this.Delimiter = aggregationDef.Delimiter;
            // Distinct, KeyType and OrderDescending keep their current values when the schema flag
            // says the attribute was absent.
            if (aggregationDef.DistinctSpecified)
            {
                this.Distinct = aggregationDef.Distinct;
            }

            // Function and Type are converted without a presence check, so the schema always
            // supplies them.
            this.Function = SchemaHelper.ConvertAggregateFunction(aggregationDef.Function);

            if (aggregationDef.KeyTypeSpecified)
            {
                this.KeyType = SchemaHelper.ConvertTypeInfo(aggregationDef.KeyType);
            }

            if (aggregationDef.OrderDescendingSpecified)
            {
                this.OrderDescending = aggregationDef.OrderDescending;
            }

            // String fields are copied as is, so a missing attribute overwrites any earlier value
            // with null.
            this.OrderField = aggregationDef.OrderField;
            this.OrderSection = aggregationDef.OrderSection;

            this.PrimaryKey = aggregationDef.PrimaryKey;
            this.SectionName = aggregationDef.SectionAlias;
            this.Type = SchemaHelper.ConvertTypeInfo(aggregationDef.Type);
        }

        internal CalleFen.Platform.Xml.Schemas.Aggregation SaveSchema()
        {
            var res = new CalleFen.Platform.Xml.Schemas.Aggregation();

            res.Delimiter = this.Delimiter;
            // Distinct is written only when true, since the Specified flag takes its value; false
            // is left out of the XML and reads back as the default.
            res.Distinct = res.DistinctSpecified = this.Distinct;
            res.Function = SchemaHelper.ConvertAggregateFunction(this.Function);
            // KeyType is always marked present, unlike Distinct and OrderDescending, so it is
            // written even when it holds the default.
            res.KeyTypeSpecified = true;
            res.KeyType = SchemaHelper.ConvertTypeInfo(this.KeyType);
            // Same as Distinct: a false OrderDescending is not written.
            res.OrderDescending = res.OrderDescendingSpecified = this.OrderDescending;
            res.OrderField = this.OrderField;
            res.OrderSection = this.OrderSection;
            res.PrimaryKey = this.PrimaryKey;
            res.SectionAlias = this.SectionName;
            res.Type = SchemaHelper.ConvertTypeInfo(this.Type);

            return res;
        }
    }
}
