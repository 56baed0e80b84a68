/*
 * Lets the user pick an Area from a flat list or choose a separate "current item" entry, and
 * exposes the choice through dependency properties. Clicking a list row clears
 * IsCurrentItemSelected and sets SelectedArea to that row's Area. Clicking the current-item text
 * sets IsCurrentItemSelected, whose change callback then sets SelectedArea to null, so at most one
 * of the two selections is active. When the DataContext becomes null, ItemsSource is cleared.
 */
using Belridor.Gulliver.DomainObjects;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for AreaComboBox.xaml
    /// </summary>
    public partial class AreaComboBox : UserControl
    {
        /// <summary>
        /// Registered without metadata, so it defaults to false and a change runs no callback.
        /// </summary>
        public static readonly DependencyProperty IsCurrentItemVisibleProperty = DependencyProperty.Register("IsCurrentItemVisible",
                                                                                                            typeof(bool),
                                                                                                            typeof(AreaComboBox));

        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register("HeaderText",
                                                                                                   typeof(string),
                                                                                                   typeof(AreaComboBox));

        /// <summary>
        /// Holds the chosen Area; the IsCurrentItemSelected callback sets it to null whenever that
        /// flag becomes true.
        /// </summary>
        public static readonly DependencyProperty SelectedAreaProperty = DependencyProperty.Register("SelectedArea",
                                                                                                     typeof(Area),
                                                                                                     typeof(AreaComboBox));

        /// <summary>
        /// Untyped so any sequence can be bound; it is reset to null when the DataContext is
        /// cleared.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
                                                                                                    typeof(IEnumerable),
                                                                                                    typeof(AreaComboBox));

        /// <summary>
        /// The only property in this class with a change callback, which keeps the current item and
        /// SelectedArea from both being chosen.
        /// </summary>
        public static readonly DependencyProperty IsCurrentItemSelectedProperty = DependencyProperty.Register("IsCurrentItemSelected",
                                                                                                              typeof(bool),
                                                                                                              typeof(AreaComboBox), new UIPropertyMetadata(new PropertyChangedCallback(IsCurrentAreaSelected_PropertyChangedCallBack)));

        public static readonly DependencyProperty CurrentItemTextProperty = DependencyProperty.Register("CurrentItemText",
                                                                                                        typeof(string),
                                                                                                        typeof(AreaComboBox));


        /// <summary>
        /// Initializes a new instance of the AreaComboBox class.
        /// </summary>
        public AreaComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CurrentItemText
        /// </summary>
        public string CurrentItemText
        {
            get { return (string)GetValue(CurrentItemTextProperty); }
            set { SetValue(CurrentItemTextProperty, value); }
        }


        public bool IsCurrentItemVisible
        {
            get { return (bool)GetValue(IsCurrentItemVisibleProperty); }
            set { SetValue(IsCurrentItemVisibleProperty, value); }
        }

        public Area SelectedArea
        {
            get { return (Area)GetValue(SelectedAreaProperty); }
            set { SetValue(SelectedAreaProperty, value); }
        }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool IsCurrentItemSelected
        {
            get { return (bool)GetValue(IsCurrentItemSelectedProperty); }
            set { SetValue(IsCurrentItemSelectedProperty, value); }
        }

        private static void SelectedArea_PropertyChangedCallBack(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            AreaComboBox areaComboBox = o as AreaComboBox;
            if (e.NewValue != null)
            {
                areaComboBox.SelectedArea = (Area)e.NewValue;
            }
        }

        /// <summary>
        /// Reacts only to the flag turning true, by clearing SelectedArea. Turning it false leaves
        /// SelectedArea as it is, so a list click must supply the new area itself.
        /// </summary>
        private static void IsCurrentAreaSelected_PropertyChangedCallBack(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on AreaComboBox, so the cast always yields this
            // control.
            AreaComboBox areaComboBox = o as AreaComboBox;
            if (areaComboBox.IsCurrentItemSelected)
                areaComboBox.SelectedArea = null;
        }


        /// <summary>
        /// Handles the tunnelling preview of a mouse press. For a ListBoxItem sender it records
        /// that row's Area and marks the row selected. For any other sender it only swallows
        /// right-button presses.
        /// </summary>
        private void AreaItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Cleared before the sender is checked, so even a press that selects no row drops the
            // current-item choice.
            IsCurrentItemSelected = false;
            ListBoxItem item = sender as ListBoxItem;
            if (item != null)
            {
                // If the row's DataContext is not an Area, this sets SelectedArea to null.
                SelectedArea = item.DataContext as Area;
                item.IsSelected = true;
            }
            else
            {
                // Left and middle presses on a non-row sender pass through untouched; only right
                // presses are marked handled.
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    e.Handled = true;
                }
            }
        }

        // finds parent from visual tree of the child
        private T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Moves up one visual parent per call and returns the nearest ancestor of type T. The
            // starting element itself is never tested.
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            if (parent is T) return parent as T;
            else return FindParent<T>(parent);
        }

        /// <summary>
        /// Only raises the flag; its change callback then clears SelectedArea.
        /// </summary>
        private void CurrentArea_Selected()
        {
            IsCurrentItemSelected = true;
        }

        /// <summary>
        /// Pressing the current-item text selects the current entry regardless of which mouse
        /// button is used.
        /// </summary>
        private void CurrentAreaTextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CurrentArea_Selected();
        }

        /// <summary>
        /// The base call runs first so normal property handling is preserved. ItemsSource is reset
        /// only when the new DataContext is null, not on every DataContext change.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property.Name == "DataContext" && e.NewValue == null) {
                this.ItemsSource = null;
            }
        }
        /// <summary>
        /// Selects all text when gets focused in headertext textbox
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void headerText_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }


    }
}
