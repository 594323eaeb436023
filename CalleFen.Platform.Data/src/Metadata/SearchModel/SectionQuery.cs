using System;
using CalleFen.Platform.Xml.Schemas;
using System.Xml.Serialization;
using System.Xml;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	/// <summary>
	/// Represents a section query of the full-text search query model.
	/// </summary>
	public sealed class SectionQuery : SearchObject
	{
		/// <summary>
		/// Built once per type and shared, so repeated Load calls do not construct a new
		/// XmlSerializer each time.
		/// </summary>
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Xml.Schemas.SectionQuery));

		private readonly SearchObjectCollection<JoinSection> joinSections;
		private readonly SearchObjectCollection<SearchParameter> queryParameters;
		private ConditionGroup conditionGroup;

		/// <summary>
		/// Initializes a new instance of the <see cref="SectionQuery"/> class.
		/// </summary>
		public SectionQuery()
		{
			// Both collections are owned by this query and are never replaced; loading only
			// appends to them.
			this.joinSections = new SearchObjectCollection<JoinSection>(this);
			this.queryParameters = new SearchObjectCollection<SearchParameter>(this);
		}

        /// <summary>
        /// Загружает объект из указанного реадера исходого документа.
        /// </summary>
        /// <param name="reader">
        /// Читатель, в котором содержится документ исходного объекта. Курсор чтения должен указывать на открывающий тэг
        /// объекта, загружаемого в этом методе <see cref="SectionQuery"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="reader"/> равен <c>null</c>.</exception>
        public void Load(XmlReader reader)
        {
            if (reader == null)
            {
                throw Error.ArgumentNull("reader");
            }

            // The reader must be positioned on the section query element, and deserialization
            // consumes that element.
            Xml.Schemas.SectionQuery sectionQuery = (Xml.Schemas.SectionQuery)serializer.Deserialize(reader);
            LoadSchema(sectionQuery);
        }
		/// <summary>
		/// Gets the collection of joined sections.
		/// </summary>
		public SearchObjectCollection<JoinSection> JoinSections
		{
			get { return this.joinSections; }
		}

		/// <summary>
		/// Gets the collection of query parameters.
		/// </summary>
		public SearchObjectCollection<SearchParameter> QueryParameters
		{
			get { return this.queryParameters; }
		}

		/// <summary>
		/// Gets or sets the identifier of the section to apply the full-text search query conditions.
		/// </summary>
		public Guid SectionId { get; set; }

		/// <summary>
		/// Gets the query conditions for restricting results of the full-text search query.
		/// </summary>
		public ConditionGroup ConditionGroup
		{
			get { return this.conditionGroup; }
		}

		/// <summary>
		/// Gets or sets the logical operation to combine <see cref="ConditionGroup"/> conditions.
		/// </summary>
		public SectionQueryOperation Operation { get; set; }
       
		/// <summary>
		/// Gets or sets the maximum number of query results returned by the full-text search query.
		/// </summary>
        public int Limit { get; set; }

        /// <summary>
		/// Gets \ sets an array of fields which will be returned in found records.
		/// </summary>
        public string[] ReturnFields { get; set; }

		/// <summary>
		/// Accepts the specified visitor.
		/// </summary>
		/// <param name="visitor">The visitor to accept.</param>
		/// <exception cref="ArgumentNullException"><c>visitor</c> is a null reference.</exception>
		public override void Accept(SearchObjectVisitor visitor)
		{
			if (visitor == null)
			{
				throw Error.ArgumentNull("visitor");
			}

			if (visitor.PreVisit(this))
			{
                // The condition group exists only after loading a schema that contains one, so it
                // may be null here.
                if(this.conditionGroup != null)
                    this.conditionGroup.Accept(visitor);

				for (int i = 0; i < this.joinSections.Count; i++)
				{
					this.joinSections[i].Accept(visitor);
				}

				for (int i = 0; i < this.queryParameters.Count; i++)
				{
					this.queryParameters[i].Accept(visitor);
				}

				visitor.Visit(this);
			}
		}

		internal void LoadSchema(Xml.Schemas.SectionQuery sectionQuery)
		{
			if (sectionQuery.ConditionGroup != null)
			{
				this.conditionGroup = new ConditionGroup();
				this.conditionGroup.LoadSchema(sectionQuery.ConditionGroup);
			}

			// Limit changes only when the option is present and parses as an integer; an empty or
			// non-numeric value such as "abc" leaves the previous limit in place.
			if (sectionQuery.Options != null && !string.IsNullOrEmpty(sectionQuery.Options.Limit))
			{
				int limit = 0;

                if (int.TryParse(sectionQuery.Options.Limit, out limit))
				{
					Limit = limit;
				}
			}

			// Join sections and parameters are appended to the existing collections, so loading
			// into a query that already has items keeps the old entries.
			if (sectionQuery.JoinSections != null)
			{
				foreach (JoinSectionType joinSectionType in sectionQuery.JoinSections)
				{
					JoinSection joinSection = new JoinSection();
					joinSection.LoadSchema(joinSectionType);
					this.joinSections.Add(joinSection);
				}
			}

			if (sectionQuery.Params != null)
			{
				foreach (SearchParam searchParam in sectionQuery.Params)
				{
					SearchParameter searchParameter = new SearchParameter();
					searchParameter.LoadSchema(searchParam);
					this.queryParameters.Add(searchParameter);
				}
			}

			// The array reference is shared with the schema object rather than copied, so changes
			// to one show in the other.
			this.ReturnFields = sectionQuery.ReturnFields;
			
			SectionId = SchemaHelper.GetGuid(sectionQuery.SectionTypeID);

			// Operation keeps its current value when the schema omits it.
			if (sectionQuery.OperationSpecified)
			{
				this.Operation = SchemaHelper.ConvertSectionQueryOperation(sectionQuery.Operation);
			}
		}

		internal Xml.Schemas.SectionQuery SaveSchema()
		{
			Xml.Schemas.SectionQuery sectionQueryDef = new Xml.Schemas.SectionQuery();

			if (this.ConditionGroup != null)
			{
				sectionQueryDef.ConditionGroup = this.ConditionGroup.SaveSchema();
			}
			
			// A zero limit is saved by omitting the options element, and loading back leaves Limit
			// at zero; a limit of 50 is written as the string "50".
			if (Limit != 0)
			{
				sectionQueryDef.Options = new SectionQueryOptions();
                sectionQueryDef.Options.Limit = Limit.ToString();
			}

			// Empty collections are saved as null arrays rather than zero-length ones.
			if (this.JoinSections.Count > 0)
			{
				sectionQueryDef.JoinSections = new JoinSectionType[this.JoinSections.Count];
				for (int i = 0; i < this.JoinSections.Count; i++)
				{
					sectionQueryDef.JoinSections[i] = this.JoinSections[i].SaveSchema();
				}
			}

			if (this.queryParameters.Count > 0)
			{
				sectionQueryDef.Params = new SearchParam[this.queryParameters.Count];
				for (int i = 0; i < this.queryParameters.Count; i++)
				{
					sectionQueryDef.Params[i] = this.queryParameters[i].SaveSchema();
				}
			}

            sectionQueryDef.ReturnFields = ReturnFields;
			sectionQueryDef.SectionTypeID = SchemaHelper.GetGuid(SectionId);
			
			// Operation is always marked specified on save, even when it holds the default value,
			// unlike the optional fields above.
			sectionQueryDef.OperationSpecified = true;
			sectionQueryDef.Operation = SchemaHelper.ConvertSectionQueryOperation(Operation);

			return sectionQueryDef;
		}
	}
}
