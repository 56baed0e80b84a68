/*
 * Declares the bindable surface of a list control: item collections, a split into selectable and
 * non-selectable items, the selected selectable item, a delete command and visibility flags. All
 * state lives in dependency properties, so a parent view sets or binds each one and the control
 * only holds the values. The constructor does nothing but load the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for HorizontalHighlightListControl.xaml
    /// </summary>
    public partial class HorizontalHighlightListControl : UserControl
    {
        #region Datamember Bindings
        /// <summary>
        /// Defaults to true, so the selection bar shows unless a caller turns it off.
        /// </summary>
        public static readonly DependencyProperty IsSelectionBarVisibleProperty = DependencyProperty.Register("IsSelectionBarVisible",
           typeof(bool), typeof(HorizontalHighlightListControl), new PropertyMetadata(true));
        public bool IsSelectionBarVisible
        {
            get { return (bool)GetValue(IsSelectionBarVisibleProperty); }
            set { SetValue(IsSelectionBarVisibleProperty, value); }
        }

        /// <summary>
        /// Has no default, so the command is null until a caller binds one.
        /// </summary>
        public static readonly DependencyProperty DeleteItemCommandProperty =
                DependencyProperty.Register("DeleteItemCommand", typeof(ICommand), typeof(HorizontalHighlightListControl));

        public ICommand DeleteItemCommand
        {
            get { return (ICommand)GetValue(DeleteItemCommandProperty); }
            set { SetValue(DeleteItemCommandProperty, value); }
        }

        /// <summary>
        /// Typed as object, so any list, collection view or enumerable can be bound without
        /// conversion. It is null by default, like the other collection properties.
        /// </summary>
        public static readonly DependencyProperty ItemsCollectionProperty = DependencyProperty.Register("ItemsCollection",
           typeof(object), typeof(HorizontalHighlightListControl));
        public object ItemsCollection
        {
            get { return GetValue(ItemsCollectionProperty); }
            set { SetValue(ItemsCollectionProperty, value); }
        }

        public static readonly DependencyProperty SelectableItemsCollectionProperty = DependencyProperty.Register("SelectableItemsCollection",
           typeof(object), typeof(HorizontalHighlightListControl));

        public object SelectableItemsCollection
        {
            get { return GetValue(SelectableItemsCollectionProperty); }
            set { SetValue(SelectableItemsCollectionProperty, value); }

        }

        /// <summary>
        /// Registered with plain PropertyMetadata, so in WPF its bindings default to one-way. A
        /// binding that must read the selection back has to ask for Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty SelectableSelectedItemProperty = DependencyProperty.Register("SelectableSelectedItem",
           typeof(object), typeof(HorizontalHighlightListControl));

        public object SelectableSelectedItem
        {
            get { return GetValue(SelectableSelectedItemProperty); }
            set { SetValue(SelectableSelectedItemProperty, value); }
        }

        public static readonly DependencyProperty NonSelectableItemsCollectionProperty = DependencyProperty.Register("NonSelectableItemsCollection",
             typeof(object), typeof(HorizontalHighlightListControl));

        public object NonSelectableItemsCollection
        {
            get { return GetValue(NonSelectableItemsCollectionProperty); }
            set { SetValue(NonSelectableItemsCollectionProperty, value); }
        }

        /// <summary>
        /// Typed as object with a boxed true as its default, so any value is accepted. Code that
        /// reads it must cast or compare it as a bool itself.
        /// </summary>
        public static readonly DependencyProperty IsReplaceOptionVisibleForLastItemProperty = DependencyProperty.Register("IsReplaceOptionVisibleForLastItem",
            typeof(object), typeof(HorizontalHighlightListControl), new PropertyMetadata(true));

        public object IsReplaceOptionVisibleForLastItem
        {
            get { return GetValue(IsReplaceOptionVisibleForLastItemProperty); }
            set { SetValue(IsReplaceOptionVisibleForLastItemProperty, value); }
        }

        public static readonly DependencyProperty IsReplaceOptionVisibleForOpenModuleProperty = DependencyProperty.Register("IsReplaceOptionVisibleForOpenModule",
            typeof(object), typeof(HorizontalHighlightListControl), new PropertyMetadata(true));

        public object IsReplaceOptionVisibleForOpenModule
        {
            get { return GetValue(IsReplaceOptionVisibleForOpenModuleProperty); }
            set { SetValue(IsReplaceOptionVisibleForOpenModuleProperty, value); }
        }
        #endregion Databinding
        #region Constructor

        /// <summary>
        /// Constructor for the HorizontalHighlightListControl.
        /// </summary>
        public HorizontalHighlightListControl()
        {
            // Loads the control's markup. The dependency properties are registered statically, so
            // they exist before this runs.
            InitializeComponent();
        }
        #endregion Constructor
    }
}
