using CalleFen.Platform.ObjectModel;
using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Слово для поиска исполнителя при выполнении задания.
	/// </summary>
	public sealed class TaskPerformingSearchWordSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Cache of the search word built from SearchWordId. Only the id is stored as a setting.
		/// </summary>
		private PerformerSearchWord searchWord;

		internal TaskPerformingSearchWordSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// Идентификатор вида карточки выбранного слова для поиска исполнителя.
		/// </summary>
		[ExtensionSetting("SearchWord")]
		[ResCategory("SearchWordSettings")]
		[ResDisplayName("SearchWord")]
		[ResDescription("SearchWord")]
		[System.ComponentModel.Browsable(true)]
		public Guid SearchWordId { get; set; }

		/// <summary>
		/// Вид карточки выбранного слова для поиска исполнителя.
		/// </summary>
		public PerformerSearchWord SearchWord
		{
			get
			{
				// The word is built once from the id plus a description from the manager. An empty
				// id yields null without calling the manager.
				if (searchWord == null && SearchWordId != Guid.Empty)
					searchWord = new PerformerSearchWord(SearchWordId, PerformerSearchWordsManager.GetPerformerSearchWordDescription(SearchWordId));
				return searchWord;
			}
			set
			{
				searchWord = value;
				// Keeps the stored id in step with the cached object. Null clears it to
				// Guid.Empty.
				SearchWordId = value != null ? value.Id : Guid.Empty;
			}
		}

	}
}
