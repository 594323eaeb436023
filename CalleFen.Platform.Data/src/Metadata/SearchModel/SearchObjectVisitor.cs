namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	/// <summary>
	/// Базовый класс для реализации посетителя объектов поисковой модели.
	/// </summary>
	public abstract class SearchObjectVisitor
	{
		/// <summary>
		/// Вызывается перед посещением объекта.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(SearchObject node)
		{
			return true;
		}

		/// <summary>
		/// Вызывается для посещения объекта.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(SearchObject node)
		{
		}

		/// <summary>
		/// Вызывается перед посещением поискового запроса.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(SearchQuery node)
		{
			// Each typed overload forwards to the SearchObject overload, so a subclass can handle
			// every node in one place.
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения поискового запроса.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <remarks>Дочерние объекты поискового запроса посещены не будут.</remarks>
		public virtual void Visit(SearchQuery node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением поискового запроса на атрибутах.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(AttributiveSearch node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения поискового запроса на атрибутах.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(AttributiveSearch node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением полнотекстового поискового запроса.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(FullTextSearch node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения полнотекстового поискового запроса.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(FullTextSearch node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением запроса на поиск разделов.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(CardTypeQuery node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения запроса на поиск разделов.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(CardTypeQuery node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением запроса на поиск записей разделов.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(SectionQuery node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения запроса на поиск записей разделов.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(SectionQuery node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением группы условий.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(ConditionGroup node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения группы условий.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(ConditionGroup node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением условия.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(Condition node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения условия.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(Condition node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением описания поля вида.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(ConditionField node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения одного поля вида. 
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <remarks>Дочерние объекты поля вида посещены не будут.</remarks>
		public virtual void Visit(ConditionField node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением условия агрегации.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(ConditionAggregate node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения условия агрегации.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <remarks>Дочерние объекты условия агрегации посещены не будут.</remarks>
		public virtual void Visit(ConditionAggregate node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением объединения.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(JoinSection node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения объединения.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(JoinSection node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением области поиска.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(Scope node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения области поиска.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(Scope node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением типа раздела, в котором осуществляется поиск.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(ScopeCardType node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения типа раздела, в котором осуществляется поиск.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(ScopeCardType node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением области поиска — список файлов.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(ScopeFile node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения области поиска — список файлов.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(ScopeFile node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением папки, в которой следует искать.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(ScopeFolder node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения папки, в которой следует искать.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(ScopeFolder node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением карточки, в которой следует искать.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(ScopeCard node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения карточки, в которой следует искать.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(ScopeCard node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением параметра поиска.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(SearchParameter node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения параметра поиска.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(SearchParameter node)
		{
			Visit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается перед посещением запроса на поиск файлов.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		/// <returns>true — посетитель займется посещением объекта; false — пропустит объект и все его дочерние объекты.</returns>
		public virtual bool PreVisit(FileSearchQuery node)
		{
			return PreVisit((SearchObject)node);
		}

		/// <summary>
		/// Вызывается для посещения запроса на поиск файлов.
		/// </summary>
		/// <param name="node">Посещаемый объект.</param>
		public virtual void Visit(FileSearchQuery node)
		{
			Visit((SearchObject)node);
		}
	}
}
