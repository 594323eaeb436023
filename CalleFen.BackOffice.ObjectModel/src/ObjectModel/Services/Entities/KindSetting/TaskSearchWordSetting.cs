using CalleFen.Platform.ObjectModel;
using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройка выбора поискового слова базы назначения заданий.
	/// </summary>
	public sealed class TaskSearchWordSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Cache of the search word. Only SearchWordId is persisted.
		/// </summary>
		private PerformerSearchWord searchWord;

		internal TaskSearchWordSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// Идентификатор вида поискового слова из базы назначения заданий.
		/// </summary>
		[ExtensionSetting("SearchWord")]
		[ResCategory("SearchWordSettings")]
		[ResDisplayName("SearchWord")]
		[ResDescription("SearchWord")]
		[System.ComponentModel.Browsable(true)]
		public Guid SearchWordId { get; set; }

		/// <summary>
		/// Вид поискового слова из базы назначения заданий.
		/// </summary>
		public PerformerSearchWord SearchWord
		{
			get
			{
				// The word is resolved lazily and kept afterwards. An empty id gives null without
				// asking the manager.
				if (searchWord == null && SearchWordId != Guid.Empty)
					searchWord = new PerformerSearchWord(SearchWordId, PerformerSearchWordsManager.GetPerformerSearchWordDescription(SearchWordId));
				return searchWord;
			}
			set
			{
				searchWord = value;
				// Assigning null clears the stored id to Guid.Empty.
				SearchWordId = value != null ? value.Id : Guid.Empty;
			}
		}
	}
}
