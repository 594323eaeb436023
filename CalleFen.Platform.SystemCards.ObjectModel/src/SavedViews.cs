using System;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.Cards;

namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>Представляет объект группы сохраненных представлений.</summary>
	public sealed class SavedViewsGroup : ObjectBase
	{
		/// <summary>Наименование свойства <see cref="Name"/>.</summary>
		public static ObjectProperty NameProperty;
		/// <summary>Наименование свойства <see cref="Groups"/>.</summary>
		public static ObjectProperty GroupsProperty;
		/// <summary>Наименование свойства <see cref="Views"/>.</summary>
		public static ObjectProperty ViewsProperty;


		static SavedViewsGroup()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(SavedViewsGroup));
			GroupsProperty = ObjectProperty.Register("Groups", typeof(ObjectCollection<SavedViewsGroup>), typeof(SavedViewsGroup));
			ViewsProperty = ObjectProperty.Register("Views", typeof(ObjectCollection<SavedViewsView>), typeof(SavedViewsGroup));
		}


		/// <summary>Конструктор.</summary>
		public SavedViewsGroup()
		{ }

		internal SavedViewsGroup(ObjectInitializationData data)
			: base(data)
		{ }


		/// <summary>Наименование группы сохраненных представлений.</summary>
		public string Name
		{
			get => (string)GetValue(NameProperty);
			set => SetValue(NameProperty, value);
		}

		/// <summary>Коллекция подгрупп сохраненных представлений.</summary>
		public ObjectCollection<SavedViewsGroup> Groups => (ObjectCollection<SavedViewsGroup>)GetValue(GroupsProperty);

		/// <summary>Коллекция сохраненных представлений.</summary>
		public ObjectCollection<SavedViewsView> Views => (ObjectCollection<SavedViewsView>)GetValue(ViewsProperty);

		/// <summary>Ссылка на группу сохраненных представлений,
		///		в которую входит текущая группа сохраненных
		///		представлений</summary>
		public SavedViewsGroup Parent => ObjectHelper.GetParent<SavedViewsGroup>(this);
	}

	/// <summary>Представляет объект сохраненных представлений ПА "Контрол".</summary>
	public sealed class SavedViews : ObjectBase
	{
		/// <summary>Наименование свойства <see cref="Groups"/>.</summary>
		public static ObjectProperty GroupsProperty;


		static SavedViews()
		{
			GroupsProperty = ObjectProperty.Register("Groups", typeof(ObjectCollection<SavedViewsGroup>), typeof(SavedViews));
		}


		/// <summary>Конструктор.</summary>
		public SavedViews()
		{ }

		internal SavedViews(ObjectInitializationData data)
			: base(data)
		{ }


		/// <summary>Коллекция групп сохраненных представлений.</summary>
		public ObjectCollection<SavedViewsGroup> Groups => (ObjectCollection<SavedViewsGroup>)GetValue(GroupsProperty);
	}

	/// <summary>Предстваляет объект сохраненного представления.</summary>
	public sealed class SavedViewsView : ObjectBase
	{
		/// <summary>Наименование свойства <see cref="Name"/>.</summary>
		public static ObjectProperty NameProperty;
		/// <summary>Наименование свойства <see cref="Hidden"/>.</summary>
		public static ObjectProperty HiddenProperty;
		/// <summary>Наименование свойства <see cref="Text"/>.</summary>
		public static ObjectProperty TextProperty;
		/// <summary>Наименование свойства <see cref="ViewFileID"/>.</summary>
		public static ObjectProperty ViewFileIdProperty;

		/// <summary>
		/// Session used to reach the file manager; set by SetSession.
		/// </summary>
		private UserSession session;
		/// <summary>
		/// Cached view XML, refilled while null or empty.
		/// </summary>
		private string viewText;


		static SavedViewsView()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(SavedViewsView));
			HiddenProperty = ObjectProperty.Register("Hidden", typeof(bool), typeof(SavedViewsView));
			TextProperty = ObjectProperty.Register("Text", typeof(string), typeof(SavedViewsView));
			ViewFileIdProperty = ObjectProperty.Register("ViewFileID", typeof(Guid), typeof(SavedViewsView));
		}


		/// <summary>Конструктор.</summary>
		public SavedViewsView()
		{ }

		internal SavedViewsView(ObjectInitializationData data)
			: base(data)
		{ }


		/// <summary>Наименование сохраненного представления.</summary>
		public string Name
		{
			get => (string)GetValue(NameProperty);
			set => SetValue(NameProperty, value);
		}

		/// <summary>Признак того, что данное представление нужно скрыть и
		///		не отображать в интерфейсе программы.</summary>
		public bool Hidden
		{
			get => (bool)GetValue(HiddenProperty);
			set => SetValue(HiddenProperty, value);
		}

		/// <summary>Xml содержимое представления.</summary>
		public string Text
		{
			get
			{
				// Text cannot be read or written until SetSession has run.
				if (session == null)
					throw Error.ArgumentNull(nameof(session));

				// When no file is linked, the inline Text property is used; otherwise the file
				// content is read through the session.
				if (string.IsNullOrEmpty(viewText))
					viewText = ViewFileID == Guid.Empty ? (string)GetValue(TextProperty) : FileHelper.GetFileData(session, ViewFileID);

				return viewText;
			}
			set
			{
				if (session == null)
					throw Error.ArgumentNull(nameof(session));

				// When no file is linked yet, a file named after Name is created and takes the
				// content; ViewFileID then points to it.
				if (ViewFileID == Guid.Empty)
				{
					//Создается файл и сохраняется в нем содержимое
					var operFile = session.FileManager.CreateFile(Name);

					// Views are owned by the saved search card, the same card used for query
					// layouts.
					operFile.OwnerCardId = Constants.SavedSearchCard.ID;

					if (operFile != null)
					{
						FileHelper.InitializeFileText(operFile, value);
						viewText = value;
						ViewFileID = operFile.Id;
						// The inline value is cleared once the content is in the file, so the
						// getter reads the file from then on.
						SetValue(TextProperty, string.Empty);
					}
				}
				else
				{
					//Используется существующий файл
					var operFile = session.FileManager.GetFile(ViewFileID);

					if (operFile != null)
					{
						// Only an empty owner is replaced; a file that already has an owner keeps
						// it.
						if (operFile.OwnerCardId == Guid.Empty)
							operFile.OwnerCardId = Constants.SavedSearchCard.ID;

						FileHelper.InitializeFileText(operFile, value);
						viewText = value;
						// Writes to an existing file also clear any inline text left from before.
						SetValue(TextProperty, string.Empty);
					}
				}
			}
		}

		/// <summary>Внутренний идентификатор файла с файловой
		///		информацией сохраненного представления.</summary>
		public Guid ViewFileID
		{
			get => (Guid)GetValue(ViewFileIdProperty);
			set => SetValue(ViewFileIdProperty, value);
		}

		/// <summary>
		/// Must be called before Text is used; null throws.
		/// </summary>
		internal void SetSession(UserSession session)
		{
			this.session = session ?? throw Error.ArgumentNull(nameof(session));
		}
	}
}
