/*
 * Represents one saved search query with a name, a hidden flag, layouts and query text kept in a
 * separate file referenced by QueryFileId. Reading or writing Text needs a UserSession, supplied
 * by the session constructor or by SetSession; otherwise Text throws. The getter caches the text,
 * and the setter writes it to a new or existing file and blanks the stored property.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using CalleFen.Platform;
using CalleFen.Platform.Cards;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.ObjectManager.SearchModel;



namespace CalleFen.Platform.SystemCards.ObjectModel
{
	[Serializable()]
	public sealed class SavedSearchesQuery : ObjectBase
	{
		/// <summary>
		/// This field is NonSerialized, so a deserialized query has no session and needs SetSession
		/// before Text is used.
		/// </summary>
		[NonSerialized]
		private UserSession session;

		/// <summary>
		/// Caches the query text after a read or write. An empty value counts as not loaded, so an
		/// empty query is fetched again on each read.
		/// </summary>
		private string queryText;

		#region Properties

		public static ObjectProperty NameProperty;
		public static ObjectProperty TextProperty;
		public static ObjectProperty HiddenProperty;
		public static ObjectProperty LayoutsProperty;

		/// <summary><p class="changed_added_5_7">Save queries in files</p></summary>
		public static readonly ObjectProperty QueryFileIdProperty;

		public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }

		/// <summary>
		/// The search query
		/// </summary>
		public string Text
		{
			get
			{
				if (this.session == null)
				{
					throw new ArgumentNullException("session");
				}

				if (string.IsNullOrEmpty(queryText))
				{
					// A non-empty QueryFileId wins: the text is read from the file. The stored
					// Text property is used only when the id is Guid.Empty.
					queryText = QueryFileId != Guid.Empty ? FileHelper.GetFileData(session, QueryFileId) : (string)GetValue(TextProperty);
				}

				return queryText;
			}

			set
			{
				if (this.session == null)
				{
					throw new ArgumentNullException("session");
				}

				// Guid.Empty means no file exists yet, so a new file named after the query is
				// created and its id is stored. Otherwise the existing file is rewritten.
				if (QueryFileId == Guid.Empty)
				{
					var file = session.FileManager.CreateFile(Name);
					file.OwnerCardId = Constants.SavedSearchCard.ID;

					if (file != null)
					{
						FileHelper.InitializeFileText(file, value);
						queryText = value;
						QueryFileId = file.Id;// Формирование ссылки
						// Clearing the stored property after writing the file leaves the file as
						// the only copy of the text.
						SetValue(TextProperty, string.Empty);
					}
				}
				else
				{
					var file = session.FileManager.GetFile(QueryFileId);
					if (file != null)
					{
						// An existing file with no owner card is given the saved search card as
						// owner before its text is replaced.
						if (file.OwnerCardId == Guid.Empty)
						{
							file.OwnerCardId = Constants.SavedSearchCard.ID;
						}

						FileHelper.InitializeFileText(file, value);
						queryText = value;
						SetValue(TextProperty, string.Empty);
					}
				}
			}
		}

		public bool Hidden { get { return (bool)GetValue(HiddenProperty); } set { SetValue(HiddenProperty, value); } }
		public ObjectCollection<SavedSearchesQueryLayout> Layouts { get { return (ObjectCollection<SavedSearchesQueryLayout>)GetValue(LayoutsProperty); } }
		public Guid QueryFileId { get { return (Guid)(GetValue(QueryFileIdProperty)); } set { SetValue(QueryFileIdProperty, value); } }

		#endregion

		#region Constructors
		
		[DebuggerHidden]
		static SavedSearchesQuery()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(SavedSearchesQuery));

			TextProperty = ObjectProperty.Register("Text", typeof(string), typeof(SavedSearchesQuery));

			HiddenProperty = ObjectProperty.Register("Hidden", typeof(bool), typeof(SavedSearchesQuery));
			LayoutsProperty = ObjectProperty.Register("Layouts", typeof(ObjectCollection<SavedSearchesQueryLayout>), typeof(SavedSearchesQuery));
			QueryFileIdProperty = ObjectProperty.Register("QueryFileID", typeof(Guid), typeof(SavedSearchesQuery));
		}

		public SavedSearchesQuery() { }

		/// <summary>
		/// <p class="changed_added_5_7">Constructor with session</p>
		/// </summary>
		/// <param name="session">User session</param>
		public SavedSearchesQuery(UserSession session) 
			: base()
		{
			this.session = session;
		}
		
		internal SavedSearchesQuery(ObjectInitializationData data)
			: base(data)
		{
		}

		#endregion

		/// <summary>
		/// <p class="changed_added_5_7">Set session. Is used in order to get and set query text from separate file</p>
		/// </summary>
		/// <param name="session">User session</param>
		internal void SetSession(UserSession session)
		{
			// A null session is rejected here, instead of surfacing later on the next Text access.
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			this.session = session;
		}
	}
}
