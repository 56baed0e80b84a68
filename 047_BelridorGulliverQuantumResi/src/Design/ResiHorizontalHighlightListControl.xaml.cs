/*
 * Gives the user control a set of bindable dependency properties for the selection bar, a delete
 * command, item collections and replace-option flags, with no logic of its own beyond loading its
 * markup. Each property is registered once as a static field, and a CLR wrapper reads and writes
 * it through GetValue and SetValue, so values set in code, styles or bindings all end up in the
 * same property store. The selection bar and both replace-option flags default to true. Every
 * other property defaults to null until a binding or setter supplies a value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class ResiHorizontalHighlightListControl : UserControl
    {
        /// <summary>
        /// Typed as bool, so only bool values are accepted and the getter's unboxing cast always
        /// gets one.
        /// </summary>
        public static readonly DependencyProperty IsResiSelectionBarVisibleProperty = DependencyProperty.Register(
            nameof(IsResiSelectionBarVisible),
            typeof(bool),
            typeof(ResiHorizontalHighlightListControl),
            new PropertyMetadata(true));

        /// <summary>
        /// With no metadata the default is null, so consumers must handle an unset command.
        /// </summary>
        public static readonly DependencyProperty DeleteResiItemCommandProperty = DependencyProperty.Register(
            nameof(DeleteResiItemCommand),
            typeof(ICommand),
            typeof(ResiHorizontalHighlightListControl),
            null);

        /// <summary>
        /// Typed as object, so any collection or other value can be bound here without type checks.
        /// </summary>
        public static readonly DependencyProperty ResiItemsCollectionProperty = DependencyProperty.Register(
            nameof(ResiItemsCollection),
            typeof(object),
            typeof(ResiHorizontalHighlightListControl),
            null);

        public static readonly DependencyProperty SelectableResiItemsCollectionProperty = DependencyProperty.Register(
            nameof(SelectableResiItemsCollection),
            typeof(object),
            typeof(ResiHorizontalHighlightListControl),
            null);

        /// <summary>
        /// Registered with default metadata, so it starts as null and bindings are one-way unless
        /// the binding asks for TwoWay. A selection made inside the control would otherwise not
        /// flow back to the source.
        /// </summary>
        public static readonly DependencyProperty SelectableSelectedResiItemProperty = DependencyProperty.Register(
            nameof(SelectableSelectedResiItem),
            typeof(object),
            typeof(ResiHorizontalHighlightListControl));

        public static readonly DependencyProperty NonSelectableResiItemsCollectionProperty = DependencyProperty.Register(
            nameof(NonSelectableResiItemsCollection),
            typeof(object),
            typeof(ResiHorizontalHighlightListControl),
            null);

        /// <summary>
        /// Typed as object, so the default true is stored boxed and any value can be assigned, not
        /// only bools.
        /// </summary>
        public static readonly DependencyProperty IsReplaceOptionVisibleForLastResiItemProperty = DependencyProperty.Register(
            nameof(IsReplaceOptionVisibleForLastResiItem),
            typeof(object),
            typeof(ResiHorizontalHighlightListControl),
            new PropertyMetadata(true));

        /// <summary>
        /// Same object typing and boxed true default as the last-item flag above, and the two flags
        /// are set independently.
        /// </summary>
        public static readonly DependencyProperty IsReplaceOptionVisibleForResiOpenModuleProperty = DependencyProperty.Register(
            nameof(IsReplaceOptionVisibleForResiOpenModule),
            typeof(object),
            typeof(ResiHorizontalHighlightListControl),
            new PropertyMetadata(true));

        public bool IsResiSelectionBarVisible
        {
            get
            {
                return (bool)GetValue(IsResiSelectionBarVisibleProperty);
            }
            set
            {
                SetValue(IsResiSelectionBarVisibleProperty, value);
            }
        }

        public ICommand DeleteResiItemCommand
        {
            get
            {
                return (ICommand)GetValue(DeleteResiItemCommandProperty);
            }
            set
            {
                SetValue(DeleteResiItemCommandProperty, value);
            }
        }

        public object ResiItemsCollection
        {
            get
            {
                return GetValue(ResiItemsCollectionProperty);
            }
            set
            {
                SetValue(ResiItemsCollectionProperty, value);
            }
        }

        public object SelectableResiItemsCollection
        {
            get
            {
                return GetValue(SelectableResiItemsCollectionProperty);
            }
            set
            {
                SetValue(SelectableResiItemsCollectionProperty, value);
            }
        }

        public object SelectableSelectedResiItem
        {
            get
            {
                return GetValue(SelectableSelectedResiItemProperty);
            }
            set
            {
                SetValue(SelectableSelectedResiItemProperty, value);
            }
        }

        public object NonSelectableResiItemsCollection
        {
            get
            {
                return GetValue(NonSelectableResiItemsCollectionProperty);
            }
            set
            {
                SetValue(NonSelectableResiItemsCollectionProperty, value);
            }
        }

        /// <summary>
        /// Returns the stored object without casting, so callers get whatever value was assigned.
        /// </summary>
        public object IsReplaceOptionVisibleForLastResiItem
        {
            get
            {
                return GetValue(IsReplaceOptionVisibleForLastResiItemProperty);
            }
            set
            {
                SetValue(IsReplaceOptionVisibleForLastResiItemProperty, value);
            }
        }

        public object IsReplaceOptionVisibleForResiOpenModule
        {
            get
            {
                return GetValue(IsReplaceOptionVisibleForResiOpenModuleProperty);
            }
            set
            {
                SetValue(IsReplaceOptionVisibleForResiOpenModuleProperty, value);
            }
        }

        /// <summary>
        /// InitializeComponent loads the markup and must run before any named element, such as
        /// HorizontalHighlightListName, exists.
        /// </summary>
        public ResiHorizontalHighlightListControl()
        {
            InitializeComponent();
        }
    }
}
