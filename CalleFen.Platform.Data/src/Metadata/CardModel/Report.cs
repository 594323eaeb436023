using System;
using CalleFen.Platform.Xml;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	/// <summary>
	/// Представляет объект отчета карточки.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class Report : CardNamedObject, ICloneable
	{
		/// <summary>
		/// These fields are not readonly because Clone replaces them on the copy.
		/// </summary>
		private CardObjectCollection<ReportParameter> parameters;
		private CardObjectCollection<ReportSqlFile> sqlFiles;

		/// <summary>
		/// Инициализирует новый экземпляр объекта <see cref="Report"/>.
		/// </summary>
		public Report()
        {
			this.parameters = new CardObjectCollection<ReportParameter>(this);
			this.sqlFiles = new CardObjectCollection<ReportSqlFile>(this);
        }

		/// <summary>
		/// Получает коллекцию параметров объекта <see cref="ReportParameter"/>.
		/// </summary>
		public CardObjectCollection<ReportParameter> Parameters => this.parameters;

		/// <summary>
		/// Получает коллекцию объектов <see cref="ReportSqlFile"/> отчета.
		/// </summary>
		public CardObjectCollection<ReportSqlFile> SqlFiles => this.sqlFiles;

		/// <summary>
		/// Получает или задает настройки безопасности по умолчанию.
		/// </summary>
		public String DefaultSecurity
		{
			get;
			set;
		}

        /// <summary>
        /// Передает интерфейсу <see cref="CardObjectVisitor"/> объект, предоставляющий
        /// доступ к составу данного объекта.
        /// </summary>
        /// <param name="visitor">Объект <see cref="CardObjectVisitor"/>, через который
        /// осуществляется доступ к данному объекту.</param>
        /// <exception cref="ArgumentNullException">Объект <paramref name="visitor"/> не задан (равен
        /// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET).</exception>
        public override void Accept(CardObjectVisitor visitor)
        {
            if(visitor == null)
                throw Error.ArgumentNull("visitor");

            if( visitor.PreVisit(this) )
            {
				// Only parameters are visited; SQL files are not.
				this.parameters.Accept(visitor);
                visitor.Visit(this);
            }
        }

		/// <summary>
		/// Создает копию объекта <see cref="Report"/>.
		/// </summary>
		/// <returns>Копия объекта <see cref="Report"/>, свойства которого идентичны копируемому объекту.</returns>
        public Report Clone()
        {
            // After MemberwiseClone the copy shares the original's collections, so they are
            // replaced below.
            Report clone = (Report) this.MemberwiseClone();

            // Сбрасываем значения Parent и UserData.
            clone.UserData = null;
            clone.Parent = null;

            if(this.DisplayName != null)
            {
                clone.DisplayName = this.DisplayName.Clone();
            }
 
			// New collections owned by the clone make the copied children point to the clone as
			// parent.
			clone.parameters = new CardObjectCollection<ReportParameter>(clone);

            foreach (ReportParameter parameter in this.Parameters)
                clone.Parameters.Add(parameter.Clone());

			clone.sqlFiles = new CardObjectCollection<ReportSqlFile>(clone);

			foreach (ReportSqlFile sqlFile in this.SqlFiles)
				clone.SqlFiles.Add(sqlFile.Clone());

            return clone;
        }

		internal void LoadSchema(Xml.Schemas.ReportType reportDef, FileReferenceResolver resolver)
		{
			this.Id = SchemaHelper.GetGuid(reportDef.ID);
            this.Name = reportDef.Alias;
            this.DisplayName = SchemaHelper.GetLocalizedString(reportDef.Name);
            this.DefaultSecurity = reportDef.DefaultSecurity;

            if (reportDef.Parameter != null)
            {
                foreach (Xml.Schemas.ReportTypeParameter parameterDef in reportDef.Parameter)
                {
                    ReportParameter parameter = new ReportParameter();
                    parameter.LoadSchema(parameterDef);
                    this.parameters.Add(parameter);
                }
            }

			// The schema holds at most one SQL file, so at most one is loaded here.
			if (reportDef.SQLFile != null)
			{
				ReportSqlFile sqlFile = new ReportSqlFile();
				sqlFile.LoadSchema(reportDef.SQLFile, resolver);
				this.sqlFiles.Add(sqlFile);
			}
		}

		internal Xml.Schemas.ReportType SaveSchema(FileReferenceResolver resolver)
		{
			Xml.Schemas.ReportType reportDef = new Xml.Schemas.ReportType();
			
			reportDef.ID = SchemaHelper.GetGuid(this.Id);
            reportDef.Alias = this.Name;
            reportDef.Name = SchemaHelper.GetLocalizedString(this.DisplayName);
            reportDef.DefaultSecurity = this.DefaultSecurity;

            if (this.parameters.Count > 0)
            {
                reportDef.Parameter = new Xml.Schemas.ReportTypeParameter[this.parameters.Count];
                for (Int32 i = 0; i < this.parameters.Count ; i++)
                    reportDef.Parameter[i] = this.parameters[i].SaveSchema();
            }

			// Only the first SQL file is saved; any others are lost.
			if (this.sqlFiles.Count > 0)
				reportDef.SQLFile = this.sqlFiles[0].SaveSchema(resolver);

			return reportDef;
		}

		#region ICloneable members
		object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
