using System;

using CalleFen.Platform.Xml;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	/// <summary>
	/// Представляет элемент объектной модели диапазона объекта поиска.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public class Scope : SearchObject
	{
		private readonly SearchObjectCollection<ScopeCardType> scopeCardTypes;
		private readonly SearchObjectCollection<ScopeCard> scopeCards;
		private readonly SearchObjectCollection<ScopeFolder> scopeFolders;

		/// <summary>
		/// Инициализирует новый экземпляр объекта <see cref="Scope"/>.
		/// </summary>
		public Scope()
		{
			this.scopeCardTypes = new SearchObjectCollection<ScopeCardType>(this);
			this.scopeCards = new SearchObjectCollection<ScopeCard>(this);
			this.scopeFolders = new SearchObjectCollection<ScopeFolder>(this);
		}

		/// <summary>
		/// Возвращает коллекцию диапазонов типов карточек.
		/// </summary>
		public SearchObjectCollection<ScopeCardType> ScopeCardType => this.scopeCardTypes;

		/// <summary>
		/// Возвращает коллекцию диапазонов карточек.
		/// </summary>
		public SearchObjectCollection<ScopeCard> ScopeCard => this.scopeCards;

		/// <summary>
		/// Возвращает диапазон файлов.
		/// </summary>
		public ScopeFile ScopeFiles
		{
			get;
			set;
		}

		/// <summary>
		/// Возвращает коллекцию диапазонов папок.
		/// </summary>
		public SearchObjectCollection<ScopeFolder> ScopeFolder => this.scopeFolders;

		/// <summary>
		/// Получает или задает признак того, что типы карточек включены в
		/// конструктор запросов.
		/// </summary>
		public Boolean CardTypeEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Получает или задает признак того, что карточки включены в
		/// конструктор запросов.
		/// </summary>
		public Boolean CardEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Получает или задает признак того, что файлы включены в
		/// конструктор запросов.
		/// </summary>
		public Boolean FileEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Получает или задает признак того, что папки включены в
		/// конструктор запросов.
		/// </summary>
		public Boolean FolderEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Передает интерфейсу <see cref="SearchObjectVisitor"/> объект, предоставляющий
		/// доступ к составу данного объекта.
		/// </summary>
		/// <param name="visitor">Объект <see cref="SearchObjectVisitor"/>, через который
		/// осуществляется доступ к данному объекту.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="visitor"/> не задан (равен
		/// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET).</exception>
		public override void Accept(SearchObjectVisitor visitor)
		{
			if(visitor == null)
				throw Error.ArgumentNull("visitor");

			if(visitor.PreVisit(this))
			{
				// Visit order: card types, files, folders, then cards.
				this.scopeCardTypes.Accept(visitor);
				// ScopeFiles is optional, hence the null-conditional call.
				this.ScopeFiles?.Accept(visitor);
				this.scopeFolders.Accept(visitor);
				this.scopeCards.Accept(visitor);

				visitor.Visit(this);
			}
		}

		internal void LoadSchema(Xml.Schemas.ScopeType scope)
		{
			if (scope.CardTypes != null)
			{
				// Each Enabled flag keeps its current value when its attribute is missing.
				if (scope.CardTypes.EnabledSpecified)
					this.CardTypeEnabled = scope.CardTypes.Enabled;

				if (scope.CardTypes.CardType != null)
				{
					foreach (Xml.Schemas.CardTypeType cardTypeDef in scope.CardTypes.CardType)
					{
						ScopeCardType scopeCardType = new ScopeCardType();
						scopeCardType.LoadSchema(cardTypeDef);
						this.scopeCardTypes.Add(scopeCardType);
					}
				}
			}

			if (scope.Cards != null)
			{
				if (scope.Cards.EnabledSpecified)
					this.CardEnabled = scope.Cards.Enabled;

				if (scope.Cards.Card != null)
				{
					foreach (Xml.Schemas.CardType cardDef in scope.Cards.Card)
					{
						ScopeCard scopeCard = new ScopeCard();
						scopeCard.LoadSchema(cardDef);
						this.scopeCards.Add(scopeCard);
                    }
				}
			}

			if (scope.Folders != null)
			{
				if(scope.Folders.EnabledSpecified)
					this.FolderEnabled = scope.Folders.Enabled;

				if (scope.Folders.Folder != null)
				{
					foreach (Xml.Schemas.FolderType folderDef in scope.Folders.Folder)
					{
						ScopeFolder scopeFolder = new ScopeFolder();
						scopeFolder.LoadSchema(folderDef);
						this.scopeFolders.Add(scopeFolder);
					}
				}
			}

			if (scope.Files != null)
			{
				if (scope.Files.EnabledSpecified)
					this.FileEnabled = scope.Files.Enabled;

                // A files element always produces a new ScopeFile and replaces any existing one.
                this.ScopeFiles = new ScopeFile();
                this.ScopeFiles.LoadSchema(scope.Files);
			}
		}

		internal Xml.Schemas.ScopeType SaveSchema()
		{
			Xml.Schemas.ScopeType scopeDef = new Xml.Schemas.ScopeType();

			// A group is saved only when it has items, so an Enabled flag set on an empty group is
			// lost.
			if (this.scopeCards.Count > 0)
			{
				scopeDef.Cards = new Xml.Schemas.ScopeTypeCards();
				scopeDef.Cards.Card = new Xml.Schemas.CardType[this.scopeCards.Count];
                for (Int32 i = 0; i < this.scopeCards.Count; i++)
					scopeDef.Cards.Card[i] = this.scopeCards[i].SaveSchema();
				// EnabledSpecified gets the flag's own value, so false is never written and loads
				// back as the default.
				scopeDef.Cards.EnabledSpecified = scopeDef.Cards.Enabled = this.CardEnabled;
			}

			if (this.scopeCardTypes.Count > 0)
			{
				scopeDef.CardTypes = new Xml.Schemas.ScopeTypeCardTypes();
				scopeDef.CardTypes.CardType = new Xml.Schemas.CardTypeType[this.scopeCardTypes.Count];
				for (Int32 i = 0; i < this.scopeCardTypes.Count; i++)
					scopeDef.CardTypes.CardType[i] = this.scopeCardTypes[i].SaveSchema();
				scopeDef.CardTypes.EnabledSpecified = scopeDef.CardTypes.Enabled = this.CardTypeEnabled;
			}

			if (this.scopeFolders.Count > 0)
			{
				scopeDef.Folders = new Xml.Schemas.ScopeTypeFolders();
				scopeDef.Folders.Folder = new Xml.Schemas.FolderType[this.scopeFolders.Count];
				for (Int32 i = 0; i < this.scopeFolders.Count; i++)
					scopeDef.Folders.Folder[i] = this.scopeFolders[i].SaveSchema();
				scopeDef.Folders.EnabledSpecified = scopeDef.Folders.Enabled = this.FolderEnabled;
			}

			// Files are saved whenever ScopeFiles exists, even if it is empty.
			if (this.ScopeFiles != null)
			{
				scopeDef.Files = this.ScopeFiles.SaveSchema();
				scopeDef.Files.EnabledSpecified = scopeDef.Files.Enabled = this.FileEnabled;
			}

			return scopeDef;
		}
	}
}
