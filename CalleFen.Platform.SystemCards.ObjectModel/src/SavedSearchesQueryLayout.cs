/*
 * Stores a saved query's layout as a card object whose XML text lives either inline in the Text
 * property or, once written, in a separate stored file referenced by LayoutFileId. The Text getter
 * and setter both need a UserSession, supplied through SetSession, before use. The setter moves
 * the content into a file and blanks the inline value.
 */
using System;
using System.Xml;

using CalleFen.Platform.Cards;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.Platform.SystemCards.ObjectModel
{
	/// <summary>Отчет по результату сохраненного запроса.
	///		Хранит текст layout.</summary>
	public sealed class SavedSearchesQueryLayout : ObjectBase
	{
		/// <summary>Наименование свойства <see cref="Name"/>.</summary>
		public static ObjectProperty NameProperty;
		/// <summary>Наименование свойства <see cref="Text"/>.</summary>
		public static ObjectProperty TextProperty;
		/// <summary>Наименование свойства <see cref="LayoutFileId"/>.</summary>
		public static ObjectProperty LayoutFileIdProperty;

		private UserSession session;
		private string layoutText;


		static SavedSearchesQueryLayout()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(SavedSearchesQueryLayout));
			TextProperty = ObjectProperty.Register("Text", typeof(string), typeof(SavedSearchesQueryLayout));
			LayoutFileIdProperty = ObjectProperty.Register("LayoutFileID", typeof(Guid), typeof(SavedSearchesQueryLayout));
		}


		internal SavedSearchesQueryLayout()
		{ }

		internal SavedSearchesQueryLayout(ObjectInitializationData data)
			: base(data)
		{ }


		/// <summary>Наименование layout для пользователя.</summary>
		public string Name
		{
			get => (string)GetValue(NameProperty);
			set => SetValue(NameProperty, value);
		}

		/// <summary>Xml содержимое layout.</summary>
		public string Text
		{
			get
			{
				if (session == null)
					throw Error.ArgumentNull(nameof(session));

				// Reads once and caches the result. With no file id the inline value is used,
				// otherwise the content fetched through FileHelper.GetFileData. An empty result is
				// not cached, so the next read tries again.
				if (string.IsNullOrEmpty(layoutText))
					layoutText = LayoutFileId == Guid.Empty ? (string)GetValue(TextProperty) : FileHelper.GetFileData(session, LayoutFileId);

				return layoutText;
			}
			set
			{
				if (session == null)
					throw Error.ArgumentNull(nameof(session));

				// The first write creates a file named after Name, records its Id in LayoutFileId
				// and clears the inline text, so later reads and writes go through the file.
				if (LayoutFileId == Guid.Empty)
				{
					//Создается файл и сохраняется в нем содержимое
					var operFile = session.FileManager.CreateFile(Name);

					operFile.OwnerCardId = Constants.SavedSearchCard.ID;

					if (operFile != null)
					{
						FileHelper.InitializeFileText(operFile, value);
						layoutText = value;
						LayoutFileId = operFile.Id;
						SetValue(TextProperty, string.Empty);
					}
				}
				else
				{
					//Используется существующий файл
					var operFile = session.FileManager.GetFile(LayoutFileId);

					if (operFile != null)
					{
						// An existing file keeps its owner card; only an unowned file is assigned
						// to the saved-search card.
						if (operFile.OwnerCardId == Guid.Empty)
							operFile.OwnerCardId = Constants.SavedSearchCard.ID;

						FileHelper.InitializeFileText(operFile, value);
						layoutText = value;
						SetValue(TextProperty, string.Empty);
					}
				}
			}
		}

		/// <summary>Внутренний идентификатор файла с файловой
		///		информацией layout.</summary>
		public Guid LayoutFileId
		{
			get => (Guid)GetValue(LayoutFileIdProperty);
			set => SetValue(LayoutFileIdProperty, value);
		}

		internal void SetSession(UserSession session)
		{
			// A null session is rejected here, so once SetSession has succeeded, Text no longer
			// throws for a missing session.
			this.session = session ?? throw Error.ArgumentNull(nameof(session));
		}
	}
}
