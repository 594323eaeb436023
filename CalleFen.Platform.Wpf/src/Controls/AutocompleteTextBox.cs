using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CalleFen.Platform.Wpf.Controls
{
    /// <summary>
    /// Класс, описывающий веломину ввода, с возможностью автодополнения.
    /// </summary>
    public class AutocompleteTextBox : TextBox
    {
        #region fields & constants

        /// <summary>
        /// Cleared while a key is handled so that text set by moving through the list does not
        /// re-filter the list or reopen the popup.
        /// </summary>
        private bool changeFromKeyboard = true;

        /// <summary>
        /// Техническое поле, в котором хранится запрос введенный пользователем до того,
        /// как были навигированы элементы автодополнения.
        /// </summary>
        private string originalSearchQuery;

        /// <summary>
        /// Text shorter than this never filters the list and keeps the popup closed.
        /// </summary>
        private const Int32 minTextLength = 1;

        private ListBox lbAutocompleteItems;

        private Popup popup;

        #endregion
        

        #region Properties

        /// <summary>
        /// Коллекция названий карточек с которой производится сопоставление входящих параметров.
        /// </summary>
        public List<String> AutocompleteItems { get; set; }

        #endregion
        #region EventHandlers

        /// <summary>
        /// Описывает поведение AutocompleteTextBox-а при нажатии клавиши мыши.
        /// </summary>
        private void ListViewItem_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            // The text is rebuilt from the highlighted pieces of the item, so it matches the
            // stored entry's spelling and case.
            this.Text = this.BuildString( lbAutocompleteItems.SelectedItem );
            popup.IsOpen = false;
            // InputFinished is raised only for non-empty text, matching the Return key path.
            if( !String.IsNullOrEmpty( this.Text ) && InputFinished != null )
            {
                InputFinished( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Описывает поведение AutocompleteTextBox-а при входе курсора мыши на пункт из выпадающего списка автодополнения.
        /// </summary>
        private void ListViewItem_MouseEnter( object sender, MouseEventArgs e )
        {
             // При выделении мышкой пункта в autocomplete-списке делаем его выделенным.
            lbAutocompleteItems.SelectedItem = sender;
        }

        /// <summary>
        /// Описывает поведение popup-окна при его открытии.
        /// </summary>
        private void popup_Opened( object sender, EventArgs e )
        {
            // Keeps the list as wide as the text box on every open, since the box may be resized
            // between openings.
            popup.Width = this.RenderSize.Width;
        }

        #endregion

        #region Event Triggers

        /// <summary>
        /// Вызывает код, зашитый в поле "PreviewKeyDown" для указанной кнопки
        /// </summary>
        /// <param name="e">Параметр, передаваемый для нажатой кнопки.</param>
        protected override void OnPreviewKeyDown( KeyEventArgs e )
        {
            base.OnPreviewKeyDown( e );
            // Text assignments made by FilterPressedKey run with this flag off, so OnTextChanged
            // does not treat them as typing.
            changeFromKeyboard = false;
            // Handled keys (arrows, Return, Escape) never reach the text box itself, so Return
            // does not insert a new line even though AcceptsReturn is set.
            e.Handled = FilterPressedKey( e.Key );
            changeFromKeyboard = true;
        }

        /// <summary>
        /// Фильтрует нажатые клавиши, пропуская за редактор только требуемые, а для выбора из автодополнения.
        /// </summary>
        /// <param name="key">Название клавиши.</param>
        /// <returns>true - если символ удовлетворяет условию, иначе - false.</returns>
        private bool FilterPressedKey( Key key )
        {
            switch( key )
            {
                case Key.Down:
                    {
                        MoveSelectorDown();
                        return true;
                    }
                case Key.Up:
                    {
                        MoveSelectorUp();
                        return true;
                    }
                case Key.Return:
                    {
                        if( this.popup != null )
                        {
                            this.popup.IsOpen = false;
                        }

                        if( !String.IsNullOrEmpty( this.Text ) && InputFinished != null )
                        {
                            InputFinished( this, EventArgs.Empty );
                        }

                        return true;
                    }
                // The first Escape closes an open list; an Escape with the list closed clears the
                // text.
                case Key.Escape:
                    {
                        if( this.popup != null )
                        {
                            if( this.popup.IsOpen == true )
                            {
                                this.popup.IsOpen = false;
                            }
                            else
                            {
                                this.Text = String.Empty;
                            }
                        }
                        else
                        {
                            this.Text = String.Empty;
                        }

                        return true;
                    }
            }

            return false;
        }

        /// <summary>
        /// Вызывает код, зашитый в поле "TextChanged".
        /// </summary>
        /// <param name="e">Параметр, передаваемый при изменении текста в поле.</param>
        protected override void OnTextChanged( TextChangedEventArgs e )
        {
            base.OnTextChanged( e );

            if( changeFromKeyboard == true )
            {
                // Below the minimum length the previous matches stay in the list, but
                // CanPopupBeOpened still keeps the popup closed.
                if( this.Text.Length >= minTextLength )
                {
                    SelectAutocompleteItems( this.Text );
                }

                popup.IsOpen = CanPopupBeOpened();
 
                // Обновление строки поиска.
                originalSearchQuery = this.Text;
            }
        }

        #endregion

        /// <summary>
        /// Событие, возникающее после окончания ввода.
        /// </summary>
        public event EventHandler InputFinished;

        #region Constructors

        /// <summary>
        /// Конструктор класса AutocompleteTextBox.
        /// </summary>
        public AutocompleteTextBox()
            : base()
        {
            AcceptsReturn = true;
            AcceptsTab = false;
            lbAutocompleteItems = new ListBox();
            popup = new Popup();
            popup.PlacementTarget = this;
            popup.Placement = PlacementMode.Bottom;
            popup.Opened += new EventHandler( popup_Opened );
            popup.PopupAnimation = PopupAnimation.None;
            popup.HorizontalAlignment = HorizontalAlignment.Stretch;
            popup.StaysOpen = false;
            popup.MaxHeight = 100;
            popup.Child = lbAutocompleteItems;
        }
 
        #endregion

        /// <summary>
        /// Заполняет выпадающий список автодополнения.
        /// </summary>
        /// <param name="substring">Подстрока для поиска в элементах списка автодополнения.</param>
        private void SelectAutocompleteItems( String substring )
        {
            if( this.AutocompleteItems != null )
            {
                if( AutocompleteItems.Count > 0 )
                {
                    // Replaces any other ItemsSource so the cast below always succeeds.
                    if( lbAutocompleteItems.ItemsSource == null || (lbAutocompleteItems.ItemsSource is ObservableCollection<ListBoxItem>) == false )
                    {
                        lbAutocompleteItems.ItemsSource = new ObservableCollection<ListBoxItem>();
                    }

                    ObservableCollection<ListBoxItem> collection = (ObservableCollection<ListBoxItem>)lbAutocompleteItems.ItemsSource;
                    collection.Clear();

                    foreach( String s in this.AutocompleteItems )
                    {
                        // Only entries that start with the query are listed; the loop below bolds
                        // every occurrence, not just the prefix.
                        if( s.ToUpper().StartsWith( substring.ToUpper() ) == true )
                        {
                            ListBoxItem lbi = new ListBoxItem();
                            lbi.MouseLeftButtonUp += new MouseButtonEventHandler( ListViewItem_MouseLeftButtonUp );
                            lbi.MouseEnter += new MouseEventHandler( ListViewItem_MouseEnter );
                            StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal };

                            int currentGlobalIndex = 0;
                            int currentLocalIndex = 0;

                            // The prefix is emitted as a bold piece first, and the search for
                            // further occurrences resumes after it.
                            if( s.StartsWith( substring, StringComparison.InvariantCultureIgnoreCase ) == true )
                            {
                                sp.Children.Add( CreateTextBlock( s.Substring( 0, substring.Length ), true ) );
                                currentLocalIndex = substring.Length;
                            }

                            // Splits the entry into alternating plain and bold pieces. For "abcab"
                            // and query "ab": bold "ab", then plain "c", then bold "ab".
                            do
                            {
                                currentGlobalIndex = s.IndexOf( substring, currentLocalIndex, StringComparison.InvariantCultureIgnoreCase );

                                if( currentGlobalIndex != -1 )
                                {
                                    sp.Children.Add( CreateTextBlock( s.Substring( currentLocalIndex, currentGlobalIndex - currentLocalIndex ), false ) );
                                    sp.Children.Add( CreateTextBlock( s.Substring( currentGlobalIndex, substring.Length ), true ) );
                                }
                                else
                                {
                                    if( currentLocalIndex < s.Length )
                                    {
                                        sp.Children.Add( CreateTextBlock( s.Substring( currentLocalIndex ), false ) );
                                    }
                                }

                                // When no match is found this goes negative, but the loop
                                // condition ends the loop before that value is used.
                                currentLocalIndex = currentGlobalIndex + substring.Length;
                            }
                            while( currentGlobalIndex != -1 && substring.Length > 0 );

                            lbi.Content = sp;
                            collection.Add( lbi );
                        }
                    }
                }
            }
        }

        #region Техническая реализация StackPanel-а

        /// <summary>
        /// Преобразует выделенные StackPanel-ом элементы в строку и возвращает итоговый результат.
        /// </summary>
        /// <param name="panelContainer">Контрол, содержащий StackPanel.</param>
        /// <returns>Строковое представление контрола.</returns>
        private String BuildString( object panelContainer )
        {
            // Anything other than a ListBoxItem, including null when nothing is selected, gives an
            // empty string.
            if( (panelContainer is ListBoxItem) == false )
            {
                return String.Empty;
            }

            StackPanel stackPanelControl = ((ListBoxItem)panelContainer).Content as StackPanel;

            if( stackPanelControl == null )
            {
                return String.Empty;
            }

            String result = String.Empty;

            foreach( Object oElement in stackPanelControl.Children )
            {
                result += (oElement is TextBlock) ? ((TextBlock)oElement).Text : String.Empty;
            }

            return result;
        }

        /// <summary>
        /// Создает контрол TextBlock со строго заданными параметрами.
        /// </summary>
        /// <param name="textString">Текст, отображаемый на контроле.</param>
        /// <param name="isBold">True - для выделения жирным шрифтом, иначе - false.</param>
        /// <returns>Сформированный контрол TextBlock.</returns>
        private TextBlock CreateTextBlock( String textString, Boolean isBold )
        {
            return new TextBlock() { Text = textString, FontWeight = isBold ? FontWeights.UltraBlack : FontWeights.UltraLight, Padding = new Thickness( 0 ), Margin = new Thickness( 0 ) };
        }

        #endregion

        #region Движения по списку

        /// <summary>
        /// Перемещает selector в выпадающем списке вниз на одну строку.
        /// </summary>
        private void MoveSelectorDown()
        {
            popup.IsOpen = CanPopupBeOpened();

            if( popup.IsOpen == true )
            {
                // Moving down from the last item clears the selection and restores the typed
                // query, so the cycle passes through the original text.
                if( lbAutocompleteItems.SelectedIndex == lbAutocompleteItems.Items.Count - 1 )
                {
                    lbAutocompleteItems.SelectedIndex = -1;
                    this.Text = originalSearchQuery;
                    return;
                }

                lbAutocompleteItems.SelectedIndex++;
                lbAutocompleteItems.ScrollIntoView( lbAutocompleteItems.SelectedItem );
                this.Text = this.BuildString( lbAutocompleteItems.SelectedItem );
            }
        }

        /// <summary>
        /// Перемещает selector в выпадающем списке вверх на одну строку.
        /// </summary>
        private void MoveSelectorUp()
        {
            popup.IsOpen = CanPopupBeOpened();

            if( popup.IsOpen == true )
            {
                // Moving up with nothing selected wraps to the last item.
                if( lbAutocompleteItems.SelectedIndex == -1 )
                {
                    lbAutocompleteItems.SelectedIndex = lbAutocompleteItems.Items.Count - 1;
                    lbAutocompleteItems.ScrollIntoView( lbAutocompleteItems.SelectedItem );
                    this.Text = this.BuildString( lbAutocompleteItems.SelectedItem );
                    return;
                }

                lbAutocompleteItems.SelectedIndex--;

                // Moving up from the first item leaves nothing selected, so the typed query is
                // restored.
                if( lbAutocompleteItems.SelectedIndex == -1 )
                {
                    this.Text = originalSearchQuery;
                    return;
                }

                lbAutocompleteItems.ScrollIntoView( lbAutocompleteItems.SelectedItem );
                this.Text = this.BuildString( lbAutocompleteItems.SelectedItem );
            }
        }

        #endregion

        /// <summary>
        /// Проверяет можно ли открыть выпадающее меню автодополнения.
        /// </summary>
        /// <returns>True - если можно открыть выпадающее меню, иначе - false.</returns>
        private Boolean CanPopupBeOpened()
        {
            // Requires at least one match and text of the minimum length.
            return (popup != null) ? ((lbAutocompleteItems.Items.Count > 0) && (this.Text.Length >= minTextLength)) : false;
        }
    }
}
