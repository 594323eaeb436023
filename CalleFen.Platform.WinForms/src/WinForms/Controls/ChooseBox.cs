/*
 * Implements a lookup box: the user types into a text box, and the control either resolves an
 * identifier of type T or shows a popup of matches beneath itself, while a split button next to it
 * opens a subclass-defined chooser. When at least SearchIndex trimmed characters are typed,
 * results are fetched through the abstract Search, or filtered from a fresh cached search whose
 * text is a prefix of the new text, then sorted and cached per text for CacheTime seconds. An
 * application-wide message filter, registered in the constructor and removed in Dispose, handles
 * Enter and Escape while the popup is visible and writes the chosen identifier to Value. An
 * underlined font marks text that came from a resolved Value, and the supressSearch flag stops the
 * TextChanged event raised by that text from starting a new search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using CalleFen.Platform.Interop;
using CalleFen.Platform.ObjectManager;
using SearchModel = CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.WinForms;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// ChooseBox is a control that allows you to search on in user settings and has three control modes:
	/// 1. Filter mode - allows you to enter any data in the text field.
	/// 2. Property mode - used, like editing properties of a card
	/// 3. I look for an item - when you first move the cursor on the element enables the mode 1 and when you lose focus quits, applying to the last selected item
	/// 
	/// Base class control "of a permission"
	/// </summary>
	/// <typeparam name="T">Type value identifier</typeparam>
	public abstract class ChooseBox<T> : UserControl, IMessageFilter
		where T : IComparable
	{
		#region Defaults class

		static class Defaults
		{
			public const bool HideNotAvailable = false;
			public const bool SimpleView = false;
			/// <summary>
			/// Minimum trimmed length that starts a search: "ab" shows no popup, "abc" searches,
			/// and " ab " trims to 2 characters and does not search.
			/// </summary>
			public const int SearchIndex = 3;
		}

		#endregion

		#region ControlEvents class

		/// <summary>
		/// Keys into the inherited Events list, so each event costs storage only when a handler is
		/// attached.
		/// </summary>
		static class ControlEvents
		{
			public static readonly object ValueChanged = new object();
			public static readonly object ValueFormatting = new object();
		}

		#endregion

		#region Fields and Consts

		/// <summary>
		/// Cache lifetime in seconds, checked by CacheDataActual against each collection's
		/// SearchDate.
		/// </summary>
		const int CacheTime = 5;


		T selectedId;
		string formatString;
		/// <summary>
		/// True when the text shows a resolved identifier or is empty; any edit to non-empty text
		/// resets it to false.
		/// </summary>
		bool valueResolved;
		/// <summary>
		/// Keeps the tooltip from being shown again on every mouse move; OnMouseLeave resets it.
		/// </summary>
		bool toolTipShown;
		/// <summary>
		/// Set only while Value writes its own text, so OnTextChanged skips searching for that
		/// change.
		/// </summary>
		bool supressSearch;
		/// <summary>
		/// Search results keyed by the exact typed text; entries are replaced once older than
		/// CacheTime seconds.
		/// </summary>
		readonly Dictionary<string, ChooseBoxSearchResultCollection> searchResults = new Dictionary<string, ChooseBoxSearchResultCollection>();
		/// <summary>
		/// Popup created lazily by ProcessSearchResults and disposed by ReleaseQuickSearch, so it
		/// is null whenever no popup exists.
		/// </summary>
		SearchResultsForm searchForm;
		/// <summary>
		/// True while the popup is being shown, so that the focus change this causes does not close
		/// the popup through OnLostFocus.
		/// </summary>
		bool isInSearchFormShowing;

		#endregion

		#region Constructors and Destructor

		#region .ctor

		/// <summary>
		/// Constructor. Init components.
		/// </summary>
		protected ChooseBox()
		{
			InitializeComponent();

			textBox.TextChanged += OnTextChanged;
			textBox.LostFocus += OnLostFocus;
			textBox.MouseMove += OnMouseMove;
			textBox.MouseEnter += OnMouseEnter;
			textBox.MouseLeave += OnMouseLeave;
			SearchIndex = Defaults.SearchIndex;
			HideNotAvailable = Defaults.HideNotAvailable;
			// The filter keeps this control registered with Application until Dispose removes it.
			Application.AddMessageFilter(this);
		}

		#endregion

		#endregion

		#region Altered Properties

		#region CommandMenuStrip

		[
		ResCategory("Behavior"), DefaultValue(null),
		ResDescription("ChooseBox_CommandMenuStrip"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public ContextMenuStrip CommandMenuStrip
		{
			get { return splitButton.ContextMenuStrip; }
			set { splitButton.ContextMenuStrip = value; }
		}

		#endregion

		#region FormatString

		/// <summary>
		/// Custom format for display
		/// </summary>
		[
		ResCategory("Data"), DefaultValue(null),
		ResDescription("ChooseBox_FormatString")
		]
		public string FormatString
		{
			get { return formatString; }
			set
			{
				if (formatString != value)
				{
					formatString = value;
					// Re-renders the current identifier through GetTextValue, so a new format
					// takes effect at once.
					SetText(this.GetTextValue(Value));
				}
			}
		}

		#endregion

		#region HideNotAvailable

		/// <summary>
		/// Do not show items without access or marked for deletion.
		/// </summary>
		[
		ResCategory("Behavior"), DefaultValue(Defaults.HideNotAvailable),
		ResDescription("ChooseBox_HideNotAvailable")
		]
		public bool HideNotAvailable { get; set; }

		#endregion

		#region HideNotSearchable
		/// <summary>
		/// Hide items that are closed to find (for searching already selected values).
		/// If false, we'll show elements that are closed to find, but with ReturnRight less than Read (for selected).
		/// </summary>
		[
		ResCategory("Behavior"), DefaultValue(Defaults.HideNotAvailable),
		ResDescription("ChooseBox_HideNotAvailable")
		]
		public bool HideNotSearchable { get; set; }
		#endregion

		#region Caption

		/// <summary>
		/// Window title to create an adequate choice
		/// </summary>
		[
		ResCategory("Behavior"), DefaultValue(null),
		ResDescription("ChooseBox_Caption")
		]
		public string Caption { get; set; }

		#endregion

		#region Text

		/// <inheritdoc/>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override string Text
		{
			get { return textBox.Text; }
			set
			{
				// Only null or empty text is accepted, and it clears the selection; any other text
				// throws.
				if (!string.IsNullOrEmpty(value))
				{
					throw Error.NotSupported();
				}

				Value = default(T);
			}
		}

		#endregion

		#region Value

		/// <summary>
		/// The identifier of a selected item
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public T Value
		{
			get { return selectedId; }
			set
			{
				// SetText raises TextChanged; with this flag set, OnTextChanged only switches the
				// font to regular and clears valueResolved. The finally block resets the flag even
				// when GetTextValue throws.
				supressSearch = true;

				try
				{
					SetText(this.GetTextValue(value));
					// The font and valueResolved are set after SetText because the TextChanged
					// handler run by SetText resets both.
					textBox.Font = new Font(textBox.Font, FontStyle.Underline);
					// A default identifier counts as unresolved, so assigning default(T) leaves
					// ValueResolved false.
					valueResolved = !Equals(value, default(T));

					// Compares through CompareTo, so ValueChanged fires only for a different
					// identifier, not when the same one is assigned again.
					if (!Equals(value, selectedId))
					{
						selectedId = value;
						OnValueChanged(this, EventArgs.Empty);
					}
				}
				finally
				{
					supressSearch = false;
				}
			}
		}

		#endregion

		#region SearchIndex

		/// <summary>
		/// Minimum number of characters to search
		/// </summary>
		public int SearchIndex { get; set; }

		#endregion

		#region ValueResolved

		/// <summary>
		/// Mark a database request how successful it was (eg. It is invalid entries including zero)
		/// true - success
		/// false - error
		///	</summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool ValueResolved
		{
			get { return valueResolved; }
		}
		#endregion
		#endregion

		#region Events

		#region ValueChanged

		[
		ResCategory("PropertyChanged"),
		ResDescription("ChooseBox_ValueChanged")
		]
		public event EventHandler ValueChanged
		{
			add { Events.AddHandler(ControlEvents.ValueChanged, value); }
			remove { Events.RemoveHandler(ControlEvents.ValueChanged, value); }
		}

		#region OnValueChanged

		protected virtual void OnValueChanged(object sender, EventArgs e)
		{
			EventHandler e1 = (EventHandler)Events[ControlEvents.ValueChanged];

			if (e1 != null) e1(this, e);
		}


		#endregion

		#endregion

		#region ValueFormatting

		[
		ResCategory("Behavior"),
		ResDescription("ChooseBox_ValueFormatting")
		]
		public event EventHandler<DataSource.DataItemFormattingEventArgs> ValueFormatting
		{
			add { Events.AddHandler(ControlEvents.ValueFormatting, value); }
			remove { Events.RemoveHandler(ControlEvents.ValueFormatting, value); }
		}

		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
		protected virtual void OnValueFormatting(object sender, DataSource.DataItemFormattingEventArgs e)
		{
			EventHandler<DataSource.DataItemFormattingEventArgs> h =
				(EventHandler<DataSource.DataItemFormattingEventArgs>)Events[ControlEvents.ValueFormatting];

			if (h != null)
				h(this, e);
		}
		#endregion

		#endregion
		#region Methods

		#region Protected Methods

		public abstract void ChooseValue();
		/// <summary>
		/// Called to obtain a string by id
		/// </summary>
		/// <param name="selectedId">Item identifier</param>
		/// <returns>Display text</returns>
		protected abstract string GetTextValue(T selectedId);

		/// <summary>
		/// Called when a search is needed
		/// </summary>
		/// <returns>Results of the search</returns>
		protected abstract ChooseBoxSearchResultCollection Search();

		/// <summary>
		/// Set the text. It is necessary that the drive was not unnecessary events.
		/// </summary>
		/// <param name="text">Text string</param>
		protected virtual void SetText(string text)
		{
			textBox.Text = text;
		}

		protected virtual CalleFen.Platform.CardHost.ICardHost GetCardHost()
		{
			CalleFen.Platform.CardHost.ICardHost res = null;
			//сначала смотрим текущую карточку, если этого не сделать, то при редактировании
			//карточек в форме диалоге не будут работать контролы, котоыре обращаются к этому методу, так как
			//она не является же карточкой, память чему мы используем IDesignerHost
			CardControl currentCard = CardControl.GetActiveCard();
			if (currentCard != null)
			{
				res = currentCard.CardHost;
			}
			if (res == null)
				if (Site != null)
					res = (CalleFen.Platform.CardHost.ICardHost)((IServiceProvider)Site).GetService(typeof(CalleFen.Platform.CardHost.ICardHost));
			return res;
		}

		protected virtual UserSession GetSession()
		{
			UserSession res = null;
			//сначала смотрим текущую карточку, если этого не сделать, то при редактировании
			//карточек в форме диалоге не будут работать контролы, котоыре обращаются к этому методу, так как
			//она не является же карточкой, память чему мы используем IDesignerHost
			CardControl currentCard = CardControl.GetActiveCard();
			if (currentCard != null)
			{
				res = currentCard.Session;
			}
			if (res == null)
				if (Site != null)
					res = (UserSession)((IServiceProvider)Site).GetService(typeof(UserSession));
			return res;
		}

		#endregion

		#region Event Handlers

		protected void OnTextChanged(object sender, EventArgs e)
		{
			// An underlined font means the text came from Value; typing over it drops the resolved
			// state.
			if (textBox.Font.Style == FontStyle.Underline)
			{
				textBox.Font = new Font(textBox.Font, FontStyle.Regular);
				valueResolved = false;
			}

			if (string.IsNullOrEmpty(textBox.Text))
			{
				valueResolved = true;

				// Emptying the text resets the selected identifier and raises ValueChanged; for
				// reference types this happens only when an identifier was set.
				if (typeof(T).IsValueType || !Equals(selectedId, default(T)))
				{
					selectedId = default(T);
					OnValueChanged(this, EventArgs.Empty);
				}

				textBox.Font = new Font(textBox.Font, FontStyle.Underline);

				if (searchForm != null && searchForm.Visible)
				{
					searchForm.Clear();
					searchForm.Hide();
				}
			}
			else if (!supressSearch)
			{
				valueResolved = false;
				textBox.Font = new Font(textBox.Font, FontStyle.Regular);

				// The text passed to the cache is untrimmed, so "abc" and "abc " are cached as
				// separate entries.
				if (textBox.Text.Trim().Length >= SearchIndex)
				{
					ChooseBoxSearchResultCollection results = GetSearchResultCollection(textBox.Text);

					ProcessSearchResults(results);
				}
				else
				{
					// Below the threshold the popup is only hidden, not disposed, so it can be
					// reused by the next search.
					if (searchForm != null && searchForm.Visible)
					{
						searchForm.Hide();
					}

					if (!ValueResolved)
					{
						textBox.Font = new Font(textBox.Font, FontStyle.Regular);
					}
				}
			}
		}

		protected void OnLostFocus(object sender, EventArgs e)
		{
			// Focus moves away both while the popup is being shown and when the user clicks an
			// item in it; the popup is disposed only when neither applies.
			if (!isInSearchFormShowing && (searchForm != null && !searchForm.IsMouseOverForm))
			{
				ReleaseQuickSearch();
			}
		}

		protected void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (!toolTipShown)
			{
				if (GetTooltipRect().Contains(e.Location))
				{
					try
					{
						// The whole text is shown as a tooltip so that text wider than the box can
						// still be read.
						toolTip.Show(textBox.Text, textBox);
					}
					catch { }

					toolTipShown = true;
				}
			}
		}

		protected void OnMouseEnter(object sender, EventArgs e)
		{
			Rectangle textRect = GetTooltipRect();
			Point mousePos = PointToClient(Control.MousePosition);

			if (textRect.Contains(mousePos))
			{
				try
				{
					toolTip.Show(textBox.Text, textBox);
				}
				catch { }

				toolTipShown = true;
			}

			base.OnMouseEnter(e);
		}

		protected void OnMouseLeave(object sender, EventArgs e)
		{
			try
			{
				toolTip.Hide(textBox);
			}
			catch { }

			toolTipShown = false;
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			Rectangle textRect = GetPreferredTextRect();
			if (ClientRectangle != textRect)
			{
				// Limits the edit rectangle to the area left of the split button.
				var margins = new NativeMethods.RECT() { top = textRect.Top, left = textRect.Left, bottom = textRect.Bottom, right = textRect.Right };
				NativeMethods.SendMessage(new HandleRef(this, Handle), (int)NativeMethods.EM_SETRECT, IntPtr.Zero, ref margins);
			}
			base.OnClientSizeChanged(e);
		}
		#endregion

		#region Overriden Protected Methods

		[UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// While the popup is open, Up and Down move its selection instead of the caret.
			if (searchForm != null && searchForm.Visible)
			{
				if (keyData == Keys.Up)
				{
					searchForm.SelectUp();
					return true;
				}

				if (keyData == Keys.Down)
				{
					searchForm.SelectDown();
					return true;
				}
			}
			//Смотрим, если есть пробел, то выводим весь список, если же enter то выводим весь список, который уже фильтруем по пробелу и выделяем
			//первый найденый элемент
			else if (string.Compare(textBox.Text, " ", StringComparison.OrdinalIgnoreCase) == 0 && keyData == Keys.Return)
			{
				ChooseBoxSearchResultCollection results = this.GetSearchResultCollection(string.Empty);
				ProcessSearchResults(results);
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}


		#endregion

		#region Dispose

		/// <summary>
		/// Cleanup
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Application.RemoveMessageFilter(this);

				if (components != null)
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region IMessageFilter Members

		bool IMessageFilter.PreFilterMessage(ref Message m)
		{
			// The filter sees key messages for every window of the thread, so it acts only while
			// this control's popup is visible.
			long index = m.WParam.ToInt64();

			// process escape and enter while the search list is shown
			if (m.Msg == NativeMethods.WM_KEYDOWN && searchForm != null && searchForm.Visible)
			{
				if (index == (int)Keys.Escape)
				{
					// The current Value is saved before RejectResult and assigned back afterwards,
					// which also rewrites its text and underline before the popup is disposed.
					T value = this.Value;
					searchForm.RejectResult();
					this.Value = value;
					ReleaseQuickSearch();
					// Returning true swallows the key, so the host form's cancel or accept button
					// does not react to it.
					return true;
				}
				else if (index == (int)Keys.Enter)
				{
					// Accepts the highlighted item and writes its identifier to Value; with no
					// popup, the key passes through as usual.
					searchForm.AcceptResult();
					GetResultAndCloseForm();
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Remove a simple search
		/// </summary>
		private void ReleaseQuickSearch()
		{
			if (searchForm == null) return;

			searchForm.Dispose();
			searchForm = null;
		}

		private void GetResultAndCloseForm()
		{
			if (searchForm == null) return;

			// The popup's SelectedId is cast to T, so the items added by ProcessSearchResults must
			// carry identifiers of type T.
			Value = (T)searchForm.SelectedId;
			ReleaseQuickSearch();
		}

		private ChooseBoxSearchResultCollection GetSearchResultCollection(string text)
		{
			ChooseBoxSearchResultCollection result;

			// Example: "ab" was searched 2 seconds ago and "abc" is not cached; the "ab" list is
			// filtered in memory instead of calling Search. The first fresh key that is a
			// case-insensitive prefix of the text wins.
			if (!searchResults.TryGetValue(text, out result) || !CacheDataActual(result.SearchDate))
			{
				bool isNewData = true;
				// The session decides whether filtering uses StartsWith or Contains on the cached
				// items.
				SearchModel.ConditionOperation operation = ChooseBoxQuickSearchHelper.GetConditionOperation(GetSession());
				string upperText = text.ToUpperInvariant();

				foreach (string key in searchResults.Keys)
				{
					if (upperText.StartsWith(key.ToUpperInvariant(), StringComparison.OrdinalIgnoreCase) && CacheDataActual(searchResults[key].SearchDate))
					{
						result = new ChooseBoxSearchResultCollection(text);

						foreach (ChooseBoxSearchResult item in searchResults[key])
						{
							if (IsIncluded(item.DisplayValue, upperText, operation) ||
								IsIncluded(item.CalculatedValue, upperText, operation))
							{
								result.AddUnsafe(new ChooseBoxSearchResult(item.DisplayValue, item.CalculatedValue, item.Id));
							}
						}


						// The derived list keeps its source's SearchDate, so it expires together
						// with the list it was filtered from.
						result.SearchDate = searchResults[key].SearchDate;
						isNewData = false;
						break;
					}
				}

				if (isNewData)
				{
					// Only this branch runs the subclass search, and its timestamp starts a new
					// CacheTime window.
					result = Search();
					result.SearchDate = DateTime.Now;
				}

				// alphabetical sorting
				ChooseBoxSearchResultCollection sortedResults = new ChooseBoxSearchResultCollection(text);
				// Sorting is by DisplayValue alone, even though the popup shows CalculatedValue
				// when it is set.
				foreach (ChooseBoxSearchResult item in result.OrderBy(item => item.DisplayValue))
				{
					sortedResults.AddUnsafe(item);
				}
				sortedResults.SearchDate = result.SearchDate;
				result = sortedResults;

				searchResults[text] = result;
			}

			return result;
		}

		private bool CacheDataActual(DateTime? searchDate)
		{
			// Example: a search stamped 4 seconds ago is fresh and one 6 seconds ago is stale; a
			// missing date is always stale.
			return searchDate.HasValue && ((TimeSpan)(DateTime.Now - searchDate)).TotalSeconds <= CacheTime;
		}
		private void ProcessSearchResults(ChooseBoxSearchResultCollection results)
		{
			if (searchForm == null)
			{
				searchForm = new SearchResultsForm();
				searchForm.ResultChanged += new EventHandler(searchForm_ResultChanged);
			}

			searchForm.SuspendLayout();

			try
			{
				// With zero results the popup is emptied but neither shown nor hidden, so a
				// visible popup stays open and empty.
				searchForm.Clear();
				if (results.Count > 0)
				{
					// Places the popup at the screen point just below the bottom-left corner of
					// this control.
					searchForm.Location = PointToScreen(new Point(0, Height));

					foreach (ChooseBoxSearchResult item in results)
					{
						searchForm.AddItem(item.Id, String.IsNullOrEmpty(item.CalculatedValue) ? item.DisplayValue : item.CalculatedValue);
					}

					if (!searchForm.Visible)
					{
						isInSearchFormShowing = true;
						try
						{
							searchForm.TopMost = true;
							searchForm.Show(this.FindForm());
							// The popup takes focus when shown; Focus returns it to this control
							// so typing can continue.
							Focus();
						}
						finally
						{
							isInSearchFormShowing = false;
						}
					}
				}
			}
			finally
			{
				searchForm.ResumeLayout();
			}
		}

		private Rectangle GetPreferredTextRect()
		{
			// Centers a line of the text box's preferred height vertically and keeps the text
			// clear of the split button and the border.
			int height = textBox.PreferredHeight;
			int top = (textBox.Height - height) / 2;
			int left = textBox.Left;
			int right = textBox.Right - splitButton.Width - SystemInformation.BorderSize.Width;
			return new Rectangle(left, top, right, height);
		}

		private Rectangle GetTooltipRect()
		{
			int height = this.ClientRectangle.Height;
			int top = this.ClientRectangle.Top;

			int left = this.ClientRectangle.Left;
			int right = this.ClientRectangle.Right - splitButton.Width - SystemInformation.BorderSize.Width;

			return new Rectangle(left, top, right, height);
		}

		private bool Equals(T first, T second)
		{
			// Both null counts as equal; a null first argument is compared from the second value's
			// side so that CompareTo is never called on null.
			if (first == null && second == null)
				return true;
			else if (first == null)
				return second.CompareTo(first) == 0;
			else
				return first.CompareTo(second) == 0;
		}

		private static bool IsIncluded(string fullString, string searchText, CalleFen.Platform.ObjectManager.SearchModel.ConditionOperation conditionOperation)
		{
			// searchText is already upper case; fullString is upper-cased here. A null or empty
			// fullString, or an operation other than StartsWith or Contains, never matches.
			return !string.IsNullOrEmpty(fullString) && ((conditionOperation == CalleFen.Platform.ObjectManager.SearchModel.ConditionOperation.StartsWith && fullString.ToUpperInvariant().StartsWith(searchText, StringComparison.InvariantCulture)) || (conditionOperation == CalleFen.Platform.ObjectManager.SearchModel.ConditionOperation.Contains && fullString.ToUpperInvariant().Contains(searchText)));
		}

		#endregion

		#endregion

		private void splitButton_Click(object sender, EventArgs e)
		{
			// When a command menu is attached, the click does not open the chooser.
			if (CommandMenuStrip == null)
				ChooseValue();
		}

		private void searchForm_ResultChanged(object sender, EventArgs e)
		{
			GetResultAndCloseForm();
		}

		public void AddClearButton()
		{
			Button clearBtn = new Button();
			clearBtn.Margin = new Padding(0);
			clearBtn.Name = "clearButton";
			clearBtn.Size = new System.Drawing.Size(20, 20);
			clearBtn.Location = new System.Drawing.Point(0, 0);
			clearBtn.BackColor = System.Drawing.SystemColors.Control;
			clearBtn.Cursor = System.Windows.Forms.Cursors.Default;
			clearBtn.Image = Resources.parametersDialog_clearValue;
			clearBtn.Anchor = System.Windows.Forms.AnchorStyles.Top;
			clearBtn.UseVisualStyleBackColor = true;
			clearBtn.Click += new System.EventHandler(OnClearBtnClick);
			clearBtn.Bounds = new Rectangle(0, 0, 20, 20);
			// Column 2 is the auto-sized third column set up in InitializeComponent, so the button
			// appears to the right of the split button.
			this.tableLayoutPanel.Controls.Add(clearBtn, 2, 0);
		}

		private void OnClearBtnClick(object sender, EventArgs e)
		{
			Button btn = sender as Button;
			// The button sits inside tableLayoutPanel, so for this control the owning box is
			// normally found as the parent's parent.
			if (btn == null || btn.Parent == null)
				return;
			if (btn.Parent is CalleFen.Platform.WinForms.Controls.RowChooseBox)
				(btn.Parent as CalleFen.Platform.WinForms.Controls.RowChooseBox).Value = Guid.Empty;
			else if (btn.Parent is CalleFen.Platform.WinForms.Controls.UserAccountChooseBox)
				(btn.Parent as CalleFen.Platform.WinForms.Controls.UserAccountChooseBox).Value = string.Empty;
			else if (btn.Parent.Parent != null)
			{
				if (btn.Parent.Parent is CalleFen.Platform.WinForms.Controls.RowChooseBox)
					(btn.Parent.Parent as CalleFen.Platform.WinForms.Controls.RowChooseBox).Value = Guid.Empty;
				else if (btn.Parent.Parent is CalleFen.Platform.WinForms.Controls.UserAccountChooseBox)
					(btn.Parent.Parent as CalleFen.Platform.WinForms.Controls.UserAccountChooseBox).Value = string.Empty;
			}
		}

		#region Component definition

		/// <summary>
		/// Required designer variables.
		/// </summary>
		private IContainer components = null;
		private SplitButton splitButton;
		private ToolTip toolTip;
		private TableLayoutPanel tableLayoutPanel;
		private TextBox textBox;
		#endregion
		
		#region InitializeComponent

		/// <summary>
		/// The necessary evil (Code generated by designer). Designer support - do not change
		/// the contents of this method with the editor code.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel = new TableLayoutPanel();
			this.splitButton = new SplitButton();
			this.textBox = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();

			this.tableLayoutPanel.ColumnCount = 3;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.splitButton, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.textBox, 0, 0);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 1;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(185, 20);
			this.tableLayoutPanel.TabIndex = 1;

			// 
			// splitButton
			// 
			this.splitButton.FlatAppearance.BorderSize = 0;
			this.splitButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.splitButton.Location = new System.Drawing.Point(165, 0);
			this.splitButton.Margin = new Padding(0);
			this.splitButton.Name = "splitButton";
			this.splitButton.Size = new System.Drawing.Size(20, 20);
			this.splitButton.SplitMode = false;
			this.splitButton.TabIndex = 1;
			this.splitButton.Text = "...";
			this.splitButton.Click += new System.EventHandler(splitButton_Click);
			// 
			// textBox
			// 
			this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Margin = new Padding(0);
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(165, 20);
			this.textBox.TabIndex = 0;
			this.textBox.WordWrap = false;

			// ChooseBox
			// 

			this.Controls.Add(this.tableLayoutPanel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ChooseBox";
			this.Size = new System.Drawing.Size(185, 20);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
