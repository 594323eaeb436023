namespace CalleFen.Platform.Cards
{
	#region CalleFen using statements

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Media;

	using ObjectManager;
	using ObjectManager.SystemCards;

	#endregion

	/// <summary>
	/// The rows of one view read from the server, as the grid shows them: every row of the source
	/// collection wrapped in a <see cref="ViewInfoRow"/>, cut to the current page on the client
	/// when paging is on. Changing the page or the paging only needs a refresh of the grid's view;
	/// so does a row the source read again (<see cref="InfoRowCollection.UpdateRow"/>).
	/// </summary>
	public class ViewInfoRowCollection : IEnumerable<ViewInfoRow>
	{
		#region Private fields

		private readonly UserSession session;
		private readonly ViewSettings viewSettings;
		private readonly bool hidePreview;
		private readonly int pageSize;
		private InfoRowCollection sourceCollection;
		private Dictionary<InfoRow, ViewInfoRow> wrappers = new Dictionary<InfoRow, ViewInfoRow>();
		private bool pagingEnabled;
		private int pageCurrent;

		#endregion

		#region .Ctor

		/// <summary>
		/// hidePreview is the folder's HideCardsPreview flag; viewSettings may be null for views
		/// that have no settings card (card types, libraries, recycle bin, references).
		/// </summary>
		public ViewInfoRowCollection(InfoRowCollection sourceCollection, UserSession session, bool pagingEnabled, int pageSize, int pageCurrent, bool hidePreview, ViewSettings viewSettings)
		{
			if (sourceCollection == null)
				throw new ArgumentNullException("sourceCollection");

			this.session = session;
			this.pagingEnabled = pagingEnabled;
			this.pageSize = pageSize;
			this.pageCurrent = pageCurrent;
			this.hidePreview = hidePreview;
			this.viewSettings = viewSettings;
			this.SourceCollection = sourceCollection;
		}

		#endregion

		#region Public properties

		public UserSession Session
		{
			get { return this.session; }
		}

		/// <summary>
		/// Setting a new source (a re-read of the same view) wraps its rows afresh.
		/// </summary>
		public InfoRowCollection SourceCollection
		{
			get { return this.sourceCollection; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				this.sourceCollection = value;
				this.wrappers = new Dictionary<InfoRow, ViewInfoRow>();
			}
		}

		public bool PagingEnabled
		{
			get { return this.pagingEnabled; }
			set { this.pagingEnabled = value; }
		}

		public int PageCurrent
		{
			get { return this.pageCurrent; }
			set { this.pageCurrent = value; }
		}

		/// <summary>
		/// The number of rows shown: those of the current page when paging is on, else all rows.
		/// For example, 250 rows with page size 100 show 100, 100 and 50 on pages 0, 1 and 2.
		/// </summary>
		public int Count
		{
			get
			{
				int first, count;
				GetPageBounds(out first, out count);
				return count;
			}
		}

		/// <summary>
		/// The text shown before the view's table total.
		/// </summary>
		public string TableAggregationText { get; set; }

		public bool HasTopics
		{
			get { return this.sourceCollection.Fields.Contains(Constants.ViewCard.InfoRowTopic); }
		}

		/// <summary>
		/// True when the rows carry no read mark, so that no row is shown as unread.
		/// </summary>
		public bool NoUnreadCard
		{
			get { return !this.sourceCollection.Fields.Contains(Constants.ViewCard.InfoRowWasRead); }
		}

		/// <summary>
		/// The preview shows the view's preview column unless the folder hides card previews or
		/// the rows do not carry that column.
		/// </summary>
		public bool HasPreview
		{
			get
			{
				return !this.hidePreview && !String.IsNullOrEmpty(this.PreviewField)
					&& this.sourceCollection.Fields.Contains(this.PreviewField);
			}
		}

		public string PreviewField
		{
			get { return this.viewSettings != null ? this.viewSettings.PreviewColumn : null; }
		}

		/// <summary>
		/// The view settings carry no row font that this card reads, so rows keep the grid's font:
		/// the same values that a group without its own settings gets.
		/// </summary>
		public bool HasCustomRowFont
		{
			get { return false; }
		}

		public FontWeight RowFontWeight
		{
			get { return FontWeights.Normal; }
		}

		public FontStyle RowFontStyle
		{
			get { return FontStyles.Normal; }
		}

		public double RowFontSize
		{
			get { return 11; }
		}

		public FontFamily RowFontFamily
		{
			get { return new FontFamily(); }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// The sort key that keeps a thread together in its server order: topic name, topic id and
		/// the row's order within the topic (zero-padded, so that text order is number order), then
		/// the card itself. Sorting by it lists topics by name and each topic's rows in order.
		/// </summary>
		public string GetTopicChain(Guid instanceId, string topic, Guid topicId, int topicOrder)
		{
			return String.Format(CultureInfo.InvariantCulture, "{0}\u0001{1:N}\u0001{2:D10}\u0001{3:N}", topic, topicId, topicOrder, instanceId);
		}

		public IEnumerator<ViewInfoRow> GetEnumerator()
		{
			int first, count;
			GetPageBounds(out first, out count);
			return GetRows().GetRange(first, count).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The source's rows as they stand now, each row kept in the wrapper it had before (a row
		/// that UpdateRow put in place or took out gets or loses its wrapper here).
		/// </summary>
		private List<ViewInfoRow> GetRows()
		{
			var rows = new List<ViewInfoRow>(this.sourceCollection.Count);
			var current = new Dictionary<InfoRow, ViewInfoRow>(this.sourceCollection.Count);
			foreach (InfoRow row in this.sourceCollection)
			{
				ViewInfoRow wrapper;
				if (!this.wrappers.TryGetValue(row, out wrapper))
				{
					wrapper = new ViewInfoRow(row, this);
				}
				current[row] = wrapper;
				rows.Add(wrapper);
			}
			this.wrappers = current;
			return rows;
		}

		private void GetPageBounds(out int first, out int count)
		{
			int total = this.sourceCollection.Count;
			if (!this.pagingEnabled || this.pageSize <= 0)
			{
				first = 0;
				count = total;
				return;
			}

			first = Math.Min(Math.Max(this.pageCurrent, 0) * this.pageSize, total);
			count = Math.Min(this.pageSize, total - first);
		}

		#endregion
	}
}
