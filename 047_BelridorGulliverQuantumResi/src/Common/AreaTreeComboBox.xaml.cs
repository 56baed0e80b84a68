/*
 * Lets the user pick an AreaModelView from a tree shown in a drop-down, or choose a separate
 * current-area entry, and keeps the tree's selection and expansion flags in step with
 * SelectedArea. IsSelected and IsExpanded on each area are indexed by UIContext, so the same area
 * objects can show different states in different views; every write here uses this control's
 * UIContext. Changing SelectedArea deselects the old area, then expands the new area's ancestors
 * and selects it. Changing UIContext replays that for the current selection, and opening the
 * drop-down repeats it. Row clicks and list selection changes both feed SelectedArea, while
 * clicking the current-area text only sets IsCurrentAreaSelected. Clearing the DataContext also
 * clears ItemsSource.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for AreaTreeComboBox.xaml
    /// </summary>
    public partial class AreaTreeComboBox : UserControl
    {

        public static readonly DependencyProperty IsCurrentAreaVisibleProperty = DependencyProperty.Register("IsCurrentAreaVisible",
                                                                                                             typeof(bool),
                                                                                                             typeof(AreaTreeComboBox));

        /// <summary>
        /// Its change callback moves the per-context IsSelected flag from the old area to the new
        /// one and opens the new area's ancestors.
        /// </summary>
        public static readonly DependencyProperty SelectedAreaProperty = DependencyProperty.Register("SelectedArea",
                                                                                                     typeof(AreaModelView),
                                                                                                     typeof(AreaTreeComboBox), new UIPropertyMetadata(new PropertyChangedCallback(SelectedArea_PropertyChangedCallBack)));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
                                                                                                    typeof(IEnumerable),
                                                                                                    typeof(AreaTreeComboBox));

        /// <summary>
        /// Has no change callback, so setting it does not touch SelectedArea.
        /// </summary>
        public static readonly DependencyProperty IsCurrentAreaSelectedProperty = DependencyProperty.Register("IsCurrentAreaSelected",
                                                                                                              typeof(bool),
                                                                                                              typeof(AreaTreeComboBox));

        /// <summary>
        /// Its change callback applies the existing selection under the new context key.
        /// </summary>
        public static readonly DependencyProperty UIContextProperty = DependencyProperty.Register("UIContext",
                                                                                                              typeof(UIContext),
                                                                                                              typeof(AreaTreeComboBox), new UIPropertyMetadata(new PropertyChangedCallback(UIContext_PropertyChangedCallBack)));

        /// <summary>
        /// DependencyProperty for CanShowAreaFilterCheckbox
        /// </summary>
        public static readonly DependencyProperty CanShowAreaFilterCheckboxProperty = DependencyProperty.Register(
            "CanShowAreaFilterCheckbox",
            typeof(bool),
            typeof(AreaTreeComboBox), new PropertyMetadata(false));


        /// <summary>
        /// DependencyProperty for IsAreaFilterChecked
        /// </summary>
        public static readonly DependencyProperty IsAreaFilterCheckedProperty = DependencyProperty.Register(
            "IsAreaFilterChecked",
            typeof(bool),
            typeof(AreaTreeComboBox), new PropertyMetadata(false));
        
        /// <summary>
        /// DependencyProperty for AreaFilterPredicate
        /// </summary>
        public static readonly DependencyProperty AreaFilterPredicateProperty = DependencyProperty.Register(
            "AreaFilterPredicate",
            typeof(Predicate<object>),
            typeof(AreaTreeComboBox));



        /// <summary>
        /// DependencyProperty for AreaFilterCheckboxContent
        /// </summary>
        public static readonly DependencyProperty AreaFilterCheckboxContentProperty = DependencyProperty.Register(
            "AreaFilterCheckboxContent",
            typeof(object),
            typeof(AreaTreeComboBox));
        
        
        /// <summary>
        /// Initializes a new instance of the AreaTreeComboBox class.
        /// </summary>
        public AreaTreeComboBox()
        {
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return (UIContext)GetValue(UIContextProperty); }
            set { SetValue(UIContextProperty, value); }
        }

        public bool IsCurrentAreaVisible
        {
            get { return (bool)GetValue(IsCurrentAreaVisibleProperty); }
            set { SetValue(IsCurrentAreaVisibleProperty, value); }
        }

        public AreaModelView SelectedArea
        {
            get { return (AreaModelView)GetValue(SelectedAreaProperty); }
            set { SetValue(SelectedAreaProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool IsCurrentAreaSelected
        {
            get { return (bool)GetValue(IsCurrentAreaSelectedProperty); }
            set { SetValue(IsCurrentAreaSelectedProperty, value); }
        }

        /// <summary>
        /// Gets/Sets CanShowAreaFilterCheckbox
        /// </summary>
        public bool CanShowAreaFilterCheckbox
        {
            // Defaults to false, as given in its registration metadata.
            get { return (bool)GetValue(CanShowAreaFilterCheckboxProperty); }
            set { SetValue(CanShowAreaFilterCheckboxProperty, value); }
        }

        /// <summary>
        /// Gets/Sets IsAreaFilterChecked
        /// </summary>
        public bool IsAreaFilterChecked
        {
            get { return (bool)GetValue(IsAreaFilterCheckedProperty); }
            set { SetValue(IsAreaFilterCheckedProperty, value); }
        }

        /// <summary>
        /// Gets/Sets AreaFilterPredicate
        /// </summary>
        public Predicate<object> AreaFilterPredicate
        {
            // Null until assigned, because its registration gives no default.
            get { return (Predicate<object>)GetValue(AreaFilterPredicateProperty); }
            set { SetValue(AreaFilterPredicateProperty, value); }
        }
        /// <summary>
        /// Gets/Sets AreaFilterCheckboxContent
        /// </summary>
        public object AreaFilterCheckboxContent
        {
            get { return (object)GetValue(AreaFilterCheckboxContentProperty); }
            set { SetValue(AreaFilterCheckboxContentProperty, value); }
        }


        /// <summary>
        /// Ignores the old context, so flags written under the previous UIContext are left as they
        /// were. Only the current selection is expanded and selected under the new key. This is how
        /// a selection made before UIContext was set gets applied in the new context.
        /// </summary>
        private static void UIContext_PropertyChangedCallBack(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            AreaTreeComboBox areaTreeComboBox = (AreaTreeComboBox)o;

            // With no selection yet, a context change writes nothing.
            if (areaTreeComboBox.SelectedArea != null)
            {
                ExpandAllParentAreas(areaTreeComboBox.SelectedArea, areaTreeComboBox.UIContext);
                areaTreeComboBox.SelectedArea.IsSelected[areaTreeComboBox.UIContext] = true;
            }
        }

        /// <summary>
        /// WPF raises this only when the value actually changes, so reassigning the same area does
        /// no work here. The old area is deselected under the current UIContext before the new one
        /// is handled.
        /// </summary>
        private static void SelectedArea_PropertyChangedCallBack(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            AreaTreeComboBox areaTreeComboBox = (AreaTreeComboBox)o;

            if (e.OldValue != null)
            {
                AreaModelView oldArea = (AreaModelView)e.OldValue;
                oldArea.IsSelected[areaTreeComboBox.UIContext] = false;
            }

            if (e.NewValue != null)
            {
                AreaModelView newSelectedArea = (AreaModelView)e.NewValue;

                // Ancestors are expanded before the area is flagged selected, so its row lies in
                // an open branch when the flag is set. A null new value only deselects the old
                // area.
                ExpandAllParentAreas(newSelectedArea, areaTreeComboBox.UIContext);
                newSelectedArea.IsSelected[areaTreeComboBox.UIContext] = true;
            }
        }


        /// <summary>
        /// Accepts null, and does nothing for a null or root area. Otherwise it starts from the
        /// parent, so the area itself is not expanded. For example, with Building &gt; Floor 2 &gt;
        /// Flat 2B selected, Building and then Floor 2 are expanded, and Flat 2B keeps its own
        /// state.
        /// </summary>
        private static void ExpandAllParentAreas(AreaModelView sourceArea, UIContext uiContext)
        {
            if (sourceArea?.IsRoot == false)
            {
                ExpandCurrentAreaAndParentArea(sourceArea.ParentAreaModelView, uiContext);
            }
        }

        /// <summary>
        /// Requires a non-null area, and relies on every non-root area having a non-null
        /// ParentAreaModelView.
        /// </summary>
        private static void ExpandCurrentAreaAndParentArea(AreaModelView sourceArea, UIContext uiContext)
        {
            if (!sourceArea.IsRoot)
            {
                ExpandCurrentAreaAndParentArea(sourceArea.ParentAreaModelView, uiContext);
            }
            // Set only after the recursive call returns, so expansion proceeds from the root
            // downward toward the selection.
            sourceArea.IsExpanded[uiContext] = true;
        }

        private void AreaTreeItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press that starts inside a ToggleButton, such as a row's expander, is not treated
            // as choosing that row.
            if (UIFramework.WpfCore.Utils.UtilityFunctions.FindParent<ToggleButton>(e.OriginalSource as DependencyObject) == null)
            {

                IsCurrentAreaSelected = false;

                ExtendedListBoxTreeItem treeItem = sender as ExtendedListBoxTreeItem;
                if (treeItem != null)
                {
                    // The cast throws if the row's DataContext is not ExtendedListBoxTreeItemData.
                    // If Data is not an AreaModelView, the result is null, which only deselects
                    // the previous area.
                    SelectedArea = ((ExtendedListBoxTreeItemData)treeItem.DataContext).Data as AreaModelView;
                }
            }
            else
            {
                // Within a ToggleButton, only right-button presses are swallowed; left presses
                // still reach the toggle.
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    e.Handled = true;
                }
            }
        }

        private void StretchingAreaTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Uses only the first newly added item of the expected type. A change that only
            // removes items leaves SelectedArea alone.
            ExtendedListBoxTreeItemData extendedListBoxTreeItemBinding = e.AddedItems.OfType<ExtendedListBoxTreeItemData>().FirstOrDefault();
            if (extendedListBoxTreeItemBinding != null)
            {
                // Unlike the mouse path, this does not clear IsCurrentAreaSelected.
                SelectedArea = extendedListBoxTreeItemBinding.Data as AreaModelView;
            }
        }

        private void CurrentArea_Selected()
        {
            // Only raises the flag; SelectedArea keeps its value.
            IsCurrentAreaSelected = true;
        }

        private void CurrentAreaTextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CurrentArea_Selected();
        }

        /// <summary>
        /// Runs each time the drop-down opens. It re-raises the selection flag if it was cleared
        /// under this UIContext, then reopens the ancestors of the selection.
        /// </summary>
        private void AreaTreeViewComboBox_DropDownOpened(object sender, EventArgs e)
        {
            if (SelectedArea != null && !SelectedArea.IsSelected[UIContext])
            {
                SelectedArea.IsSelected[UIContext] = true;
            }
            // Runs even when SelectedArea is null, which ExpandAllParentAreas accepts as a no-op.
            ExpandAllParentAreas(SelectedArea, UIContext);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // ItemsSource is reset only when the new DataContext is null, not on every DataContext
            // change.
            if (e.Property.Name == "DataContext" && e.NewValue == null)
            {
                this.ItemsSource = null;
            }
        }
    }
}
