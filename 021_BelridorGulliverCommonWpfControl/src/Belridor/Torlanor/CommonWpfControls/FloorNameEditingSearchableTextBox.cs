/*
 * Extends SearchableTextBox by appending two rows to its popup grid in the constructor: a
 * clickable text entry that runs AddNewFloorCommand with the typed text, and a checkbox that flips
 * ApplyToAll. The base selection handler is detached, so a result is committed on left mouse-up
 * instead. Mouse capture keeps the popup open while the header, popup or checkbox are clicked, and
 * the outside-click override releases capture and closes the popup. Committing typed text selects
 * the first search result when its value matches ignoring case. Otherwise the text goes to
 * CommitTextCommand, and in both cases the box text is then reset to SearchText.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class FloorNameEditingSearchableTextBox : SearchableTextBox
    {
        /// <summary>
        ///<see cref="FrameworkPropertyMetadata"/> that represents whether an edit applies to all items.
        ///</summary>
        public static readonly DependencyProperty ApplyToAllProperty = DependencyProperty.Register(nameof(ApplyToAll), typeof(bool), typeof(FloorNameEditingSearchableTextBox));

        /// <summary>
        /// No metadata is given at registration, so the value starts as false and has no change
        /// callback. The checkbox follows it through a one-way binding made in the constructor.
        /// </summary>
        public bool ApplyToAll
        {
            get => (bool)GetValue(ApplyToAllProperty);
            set => SetValue(ApplyToAllProperty, value);
        }

        /// <summary>
        /// The command receives the current search box text as its parameter. When it is null,
        /// clicking the add-new-floor entry does nothing and the popup stays open.
        /// </summary>
        public static readonly DependencyProperty AddNewFloorCommandProperty = DependencyProperty.Register(nameof(AddNewFloorCommand), typeof(ICommand), typeof(FloorNameEditingSearchableTextBox));
        public ICommand AddNewFloorCommand
        {
            get => (ICommand)GetValue(AddNewFloorCommandProperty);
            set => SetValue(AddNewFloorCommandProperty, value);
        }

        ///<summary>
        /// Search header is the display text on top of Search textbox
        ///</summary>
        public static readonly DependencyProperty SearchHeaderProperty = DependencyProperty.Register(nameof(SearchHeader), typeof(string), typeof(FloorNameEditingSearchableTextBox));

        ///<summary>
        /// Search Header string
        ///</summary>
        public string SearchHeader
        {
            get => (string)GetValue(SearchHeaderProperty);
            set => SetValue(SearchHeaderProperty, value);
        }

        /// <summary>
        ///<see cref="FloorNameEditingSearchableTextBox"/> constructor
        ///</summary>
        public FloorNameEditingSearchableTextBox()
        {
            // The order matters because each helper appends a row and puts its element in the last
            // row, so the add-new-floor entry sits above the checkbox. PopupGrid must already
            // exist when the constructor body runs.
            AddNewFloorCommandButton();
            AddCheckBoxForApplyToAllCommand();
        }

        protected override void InitializeEventHandlers()
        {
            base.InitializeEventHandlers();
            // With the base SelectionChanged handler removed, moving the list selection alone no
            // longer runs the base reaction. A pick is committed by the left mouse-up handler
            // instead.
            this.SearchResultListBox.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.SearchResultListBox_SelectionChanged);
            this.SearchTextBox.PreviewKeyUp += new KeyEventHandler(this.SearchTextBox_PreviewKeyUp);
            this.SearchResultPopup.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.SearchResultPopup_PreviewMouseRightButtonUp);
            this.SearchResultListBox.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(this.SearchResultListBox_PreviewMouseLeftButtonUp);
            this.SearchHeaderTextBox.PreviewMouseUp += new MouseButtonEventHandler(this.SearchHeaderTextBox_PreviewMouseUp);
            this.SearchHeaderTextBox.PreviewMouseDown += new MouseButtonEventHandler(this.SearchHeaderTextBox_PreviewMouseDown);
        }
        protected override void SetStyle()
        {
            // FindResource throws if the key is missing, and the "as" cast yields null if the
            // resource is not a SolidColorBrush.
            this.PopupGrid.Background = FindResource("PlainBackgroundBrush") as SolidColorBrush;
            this.SearchResultListBox.Background = FindResource("PlainBackgroundBrush") as SolidColorBrush;
            this.SearchTextBox.Background = FindResource("PlainBackgroundBrush") as SolidColorBrush;
        }

        #region Event Handlers

        private void SearchTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only the arrow keys are routed here, on key-up. All other keys are left to the base
            // handlers.
            if (e.Key == Key.Down)
            {
                SearchTextBox_KeyEventHelper_Down(sender, e);
            }
            else if (e.Key == Key.Up)
            {
                SearchTextBox_KeyEventHelper_Up(sender, e);
            }
        }

        private void SearchResultListBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click commits only when an item is selected.
            if (null != SelectedItem)
            {
                SetTextAndHide();
                CloseSearchResultPopup();
            }
        }

        private void SearchResultPopup_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Right-clicks in the popup are marked handled so they don't reach the list, and mouse
            // capture is retaken if it was lost.
            GetMouseEventsOnClick(sender, e);
        }

        protected override void SearchTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus while the popup is open does not close it. The control captures the
            // mouse instead, so the next click can be handled by the control.
            if (!IsMouseCaptured && SearchResultPopup.IsOpen)
            {
                CaptureMouseEvents();
            }
        }

        protected override void HandleClickOutsideOfControl(object sender, MouseButtonEventArgs e)
        {
            // Capture is released first and always, even when the popup is already closed.
            ReleaseMouseCapture();
            if (SearchResultPopup.IsOpen)
            {
                CloseSearchResultPopup();
            }
        }

        private void SearchHeaderTextBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            GetMouseEventsOnClick(sender, e);
        }

        private void SearchHeaderTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            GetMouseEventsOnClick(sender, e);
        }

        private void GetMouseEventsOnClick(object sender, MouseButtonEventArgs e)
        {
            // Capture is taken only if it is not already held. Marking the event handled keeps the
            // header's own mouse handling from seeing the click.
            if (!(IsMouseCaptured))
            {
                CaptureMouseEvents();
            }
            e.Handled = true;
        }


        protected override void SearchTextBox_KeyEventHelper_Escape(object sender, KeyEventArgs e)
        {
            // Clearing the list selection means the next time the popup opens, no result is
            // highlighted.
            CloseSearchResultPopup();
            this.SearchResultListBox.SelectedItem = null;
        }

        private void ClosePopupIfNeeded(object sender, KeyEventArgs e)
        {
            // This handler is attached only to the checkbox. Escape, system keys, Tab and
            // Shift-Tab close through the false overload, while Enter uses the default one; what
            // the argument changes is set by the base class.
            if (e.Key == Key.Escape || e.Key == Key.System || e.Key == Key.Tab || e.Key == Key.OemBackTab)
            {
                CloseSearchResultPopup(false);
            }
            else if (e.Key == Key.Enter)
            {
                CloseSearchResultPopup();
            }
        }

        private void AddNewFloorCommandButton()
        {
            AddNewRowInPopupGrid();

            // The 0.5 bottom border draws a thin separator line under the row.
            var addNewFloorBorder = new Border
            {
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFABADB3")),
            };

            var textBlock = new TextBlock()
            {
                Text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringAddNewFloor_StrText, null),
                Foreground = FindResource("SlidingToggleButtonBackgroundBrush") as SolidColorBrush,
                Padding = new Thickness(4, 5, 5, 5),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 0, 0, 0),
                TextAlignment = TextAlignment.Left,
                MinHeight = 20,
                MinWidth = 60,
                Background = new SolidColorBrush(Colors.Transparent),
            };
            // The entry acts as a button only on left mouse-up. It cannot be reached or activated
            // from the keyboard.
            textBlock.MouseLeftButtonUp += AddNewFloorButtonCommand;
            textBlock.Cursor = Cursors.Hand;
            addNewFloorBorder.Child = textBlock;
            AddElementInGrid(addNewFloorBorder);
        }
        private void AddCheckBoxForApplyToAllCommand()
        {
            AddNewRowInPopupGrid();
            var applyToAllBorder = new Border
            {
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFABADB3")),
                Padding = new Thickness(4, 5, 3, 5),
            };

            var textBlock = new TextBlock()
            {
                Text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringApplyToAll_FloorEditing, null),
                Foreground = FindResource("DefaultTextForegroundBrush") as SolidColorBrush,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 0, 0, 0),
                TextAlignment = TextAlignment.Left,
                MinHeight = 20,
                MaxWidth = 140,
            };
            // Clicking toggles the checkbox's own IsChecked and also runs the command that flips
            // ApplyToAll. A one-way binding keeps the checkbox in step with ApplyToAll when it
            // is changed from elsewhere.
            var checkBox = new CheckBox()
            {
                MinHeight = 20,
                MinWidth = 20,
                Content = textBlock,
                Command = new DelegateCommand<object>(ToogleCommitForSiblingItems),
                IsChecked = ApplyToAll
            };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(ApplyToAll)) { Source = this, Mode = BindingMode.OneWay });
            checkBox.PreviewKeyUp += new KeyEventHandler(this.ClosePopupIfNeeded);
            applyToAllBorder.Child = checkBox;
            AddElementInGrid(applyToAllBorder);
        }

        private void ToogleCommitForSiblingItems(object obj)
        {
            // The property is flipped rather than read from the checkbox, and the command
            // parameter is ignored. Capture is then retaken so that outside clicks still reach the
            // control while the popup stays open.
            ApplyToAll = !ApplyToAll;
            if (!IsMouseCaptured && SearchResultPopup.IsOpen)
            {
                CaptureMouseEvents();
            }
        }

        protected override void SearchTextBox_CommitText()
        {
            // Only the first result is checked. For example, typing "level 2" when
            // searchResults[0].Value is "Level 2" compares equal ignoring case, so its Key becomes
            // SelectedItem. Typing "Level 3", or having no results at all, takes the command path
            // with "Level 3".
            if (searchResults.Count > 0 && string.Compare(searchResults[0].Value, SearchTextBox.Text, true) == 0)
            {
                SelectedItem = searchResults[0].Key;
                // Both branches replace the typed text with SearchText, so the box shows that
                // value after a commit rather than what was typed.
                SearchTextBox.Text = SearchText;
            }
            else
            {
                if (CommitTextCommand != null)
                {
                    CommitTextCommand.Execute(SearchTextBox.Text);
                }
                // When CommitTextCommand is null, the typed text is dropped and nothing else
                // happens.
                SearchTextBox.Text = SearchText;
            }
        }

        #endregion

        #region Private Methods

        private void AddNewRowInPopupGrid()
        {
            var extraRow = new RowDefinition();
            // Auto height lets the row size itself to the element placed in it.
            extraRow.Height = GridLength.Auto;
            PopupGrid.RowDefinitions.Add(extraRow);
        }

        private void AddElementInGrid(UIElement element)
        {
            // The element always goes into the last row, so this must follow AddNewRowInPopupGrid.
            // For example, a grid with two rows gets a third, and the element goes into row index
            // 2.
            Grid.SetRow(element, PopupGrid.RowDefinitions.Count - 1);
            PopupGrid.Children.Add(element);
        }

        private void AddNewFloorButtonCommand(object sender, MouseButtonEventArgs e)
        {
            // The popup closes only when a command is bound and has been executed.
            if (AddNewFloorCommand != null)
            {
                AddNewFloorCommand.Execute(SearchTextBox.Text);
                CloseSearchResultPopup(false);
            }
        }
        #endregion
    }
}
