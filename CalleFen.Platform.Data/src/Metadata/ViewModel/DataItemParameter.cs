using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Xml;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
	/// <summary>
	/// Параметр объекта данных представления - значение, которое передается в базу данных
	/// как параметр представления при вызове.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class DataItemParameter : ViewObject
	{
		/// <summary>
		/// Инициализирует новый экземпляр объекта <see cref="DataItemParameter"/>.
		/// </summary>
		public DataItemParameter()
        {
        }

		/// <summary>
		/// Получает или задает выражение параметра.
		/// </summary>
		public string Value
		{
			get;
			set;
		}

        /// <summary>
        /// Передает интерфейсу <see cref="ViewObjectVisitor"/> объект, предоставляющий
        /// доступ к состава данного объекта.
        /// </summary>
        /// <param name="visitor">Объект <see cref="ViewObjectVisitor"/>, через который
        /// осуществляется доступ к данному объекту.</param>
        /// <exception cref="ArgumentNullException">Объект <paramref name="visitor"/> не задан (равен
        /// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET).</exception>
        public override void Accept(ViewObjectVisitor visitor)
        {
            // A null visitor fails here, before PreVisit is reached.
            if(visitor == null)
                throw Error.ArgumentNull("visitor");

            // PreVisit decides whether Visit runs; this object has no children to walk first.
            if( visitor.PreVisit(this) )
                visitor.Visit(this);
        }

        internal void LoadSchema(Xml.Schemas.DataItemParameter dataItemParameterDef)
        {
            // The XML value is taken as is, so a missing value leaves Value null.
            Value = dataItemParameterDef.Value;
        }

        /// <summary>
        /// Builds a fresh schema object on every call; nothing is cached between saves.
        /// </summary>
        internal Xml.Schemas.DataItemParameter SaveSchema()
        {
            Xml.Schemas.DataItemParameter dataItemParameterDef = new Xml.Schemas.DataItemParameter();
            dataItemParameterDef.Value = Value;
            return dataItemParameterDef;
		}
	}
}
