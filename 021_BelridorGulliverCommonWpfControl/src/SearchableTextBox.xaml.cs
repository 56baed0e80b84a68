/*
 * Implements a type-ahead search box. Typing, focus and key presses send the inner TextBox's text
 * to the search provider, and the provider's results refill the SearchResults collection that the
 * popup's list box shows. Arrow keys move the list box selection. Enter, Escape, Tab, focus loss
 * and a click outside all go through CloseSearchResultPopup, which can run CommitTextCommand and
 * clear the box. While the popup is open the control captures the mouse over its subtree so that a
 * click elsewhere can be seen and close the popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.CommonWpfControls
{
    public partial class SearchableTextBox
    {
        public static readonly DependencyProperty MovesFocusProperty = DependencyProperty.Register("MovesFocus",
            typeof(bool),
            typeof(SearchableTextBox),
            new UIPropertyMetadata(true));

        public bool MovesFocus
        {
            get { return (bool)GetValue(MovesFocusProperty); }
            set { SetValue(MovesFocusProperty, value); }
        }

        /// <summary>
        /// Binds two-way by default and updates on every change. The XAML binds the list box's
        /// SelectedItem to it, so a selection made with the arrow keys or the mouse flows here and
        /// the callback copies the item's text into the box.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem",
                typeof(object),
                typeof(SearchableTextBox),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                        SelectedItemProperty_PropertyChanged, null, true, UpdateSourceTrigger.PropertyChanged));

        /// <summary>
        /// Runs on every change, including a reset to null. In that case SetTextAndHide does
        /// nothing, because the list box then has no selection either.
        /// </summary>
        private static void SelectedItemProperty_PropertyChanged(DependencyObject d,
              DependencyPropertyChangedEventArgs e)
        {
            SearchableTextBox mySelf = d as SearchableTextBox;
            if (mySelf != null)
            {
                mySelf.SetTextAndHide();
            }
        }

        public object SelectedItem
        {
            get { return (object)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public TextBox TextBoxPart
        {
            get { return this.SearchTextBox; }
        }

        /// <summary>
        /// PreviewTextInput uses it so that the carriage return from an Enter keystroke does not
        /// open the popup.
        /// </summary>
        private const char CARRIAGE_RETURN_KEY = '\r';

        /// <summary>
        /// Cached copy of SearchDataProvider, written only by SearchDataProvider_Changed. DoSearch
        /// reads this field, not the dependency property.
        /// </summary>
        private ISearchDataProvider searchResultProvider = null;

        public static readonly DependencyProperty SearchTextLostFocusCommandProperty =
            DependencyProperty.Register("SearchTextLostFocusCommand",
                typeof(ICommand),
                typeof(SearchableTextBox),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                        null, null, true, UpdateSourceTrigger.PropertyChanged));

        public ICommand SearchTextLostFocusCommand
        {
            get { return (ICommand)GetValue(SearchTextLostFocusCommandProperty); }
            set { SetValue(SearchTextLostFocusCommandProperty, value); }
        }

        /// <summary>
        /// Filled by PerformSearchOperation. Each pair's Key is what CommitTextCommand receives,
        /// and its Value is the text compared with the typed text when nothing is selected.
        /// </summary>
        protected readonly ObservableCollection<KeyValuePair<object, string>> searchResults = new ObservableCollection<KeyValuePair<object, string>>();

        /// <summary>
        /// The XAML binds the inner TextBox's Text to this two-way with a PropertyChanged trigger,
        /// so it changes on each keystroke.
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register("SearchText",
            typeof(string),
            typeof(SearchableTextBox),
            new FrameworkPropertyMetadata(string.Empty,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsMeasure,
                new PropertyChangedCallback(SearchTextProperty_PropertyChanged), null, true, UpdateSourceTrigger.PropertyChanged));

        /// <summary>
        /// Takes the mouse capture again on a text change while the popup is open, so an outside
        /// click still closes the popup if capture had been released.
        /// </summary>
        private static void SearchTextProperty_PropertyChanged(
              DependencyObject d,
              DependencyPropertyChangedEventArgs e)
        {
            SearchableTextBox t = d as SearchableTextBox;
            if (!t.IsMouseCaptured && t.SearchResultPopup.IsOpen)
            {
                t.CaptureMouseEvents();
            }
        }

        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        /// <summary>
        /// Executed by SearchTextBox_CommitText with the key of the selected or exactly matching
        /// result, or with null when there is neither.
        /// </summary>
        public static readonly DependencyProperty CommitTextCommandProperty = DependencyProperty.Register("CommitTextCommand",
            typeof(ICommand),
            typeof(SearchableTextBox));

        public ICommand CommitTextCommand
        {
            get { return (ICommand)GetValue(CommitTextCommandProperty); }
            set { SetValue(CommitTextCommandProperty, value); }
        }

        /// <summary>
        /// When true, a search with no results, or Backspace in an already empty box, closes the
        /// popup instead of leaving it open and empty. The default is false.
        /// </summary>
        public static readonly DependencyProperty ShouldCloseWhenNoResultFoundProperty = DependencyProperty.Register("ShouldCloseWhenNoResultFound",
            typeof(bool),
            typeof(SearchableTextBox));

        public bool ShouldCloseWhenNoResultFound
        {
            get { return (bool)GetValue(ShouldCloseWhenNoResultFoundProperty); }
            set { SetValue(ShouldCloseWhenNoResultFoundProperty, value); }
        }

        public static readonly DependencyProperty IsSearchPopupOpenProperty =
            DependencyProperty.Register("IsSearchPopupOpen",
                typeof(bool),
                typeof(SearchableTextBox),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsMeasure,
                        new PropertyChangedCallback(PopupVisibilty_PropertyChanged),
                            null, true, UpdateSourceTrigger.PropertyChanged));

        /// <summary>
        /// Opening through this property only sets the Popup's IsOpen. Unlike OpenSearchPopup, it
        /// does not set the vertical offset or capture the mouse.
        /// </summary>
        private static void PopupVisibilty_PropertyChanged(DependencyObject d,
              DependencyPropertyChangedEventArgs e)
        {
            SearchableTextBox textbox = d as SearchableTextBox;
            if (textbox is not null)
            {
                textbox.SearchResultPopup.IsOpen = textbox.IsSearchPopupOpen;
            }
        }

        public bool IsSearchPopupOpen
        {
            get { return (bool)GetValue(IsSearchPopupOpenProperty); }
            set { SetValue(IsSearchPopupOpenProperty, value); }
        }

        public ObservableCollection<KeyValuePair<object, string>> SearchResults
        {
            get { return searchResults; }
        }

        public static readonly DependencyProperty SearchDataProviderProperty =
            DependencyProperty.Register("SearchDataProvider",
                typeof(ISearchDataProvider),
                typeof(SearchableTextBox),
                new UIPropertyMetadata(null, SearchDataProvider_Changed));

        public ISearchDataProvider SearchDataProvider
        {
            get { return (ISearchDataProvider)GetValue(SearchDataProviderProperty); }
            set { SetValue(SearchDataProviderProperty, value); }
        }

        private static void SearchDataProvider_Changed(DependencyObject d,
              DependencyPropertyChangedEventArgs e)
        {
            SearchableTextBox serachableTextBox = d as SearchableTextBox;
            serachableTextBox.searchResultProvider = e.NewValue as ISearchDataProvider;
        }

        /// <summary>
        /// Search result
        /// </summary>
        /// <param name="searchString">user typed search string</param>
        /// <returns>SearchResult with search string and search result buckets</returns>
        protected SearchResult DoSearch(string searchString)
        {
            // Returns an empty result when no provider is set or the search string is null or
            // empty, so callers can always enumerate Results. The DataContext goes to the provider
            // along with the string. For example, focusing an empty box gives zero results.
            if (searchResultProvider is not null && !string.IsNullOrEmpty(searchString))
            {
                return searchResultProvider.DoSearch(searchString, DataContext);
            }
            return new SearchResult() { SearchTerm = string.Empty, Results = new Dictionary<object, string>() };
        }

        /// <summary>
        /// Reads and writes the list box's own DisplayMemberPath. SetTextAndHide and the Backspace
        /// handler read this property from the selected item by reflection. When it is empty they
        /// fall back to ToString, which for a KeyValuePair item gives text such as "[key, value]".
        /// </summary>
        public string DisplayMemberPath
        {
            get { return this.SearchResultListBox.DisplayMemberPath; }
            set { this.SearchResultListBox.DisplayMemberPath = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged is not null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Handlers and styles are applied after InitializeComponent because both use the named
        /// parts that it creates.
        /// </summary>
        public SearchableTextBox()
        {
            this.InitializeComponent();
            InitializeEventHandlers();
            SetStyle();
        }

        /// <summary>
        /// The list box is set to single selection because committing casts one SelectedItem to a
        /// KeyValuePair.
        /// </summary>
        protected virtual void InitializeEventHandlers()
        {
            this.SearchTextBox.PreviewKeyDown += SearchTextBox_PreviewKeyDown;
            this.SearchTextBox.PreviewTextInput += SearchTextBox_PreviewTextInput;
            this.SearchTextBox.TextChanged += SearchTextBox_TextChanged;
            this.SearchTextBox.GotFocus += SearchTextBox_GotFocus;
            this.SearchTextBox.LostFocus += SearchTextBox_LostFocus;
            this.SearchTextBox.LayoutUpdated += SearchTextBox_LayoutUpdated;

            this.SearchResultListBox.SelectionMode = SelectionMode.Single;
            this.SearchResultListBox.SelectionChanged += SearchResultListBox_SelectionChanged;
        }

        /// <summary>
        /// FindResource throws when a key is not found in scope, so these three resources must be
        /// reachable from where the control is placed.
        /// </summary>
        protected virtual void SetStyle()
        {
            SearchTextBox.BorderThickness = new Thickness(0);
            this.SearchTextBox.Style = this.FindResource("LargeTextBoxStyle") as Style;
            this.SearchTextBox.CaretBrush = this.FindResource("CaretBrushForTextBox") as SolidColorBrush;
            this.SearchTextBox.Background = new SolidColorBrush(Colors.Transparent);
            SearchResultListBox.Background = this.FindResource("PlainBackgroundBrush") as SolidColorBrush;
        }

        protected void SearchTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //Open the popup on text input except on Carriage return key
            if (!IsSearchPopupOpen &&
                !e.Text.Contains(CARRIAGE_RETURN_KEY) &&
                !string.IsNullOrEmpty(e.Text))
            {
                // Preview input arrives before the text changes, so the popup is already open when
                // TextChanged runs the search.
                OpenSearchPopup();
            }
        }

        protected void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Searches only when the box has keyboard focus and the list has no selection. As a
            // result, text written by SetTextAndHide for a selected item does not start a new
            // search that would wipe the selection.
            if (SearchTextBox.IsKeyboardFocusWithin && SearchResultListBox.SelectedIndex == -1)
            {
                PerformSearchOperation();
                if (searchResults.Count == 0 && ShouldCloseWhenNoResultFound)
                {
                    // Closes without committing or clearing, so the typed text stays for further
                    // editing.
                    CloseSearchResultPopup(updateChanges: false, clearTextBox: false);
                }
                else if (!SearchResultPopup.IsOpen)
                {
                    OpenSearchPopup();
                }
                // OpenSearchPopup already captures the mouse. This also covers a popup that was
                // opened some other way, such as through IsSearchPopupOpen.
                if (!IsMouseCaptured && SearchResultPopup.IsOpen)
                {
                    CaptureMouseEvents();
                }
            }
        }

        /// <summary>
        /// Preview handling sees keys before the TextBox does. No case sets e.Handled, so Up, Down
        /// and Back still reach the TextBox afterwards.
        /// </summary>
        protected virtual void SearchTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Tab:
                case Key.Escape:
                case Key.System:
                case Key.OemBackTab:
                    // Key.System covers Alt combinations. These keys close without committing, and
                    // because clearTextBox defaults to true, the text is cleared and keyboard
                    // focus is dropped.
                    SearchTextBox_KeyEventHelper_Escape(sender, e);
                    break;
                case Key.Enter:
                    // Enter first copies the selected item's text into the box, then closes with
                    // both commit and clear.
                    SetTextAndHide();
                    CloseSearchResultPopup();
                    break;
                case Key.Down:
                    SearchTextBox_KeyEventHelper_Down(sender, e);
                    break;
                case Key.Up:
                    SearchTextBox_KeyEventHelper_Up(sender, e);
                    break;
                case Key.Back:
                    SearchTextBox_KeyEventHelper_Back(sender, e);
                    break;
                default:
                    break;
            }
        }

        protected virtual void SearchTextBox_KeyEventHelper_Escape(object sender, KeyEventArgs e)
        {
            CloseSearchResultPopup(updateChanges: false);
        }

        protected void SearchTextBox_KeyEventHelper_Down(object sender, KeyEventArgs e)
        {
            // Moves down and wraps. With 3 items, index 2 returns to 0, and with no selection (-1)
            // the next index is 0. With no items, -1 < -1 is false and the count is 0, so nothing
            // changes.
            if (SearchResultListBox.SelectedIndex < SearchResultListBox.Items.Count - 1)
            {
                SearchResultListBox.SelectedIndex++;
            }
            else if (SearchResultListBox.Items.Count > 0)
            {
                SearchResultListBox.SelectedIndex = 0;
            }
            SearchResultListBox.ScrollIntoView(SearchResultListBox.SelectedItem);
        }

        protected void SearchTextBox_KeyEventHelper_Up(object sender, KeyEventArgs e)
        {
            // With no selection (-1), Up goes to the last item, and with 3 items index 0 wraps to
            // 2. With no items it sets -1, which leaves nothing selected.
            if (SearchResultListBox.SelectedIndex > 0)
            {
                SearchResultListBox.SelectedIndex--;
            }
            else
            {
                SearchResultListBox.SelectedIndex = SearchResultListBox.Items.Count - 1;
            }
            SearchResultListBox.ScrollIntoView(SearchResultListBox.SelectedItem);
        }

        /// <summary>
        /// Runs before the TextBox removes a character, so an empty Text means the box was already
        /// empty. The selection is dropped only when the box text differs from the selected item's
        /// text. That lets the next TextChanged, which needs SelectedIndex -1, search again.
        /// </summary>
        private void SearchTextBox_KeyEventHelper_Back(object sender, KeyEventArgs e)
        {
            //if search bar is empty when backspace is pressed close popup
            if (SearchTextBox.Text == "")
            {
                this.SearchResultListBox.SelectedItem = null;
                if (ShouldCloseWhenNoResultFound)
                {
                    CloseSearchResultPopup(updateChanges: false);
                }
            }
            else if (this.SearchResultListBox.SelectedItem is not null)
            {
                //If selected list box item is changed using up/down arrows
                //then edit search box text to remove old selected value
                //if backspace is hit to modify value
                string selectionValue = string.IsNullOrEmpty(DisplayMemberPath) ?
                    this.SearchResultListBox.SelectedItem.ToString() :
                   this.SearchResultListBox.SelectedItem.GetType().GetProperty(DisplayMemberPath).GetValue(this.SearchResultListBox.SelectedItem, null).ToString();
                if (selectionValue != SearchTextBox.Text)
                {
                    this.SearchResultListBox.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Every focus runs a fresh search on the current text so results are ready, but it does
        /// not open the popup.
        /// </summary>
        protected void SearchTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            PerformSearchOperation();
        }

        /// <summary>
        /// Losing focus closes without committing, and because clearTextBox defaults to true, the
        /// typed text is discarded.
        /// </summary>
        protected virtual void SearchTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            CloseSearchResultPopup(updateChanges: false);
        }

        protected void SearchTextBox_LayoutUpdated(object sender, EventArgs e)
        {
            // force re-evaluation popup position
            PlacementMode currentPlacement = SearchResultPopup.Placement;
            // Setting Placement to its current value raises no change, so it is switched away and
            // back to make the Popup recompute its position after the text box's layout changes.
            SearchResultPopup.Placement = PlacementMode.Relative;
            SearchResultPopup.Placement = currentPlacement;
        }

        protected virtual void SearchResultListBox_SelectionChanged(
             object sender, RoutedEventArgs e)
        {
            // Commits only when keyboard focus is outside this control. While the box has focus,
            // arrow-key selection only shows the item's text until Enter is pressed.
            if (SelectedItem is not null && !this.IsKeyboardFocusWithin)
            {
                SetTextAndHide();
                // commit when keyboard focus is no longer within search textbox
                CloseSearchResultPopup();
            }
        }

        protected void CaptureMouseEvents()
        {
            // Releases any existing capture before capturing again. Subtree mode still delivers
            // mouse events to child elements. Registering with handledEventsToo true lets the
            // outside-click handler run even after another handler marked the event handled.
            this.ReleaseMouseCapture();
            Mouse.Capture(this, CaptureMode.SubTree);
            RemoveHandler(Mouse.PreviewMouseDownOutsideCapturedElementEvent, new MouseButtonEventHandler(HandleClickOutsideOfControl));
            AddHandler(Mouse.PreviewMouseDownOutsideCapturedElementEvent, new MouseButtonEventHandler(HandleClickOutsideOfControl), true);
        }

        protected virtual void HandleClickOutsideOfControl(object sender, MouseButtonEventArgs e)
        {
            // Releases capture, then closes without committing. The text is still cleared because
            // clearTextBox defaults to true.
            this.ReleaseMouseCapture();
            if (SearchResultPopup.IsOpen)
            {
                CloseSearchResultPopup(updateChanges: false);
            }
        }

        // clearTextBox - when selection determined

        protected void CloseSearchResultPopup(bool updateChanges = true, bool clearTextBox = true)
        {
            // Commits before clearing, because SearchTextBox_CommitText reads the selection and
            // typed text that clearing wipes out. Both flags default to true, so a call with no
            // arguments commits and clears. The Popup and IsSearchPopupOpen are both set to false
            // so the bound property stays in step.
            this.ReleaseMouseCapture();
            if (updateChanges)
            {
                SearchTextBox_CommitText();
            }
            if (clearTextBox)
            {
                SearchTextBox_ClearText();
                this.ReleaseMouseCapture();
            }
            SearchResultPopup.IsOpen = false;
            IsSearchPopupOpen = false;
        }

        protected void SearchTextBox_ClearText()
        {
            // Clears the bound property, the TextBox text and the selection. ClearFocus then takes
            // keyboard focus away from the box.
            SearchText = string.Empty;
            SearchTextBox.Text = string.Empty;
            SearchResultListBox.SelectedItem = null;
            Keyboard.ClearFocus();
        }

        protected virtual void SearchTextBox_CommitText()
        {
            if (CommitTextCommand is not null)
            {
                // Sends the selected item's Key if there is one. Otherwise it sends the first
                // result whose Value equals the typed text, ignoring case. For example, typing
                // "abc" with a result valued "ABC" sends that result's key. With no match,
                // FirstOrDefault returns a default pair whose Key is null, so the command runs
                // with null.
                if (SearchResultListBox.SelectedItem is not null)
                {
                    CommitTextCommand.Execute(((KeyValuePair<object, string>)SearchResultListBox.SelectedItem).Key);
                }
                else
                {
                    var matchItem = SearchResults.FirstOrDefault(search => search.Value.ToLower() == SearchTextBox.Text.ToLower());
                    object matchedKey = matchItem.Key;
                    CommitTextCommand.Execute(matchedKey);
                }
            }
            SearchTextBox.Text = SearchText;
        }

        private void PerformSearchOperation()
        {
            // Clears and refills the same collection instead of replacing it, because the list box
            // is bound to this instance. SelectedItem is then reset so that a selection does not
            // carry over into the new result set.
            SearchResults.Clear();
            var result = DoSearch(SearchTextBox.Text);

            result.Results.ToList().ForEach(item => searchResults.Add(item));
            this.SelectedItem = null;

            // When the UI_ADAPTATION_QSYS_LZC flag is on and there are results, the list scrolls
            // back to its first item.
            if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.UI_ADAPTATION_QSYS_LZC) && this.SearchResultListBox.Items.Count > 0)
            {
                this.SearchResultListBox.ScrollIntoView(this.SearchResultListBox.Items[0]);
            }
        }

        private void OpenSearchPopup()
        {
            // Does nothing until the popup is loaded, so earlier calls are ignored. With Relative
            // placement, a vertical offset equal to the box's height puts the list directly below
            // the text box.
            if (SearchResultPopup.IsLoaded)
            {
                SearchResultPopup.VerticalOffset = SearchTextBox.ActualHeight;
                SearchResultPopup.IsOpen = true;
                IsSearchPopupOpen = true;
                CaptureMouseEvents();
            }
        }

        protected void SetTextAndHide()
        {
            // Writes the selected item's display text into the box, using DisplayMemberPath by
            // reflection or ToString when the path is empty. The list box still has a selection at
            // this point, so the resulting TextChanged does not search again.
            if (SearchResultListBox.SelectedItem is not null && DisplayMemberPath != SearchTextBox.Text)
            {
                SearchTextBox.Text = string.IsNullOrEmpty(DisplayMemberPath) ?
                this.SearchResultListBox.SelectedItem.ToString() :
               this.SearchResultListBox.SelectedItem.GetType().GetProperty(DisplayMemberPath).GetValue(this.SearchResultListBox.SelectedItem, null).ToString();
            }
        }
    }

    /// <summary>
    /// Returned by the provider. Results maps each result key to its display text, and the order in
    /// which Results enumerates becomes the order of the list.
    /// </summary>
    public struct SearchResult
    {
        public string SearchTerm { get; set; }
        public Dictionary<object, string> Results { get; set; }

    }
}
