/*
 * Presents a combo box whose drop-down is an area tree, topped by an optional header row that
 * stands for a new area, and exposes the choice through dependency properties. Mouse handlers on
 * tree items write SelectedArea and clear IsNewCanvasAreaSelected. A click on the header row sets
 * IsNewCanvasAreaSelected, whose callback clears SelectedArea, so a picked area and the new-area
 * choice are never both held after a click. AllowLeafSelectionOnly splits the work between the
 * mouse-down handler, which then selects only leaves, and the mouse-up handler, which expands or
 * collapses parents instead. The editable text box shows HeaderText and can take focus with its
 * text selected, and closing the drop-down raises the bubbling PopupClosed event.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for AreaTreeEditableComboBox.xaml
    /// </summary>
    public partial class AreaTreeEditableComboBox: UserControl
    {
        #region Public Dependency Properties

        /// <summary>
        /// Bound to the Visibility of the header row in the drop-down; while false that row is
        /// collapsed and the new-area choice cannot be clicked.
        /// </summary>
        public static readonly DependencyProperty IsNewCanvasAreaVisibleProperty = 
            DependencyProperty.Register("IsNewCanvasAreaVisible", typeof(bool), typeof(AreaTreeEditableComboBox));
       
        /// <summary>
        /// Read by FocusTextBox: only when true does a focus on the editable text box also select
        /// its whole text.
        /// </summary>
        public static readonly DependencyProperty ShouldFocusHeaderTextProperty = 
            DependencyProperty.Register("ShouldFocusHeaderText", typeof(bool), typeof(AreaTreeEditableComboBox));

        /// <summary>
        /// Two-way bound to the editable text box, and shown again as the clickable header row
        /// inside the drop-down.
        /// </summary>
        public static readonly DependencyProperty HeaderTextProperty = 
            DependencyProperty.Register("HeaderText", typeof(string), typeof(AreaTreeEditableComboBox));

        /// <summary>
        /// Written by clicks on tree items with the item's Area, and set to null when the new-area
        /// choice turns on.
        /// </summary>
        public static readonly DependencyProperty SelectedAreaProperty = 
            DependencyProperty.Register("SelectedArea", typeof(Area), typeof(AreaTreeEditableComboBox));

        /// <summary>
        /// Feeds the ItemsSource of the drop-down tree; OnPropertyChanged sets it to null when
        /// DataContext becomes null.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = 
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AreaTreeEditableComboBox));

        /// <summary>
        /// Its callback clears SelectedArea whenever this becomes true.
        /// </summary>
        public static readonly DependencyProperty IsNewCanvasAreaSelectedProperty =
            DependencyProperty.Register("IsNewCanvasAreaSelected", typeof(bool), typeof(AreaTreeEditableComboBox),
                new UIPropertyMetadata(IsNewCanvasAreaSelected_PropertyChangedCallBack));

        /// <summary>
        /// When true, clicking a parent does not select it; the click toggles its expansion
        /// instead, as handled by the two item mouse handlers.
        /// </summary>
        public static readonly DependencyProperty AllowLeafSelectionOnlyProperty = 
            DependencyProperty.Register("AllowLeafSelectionOnly", typeof(bool), typeof(AreaTreeEditableComboBox));

        /// <summary>
        /// Registered under the name RemoveLeafNodeLogic, which is the name bindings and styles
        /// must use for this property.
        /// </summary>
        public static readonly DependencyProperty RemoveLeafNodeLogicConverterProperty =
            DependencyProperty.Register("RemoveLeafNodeLogic", typeof(RemoveLeafNodeLogicType),
                typeof(AreaTreeEditableComboBox));

        /// <summary>
        /// Defaults to true; when false, the template trigger makes the editable text box
        /// read-only.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty = 
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(AreaTreeEditableComboBox),
                new PropertyMetadata(true));

        public static readonly DependencyProperty AreaToBeRemovedProperty = 
            DependencyProperty.Register("AreaToBeRemoved", typeof(Area), typeof(AreaTreeEditableComboBox),
                new UIPropertyMetadata(AreaToBeRemovedProperty_PropertyChangedCallBack));

        /// <summary>
        /// Bubbles up from this control, so any ancestor can react to the drop-down closing without
        /// holding a reference to the control.
        /// </summary>
        public static readonly RoutedEvent PopupClosedEvent =
            EventManager.RegisterRoutedEvent("PopupClosed", RoutingStrategy.Bubble, 
                typeof(RoutedEventHandler), typeof(AreaTreeEditableComboBox));

        public Area AreaToBeRemoved
        {
            get
            {
                return (Area)GetValue(AreaToBeRemovedProperty);
            }
            set
            {
                SetValue(AreaToBeRemovedProperty, value);
            }
        }

        public bool IsEditable
        {
            get
            {
                return (bool)GetValue(IsEditableProperty);
            }
            set
            {
                SetValue(IsEditableProperty, value);
            }
        }

        public RemoveLeafNodeLogicType RemoveLeafNodeLogic
        {
            get
            {
                return (RemoveLeafNodeLogicType)GetValue(RemoveLeafNodeLogicConverterProperty);
            }
            set
            {
                SetValue(RemoveLeafNodeLogicConverterProperty, value);
            }
        }

        public bool AllowLeafSelectionOnly
        {
            get
            {
                return (bool)GetValue(AllowLeafSelectionOnlyProperty);
            }
            set
            {
                SetValue(AllowLeafSelectionOnlyProperty, value);
            }
        }

        public bool IsNewCanvasAreaVisible
        {
            get 
            {
                return (bool)GetValue(IsNewCanvasAreaVisibleProperty);
            }
            set
            {
                SetValue(IsNewCanvasAreaVisibleProperty, value);
            }
        }

        public bool ShouldFocusHeaderText
        {
            get
            {
                return (bool)GetValue(ShouldFocusHeaderTextProperty);
            }
            set
            {
                SetValue(ShouldFocusHeaderTextProperty, value);
            }
        }

        public Area SelectedArea
        {
            get 
            {
                return (Area)GetValue(SelectedAreaProperty);
            }
            set
            {
                SetValue(SelectedAreaProperty, value);
            }
        }

        public string HeaderText 
        {
            get
            {
                return (string)GetValue(HeaderTextProperty);
            }
            set
            {
                SetValue(HeaderTextProperty, value);
            }
        }

        public IEnumerable ItemsSource
        {
            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public bool IsNewCanvasAreaSelected
        {
            get
            {
                return (bool)GetValue(IsNewCanvasAreaSelectedProperty);
            }
            set
            {
                SetValue(IsNewCanvasAreaSelectedProperty, value);
            }
        }

        /// <summary>
        /// Routed-event wrapper: handlers are stored by the element's routed-event system, not in a
        /// delegate field.
        /// </summary>
        public event RoutedEventHandler PopupClosed
        {
            add
            {
                AddHandler(PopupClosedEvent, value);
            }
            remove
            {
                RemoveHandler(PopupClosedEvent, value);
            }
        }

        #endregion Public Dependency Properties

        #region Private Properties
        #endregion Private Properties

        #region Constructors
        /// <summary>
        /// Default Constructor for the AreaTreeEditableComboBox
        /// </summary>
        public AreaTreeEditableComboBox()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Event Handlers

        private static void SelectedArea_PropertyChangedCallBack(DependencyObject o, 
            DependencyPropertyChangedEventArgs e)
        {
            var control = o as AreaTreeEditableComboBox;

            if(e.NewValue != null)
            {
                control.SelectedArea = (Area)e.NewValue;
            }
        }

        private static void IsNewCanvasAreaSelected_PropertyChangedCallBack(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var control = o as AreaTreeEditableComboBox;
            // Runs on every change but acts only when the new value is true, so clearing the flag
            // leaves SelectedArea as it is.
            if(control.IsNewCanvasAreaSelected)
            {
                control.SelectedArea = null;
            }
        }

        private static void AreaToBeRemovedProperty_PropertyChangedCallBack(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var control = o as AreaTreeEditableComboBox;
            if( e.NewValue != control.AreaToBeRemoved )
            {
                control.AreaToBeRemoved = (Area)e.NewValue;
            }
        }

        /// <summary>
        /// Event handler for Mouse left button down event fired on Area Tree item
        /// </summary>
        private void AreaTreeItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Check whether the event originated at the expander toggle button.  
            if (UtilityFunctions.FindParent<ToggleButton>(e.OriginalSource as DependencyObject) == null)
            {
                // Any click on an item body ends the new-area choice, even when the item itself is
                // not then selected.
                IsNewCanvasAreaSelected = false;

                // Select area only when the user clicks on the list item.
                // Avoid selection of area, when the user clicks on the toggle button, or
                // on the ScrollViewer content
                var extListItem = sender as ExtendedListBoxTreeItem;
                // A leaf, meaning an item with no children, is always selectable; a parent is
                // selectable only when AllowLeafSelectionOnly is false. Example: with the flag on,
                // a floor holding three rooms is skipped here and is toggled open by the mouse-up
                // handler instead.
                if (extListItem != null && (extListItem.ItemsSource.Count == 0 || !AllowLeafSelectionOnly))
                {
                    extListItem.IsSelected = true;
                    // The item's DataContext is an ExtendedListBoxTreeItemData wrapper whose Data
                    // holds the area; the as-cast yields null if Data is not an Area.
                    SelectedArea = (extListItem.DataContext as ExtendedListBoxTreeItemData).Data as Area;
                }
            }
                // Ignore mouse clicks on the expand buttons.  This allows the expand buttons
                // to draw correctly because they rely at least partially on the focus state
                // of the combo box.
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                // Only right-button presses on an expander are swallowed here; left presses pass
                // through, so the expander still toggles.
                e.Handled = true;
            }
        }

        private void AreaTreeItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Check whether the event originated at the expander toggle button.  
            if (!(e.OriginalSource is ToggleButton))
            {
                // Expand the area selected when user is allowed to select a leaf node only.
                // This will allow user to select any node in the list which is not a leaf node
                // by a simple left click
                var extItem = sender as ExtendedListBoxTreeItem;
                // In leaf-only mode a click on a parent flips its expansion and marks the event
                // handled, since mouse-down left the parent unselected. Unlike mouse-down, this
                // excludes only a ToggleButton that is the direct original source.
                if (extItem != null &&
                    extItem.ItemsSource.Count > 0 && AllowLeafSelectionOnly)
                {
                    extItem.IsExpanded = !extItem.IsExpanded;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Event handler for the Selected event fired on the Header Text
        /// </summary>
        /// <remarks>
        ///  This call was done because we need the cursor to blink on the
        ///  editable textbox, but need the availbility of the textbox to change the right text
        /// </remarks>
        private void FocusTextBox(object sender, RoutedEventArgs e)
        {
            var textBox = e.Source as TextBox;
            if (textBox != null && ShouldFocusHeaderText)
            {
                // Deferred at Background priority, so focusing and selecting run after the current
                // GotFocus routing and any higher-priority queued work have finished.
                textBox.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    textBox.Focus();
                    textBox.SelectAll();
                }));
            }
        }

        private void CurrentArea_Selected()
        {
            // Setting this runs its property callback, which clears SelectedArea.
            IsNewCanvasAreaSelected = true;
        }

        private void CurrentAreaTextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.CurrentArea_Selected();
        }
        #endregion Event Handlers

        #region Protected Methods
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Matched by property name; when the DataContext is removed, ItemsSource is nulled so
            // the drop-down tree no longer lists the old areas.
            if (e.Property.Name == "DataContext")
            {
                if (e.NewValue == null)
                {
                    this.ItemsSource = null;
                }
            }
        }
        #endregion Protected Methods

        #region Private Methods (or subscribed event handlers)
        private void AreaTreeViewComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // Raised with this control as the source, so handlers further up see the whole control
            // rather than the inner ComboBox.
            RaiseEvent(new RoutedEventArgs(PopupClosedEvent, this));
        }

        #endregion Private Methods (or subscribed event handlers)
    }
}
