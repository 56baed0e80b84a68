/*
 * Extends the WPF DataGrid with four features: a 64-bit mask of visible columns that a checkable
 * column menu edits, sorting through a comparer or a bound command, edits that start when the user
 * types, and commits on Enter and Tab. The key, mouse and edit overrides share a few flags (Enter,
 * Tab, Shift+Tab, Escape and text-box context menu) and the arguments of the last cell edit.
 * Preview handlers set them, and OnCellEditEnding, OnExecutedCommitEdit, OnExecutedBeginEdit and
 * the Add case of OnItemsChangedInternal read and clear them, partly from Background-priority
 * dispatcher callbacks. GetRow and GetCell find rows and cells, and queue a scroll at Loaded
 * priority when a container has been virtualized away. Static attached properties let a button or
 * link outside a grid open that grid's column menu, or move every grid of a named group to its
 * next or previous visible row. Edits, key presses, clicks and column changes go out through bound
 * ICommand properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// This derivative of WPF's DataGrid includes customizations and helpful utilities to make working with DataGrids much 
    /// more convenient and offering better user experience. A few of them are: 
    /// 1. MouseClickCommand--which allows for special actions with cell editing events (instead of the behaviors for normal wpf DataGrid).
    /// 2. Customizable columns and cells through the ExtendedDataGridColumnBehaviour and SuggestionBoxBehavior
    /// 3. Other utilities, such as GetCell for getting cells in visual tree, or GetCurrentSelectedCell
    /// </summary>
    public class ExtendedDataGrid : DataGrid
    {
        #region const
        /// <summary>
        /// Pixels added by CalculateMinimumWidth to the measured header text width; a header whose
        /// text measures 60 px gets a MinWidth of 105.
        /// </summary>
        private const int columnMinWidthOffset = 45;
        /// <summary>
        /// Runtime type names that SetAllowContextMenuOnCell compares against the right-clicked
        /// element, so a click on a text box's internal view element counts the same as a click on
        /// the text box itself.
        /// </summary>
        private const string TextBoxViewClassName = "TextBoxView";
        private const string TextBoxClassName = "TextBox";
        #endregion

        #region Properties
        /// <summary>
        /// gets and sets the context menu of the grid
        /// </summary>
        private ContextMenu _ColoumnCustomizationContextMenu;

        /// <summary>
        /// A flag to signal that enter key press event has been received
        /// </summary>
        private bool isEnterPressed = false;

        /// <summary>
        /// A flag to signal that tab key press event has been received
        /// </summary>
        private bool isTabPressed = false;

        /// <summary>
        /// A flag to signal that escape key press event has been received
        /// </summary>
        protected bool isEscapePressed = false;

        /// <summary>
        /// A flag to signal that context menu trigerring is allowed
        /// </summary>
        private bool allowContextMenuOnCurrentCell = false;

        /// <summary>
        /// A flag to signal that shift tab press event has been received
        /// </summary>
        private bool isShiftTabPressed = false;


        /// <summary>
        /// Stores the value of cell value in edit mode
        /// </summary>
        private object cellValueBeforeEditing;

        /// <summary>
        /// Filled by OnCellEditEnding from the editing element and the column, and reset to default
        /// when a row is removed. ExecuteDataRowModifiedCommand sends it after each commit. A
        /// default value has a null ColumnIdentifier, so nothing is sent for it.
        /// </summary>
        private DataGridCellArgs _CommandParameter;
        #endregion

        #region Private Fields
       
        /// <summary>
        /// Stores sorted column info.
        /// </summary>
        private (DataGridColumn, ListSortDirection) sortedColumnAndSortDirection;
        public MergedDataGridColumnHeaderPresenter MergedDataGridColumnHeaderPresenter;
        #endregion      

        #region Dependency Properties

        /// <summary>
        /// When true, OnSelectionChanged brings a single newly selected row into view, first
        /// queueing a scroll if that row's container is not realized.
        /// </summary>
        public static readonly DependencyProperty BringIntoViewRowOnSelectionProperty =
           DependencyProperty.Register("BringIntoViewRowOnSelection", typeof(bool), typeof(ExtendedDataGrid), new UIPropertyMetadata(default(bool)));

        public bool BringIntoViewRowOnSelection
        {
            get
            {
                return (bool)GetValue(BringIntoViewRowOnSelectionProperty);
            }
            set
            {
                SetValue(BringIntoViewRowOnSelectionProperty, value);

            }
        }

        /// <summary>
        /// When true, pressing Escape in an editing TextBox restores its text from
        /// cellValueBeforeEditing, the value recorded when editing began.
        /// </summary>
        public static readonly DependencyProperty RevertValueOnEscapKeyProperty =
            DependencyProperty.Register("RevertValueOnEscapKey", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(default(bool)));

        public bool RevertValueOnEscapKey
        {
            get
            {
                return (bool)GetValue(RevertValueOnEscapKeyProperty);
            }
            set
            {
                SetValue(RevertValueOnEscapKeyProperty, value);
            }
        }

        public static readonly DependencyProperty ForceCancelEditProperty =
           DependencyProperty.RegisterAttached("ForceCancelEdit", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(ForceCancelEditPropertyChanged));

        /// <summary>
        /// Acts only on a change to true, and then commits the current edit. While the property
        /// stays true, OnBeginningEdit cancels every edit but still raises MouseClickCommand.
        /// OnExecutedBeginEdit also lets begin-edit reach the base even on disabled cells.
        /// </summary>
        private static void ForceCancelEditPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ExtendedDataGrid dataGrid = obj as ExtendedDataGrid;
            bool forceCancelEdit = (bool)args.NewValue;
            if (dataGrid != null)
            {
                if (forceCancelEdit)
                {
                    dataGrid.CommitEdit();
                }
            }
        }

        public bool ForceCancelEdit
        {
            get
            {
                return (bool)GetValue(ForceCancelEditProperty);
            }
            set
            {
                SetValue(ForceCancelEditProperty, value);
            }
        }


        /// <summary>
        /// This dependency property allows automatic focusing of a cell when the
        /// data grid is loaded
        /// </summary>
        public static readonly DependencyProperty AutoFocusProperty =
          DependencyProperty.Register("AutoFocus", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(default(bool)));

        /// <summary>
        /// On every Loaded, focus goes to the first cell of the first row whose container is
        /// Visible, scrolling if needed.
        /// </summary>
        public bool AutoFocus
        {
            get
            {
                return (bool)GetValue(AutoFocusProperty);
            }
            set
            {
                SetValue(AutoFocusProperty, value);
            }
        }

        /// <summary>
        /// When true, a Reset of the items keeps the selected index instead of jumping to the first
        /// row; see the Reset case of OnItemsChangedInternal.
        /// </summary>
        public static readonly DependencyProperty IsResetSuppressedProperty =
            DependencyProperty.RegisterAttached("IsResetSuppressed", typeof(bool), typeof(ExtendedDataGrid));

        public bool IsResetSuppressed
        {
            get
            {
                return (bool)GetValue(IsResetSuppressedProperty);
            }
            set
            {
                SetValue(IsResetSuppressedProperty, value);
            }
        }

        /// <summary>
        /// Set on an element outside a grid. It names the ancestor under which
        /// SetCustomizeColumnMenuInGridContext looks for grids. Empty means the nearest
        /// FrameworkElement, starting with the element itself.
        /// </summary>
        public static readonly DependencyProperty GridContainerNameProperty =
            DependencyProperty.RegisterAttached("GridContainerName", typeof(string), typeof(ExtendedDataGrid), new PropertyMetadata(string.Empty));

        public static string GetGridContainerName(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(GridContainerNameProperty);
        }

        public static void SetGridContainerName(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(GridContainerNameProperty, value);
        }

        /// <summary>
        /// Pairs a grid with an outside element when both carry the same value. A non-empty value
        /// on a grid turns its CanCustomizeColumns off. On any other element it hooks mouse-down
        /// and Enter so that they open the matching grid's column menu.
        /// </summary>
        public static readonly DependencyProperty CustomizeColumnsGroupNameProperty =
          DependencyProperty.RegisterAttached("CustomizeColumnsGroupName", typeof(string), typeof(ExtendedDataGrid), new PropertyMetadata(string.Empty, OnCustomizeColumnsGroupNamePropertyChanged));

        public static string GetCustomizeColumnsGroupName(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(CustomizeColumnsGroupNameProperty);
        }

        public static void SetCustomizeColumnsGroupName(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(CustomizeColumnsGroupNameProperty, value);
        }

        public static DependencyProperty CanCustomizeColumnsProperty =
            DependencyProperty.Register("CanCustomizeColumns", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets a value indicating whether this instance can user select columns to customize (show / hide) columns.
        /// </summary>
        public bool CanCustomizeColumns
        {
            get
            {
                return (bool)GetValue(CanCustomizeColumnsProperty);
            }
            set
            {
                // The value is stored only while the grid has no customize group name, so a
                // grouped grid keeps CanCustomizeColumns false. Setting true also builds a fresh
                // menu instance.
                if (string.IsNullOrEmpty(GetValue(CustomizeColumnsGroupNameProperty) as string))
                {
                    SetValue(CanCustomizeColumnsProperty, value);
                    if (value)
                    {
                        SetupHeaderContextMenu();
                    }
                }
            }
        }

        public static DependencyProperty ShowCustomizeColumnLinkOverGridProperty =
           DependencyProperty.Register("ShowCustomizeColumnLinkOverGrid", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets a value indicating whether a link is visible over DataGrid to Customize Columns or not.
        /// </summary>
        public bool ShowCustomizeColumnLinkOverGrid
        {
            get
            {
                return (bool)GetValue(ShowCustomizeColumnLinkOverGridProperty);
            }
            set
            {
                SetValue(ShowCustomizeColumnLinkOverGridProperty, value);
            }
        }

        public static DependencyProperty ColumnsToAutoGenerateProperty =
            DependencyProperty.Register("ColumnsToAutoGenerate", typeof(string), typeof(ExtendedDataGrid), new PropertyMetadata(string.Empty));

        public string ColumnsToAutoGenerate
        {
            get
            {
                return GetValue(ColumnsToAutoGenerateProperty) as string;
            }
            set
            {
                SetValue(ColumnsToAutoGenerateProperty, value);
            }
        }

        /// <summary>
        /// Comma-separated header texts. OnAutoGeneratedColumns collapses every column whose string
        /// header is listed, compared exactly without trimming.
        /// </summary>
        public static DependencyProperty ColumnsToHideProperty = 
            DependencyProperty.Register("ColumnsToHide", typeof(string), typeof(ExtendedDataGrid), new PropertyMetadata(string.Empty));

        public string ColumnsToHide
        {
            get
            {
                return GetValue(ColumnsToHideProperty) as string;
            }
            set
            {
                SetValue(ColumnsToHideProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets default sorting column for the DataGrid.
        /// </summary>
        public static DependencyProperty DefaultSortingColumnProperty =
            DependencyProperty.Register("DefaultSortingColumn", typeof(int), typeof(ExtendedDataGrid), new PropertyMetadata(-1));

        /// <summary>
        /// One-based: a value of 2 sorts by Columns[1] on load. The default -1, zero, or a number
        /// above the column count leaves the grid unsorted; see SortByDefaultColumn.
        /// </summary>
        public int DefaultSortingColumn
        {
            get
            {
                return (int)GetValue(DefaultSortingColumnProperty);
            }
            set
            {
                SetValue(DefaultSortingColumnProperty, value);
            }
        }

        /// <summary>
        /// allows user to bind a command to the mouse click event. approprate for special DataGrid customization
        /// </summary>
        public static DependencyProperty MouseClickCommandProperty =
            DependencyProperty.Register("MouseClickCommand", typeof(ICommand), typeof(ExtendedDataGrid));

        /// <summary>
        /// gets and sets the mouse click command property
        /// </summary>
        public ICommand MouseClickCommand
        {
            get
            {
                return (ICommand)GetValue(MouseClickCommandProperty);
            }
            set
            {
                SetValue(MouseClickCommandProperty, value);
            }
        }

        /// <summary>
        /// Backs the MouseClickCommandParameter dependency property.
        /// </summary>
        public static DependencyProperty MouseClickCommandParameterProperty =
            DependencyProperty.Register("MouseClickCommandParameter", typeof(object), typeof(ExtendedDataGrid));

        /// <summary>
        /// Gets or sets the mouse click command parameter.
        /// </summary>
        public object MouseClickCommandParameter
        {
            get
            {
                return GetValue(MouseClickCommandParameterProperty);
            }
            set
            {
                SetValue(MouseClickCommandParameterProperty, value);
            }
        }

        /// <summary>
        /// Backing Store for KeyPressCommand dependency attached property.
        /// </summary>
        public static DependencyProperty KeyPressCommandProperty =
            DependencyProperty.Register("KeyPressCommand", typeof(ICommand), typeof(ExtendedDataGrid));

        /// <summary>
        /// Gets or sets the key press command.
        /// </summary>
        public ICommand KeyPressCommand
        {
            get
            {
                return (ICommand)GetValue(KeyPressCommandProperty);
            }
            set
            {
                SetValue(KeyPressCommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the key press command parameters.
        /// </summary>
        public static DependencyProperty KeyPressCommandParametersProperty =
            DependencyProperty.Register("KeyPressCommandParameters", typeof(object), typeof(ExtendedDataGrid));

        /// <summary>
        /// When set, this is sent to KeyPressCommand in place of SelectedItem; see
        /// OnPreviewKeyDown.
        /// </summary>
        public object KeyPressCommandParameters
        {
            get
            {
                return GetValue(KeyPressCommandParametersProperty);
            }
            set
            {
                SetValue(KeyPressCommandParametersProperty, value);
            }
        }

        /// <summary>
        /// This dependency property allows automatic triggering of MouseClickCommand when a key based edit is detected
        /// </summary>
        public static DependencyProperty EnableLiveEditsProperty =
            DependencyProperty.Register("EnableLiveEdits", typeof(bool), typeof(ExtendedDataGrid));

        /// <summary>
        /// While KeyPressCommand is bound, OnPreviewKeyDown turns period and comma, pressed on a
        /// cell that is not editing, into a KeyPressCommand call. The call gets a two-item list
        /// (this parameter or the selected item, then the Key), and the key is swallowed.
        /// </summary>
        public bool EnableLiveEdits
        {
            get
            {
                return (bool)GetValue(EnableLiveEditsProperty);
            }
            set
            {
                SetValue(EnableLiveEditsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the double clicked.
        /// </summary>
        public static DependencyProperty MouseDoubleclickProperty = DependencyProperty.Register("MouseDoubleclick", typeof(ICommand), typeof(ExtendedDataGrid));

        /// <summary>
        /// Executed by OnMouseDoubleClick with SelectedItem, after the base handling has run.
        /// </summary>
        public ICommand MouseDoubleclick
        {
            get
            {
                return (ICommand)GetValue(MouseDoubleclickProperty);
            }
            set
            {
                SetValue(MouseDoubleclickProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets the visibility of columns.
        /// 
        /// </summary>
        public static DependencyProperty VisibleColumnsProperty =
            DependencyProperty.Register("VisibleColumns", typeof(Int64), typeof(ExtendedDataGrid), new PropertyMetadata(VisibleColumnsPropertyChanged));

        /// <summary>
        /// Bit i stands for column i in Columns order, not DisplayIndex: with three columns where
        /// only the first and third are shown, the value is 1 + 4 = 5. Zero counts as unset and is
        /// rebuilt on Loaded. Each bit is 2 to the power of the index converted with
        /// Convert.ToInt64, so the mask covers column positions 0 to 62 only.
        /// </summary>
        public Int64 VisibleColumns
        {
            get
            {
                return (Int64)GetValue(VisibleColumnsProperty);
            }
            set
            {
                SetValue(VisibleColumnsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the customize columns command.
        /// </summary>
        public static DependencyProperty CustomizeColumnsChangedProperty =
            DependencyProperty.Register("CustomizeColumnsChanged", typeof(ICommand), typeof(ExtendedDataGrid));

        /// <summary>
        /// Executed by DGColumnSelectorMenuItem_Click after each toggle, with the new
        /// VisibleColumns mask as the parameter.
        /// </summary>
        public ICommand CustomizeColumnsChanged
        {
            get
            {
                return (ICommand)GetValue(CustomizeColumnsChangedProperty);
            }
            set
            {
                SetValue(CustomizeColumnsChangedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the modifying events.
        /// whenever the Grid detects that a row has been modified it fires a DEP to the container with the corresponding
        /// information.
        /// <see cref="DataGridModificationArgs"/>
        /// </summary>
        public static DependencyProperty DataRowModifiedProperty =
            DependencyProperty.Register("DataRowModified", typeof(ICommand), typeof(ExtendedDataGrid));

        /// <summary>
        /// Receives DataGridCellArgs from two places: from EditingElement_GotKeyboardFocus when an
        /// editor takes focus, and from ExecuteDataRowModifiedCommand after a commit. Whether it is
        /// null also decides, in HandleSpecialKeyPressed, whether the first key typed on the
        /// new-item row is swallowed.
        /// </summary>
        public ICommand DataRowModified
        {
            get
            {
                return (ICommand)GetValue(DataRowModifiedProperty);
            }
            set
            {
                SetValue(DataRowModifiedProperty, value);
            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable user editing].
        /// Enables users to add a blank row that can be filled up to add a new row.
        /// This property sets the CanUserAddRows propery of the grid. So if the CanUserAddRows property
        /// is set to true, then this property has no effect.
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable user editing]; otherwise, <c>false</c>.
        /// </value>
        public static DependencyProperty EnableUserEditingProperty =
            DependencyProperty.Register("EnableUserEditing", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Feeds the CanUserAddRows coercion: the new-item placeholder row is allowed only when
        /// this is true and the items' default view is an IEditableCollectionView. It also shifts
        /// the last-row arithmetic in the Remove and Add cases of OnItemsChangedInternal.
        /// </summary>
        public bool EnableUserEditing
        {
            get
            {
                return (bool)GetValue(EnableUserEditingProperty);
            }
            set
            {
                SetValue(EnableUserEditingProperty, value);
            }
        }

        /// <summary>
        /// Dependency property use to determine if the datagrid IsSelected
        /// </summary>
        public static DependencyProperty IsDataGridSelectedProperty =
            DependencyProperty.Register("IsDataGridSelected", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(default(bool)));

        /// <summary>
        /// When several grids share a customize group, SetCustomizeColumnMenuInGridContext opens
        /// the menu of the first grid with this set, or else the first grid found.
        /// </summary>
        public bool IsDataGridSelected
        {
            get
            {
                return (bool)GetValue(IsDataGridSelectedProperty);
            }
            set
            {
                SetValue(IsDataGridSelectedProperty, value);
            }
        }


        /// <summary>
        /// Dependency property to Disable Auto Minimum Width Calculation for Columns
        /// </summary>
        public static DependencyProperty DisableAutoMinWidthCalcProperty =
            DependencyProperty.Register("DisableAutoMinWidthCalc", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(default(bool)));

        /// <summary>
        /// When true, neither OnApplyTemplate nor InvalidateGrid sets a column's MinWidth from its
        /// header text.
        /// </summary>
        public bool DisableAutoMinWidthCalc
        {
            get
            {
                return (bool)GetValue(DisableAutoMinWidthCalcProperty);
            }
            set
            {
                SetValue(DisableAutoMinWidthCalcProperty, value);
            }
        }

        /// <summary>
        /// Dependency property to automatically resize the columns width
        /// </summary>
        public static DependencyProperty EnableAutoResizeColumnWidthProperty =
            DependencyProperty.Register("EnableAutoResizeColumnWidth", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(EnableAutoResizeColumnWidthPropertyChanged));

        /// <summary>
        /// Setting true gives every visible column Auto width and locks user resizing. Setting
        /// false only unlocks resizing and leaves the widths as they are.
        /// </summary>
        public bool EnableAutoResizeColumnWidth
        {
            get
            {
                return (bool)GetValue(EnableAutoResizeColumnWidthProperty);
            }
            set
            {
                SetValue(EnableAutoResizeColumnWidthProperty, value);
            }
        }

        /// <summary>
        /// Attached both to an outside element and to grids, with the same group string. Clicking
        /// the element, or pressing Enter on it, moves every matching grid inside the named
        /// container to its next visible row.
        /// </summary>
        public static readonly DependencyProperty NextRowTraversalGroupProperty =
            DependencyProperty.RegisterAttached("NextRowTraversalGroup", typeof(string), typeof(ExtendedDataGrid), new PropertyMetadata(string.Empty, OnNextRowTraversalGroupPropertyChanged));

        public static string GetNextRowTraversalGroup(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(NextRowTraversalGroupProperty);
        }

        public static void SetNextRowTraversalGroup(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(NextRowTraversalGroupProperty, value);
        }

        /// <summary>
        /// Name of the ancestor that NextRowTraversalGroup_SelectNextRow searches. Empty means the
        /// nearest FrameworkElement, starting with the element itself.
        /// </summary>
        public static readonly DependencyProperty ContainerNameForNextRowTraversalProperty =
            DependencyProperty.RegisterAttached("ContainerNameForNextRowTraversal", typeof(string), typeof(ExtendedDataGrid), new PropertyMetadata(string.Empty));

        public static string GetContainerNameForNextRowTraversal(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(ContainerNameForNextRowTraversalProperty);
        }

        public static void SetContainerNameForNextRowTraversal(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(ContainerNameForNextRowTraversalProperty, value);
        }

        /// <summary>
        /// Mirror of NextRowTraversalGroup, for stepping to the previous visible row instead of the
        /// next one.
        /// </summary>
        public static readonly DependencyProperty PreviousRowTraversalGroupProperty =
            DependencyProperty.RegisterAttached("PreviousRowTraversalGroup", typeof(string), typeof(ExtendedDataGrid), new PropertyMetadata(string.Empty, OnPreviousRowTraversalGroupPropertyChanged));

        public static string GetPreviousRowTraversalGroup(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(PreviousRowTraversalGroupProperty);
        }

        public static void SetPreviousRowTraversalGroup(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(PreviousRowTraversalGroupProperty, value);
        }

        /// <summary>
        /// Ancestor name for the previous-row group search, resolved the same way as
        /// ContainerNameForNextRowTraversal.
        /// </summary>
        public static readonly DependencyProperty ContainerNameForPreviousRowTraversalProperty =
            DependencyProperty.RegisterAttached("ContainerNameForPreviousRowTraversal", typeof(string), typeof(ExtendedDataGrid), new PropertyMetadata(string.Empty));

        public static string GetContainerNameForPreviousRowTraversal(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(ContainerNameForPreviousRowTraversalProperty);
        }

        public static void SetContainerNameForPreviousRowTraversal(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(ContainerNameForPreviousRowTraversalProperty, value);
        }

        /// <summary>
        /// When bound, OnSorting passes it a DataGridCustomSortCellArgs and applies no sort of its
        /// own.
        /// </summary>
        public static DependencyProperty CustomSortingCommandProperty =
            DependencyProperty.Register("CustomSortingCommand", typeof(ICommand), typeof(ExtendedDataGrid));

        /// <summary>
        /// Gets or sets the command to be called on custom sorting. If assigned, this will be called for all sorting events.
        /// Command parameter is of type <see cref="DataGridCustomSortCellArgs"/>
        /// </summary>
        /// <value>The command.</value>
        public ICommand CustomSortingCommand
        {
            get
            {
                return (ICommand)GetValue(CustomSortingCommandProperty);
            }
            set
            {
                SetValue(CustomSortingCommandProperty, value);
            }
        }

        /// <summary>
        /// Read in the Add case of OnItemsChangedInternal. It allows the queued scroll to the added
        /// row, and it lets the added row's cell take focus even when the add was not caused by
        /// Enter or Tab.
        /// </summary>
        public static DependencyProperty SetFocusOnAddRowProperty =
            DependencyProperty.Register("SetFocusOnAddRow", typeof(bool), typeof(ExtendedDataGrid));

        /// <summary>
        /// Gets or sets a value indicating whether [set focus on add row].
        /// By default, the new row adding by clicking on the user editing blank row results in focusing on the
        /// first cell of the new row. However if this property is set to false, when the blank row is clicked
        /// and value in the edit is added, the focus does not get set on the cell of the newly added row.
        /// </summary>
        /// <value>
        /// <c>true</c> if [set focus on add row]; otherwise, <c>false</c>.
        /// </value>
        public bool SetFocusOnAddRow
        {
            get
            {
                return (bool)GetValue(SetFocusOnAddRowProperty);
            }
            set
            {
                SetValue(SetFocusOnAddRowProperty, value);
            }
        }

        /// <summary>
        /// <see cref="BlinkRowsOnValueChangedProperty"/>
        /// </summary>
        public static readonly DependencyProperty BlinkRowsOnValueChangedProperty =
            DependencyProperty.RegisterAttached("BlinkRowsOnValueChanged", typeof(bool),
            typeof(ExtendedDataGrid), new PropertyMetadata(default(bool), OnBlinkRowsValueChanged));

        /// <summary>
        /// <see cref="BlinkRowsOnValueChangedProperty"/> 
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <returns></returns>
        public static bool GetBlinkRowsOnValueChanged(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(BlinkRowsOnValueChangedProperty);
        }

        /// <summary>
        /// Runs on every change of the attached value, but BlinkRowsValueChanged returns at once
        /// unless the new value is true. The cast assumes the property is set on an
        /// ExtendedDataGrid.
        /// </summary>
        private static void OnBlinkRowsValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as ExtendedDataGrid).BlinkRowsValueChanged();
        }

        private void BlinkRowsValueChanged()
        {
            if (!Convert.ToBoolean(GetValue(BlinkRowsOnValueChangedProperty)))
            {
                return;
            }

            // Start delay in seconds for the next animated row; each animated row starts 0.15 s
            // after the previous one.
            double controlRuningAnimation = 0;
            ColorAnimation colorAnimation = new ColorAnimation();
            // The target color is parsed from a fixed string. The animation runs 0.5 s toward it
            // and, with AutoReverse, another 0.5 s back.
            colorAnimation.To = (Color)ColorConverter.ConvertFromString("#781C9D76");
            colorAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            colorAnimation.AutoReverse = true;

            // Only realized rows are reached. Containers virtualized away come back null and are
            // skipped, as are the new-item row and selected rows.
            for (int i = 0; i <= Items.Count - 1; i++)
            {
                DataGridRow row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(i);
                
                if (row == null)
                    continue;
                if (row.IsNewItem || row.IsSelected)
                    continue;
                
                List<Border> borders = null;
                // Collects every Border named BorderContentPresenter in the row's visual tree.
                // FindChildControl always produces a list, possibly an empty one.
                FindChildControl(row, "BorderContentPresenter", Border.NameProperty, ref borders);

                // BeginTime is set for each row before that row's BeginAnimation calls, so the
                // rows start in turn: the third animated row starts at 0.30 s and, with the 0.5 s
                // fade and its reverse, ends at 1.30 s.
                colorAnimation.BeginTime = TimeSpan.FromSeconds(controlRuningAnimation);

                for (int j = 0; j <= borders.Count - 1; j++)
                {
                    // Each background is replaced with a new SolidColorBrush of the same color
                    // before it is animated, because a brush from a template or a resource may be
                    // frozen or shared, and a frozen brush cannot be animated. The cast requires
                    // the background to be a SolidColorBrush.
                    borders[j].Background = new SolidColorBrush(((SolidColorBrush)borders[j].Background).Color);
                    borders[j].Background.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);
                }

                controlRuningAnimation += 0.15;
            }
        }

        public static void SetBlinkRowsOnValueChanged(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(BlinkRowsOnValueChangedProperty, value);
        }

        public static readonly DependencyProperty IsContextMenuGroupingSupportedProperty =
            DependencyProperty.RegisterAttached("IsContextMenuGroupingSupported", typeof(bool), typeof(ExtendedDataGrid), new PropertyMetadata(default(bool)));

        public static bool GetIsContextMenuGroupingSupported(DependencyObject element)
        {
            return (bool)element.GetValue(IsContextMenuGroupingSupportedProperty);
        }

        /// <summary>
        /// Sets whether grouping is supported in the column customization context menu.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetIsContextMenuGroupingSupported(DependencyObject element, bool value)
        {
            element.SetValue(IsContextMenuGroupingSupportedProperty, value);
        }

        //Merged column Dependency property

        public static readonly DependencyProperty MergedColumnVisibilityProperty =
            DependencyProperty.Register("MergedColumnVisibility",typeof(Visibility),
                typeof(ExtendedDataGrid),new PropertyMetadata(Visibility.Collapsed));

        public Visibility MergedColumnVisibility
        {
            get
            {
                return (Visibility)GetValue(MergedColumnVisibilityProperty);
            }
            set
            {
                SetValue(MergedColumnVisibilityProperty, value);
            }
        }
        #endregion

        #region Private readonly
        /// <summary>
        /// Gets the customize column command.
        /// </summary>
        /// <value>The customize column command.</value>
        private static RoutedCommand customizeColumnCommand;

        /// <summary>
        /// Gets the customize column command.
        /// </summary>
        public static RoutedCommand CustomizeColumnCommand
        {
            get { return customizeColumnCommand; }
        }
        #endregion

        /// <summary>
        /// Initializes static members of the <see cref="ExtendedDataGrid"/> class.
        /// </summary>
        static ExtendedDataGrid()
        {

            #region condy func start
            var type = typeof(ExtendedDataGrid);
            // CanUserAddRows defaults to true for this type, but the coercion callback replaces
            // any value; see CanUserAddRowsPropertyCoerceValueCallback.
            CanUserAddRowsProperty.OverrideMetadata(type,
                  new FrameworkPropertyMetadata(
                      true, new PropertyChangedCallback(CanUserAddRowsPropertyChangedCallback),
                      new CoerceValueCallback(CanUserAddRowsPropertyCoerceValueCallback)));
            #endregion

            // DataGridColumn is not in the visual tree, so it inherits no DataContext. Adding it
            // as an owner lets a column hold one, and the overridden metadata calls
            // OnDataContextChanged to copy the grid's DataContext to each column. The override is
            // registered on DataGrid, so the callback runs for every DataGrid but acts only on
            // ExtendedDataGrid instances.
            DataContextProperty.AddOwner(typeof(DataGridColumn));
            DataContextProperty.OverrideMetadata(typeof(DataGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnDataContextChanged)));
           
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedDataGrid"/> class.
        /// </summary>
        public ExtendedDataGrid()
        {
            Initialize();
        }

        #region condy func
        /// <summary>
        /// Whatever value is set, the result is EnableUserEditing when the ItemsSource's default
        /// view is an IEditableCollectionView, and false otherwise. With ItemsSource null the
        /// default view is null, so the new-item row stays off until a source is set and the value
        /// is coerced again.
        /// </summary>
        public static object CanUserAddRowsPropertyCoerceValueCallback(DependencyObject d, object baseValue)
        {
            var ret = false;

            var acustomgrid = d as ExtendedDataGrid;
            if (CollectionViewSource.GetDefaultView(acustomgrid.ItemsSource) is IEditableCollectionView)
            {
                ret = acustomgrid.EnableUserEditing;
            }

            return ret;
        }

        public static void CanUserAddRowsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { }

        public static void IsReadOnlyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
        public static object IsReadOnlyPropertyCoerceValueCallback(DependencyObject d, object baseValue)
        {
            return false;
        }



        #endregion

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Routes the static CustomizeColumnCommand to OnCustomizeColumn for all
            // ExtendedDataGrid instances.
            InitializeCommands();

            SetValue(ExetendedDataGridBehaviour.CommitOnLostFocusedProperty, true);
            // Each added column gets this grid set as its ExtendedDataGridOwner attached value;
            // see Columns_CollectionChanged.
            Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
            // This set goes through the coercion callback, so the effective value follows
            // EnableUserEditing once the items support editing and the value is coerced again.
            this.CanUserAddRows = false;
            // Setting the following properties according to the original DataGrid
            CanUserDeleteRows = false;
            CanUserResizeRows = false;
            AutoGenerateColumns = false;
            this.CanUserReorderColumns = false;

            // The column menu is created here, so the Loaded handler and the menu code paths have
            // an instance to work with.
            if (CanCustomizeColumns)
            {
                SetupHeaderContextMenu();
            }

            this.Loaded += new RoutedEventHandler(ExtendedDataGrid_Loaded);
        }
        /// <summary>
        /// use to define event of data grid when it is loaded
        /// </summary>
        /// <param name="sender">data grid sender</param>
        /// <param name="e">loaded event arg</param>
        protected virtual void ExtendedDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Zero means no mask has been given, so one is built from each column's visibility
            // settings. Any other value is applied to the columns by InvalidateGrid.
            if (VisibleColumns == 0)
            {
                bool? columnVisibilityPreference;
                Int64 initialDisplayColumns = 0;
                for (int i = 0; i < Columns.Count; i++)
                {
                    var isColumnVisible = (bool)Columns[i].GetValue(ExtendedDataGridColumnBehaviour.AlwaysHideProperty);
                    columnVisibilityPreference = Columns[i].GetValue(ExtendedDataGridColumnBehaviour.VisibilityPreferenceProperty) as bool?;

                    // isColumnVisible holds the column's AlwaysHide value. A column's bit is set
                    // when it is not AlwaysHide and either its VisibilityPreference is true, or it
                    // has no preference and is currently Visible. AlwaysHide columns get their bit
                    // too, though InvalidateGrid never changes their visibility. Example: column 0
                    // Visible with no preference, column 1 with preference false, and column 2
                    // Collapsed with preference true give 1 + 4 = 5.
                    if (!isColumnVisible && (columnVisibilityPreference.HasValue && columnVisibilityPreference.Value ||Columns[i].Visibility == Visibility.Visible && !columnVisibilityPreference.HasValue))
                        initialDisplayColumns += Convert.ToInt64(Math.Pow(2, i));
                    else if (isColumnVisible)
                        initialDisplayColumns += Convert.ToInt64(Math.Pow(2, i));
                }
                // Assigning the mask runs VisibleColumnsPropertyChanged, which applies it because
                // the grid is now loaded, provided a DataContext is set.
                VisibleColumns = initialDisplayColumns;
            }
            else
            {
                InvalidateGrid(this);
            }

            // Runs on every Loaded event, so a grid that is unloaded and loaded again is sorted by
            // the default column again.
            SortByDefaultColumn(DefaultSortingColumn);

            if (AutoFocus)
            {
                SetFocusOnDataRow(GetFirstVisibleRow(scrollIntoView: true));
            }

            // When grouping is enabled on the grid, the menu's group style is replaced with the
            // GroupedCustomizeColumnStyle resource so that grouped column items appear under group
            // headers.
            if ((bool)GetValue(IsContextMenuGroupingSupportedProperty))
            {
                _ColoumnCustomizationContextMenu.GroupStyle.Clear();
                var group = (GroupStyle)TryFindResource("GroupedCustomizeColumnStyle");
                _ColoumnCustomizationContextMenu.GroupStyle.Add(group);
            }
        }

        /// <summary>
        /// Walks rows from index 0 while each row exists but is not Visible. It stops at the first
        /// visible row, or at the first index whose container cannot be had, and then returns null.
        /// </summary>
        private DataGridRow GetFirstVisibleRow(bool scrollIntoView)
        {
            int index = 0;
            var dataGridRow = GetRow(index, scrollIntoView);
            while (dataGridRow != null && dataGridRow.Visibility != Visibility.Visible && index < Items.Count)
                dataGridRow = GetRow(++index, scrollIntoView);
            return dataGridRow;
        }
        #region Private methods
        private static void InitializeCommands()
        {
            // Creates the routed command and binds it at class level, so raising it inside any
            // grid of this type runs OnCustomizeColumn with that grid as the sender.
            if (customizeColumnCommand != null)
            {
                return;
            }
            customizeColumnCommand = new RoutedCommand("CustomizeColumnCommand", typeof(ExtendedDataGrid));
            CommandManager.RegisterClassCommandBinding(typeof(ExtendedDataGrid), new CommandBinding(customizeColumnCommand, OnCustomizeColumn));
        }

        /// <summary>
        /// Sets the data context for each column.
        /// </summary>
        private static void OnDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Pushes the grid's new DataContext into every column, so bindings on column
            // properties can reach the grid's data. Columns added later receive it only on the
            // next change.
            var dataGrid = d as ExtendedDataGrid;

            if (dataGrid != null)
            {
                foreach (DataGridColumn c in dataGrid.Columns)
                {
                    c.SetValue(FrameworkElement.DataContextProperty, e.NewValue);
                }
            }
        }

        /// <summary>
        /// Gets the cell with given row and column index.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public DataGridCell GetCell(int row, int column, bool scrollIntoViewNeeded)
        {
            // GetRow may only queue a scroll for a row outside the realized range and return null;
            // null is then returned here as well.
            DataGridRow rowContainer = GetRow(row, scrollIntoViewNeeded);

            // Column numbers past the last column give null. The cells presenter's containers are
            // indexed by position in Columns, not by DisplayIndex.
            if (rowContainer != null && column <= Columns.Count - 1)
            {
                DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(rowContainer);
                if (presenter != null)
                {
                    DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;

                    if (cell == null)
                    {
                        // The cell has been virtualized away horizontally, so a scroll to it is
                        // queued at Loaded priority and the lookup is tried again at once.
                        RefreshVirtualizedCell(rowContainer, Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                        if (cell == null)
                        {
                            while (!(column > Columns.Count - 1) && Columns[column].Visibility != Visibility.Visible) column++;

                            if (column == Columns.Count)
                            {
                                column = column - 1;
                            }
                            RefreshVirtualizedCell(rowContainer, Columns[column]);
                            cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                        }
                    }
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the row with given index
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="scrollIntoViewNeeded">For virtualized grid. If scrollIntoViewNeeded is true, The datagrid will
        /// try and bring the row with the specified index into view even if it can be found in the logical tree</param>
        /// <returns></returns>
        private DataGridRow GetRow(int index, bool scrollIntoViewNeeded)
        {
            DataGridRow row = null;
            // Indexes outside 0 to Items.Count - 1 give null.
            if (index >= 0 && index < Items.Count)
            {
                row = this.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                if (row == null)
                {
                    // A scroll is queued only when scrollIntoViewNeeded is set and the vertical
                    // scroll bar is showing. Because the scroll runs later, the second lookup can
                    // still return null; FetchUnloadedRow scrolls at once instead.
                    RefreshVirtualizedRow(index, scrollIntoViewNeeded);
                    row = this.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                } 
            }
            return row;
        }

        private DataGridCell GetClickedCell(MouseEventArgs mouseButtonEventArgs, out int clickedRowIndex, out int clickedColumnIndex, bool scrollIntoViewNeeded)
        {
            double pointedXPos = mouseButtonEventArgs.GetPosition(this).X;
            double pointedYPos = mouseButtonEventArgs.GetPosition(this).Y;
            double columnPixelLength = 0;
            double rowPixelLength = 0;

            clickedRowIndex = clickedColumnIndex = 0;

            for (int i = 0; i < Columns.Count; i++)
            {
                DataGridCell cell = GetCell(0, i, scrollIntoViewNeeded);
                if (cell != null)
                {
                    columnPixelLength += cell.ActualWidth;
                    if (columnPixelLength >= pointedXPos)
                    {
                        clickedColumnIndex = i;
                        break;
                    }
                }
            }

            for (int i = 0; i < Items.Count; i++)
            {
                DataGridCell cell = GetCell(i, 0, scrollIntoViewNeeded);
                if (cell != null)
                {
                    rowPixelLength += cell.ActualHeight;
                    if (rowPixelLength >= pointedYPos)
                    {
                        clickedRowIndex = i - 1;
                        break;
                    }
                }
            }
            return GetCell(clickedRowIndex, clickedColumnIndex, scrollIntoViewNeeded);
        }

        /// <summary>
        /// Fetches the row same as the index calling base.ScrollIntoView method. This causes row to load and hence would not return null if
        /// row is out of view.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private DataGridRow FetchUnloadedRow(int index)
        {
            DataGridRow row = null;
            try
            {
                // ScrollIntoView runs synchronously here, so the row's container is realized
                // before the lookup. Any exception, such as an index out of range, leaves the
                // result null.
                base.ScrollIntoView(Items[index]);
                row = ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
            }
            catch
            {
                //don't do anything
            }
            return row;
        }

        /// <summary>
        /// Gets the the current cell.
        /// The cell may be in editable state.
        /// </summary>
        /// <returns></returns>
        internal DataGridCell GetCurrentSelectedCell()
        {


                DataGridCell selectedCell = null;
                // Row for CurrentItem, with a scroll queued if it is not realized.
                var dataGridRow = GetRow(this.CurrentItem);
                if (dataGridRow != null)
                {
                    DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(dataGridRow);
                    // A row without a cells presenter has no cells yet, so the search moves on to
                    // the rows after SelectedIndex and takes the first realized one that has a
                    // presenter.
                    if (presenter == null)
                    {

                        for (int i = this.SelectedIndex + 1; i <= this.Items.Count - 1; i++)
                        {
                            dataGridRow= this.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                            presenter = FindVisualChild<DataGridCellsPresenter>(dataGridRow);

                            if (presenter != null)
                            {
                                break;
                            }

                        }
                        

                        
                    }
                    // Has the side effect of making the found row's item the CurrentItem, which
                    // moves the current item when the fallback search ran.
                    if (dataGridRow != null)
                    {
                        this.CurrentItem = dataGridRow.Item;
                    }
                        // The cell is taken at the current column's position in Columns; with no
                        // current column the result is null.
                        var column = this.CurrentCell.Column;
                        if (presenter != null && column != null)
                        {
                            selectedCell = presenter.ItemContainerGenerator.ContainerFromIndex(Columns.IndexOf(column)) as DataGridCell;
                        }
                }
                
                return selectedCell;
            

        }

        private DataGridRow GetRow(object item)
        {
            DataGridRow row = null;
            // A null item gives null. An unrealized item gets a queued scroll (when the vertical
            // bar is showing) and one immediate retry.
            if (item != null)
            {
                row = ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (row == null)
                {
                    RefreshVirtualizedRow(item);
                    row = ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                }
            }
            return row;
        }

        public void BringCellIntoFocus(int row, int column)
        {
            // Runs layout first so that containers exist for items just added or scrolled to, then
            // selects the row and focuses the cell, scrolling to it if needed.
            UpdateLayout();
            SelectedIndex = row;

            DataGridCell dataGridCell = GetCell(row, column, true);

            if (dataGridCell != null)
            {
                dataGridCell.Focus();
            }

        }

        public void UpdateVisibleColumns(DataGridColumn dataGridColumn, Visibility visibility)
        {

            // Bit for the column's position in Columns. A column not in the grid has index -1; 2
            // to the power -1 is 0.5, which Convert.ToInt64 rounds to 0, so the mask is left
            // unchanged.
            var columnIndex = Convert.ToInt64(Math.Pow(2, Columns.IndexOf(dataGridColumn)));

            // The bit is added or removed only when its state differs, so repeated calls leave the
            // mask as it is; Hidden visibility changes nothing. Example: mask 5 with column 1 made
            // Visible gives 7, and made Collapsed again gives 5.
            if (visibility == Visibility.Visible)
            {
                if ((VisibleColumns & columnIndex) == 0)
                {
                    VisibleColumns = VisibleColumns + columnIndex;
                }
            }
            else if (visibility == Visibility.Collapsed)
            {
                if ((VisibleColumns & columnIndex) == columnIndex)
                {
                    VisibleColumns = VisibleColumns - columnIndex;
                }
            }
        }

        /// <summary>
        /// Forgets the sort direction.
        /// </summary>
        private void ForgetSortDirection()
        {
            // Clears the sort arrow once edits, adds or moves may have put rows out of sorted
            // order. At most one column may carry a direction here, because SingleOrDefault throws
            // InvalidOperationException when two do.
            DataGridColumn sortDirection = Columns.Where(p => p.SortDirection != null).SingleOrDefault();
            if (sortDirection != null)
            {
                sortDirection.SortDirection = null;
            }
        }

        private void UpdateVisibleColumnsMinWidth()
        {
            foreach (DataGridColumn dataGridColumn in Columns)
            {
                // Only visible columns with a Header get a MinWidth here; columns shown later get
                // theirs from InvalidateGrid.
                if (dataGridColumn.Header != null && dataGridColumn.Visibility == Visibility.Visible)
                {
                    dataGridColumn.MinWidth = CalculateMinimumWidth(this, dataGridColumn);
                }
            }
        }

        private void AutoResizeColumns()
        {
            foreach (DataGridColumn dataGridColumn in Columns)
            {
                if (dataGridColumn.Visibility == Visibility.Visible)
                {
                    // Auto width sizes each visible column to fit both its header and its cell
                    // content.
                    dataGridColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
                }
            }
        }

        /// <summary>
        /// Calculates the minimum width.
        /// </summary>
        /// <param name="dataGrid">The data grid.</param>
        /// <param name="dataGridColumn">The data grid column.</param>
        /// <returns></returns>
        private static double CalculateMinimumWidth(DataGrid dataGrid, DataGridColumn dataGridColumn)
        {
            double minimumWidth = 0.0;

            FontFamily font = dataGrid.FontFamily;
            CultureInfo cultureInfo = CultureInfo.CurrentCulture;

            var curentColumnActualWidth = dataGridColumn.ActualWidth;

            if (dataGridColumn.Header != null)
            {
                // The header's ToString text is measured in the grid's font family and size, at
                // one pixel per DIP. A column whose Header is null, with a template or style only,
                // gets 0.
                string sizingText = dataGridColumn.Header.ToString();
                double fontSize = dataGrid.FontSize;

                FormattedText formattedText = new FormattedText(sizingText, cultureInfo, FlowDirection.LeftToRight,
                                                                new Typeface(font.Source), fontSize, Brushes.Black, 1.0);
                // Example: header text measuring 60 px gives a MinWidth of 60 + 45 = 105.
                minimumWidth = formattedText.Width + columnMinWidthOffset;
            }
            return minimumWidth;
        }

        private bool IsSpecialKeyPressed(KeyEventArgs e)
        {
            var specialKeyPresseed =  true;

            // The result is false, meaning a typing key, when the key is Shift alone, or when no
            // modifier is held and the key is a letter, a top-row or numpad digit, an Oem
            // punctuation key, or Space. Everything else is special: arrows, function keys, Enter,
            // and any letter pressed with Shift or Ctrl held. So Shift+A does not start an edit
            // through HandleSpecialKeyPressed.
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift ||
                (Keyboard.Modifiers == ModifierKeys.None &&
                (((e.Key >= Key.A) && (e.Key <= Key.Z)) || ((e.Key >= Key.D0) && (e.Key <= Key.D9))  
                 || ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)) ||
                 e.Key.ToString().StartsWith("Oem") || e.Key == Key.Space))  )
            {
                specialKeyPresseed = false;
            }
            return specialKeyPresseed;
        }

        /// <summary>
        /// Manages the focus of grid when Enter Tab or Escape Key is pressed
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool HandleCommitOnArrowKeys(KeyEventArgs e)
        {
            var suggestionBoxEnabled = false;
            DataGridCell dataGridCell;

            // Every path returns false. The method's effect lies in the flags it sets and the
            // commits it makes.
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                    DependencyObject originalSource = e.OriginalSource as DependencyObject;
                    suggestionBoxEnabled = SuggestionBoxBehavior.GetIsSuggestionBoxEnabled(originalSource);
                    // Up and Down in an editor other than a ComboBox are left to the normal
                    // handling.
                    if (!(originalSource is ComboBox))
                        return false;
                    break;
                case Key.Right:
                    return false;
                case Key.Left:
                    return false;
                case Key.Enter:
                    // Enter sets the flag that OnCellEditEnding and the Add case of
                    // OnItemsChangedInternal read, then commits, except when the cell holds a
                    // ComboBox that is not editable.
                    isEnterPressed = true;
                    dataGridCell = GetCurrentSelectedCell();
                    if (dataGridCell != null)
                    {
                        var comboBox = ExtendedDataGrid.FindVisualChild<ComboBox>(dataGridCell) as ComboBox;
                        if (comboBox == null || (comboBox.IsEditable))
                        {
                            CommitEdit();
                        }
                    }
                    break;
                case Key.Tab:
                    // Tab and Shift+Tab set separate flags, read by OnExecutedCommitEdit for
                    // multi-text-box cells and by OnCellEditEnding, and then commit.
                    if (Keyboard.Modifiers != ModifierKeys.Shift)
                        isTabPressed = true;
                    else
                        isShiftTabPressed = true;

                    CommitEdit();
                    break;
                case Key.Escape:
                    // Restores the text recorded when editing began. That recorded value must not
                    // be null, since ToString is called on it.
                    if (RevertValueOnEscapKey)
                    {
                        TextBox txtbox = (e.OriginalSource as TextBox);
                        if (txtbox != null)
                            txtbox.Text = cellValueBeforeEditing.ToString();
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Raises the event when the value of the group name property attached to the object changes.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnCustomizeColumnsGroupNamePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = dependencyObject as FrameworkElement;

            if (frameworkElement is ExtendedDataGrid)
            {
                var groupName = e.NewValue;

                // On a grid, a non-empty group name turns CanCustomizeColumns off through
                // SetValue, which bypasses the property's setter.
                if (!string.IsNullOrEmpty(groupName.ToString()))
                {
                    dependencyObject.SetValue(CanCustomizeColumnsProperty, false);
                    return;
                }
            }
            else if (frameworkElement != null)
            {
                // On any other element, mouse-down and Enter open the column menu of the matching
                // grid.
                frameworkElement.PreviewMouseDown -= new MouseButtonEventHandler(frameworkElement_PreviewMouseDown);
                frameworkElement.PreviewMouseDown += new MouseButtonEventHandler(frameworkElement_PreviewMouseDown);
                frameworkElement.PreviewKeyDown -= new KeyEventHandler(frameworkElement_PreviewKeyDown);
                frameworkElement.PreviewKeyDown += new KeyEventHandler(frameworkElement_PreviewKeyDown);
            }
        }

        private static void frameworkElement_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse-down opens the menu at the pointer.
            SetCustomizeColumnMenuInGridContext(sender as UIElement, true);
        }

        private static void frameworkElement_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter opens the menu next to the element instead of at the pointer.
                SetCustomizeColumnMenuInGridContext(sender as UIElement, false);
            }
        }

        private static void SetCustomizeColumnMenuInGridContext(UIElement uiElement, bool isMouseEvent)
        {
            if (uiElement != null)
            {
                // Finds the ancestor named by the element's GridContainerName, then collects every
                // ExtendedDataGrid beneath it whose CustomizeColumnsGroupName equals the
                // element's.
                var gridContainerName = GetGridContainerName(uiElement);
                var gridContainer = FindParentControl<FrameworkElement>(uiElement, gridContainerName);
                List<ExtendedDataGrid> controls = null;
                FindChildControl(gridContainer, GetCustomizeColumnsGroupName(uiElement), ExtendedDataGrid.CustomizeColumnsGroupNameProperty, ref controls);
                if (controls == null || controls.Count == 0)
                    return;
                else
                {
                    // Prefers the first grid with IsDataGridSelected set, or else the first grid
                    // found in depth-first order.
                    ExtendedDataGrid extendedDataGrid = controls[0];
                    foreach (var control in controls)
                    {
                        if (control.IsDataGridSelected)
                        {
                            extendedDataGrid = control;
                            break;
                        }
                    }
                    // Rebuilds the menu items from the grid's current columns before opening.
                    extendedDataGrid.GenerateContextMenu();
                    extendedDataGrid._ColoumnCustomizationContextMenu.PlacementTarget = uiElement;
                    // For the mouse, the menu opens at the pointer with no offset. For Enter it is
                    // placed with PlacementMode.Left and offset by the element's rendered width
                    // and height.
                    extendedDataGrid._ColoumnCustomizationContextMenu.Placement = isMouseEvent ? PlacementMode.MousePoint : PlacementMode.Left;
                    extendedDataGrid._ColoumnCustomizationContextMenu.HorizontalOffset = isMouseEvent ? 0 : uiElement.RenderSize.Width;
                    extendedDataGrid._ColoumnCustomizationContextMenu.VerticalOffset = isMouseEvent ? 0 : uiElement.RenderSize.Height;
                    extendedDataGrid._ColoumnCustomizationContextMenu.IsOpen = true;
                    // The element is kept in Tag and also set as its own ContextMenu, so the grid
                    // and the element share one menu instance.
                    extendedDataGrid._ColoumnCustomizationContextMenu.Tag = uiElement;
                    uiElement.SetValue(ContextMenuProperty, extendedDataGrid._ColoumnCustomizationContextMenu);
                }
            }
        }


        private static void OnNextRowTraversalGroupPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = dependencyObject as FrameworkElement;
            if (!(dependencyObject is ExtendedDataGrid) && frameworkElement != null)
            {
                // Removing each handler before adding it keeps a single subscription per element
                // however often the group value changes. Grids themselves carry the value only so
                // that the search can find them as group members.
                frameworkElement.PreviewMouseDown -= new MouseButtonEventHandler(NextRowTraversalGroup_PreviewMouseDown);
                frameworkElement.PreviewMouseDown += new MouseButtonEventHandler(NextRowTraversalGroup_PreviewMouseDown);

                frameworkElement.PreviewKeyDown -= new KeyEventHandler(NextRowTraversalGroup_PreviewKeyDown);
                frameworkElement.PreviewKeyDown += new KeyEventHandler(NextRowTraversalGroup_PreviewKeyDown);
            }
        }

        private static void NextRowTraversalGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // From the keyboard only Enter moves the rows; from the mouse any button does.
            if (e.Key == Key.Enter)
            {
                NextRowTraversalGroup_SelectNextRow(sender);
            }
        }

        private static void NextRowTraversalGroup_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            NextRowTraversalGroup_SelectNextRow(sender);
        }

        private static void NextRowTraversalGroup_SelectNextRow(object sender)
        {
            // Resolves the container by name from the sender (an empty name means the sender
            // itself, if it is a FrameworkElement), then finds every ExtendedDataGrid below it
            // with the same NextRowTraversalGroup value. Each grid steps independently from its
            // own SelectedIndex.
            string containerName = GetContainerNameForNextRowTraversal(sender as DependencyObject);
            var container = FindParentControl<FrameworkElement>(sender as DependencyObject, containerName);
            List<ExtendedDataGrid> controls = null;
            FindChildControl(container, GetNextRowTraversalGroup(sender as DependencyObject), ExtendedDataGrid.NextRowTraversalGroupProperty, ref controls);
            if (controls != null)
            {
                foreach (var control in controls)
                {
                    control.OnSelectNextRow();
                }
            }
        }

        private static void OnPreviousRowTraversalGroupPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = dependencyObject as FrameworkElement;
            if (!(dependencyObject is ExtendedDataGrid) && frameworkElement != null)
            {
                // Uses the same single-subscription pattern as the next-row group.
                frameworkElement.PreviewMouseDown -= new MouseButtonEventHandler(PreviousRowTraversalGroup_PreviewMouseDown);
                frameworkElement.PreviewMouseDown += new MouseButtonEventHandler(PreviousRowTraversalGroup_PreviewMouseDown);

                frameworkElement.PreviewKeyDown -= new KeyEventHandler(PreviousRowTraversalGroup_PreviewKeyDown);
                frameworkElement.PreviewKeyDown += new KeyEventHandler(PreviousRowTraversalGroup_PreviewKeyDown);
            }
        }

        private static void PreviousRowTraversalGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                PreviousRowTraversalGroup_SelectPreviousRow(sender);
            }
        }

        private static void PreviousRowTraversalGroup_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            PreviousRowTraversalGroup_SelectPreviousRow(sender);
        }

        private static void PreviousRowTraversalGroup_SelectPreviousRow(object sender)
        {
            // Same search as the next-row case, using the previous-row properties; each matching
            // grid steps back to its previous visible row.
            string containerName = GetContainerNameForPreviousRowTraversal(sender as DependencyObject);
            var container = FindParentControl<FrameworkElement>(sender as DependencyObject, containerName);
            List<ExtendedDataGrid> controls = null;
            FindChildControl(container, GetPreviousRowTraversalGroup(sender as DependencyObject), ExtendedDataGrid.PreviousRowTraversalGroupProperty, ref controls);
            if (controls != null)
            {
                foreach (var control in controls)
                {
                    control.OnSelectPreviousRow();
                }
            }
        }

        public static void RaiseKeyEventOnCell(DataGridCell cell, Control element)
        {
            // cell.Tag holds the text typed while the cell was editing; OnPreviewTextInput stores
            // it and OnCellEditEnding clears it. Here that text is replayed into the editing
            // element.
            if (cell != null && cell.Tag != null)
            {
                var key = cell.Tag.ToString();
                if (element is TextBox)
                {
                    var tBox = element as TextBox;
                    // A blank Tag only selects the existing text. Otherwise the text is selected
                    // first so the replayed input takes its place, and the caret is then moved to
                    // the end of the box.
                    if (cell.Tag.ToString().Trim() == string.Empty)
                    {
                        tBox.SelectAll();
                    }
                    else
                    {
                        tBox.SelectAll();
                        RaiseTextCompositionEvent(element, key);
                        tBox.CaretIndex = tBox.Text.Length;
                    }
                }
                else
                {
                    RaiseTextCompositionEvent(element, key);
                }
            }
            // Focus is set in every case, so element must not be null.
            element.Focus();
        }

        private static void RaiseTextCompositionEvent(Control element, string key)
        {
            // Builds a composition of the given text aimed at the element and raises it directly
            // on that element as a TextInput event, the same routed event that real typing
            // produces.
            TextCompositionEventArgs txtArgs = new TextCompositionEventArgs(
                                                                Keyboard.PrimaryDevice,
                                                                new TextComposition(InputManager.Current, element, key));
            txtArgs.RoutedEvent = UIElement.TextInputEvent;
            element.RaiseEvent(txtArgs);
        }

        public static void FindChildControl<T>(DependencyObject parent, Object valueOfProperty, DependencyProperty propertyOfChildToValidate, ref List<T> childList) where T : DependencyObject
        {
            // The list is shared across the recursion and is created only when the caller passes
            // null. Matches are appended in depth-first visual order, and the search continues
            // below each match.
            childList = childList ?? new List<T>();

            Int32 count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject dep = VisualTreeHelper.GetChild(parent, i);
                // A child matches when it is a T and its value of the given property Equals the
                // given value; the child's value must therefore not be null.
                if ((dep is T) && dep.GetValue(propertyOfChildToValidate).Equals(valueOfProperty))
                    childList.Add((dep) as T);

                if (VisualTreeHelper.GetChildrenCount(dep) > 0)
                    FindChildControl<T>(dep, valueOfProperty, propertyOfChildToValidate, ref childList);
            }
        }

        internal static T FindParentControl<T>(DependencyObject innerDepObj, string name) where T : DependencyObject
        {
            T foundControl = null;
            // Walks from the element itself up the visual tree.
            for (; innerDepObj != null; innerDepObj = VisualTreeHelper.GetParent(innerDepObj))
            {
                if (innerDepObj is T)
                {
                    // With a name, T elements whose Name differs are passed over; without one, the
                    // first T is returned. The result is null when nothing matches.
                    if (!string.IsNullOrEmpty(name))
                    {
                        if ((innerDepObj as FrameworkElement) != null && (innerDepObj as FrameworkElement).Name.Equals(name))
                        {
                            foundControl = innerDepObj as T;
                            break;
                        }
                        else
                            continue;
                    }
                    foundControl = innerDepObj as T;
                    break;
                }
            }
            return foundControl;
        }

        private void SetupHeaderContextMenu()
        {
            // Creates the ContextMenu shared by OnCustomizeColumn, the outside-element path and
            // the Loaded grouping setup. Each call replaces the previous instance.
            _ColoumnCustomizationContextMenu = new ContextMenu();
            Style headerStyle = null;

            if (headerStyle == null)
            {
                headerStyle = new Style(typeof(DataGridColumnHeader));
            }

            if (headerStyle.Setters.Count == 0)
            {
                ContextMenu contextMenu = _ColoumnCustomizationContextMenu;
                headerStyle.Setters.Add(new Setter(DataGridColumnHeader.ContextMenuProperty, contextMenu));
            }
        }

        /// <summary>
        /// Generates the context menu.
        /// </summary>
        private void GenerateContextMenu()
        {
            // Clearing ItemsSource first drops the previous items; a new list is built from the
            // current columns each time the menu opens.
            _ColoumnCustomizationContextMenu.ItemsSource = null;
            var groupItems = new List<MenuItem>();
            var nonGroupItems = new List<MenuItem>();
            for (int i = 0; i < Columns.Count; i++)
            {
                DataGridColumn dataGridColumn = Columns[i];
                var canUserShowHideColumn = (bool)dataGridColumn.GetValue(ExtendedDataGridColumnBehaviour.CanUserShowHideColumnProperty);
                // Only columns with CanUserShowHideColumn get an item. In the final list, grouped
                // items come first, then ungrouped ones.
                if (canUserShowHideColumn)
                {
                    GroupedMenuItem columnListItem = new GroupedMenuItem();
                    string groupName = (string)dataGridColumn.GetValue(ExtendedDataGridColumnBehaviour.GroupNameProperty);
                    if (!string.IsNullOrEmpty(groupName))
                    {
                        columnListItem.GroupName = groupName;
                        groupItems.Add(columnListItem);
                    }
                    else
                    {
                        nonGroupItems.Add(columnListItem);
                    }
                    columnListItem.IsCheckable = true;
                    // The item stores the column's DisplayIndex, which
                    // DGColumnSelectorMenuItem_Click uses to find the column again.
                    columnListItem.Tag = dataGridColumn.DisplayIndex;
                    // The item's header comes from the first source present: the column's Header,
                    // the text of the first TextBlock in a freshly loaded HeaderTemplate, or a
                    // Content setter in HeaderStyle. When that setter holds a binding, the binding
                    // is copied to the item.
                    if (dataGridColumn.Header != null)
                    {
                        columnListItem.Header = dataGridColumn.Header;
                    }
                    else if (dataGridColumn.HeaderTemplate != null)
                    {
                        TextBlock textBlock = UtilityFunctions.FindVisualChild<TextBlock>(dataGridColumn.HeaderTemplate.LoadContent(), false);
                        if (textBlock != null)
                        {
                            columnListItem.Header = textBlock.Text;
                        }
                    }
                    else // Either Header or HeaderTemplate is set, never both.
                    {
                        foreach (var sett in dataGridColumn.HeaderStyle.Setters)
                        {
                            Setter header = sett as Setter;
                            if (header.Property.Name == "Content")
                            {
                                if (header.Value is BindingBase)
                                {
                                    BindingOperations.SetBinding(columnListItem, MenuItem.HeaderProperty, (BindingBase)header.Value);
                                }
                                else
                                {
                                    columnListItem.Header = header.Value;
                                }
                            }
                        }
                    }

                    // AlwaysHide columns are listed disabled and unchecked. Other columns are
                    // checked when they are currently Visible.
                    if (!(bool)dataGridColumn.GetValue(ExtendedDataGridColumnBehaviour.AlwaysHideProperty))
                    {
                        columnListItem.IsChecked = dataGridColumn.Visibility == Visibility.Visible;
                    }
                    else
                    {
                        columnListItem.IsEnabled = false;
                    }
                    columnListItem.Click += new RoutedEventHandler(DGColumnSelectorMenuItem_Click);
                    // StaysOpenOnClick lets several columns be toggled while the menu stays open.
                    columnListItem.StaysOpenOnClick = true;

                }
            }
            _ColoumnCustomizationContextMenu.ItemsSource = groupItems.Concat(nonGroupItems).ToList();
            // The list is new on each call, so its default view is new too, and the group
            // description is never added twice to one view.
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(_ColoumnCustomizationContextMenu.ItemsSource);

            // Grouping  
            PropertyGroupDescription groupDescription = new PropertyGroupDescription("GroupName");
            view.GroupDescriptions.Add(groupDescription);

            if (_ColoumnCustomizationContextMenu.Items.Count > 0 )
            {
                // Focuses the first item once the dispatcher reaches Background priority, after
                // the menu has opened and been laid out, so keyboard navigation starts inside the
                // menu.
                Dispatcher.BeginInvoke(
                (DispatcherOperationCallback)delegate(object param) {
                    (_ColoumnCustomizationContextMenu.Items[0] as MenuItem).Focus();
                    return null;
                },
                DispatcherPriority.Background, new object());
            }
        }

        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first item of each add is tagged with this grid as its
            // ExtendedDataGridOwner. Columns added one at a time through Columns.Add are each
            // covered.
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                DataGridColumn addedColumn = e.NewItems[0] as DataGridColumn;
                if (addedColumn != null)
                {
                    addedColumn.SetValue(ExtendedDataGridColumnBehaviour.ExtendedDataGridOwnerProperty, this);
                }
            }
        }


        /// <summary>
        /// Handles the Click event of the DGColumnSelectorMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void DGColumnSelectorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // A checkable MenuItem has already flipped IsChecked when Click is raised, so
            // IsChecked holds the new state.
            var menuItem = e.Source as MenuItem;
            var affectedDGColumnIndex = (int)menuItem.Tag;
            int i = 0;
            Int64 tempDisplayedColumns = VisibleColumns;
            foreach (DataGridColumn column in Columns)
            {
                // The bit belongs to the column's position in Columns, found by matching the
                // DisplayIndex stored in Tag. Example: with mask 15, unchecking the column at
                // position 3 gives 15 - 8 = 7, and checking it again gives 15.
                if (affectedDGColumnIndex == column.DisplayIndex)
                {
                    Int64 columnIndex = Convert.ToInt64(Math.Pow(2, i));
                    if (!menuItem.IsChecked)
                    {
                        tempDisplayedColumns = tempDisplayedColumns - columnIndex;
                        break;
                    }
                    else
                    {
                        tempDisplayedColumns = tempDisplayedColumns + columnIndex;
                        break;
                    }
                }
                i++;
            }
            // Assigning the mask applies it to the columns through VisibleColumnsPropertyChanged.
            VisibleColumns = tempDisplayedColumns;
            var dataGridColumn = Columns.First(column => column.DisplayIndex == affectedDGColumnIndex);
            // VisibilityPreference is updated only for columns that already have one, so columns
            // without a preference stay without one.
            if (dataGridColumn.GetValue(ExtendedDataGridColumnBehaviour.VisibilityPreferenceProperty) != null)
            {
                dataGridColumn.SetValue(ExtendedDataGridColumnBehaviour.VisibilityPreferenceProperty, menuItem.IsChecked);
            }

            if (CustomizeColumnsChanged != null)
            {
                CustomizeColumnsChanged.Execute(VisibleColumns);
            }
        }

        /// <summary>
        /// Creates the automation peer.
        /// </summary>
        /// <returns></returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            AutomationPeer automationPeer = null;
            // When the configuration's IsAutomationRequired flag is off, no peer is created and UI
            // Automation gets null for this grid.
            if (GulliverConfiguration.Instance.IsAutomationRequired)
            {
                automationPeer = base.OnCreateAutomationPeer();
            }
            return automationPeer;
        }

        public override void OnApplyTemplate()
        {
            // Column widths are set before the base applies the template.
            if (!DisableAutoMinWidthCalc)
            {
                UpdateVisibleColumnsMinWidth();
            }

            if (EnableAutoResizeColumnWidth)
            {
                AutoResizeColumns();
            }

            base.OnApplyTemplate();
        }


        /// <summary>
        /// Raises the <see cref="E:System.Windows.Controls.DataGrid.Sorting"/> event.
        /// </summary>
        /// <param name="eventArgs">Event data for the event.</param>
        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            DataGridColumn column = eventArgs.Column;
            // A repeat click on the last sorted column flips its direction. Any other column
            // starts from its own SortDirection, or Ascending when it has none, since
            // default(ListSortDirection) is Ascending. Example: three clicks on one column give
            // Ascending, Descending, Ascending.
            if (sortedColumnAndSortDirection.Item1 == column)
            {
                sortedColumnAndSortDirection = (column, sortedColumnAndSortDirection.Item2 == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
            }
            else
            {
                sortedColumnAndSortDirection = (column, column.SortDirection ?? default);
                foreach (DataGridColumn otherColumn in Columns.Where(p => p != column))
                {
                    otherColumn.SortDirection = null;
                }
            }
            column.SortDirection = sortedColumnAndSortDirection.Item2;
            // With no ItemsSource nothing is sorted, but the column's arrow is still set and the
            // event is still marked handled.
            if (this.ItemsSource != null)
            {
                // Get Binding details
                Binding bindingDetails = null;
                // ColumnIdentifier is read through ToString, so every sortable column needs that
                // attached value. SortMemberPath falls back to the path found on a realized cell's
                // binding, which may be empty.
                DataGridCustomSortCellArgs args = new DataGridCustomSortCellArgs
                {
                    ListSortDirection = column.SortDirection,
                    ColumnIdentifier = column.GetValue(ExtendedDataGridColumnBehaviour.ColumnIdentifierProperty).ToString(),
                    SortMemberPath = string.IsNullOrEmpty(column.SortMemberPath) ? ExtractSortMemberPath(column, out bindingDetails) : column.SortMemberPath
                };

                var columnBinding = column as DataGridBoundColumn;
                // A bound column's own Binding takes precedence over the one found on a cell, so
                // its Converter and ConverterParameter are the ones passed to the sort.
                if (columnBinding?.Binding is Binding bd)
                    bindingDetails = bd;

                if (bindingDetails != null)
                {
                    args.Converter = bindingDetails.Converter;
                    args.ConverterParameter = bindingDetails.ConverterParameter;
                }
                args.ItemsSource = this.ItemsSource;
                if (this.CustomSortingCommand == null)
                {
                    // Without a command, the sort is done by a CustomSort comparer on a
                    // ListCollectionView. If the ItemsSource's default view is not a
                    // ListCollectionView, the items are first copied into a List and wrapped in an
                    // ObservableListCollectionView named after the DataContext type, and that view
                    // becomes the new ItemsSource.
                    var view = CollectionViewSource.GetDefaultView(this.ItemsSource) as ListCollectionView;
                    if (view == null)
                    {
                        //Convert the items to the list collection view so we can have some control over the sorting (handle nulls).
                        List<object> newItemsSource = new List<object>();
                        foreach (object item in this.ItemsSource)
                        {
                            newItemsSource.Add(item);
                        }

                        view = new ObservableListCollectionView(newItemsSource, "ExtendedDataGrid_" + this.DataContext?.GetType().Name);

                        //newItemsSource will be used by the ObservableListcolocitionView
                        ItemsSource = view;
                    }

                    CustomSort customSort = new CustomSort(args);

                    // Assigning CustomSort to a ListCollectionView refreshes the view, so the
                    // items are reordered here; ShouldSort is set to false only afterwards.
                    view.CustomSort = customSort;
                    customSort.ShouldSort = false;
                }
                else
                {
                    this.CustomSortingCommand.Execute(args);
                }
            }
            // The base sort never runs; ordering is left to the comparer or to the command.
            eventArgs.Handled = true; // Let base implementation skip actual sorting
        }

        private string ExtractSortMemberPath(DataGridColumn column, out Binding bindingDetails)
        {
            bindingDetails = null;
            // Uses the first realized row, trying indexes without scrolling. If no row is
            // realized, the path is empty.
            DataGridRow rowContainer = GetRow(0, false);
            int index = 1;
            while (rowContainer == null && index <= this.Items.Count)
            {
                rowContainer = GetRow(index++, false);
            }
            if (rowContainer == null)
            {
                return string.Empty;
            }

            FrameworkElement content = column.GetCellContent(rowContainer);

            // This is the system estimated upon Binding path.
            // It can be wrong while bindings path with converters (ex. <local:BoolToBrushConverter x:Key="BBC" />)
            Binding bindingEstimate = null;
            // Only the display element's main binding is read: Text of a TextBlock, SelectedValue
            // and then SelectedItem of a ComboBox, or Content of a Label. Any other element, or a
            // binding without a path, gives an empty path and no binding details.
            if (content is TextBlock)
            {
                 bindingEstimate = BindingOperations.GetBinding(content, TextBlock.TextProperty);
            }
            else if (content is ComboBox)
            {
                bindingEstimate = BindingOperations.GetBinding(content, Selector.SelectedValueProperty);
                if (bindingEstimate == null)
                {
                    bindingEstimate = BindingOperations.GetBinding(content, Selector.SelectedItemProperty);
                }
            }
            else if (content is Label)
            {
                bindingEstimate = BindingOperations.GetBinding(content, Label.ContentProperty);
            }

            if (bindingEstimate != null)
            {
                if (!string.IsNullOrEmpty(bindingEstimate.Path?.Path))
                {
                    bindingDetails = bindingEstimate;
                    return bindingEstimate.Path.Path;
                }
            }


            return string.Empty;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!Dispatcher.CurrentDispatcher.CheckAccess())
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new DispatcherOperationCallback(newargs =>
                {
                    OnItemsChangedInternal(e);
                    return null;
                }), null);
                return;
            }
            // Subclasses can override OnItemsChangedInternal to change the handling of each
            // collection change.
            OnItemsChangedInternal(e);
        }

        protected virtual void OnItemsChangedInternal(NotifyCollectionChangedEventArgs e)
        {
            // The base runs first, so Items, SelectedIndex and the containers already reflect the
            // change when the cases below read them.
            base.OnItemsChanged(e);

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Replace:
                    // After a replace with nothing selected, the first row is selected.
                    if (SelectedIndex == -1 && Items.Count > 0)
                    {
                        SelectedIndex = 0;
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    if (Items.Count > 0)
                    {
                        // With IsResetSuppressed, the selected index is kept. If the list is now
                        // no longer than that index, only a scroll to the last row is queued: a
                        // reset to five rows with index 7 recorded queues a scroll to row 4.
                        if (IsResetSuppressed && SelectedIndex >= 0)
                        {
                            if (Items.Count <= SelectedIndex)
                            {
                                RefreshVirtualizedRow(Items.Count - 1, true);
                            }
                        }
                        else
                        {
                            // Without suppression, a reset selects the first row and scrolls to
                            // it.
                            SelectedIndex = 0;
                            RefreshVirtualizedRow(SelectedIndex, true);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        int removedIndex = e.OldStartingIndex;
                        int indexToSelect = 0;
                        // Stale edit arguments are dropped, so no DataRowModified call refers to
                        // the removed row.
                        _CommandParameter = default(DataGridCellArgs);

                        if (removedIndex >= 0)
                        {
                            // With EnableUserEditing, the new-item row takes the last slot unless
                            // it is current, so the last data row is Count - 2; a result of -1
                            // becomes 0.
                            int lastIndex = EnableUserEditing && CurrentItem != CollectionView.NewItemPlaceholder ? Items.Count - 2 : Items.Count - 1;
                            if (lastIndex == -1)
                            {
                                lastIndex = 0;
                            }

                            // Selection after a removal: past the end, the last data row is
                            // selected; before the selection, the current SelectedIndex is kept;
                            // otherwise the row now sitting at the removed position is selected.
                            // Example: with four data rows left plus the new-item row, Items.Count
                            // is 5 and lastIndex is 3, so removing index 4 selects row 3.
                            if (removedIndex > lastIndex)
                            {
                                indexToSelect = lastIndex;
                            }
                            else if (removedIndex < SelectedIndex)
                            {
                                indexToSelect = SelectedIndex;
                            }
                            else
                            {
                                indexToSelect = removedIndex;
                            }
                        }
                        else if (CurrentItem == CollectionView.NewItemPlaceholder && Items.Count > 0)
                        {
                            indexToSelect = Items.Count - 1;
                        }

                        SelectedIndex = indexToSelect;

                        int columnIndex = 0;
                        if (CurrentColumn != null)
                        {
                            columnIndex = Columns.IndexOf(CurrentColumn);
                        }

                        DataGridCell cellToFocus = GetCell(indexToSelect, columnIndex, true);
                        // Focus follows only when the grid already holds keyboard focus. With
                        // EnableUserEditing, focus does not move onto the last row.
                        if (cellToFocus != null && (IsKeyboardFocusWithin || IsKeyboardFocused))
                        {
                            if (!EnableUserEditing || indexToSelect != Items.Count - 1)
                            {
                                cellToFocus.Focus();
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Add:
                    {
                        int selectedRowIndex = -1;
                        // A scroll to the added row is queued only when SetFocusOnAddRow is set.
                        RefreshVirtualizedRow(e.NewStartingIndex, SetFocusOnAddRow);
                        // After an Enter commit with EnableUserEditing, the target is the row
                        // after the added one; otherwise it is the added row itself.
                        selectedRowIndex = EnableUserEditing && isEnterPressed ? e.NewStartingIndex + 1 : e.NewStartingIndex;
                        ForgetSortDirection();

                        if (SetFocusOnAddRow || isEnterPressed || isTabPressed)
                        {
                            int columnIndex = 0;
                            // Enter keeps the current column's position in Columns and Tab moves
                            // to the next one, as the edit-ending handler does; other adds use the
                            // first column. The result goes to GetCell, which counts positions in Columns.
                            if (CurrentColumn != null && (isEnterPressed || isTabPressed))
                            {
                                columnIndex = isEnterPressed ? Columns.IndexOf(CurrentColumn) : Columns.IndexOf(CurrentColumn) + 1;
                            }

                            DataGridCell addedCell = GetCell(selectedRowIndex, columnIndex, true);
                            // Focus moves only while the grid has keyboard focus, or when
                            // SetFocusOnAddRow asks for it and the add came from neither Enter nor
                            // Tab.
                            if (addedCell != null && (IsKeyboardFocusWithin || SetFocusOnAddRow && !isEnterPressed && !isTabPressed))
                            {
                                addedCell.Focus();
                            }
                        }

                        // With the behaviour's IsDeferRowSelectionEnabledOnAdd set, the selection
                        // is applied later at Background priority, after pending layout and input
                        // work.
                        if ((bool)GetValue(ExetendedDataGridBehaviour.IsDeferRowSelectionEnabledOnAddProperty))
                        {
                            Dispatcher.BeginInvoke(new Action(() => SelectedIndex = selectedRowIndex), DispatcherPriority.Background);
                        }
                        else
                        {
                            SelectedIndex = selectedRowIndex;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // A move to a new index can break the sorted order, so the sort arrow is
                    // cleared.
                    if (e.OldStartingIndex != e.NewStartingIndex)
                    {
                        ForgetSortDirection();
                    }
                    break;
            }
        }

        private void RefreshVirtualizedRow(object currentItem)
        {
            // The scroll is queued only when the vertical bar is showing. ScrollItemIntoView then
            // runs at Loaded priority, after pending layout.
            if (IsScrollBarVisible())
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new DispatcherOperationCallback(ScrollItemIntoView), currentItem);
            }
        }

        private void SetFocusOnDataRow(DataGridRow dataGridRow)
        {
            if (dataGridRow == null)
            {
                return;
            }

            // Focuses the row's first cell without scrolling and selects the row; a null row is
            // ignored.
            int rowIndex = Items.IndexOf(dataGridRow.Item);
            DataGridCell cell = GetCell(rowIndex, 0, false);
            if (cell != null)
            {
                cell.Focus();
            }
            SelectedIndex = rowIndex;
        }

        private void RefreshVirtualizedRow(int currentRowIndex, bool scrollIntoViewNeeded)
        {
            // Requires both scrollIntoViewNeeded and a showing vertical bar, and ignores indexes
            // outside the items. The item is captured now, so the later scroll targets that item
            // even if rows move in the meantime.
            if (scrollIntoViewNeeded && IsScrollBarVisible())
            {
                if (currentRowIndex >= 0 && currentRowIndex < Items.Count)
                {
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new DispatcherOperationCallback(ScrollItemIntoView), Items[currentRowIndex]);
                }
            }
        }

        public void FocusCellAndBringIntoView(int currentRowIndex, int currentColumnIndex)
        {
            // With the bar showing, both the scroll and the focus wait until Loaded priority so
            // that the row exists first; otherwise focus is set at once. The row index must still
            // be in range when the callback runs.
            if (IsScrollBarVisible())
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new DispatcherOperationCallback(obj =>
                {
                    ScrollItemIntoView(Items[currentRowIndex]);
                    BringCellIntoFocus(currentRowIndex, currentColumnIndex);
                    return null;
                }), null);
                return;
            }
            BringCellIntoFocus(currentRowIndex, currentColumnIndex);
        }

        private void RefreshVirtualizedCell(DataGridRow row, DataGridColumn column)
        {
            // Queued at Loaded priority, so GetCell's immediate retry runs before this scroll
            // does.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new DispatcherOperationCallback(obj =>
            {
                base.ScrollIntoView(row, column);
                return null;
            }), null);
        }

        private bool IsScrollBarVisible()
        {
            // True only when vertical scrolling is Visible or Auto and the template's
            // DG_ScrollViewer holds a PART_VerticalScrollBar that is currently visible. Before a
            // template is applied, or with Hidden or Disabled bars, the result is false and no
            // scroll is queued anywhere.
            if (VerticalScrollBarVisibility == ScrollBarVisibility.Visible || VerticalScrollBarVisibility == ScrollBarVisibility.Auto)
            {
                if (Template != null)
                {
                    var scrollViewer = Template.FindName("DG_ScrollViewer", this) as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        var verticalScrollBar = scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer) as ScrollBar;
                        if (verticalScrollBar != null && verticalScrollBar.IsVisible)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private object ScrollItemIntoView(object currentItem)
        {
            // A NullReferenceException from the base scroll is swallowed. The null return only
            // fits the DispatcherOperationCallback signature.
            try
            {
                base.ScrollIntoView(currentItem);
            }
            catch (NullReferenceException)
            {
            }
            return null;
        }

        protected override void OnBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            // Editing directly on the new-item row is cancelled here, because OnExecutedBeginEdit
            // opens that row's cell itself. ForceCancelEdit cancels every edit but still reports
            // the click.
            if (e.Row.Item == CollectionView.NewItemPlaceholder || ForceCancelEdit)
            {
                e.Cancel = true;
                if (ForceCancelEdit)
                {
                    RaiseMouseClickCommand();
                }
            }

            // Every edit that goes ahead raises MouseClickCommand before the base raises the
            // BeginningEdit event.
            if (!e.Cancel)
            {
                RaiseMouseClickCommand();
            }
            base.OnBeginningEdit(e);
        }

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);

            // Captures the editor's value, the recorded old value and the column's identifier.
            // OnExecutedCommitEdit then sends them through ExecuteDataRowModifiedCommand.
            if (e.EditingElement != null)
            {
                _CommandParameter = GenerateDataGridCellArgs(e.EditingElement);
                _CommandParameter.ColumnIdentifier = (string)e.Column.GetValue(ExtendedDataGridColumnBehaviour.ColumnIdentifierProperty);
            }

            // Column and row are captured now because the callbacks below run later, when the
            // selection may have moved.
            int columnIndex = Columns.IndexOf(e.Column);
            int rowIndex = SelectedIndex;

            // On the last row, an Enter edit is finished at Background priority: the last row is
            // selected again, its cell in this column leaves edit mode, and only then is the Enter
            // flag cleared, so an Add caused by the same commit still sees the flag. On other rows
            // the flag is cleared at once.
            if (SelectedIndex == Items.Count - 1)
            {
                if (isEnterPressed)
                {
                    Dispatcher.BeginInvoke(
                    (DispatcherOperationCallback)delegate (object param)
                    {
                        SelectedIndex = Items.Count - 1;
                        DataGridCell cell = GetCell(SelectedIndex, columnIndex, true);
                        if (cell != null && cell.IsEditing)
                        {
                            cell.IsEditing = false;
                        }
                        isEnterPressed = false;
                        return null;
                    },
                    DispatcherPriority.Background, new object[] { null });
                }
            }
            else
            {
                isEnterPressed = false;
            }

            // After Tab, focus moves at Background priority to the cell at the next column
            // position of the same row, taken out of edit mode. At the last column GetCell returns
            // null, and no cell is focused here.
            if (isTabPressed)
            {
                Dispatcher.BeginInvoke(
                (DispatcherOperationCallback)delegate (object param)
                {
                    DataGridCell cell = GetCell(rowIndex, columnIndex + 1, true);
                    if (cell != null)
                    {
                        if (cell.IsEditing)
                        {
                            cell.IsEditing = false;
                        }
                        SelectedIndex = rowIndex;
                        cell.Focus();
                    }
                    isTabPressed = false;
                    return null;
                },
                DispatcherPriority.Background, new object[] { null });
            }

            // Shift+Tab only clears its flag here; moving to the previous cell is left to the base
            // grid.
            if (isShiftTabPressed)
            {
                isShiftTabPressed = false;
            }

            // Clears the text typed at the start of the edit, which RaiseKeyEventOnCell would
            // otherwise replay.
            DataGridCell editedCell = FindVisualParent<DataGridCell>(e.EditingElement);
            if (editedCell != null && editedCell.Tag != null)
            {
                editedCell.Tag = null;
            }

            ForgetSortDirection();
        }

        protected override void OnExecutedCommitEdit(ExecutedRoutedEventArgs e)
        {
            if (e.OriginalSource is DataGridCell)
            {
                DataGridCell cell = (DataGridCell)e.OriginalSource;
                // In a column of several text boxes, a Tab that does not leave the last box, or a
                // Shift+Tab that does not leave the first, swallows the commit so that focus moves
                // between the boxes. The boxes must share one parent whose last child is a
                // TextBox.
                if ((bool)cell.Column.GetValue(ExtendedDataGridColumnBehaviour.IsMultipleTextBoxColumnProperty))
                {
                    TextBox firstTextBox = FindVisualChild<TextBox>(cell);
                    int textBoxCount = VisualTreeHelper.GetChildrenCount(firstTextBox.Parent);
                    TextBox lastTextBox = (TextBox)VisualTreeHelper.GetChild(firstTextBox.Parent, textBoxCount - 1);
                    if (isTabPressed && !lastTextBox.IsFocused || isShiftTabPressed && !firstTextBox.IsFocused)
                    {
                        isTabPressed = false;
                        isShiftTabPressed = false;
                        e.Handled = true;
                        return;
                    }
                }
            }

            // This flag is set when a right-click, Shift+F10 or the Apps key lands on the current
            // cell's text box. The commit that follows, such as the one from
            // OnPreviewMouseRightButtonDown, is then skipped once and the cell stays in edit mode.
            if (allowContextMenuOnCurrentCell)
            {
                allowContextMenuOnCurrentCell = false;
                return;
            }

            base.OnExecutedCommitEdit(e);
            // The base commit runs before the modification is reported.
            ExecuteDataRowModifiedCommand();
        }

        private void ExecuteDataRowModifiedCommand()
        {
            string newValue = _CommandParameter.NewValue as string;
            // An empty string typed into the new-item row is not reported.
            if (_CommandParameter.IsNewItem && newValue != null && newValue == string.Empty)
            {
                return;
            }

            // Nothing is sent without a column identifier, a value and a bound command. The
            // default arguments left after a removal, or from a disabled editor, have no
            // identifier.
            if (_CommandParameter.ColumnIdentifier != null && _CommandParameter.NewValue != null && DataRowModified != null)
            {
                DataRowModified.Execute(_CommandParameter);
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            DataGridCell cell = GetCurrentSelectedCell();
            // The typed text is stored in Tag only while the current cell is editing and writable.
            // RaiseKeyEventOnCell reads it, and OnCellEditEnding clears it.
            if (cell != null && cell.IsEditing && !cell.IsReadOnly)
            {
                cell.Tag = e.Text;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter also commits on key-up. If the current cell is then not selected,
                // SelectNextVisibleRow skips any collapsed rows below the selection.
                CommitEdit();
                DataGridCell cell = GetCurrentSelectedCell();
                if (cell != null && !cell.IsSelected)
                {
                    SelectNextVisibleRow(e, cell);
                }
            }
            base.OnKeyUp(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (KeyPressCommand != null && EnableLiveEdits)
            {
                if (e.Key == Key.OemPeriod || e.Key == Key.OemComma)
                {
                    // Without a current cell the key is left to the normal handling.
                    if (GetCurrentSelectedCell()?.IsEditing == false)
                    {
                        List<object> parameters = new List<object>();
                        if (KeyPressCommandParameters != null)
                        {
                            parameters.Add(KeyPressCommandParameters);
                        }
                        else
                        {
                            parameters.Add(SelectedItem);
                        }
                        parameters.Add(e.Key);
                        KeyPressCommand.Execute(parameters);
                        e.Handled = true;
                        return;
                    }
                }
            }

            // On a disabled cell, only navigation keys (arrows, paging, Home, End and Tab) and
            // system keys such as Alt combinations pass. Every other key is swallowed and the base
            // never sees it.
            if (IsCellDisabled() && e.Key != Key.Up && e.Key != Key.Right && e.Key != Key.Left && e.Key != Key.Down
                && e.Key != Key.PageDown && e.Key != Key.PageUp && e.Key != Key.Home && e.Key != Key.End
                && e.Key != Key.Tab && e.Key != Key.System)
            {
                e.Handled = true;
                return;
            }

            // F10 arrives as a system key. With Shift held it marks the text-box context-menu
            // case, just as a right-click does.
            if (e.SystemKey == Key.F10 && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                SetAllowContextMenuOnCell(e.OriginalSource as UIElement);
            }
            else
            {
                HandleRowSelectionOnKeyDownInternal(e);
            }
            base.OnPreviewKeyDown(e);
        }

        private void HandleRowSelectionOnKeyDownInternal(KeyEventArgs e)
        {
            DataGridCell dataGridCell = e.OriginalSource as DataGridCell;
            if (dataGridCell != null && !dataGridCell.IsEditing)
            {
                // On a focused cell that is not editing, Backspace and Ctrl+X, V, C and W are
                // swallowed, and other keys go to HandleCellNonEditingMode. Keys from an editor or
                // any other element go to HandleCellEditingMode.
                if (e.Key == Key.Back || Keyboard.Modifiers == ModifierKeys.Control &&
                    (e.Key == Key.X || e.Key == Key.V || e.Key == Key.C || e.Key == Key.W))
                {
                    e.Handled = true;
                    return;
                }
                HandleCellNonEditingMode(dataGridCell, e);
                return;
            }
            HandleCellEditingMode(e);
        }

        protected virtual void HandleCellNonEditingMode(DataGridCell dataGridCell, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                SelectNextVisibleRow(e, dataGridCell);
            }
            else if (e.Key == Key.Up)
            {
                SelectPreviousVisibleRow(e, dataGridCell);
            }
            else if (e.Key == Key.Escape)
            {
                // The Escape flag stays set until OnExecutedBeginEdit consumes it by swallowing
                // the next begin-edit. While it is set, typing does not start an edit through
                // HandleSpecialKeyPressed.
                isEscapePressed = true;
            }

            if (!isEscapePressed)
            {
                HandleSpecialKeyPressed(e);
            }
        }

        protected void HandleSpecialKeyPressed(KeyEventArgs e)
        {
            DataGridCell dataGridCell = GetCurrentSelectedCell();
            DataGridColumn column = CurrentCell.Column;
            // Only a cell that is not editing, in a writable column, qualifies, and only on the
            // new-item row or in an ExtendedComboBoxColumn, ExtendedDataGridTemplateColumn or
            // ExtendedTextBoxColumn.
            if (dataGridCell != null && !dataGridCell.IsEditing && !column.IsReadOnly)
            {
                if (CurrentItem == CollectionView.NewItemPlaceholder || column is ExtendedComboBoxColumn
                    || column is ExtendedDataGridTemplateColumn || column is ExtendedTextBoxColumn)
                {
                    if (!IsSpecialKeyPressed(e))
                    {
                        // The current content is recorded before edit mode starts, so Escape and
                        // DataRowModified can use the old value. The key is not marked handled
                        // here, so it goes on to the base grid.
                        cellValueBeforeEditing = GetContentFromFrameworkElement(dataGridCell.Content as FrameworkElement);
                        dataGridCell.IsEditing = true;
                        dataGridCell.Focus();
                        // On the new-item row with no DataRowModified bound, the typing key is
                        // swallowed after edit mode starts.
                        if (CurrentItem == CollectionView.NewItemPlaceholder && DataRowModified == null)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        protected virtual void HandleCellEditingMode(KeyEventArgs e)
        {
            DataGridCell dataGridCell = GetCurrentSelectedCell();
            if (dataGridCell != null && dataGridCell.IsEditing)
            {
                // Only an editing current cell gets the Enter, Tab and Escape handling.
                HandleCommitOnArrowKeys(e);
            }
        }

        private void SelectNextVisibleRow(KeyEventArgs e, DataGridCell currentCell)
        {
            if (SelectedIndex != Items.Count - 1)
            {
                // Acts only when the next row is collapsed; otherwise Down keeps its normal
                // behaviour.
                DataGridRow row = ItemContainerGenerator.ContainerFromIndex(SelectedIndex + 1) as DataGridRow;
                if (row != null && row.Visibility == Visibility.Collapsed)
                {
                    int index = SelectedIndex + 1;
                    // Walks forward until a row is not collapsed; index ends one past that row.
                    // Example: with row 2 selected, rows 3 and 4 collapsed and row 5 visible,
                    // index reaches 6, so row 5 is selected and its cell in the same column is
                    // focused.
                    while (row != null && row.Visibility == Visibility.Collapsed && index <= Items.Count - 1)
                    {
                        row = ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                        index++;
                    }

                    // If every row to the end is collapsed, the selection stays where it is and
                    // the key is not handled.
                    if (index - 1 <= Items.Count - 1 && row != null && row.Visibility != Visibility.Collapsed)
                    {
                        SelectedIndex = index - 1;
                        currentCell = GetCell(SelectedIndex, Columns.IndexOf(currentCell.Column), true);
                        currentCell.Focus();
                        e.Handled = true;
                    }
                }
            }
        }

        private void SelectPreviousVisibleRow(KeyEventArgs e, DataGridCell currentCell)
        {
            if (SelectedIndex > 0)
            {
                DataGridRow row = ItemContainerGenerator.ContainerFromIndex(SelectedIndex - 1) as DataGridRow;
                if (row != null && row.Visibility == Visibility.Collapsed)
                {
                    int index = SelectedIndex - 1;
                    // Mirror of the forward walk: index ends one before the row found. Example:
                    // with row 5 selected and rows 4 and 3 collapsed, index reaches 1 and row 2 is
                    // selected.
                    while (row.Visibility == Visibility.Collapsed && index >= 0)
                    {
                        row = ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                        index--;
                    }

                    if (index + 1 >= 0 && row.Visibility != Visibility.Collapsed)
                    {
                        SelectedIndex = index + 1;
                        currentCell = GetCell(SelectedIndex, Columns.IndexOf(currentCell.Column), true);
                        currentCell.Focus();
                        e.Handled = true;
                    }
                }
            }
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.Delete || Keyboard.Modifiers == ModifierKeys.Control &&
                (e.Key == Key.X || e.Key == Key.V || e.Key == Key.C || e.Key == Key.W))
            {
                // Key-ups for Delete and for Ctrl+X, V, C and W are swallowed unless they come
                // from a DataGridCell itself rather than from an editor inside it.
                if (!e.OriginalSource.GetType().Equals(typeof(DataGridCell)))
                {
                    e.Handled = true;
                    return;
                }
            }

            // The Apps (context menu) key marks the text-box context-menu case, just as a
            // right-click does.
            if (e.Key == Key.Apps)
            {
                SetAllowContextMenuOnCell(e.OriginalSource as UIElement);
            }
            base.OnPreviewKeyUp(e);
        }

        protected override void OnPreparingCellForEdit(DataGridPreparingCellForEditEventArgs e)
        {
            base.OnPreparingCellForEdit(e);
            FrameworkElement editingElement = e.EditingElement;
            // Records the editor's initial value. This is the old value later reported in
            // DataGridCellArgs and restored on Escape.
            cellValueBeforeEditing = GetContentFromFrameworkElement(editingElement);

            if (e.EditingElement != null)
            {
                // Removing the handler before adding it keeps one subscription even when the same
                // editor is prepared again.
                e.EditingElement.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(EditingElement_GotKeyboardFocus);
                e.EditingElement.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(EditingElement_GotKeyboardFocus);

                if (e.Column is DataGridTemplateColumn)
                {
                    // Template columns move focus to the first focusable element inside their
                    // editor.
                    e.EditingElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                }
            }
        }

        private void EditingElement_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (DataRowModified != null)
            {
                // Each time the editor takes keyboard focus, its current value is reported
                // together with the recorded old value.
                DataRowModified.Execute(GenerateDataGridCellArgs(sender as FrameworkElement));
            }
        }

        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            base.OnAutoGeneratingColumn(e);
            // An empty ColumnsToAutoGenerate keeps every property.
            if (ColumnsToAutoGenerate != string.Empty && !ColumnsToAutoGenerate.Split(',').Contains(e.PropertyName))
            {
                e.Cancel = true;
            }
        }

        protected override void OnAutoGeneratedColumns(EventArgs e)
        {
            base.OnAutoGeneratedColumns(e);

            var autoGeneratedColumns = Columns.Where(param => param.IsAutoGenerated);
            int firstAutoGeneratedIndex = 0;
            if (autoGeneratedColumns.Count() > 0)
            {
                firstAutoGeneratedIndex = Columns.IndexOf(autoGeneratedColumns.ElementAt(0));
            }

            List<string> columnNames = new List<string>();
            if (ColumnsToAutoGenerate != string.Empty)
            {
                columnNames.AddRange(ColumnsToAutoGenerate.Split(','));
            }

            int offset = 0;
            foreach (string columnName in columnNames)
            {
                try
                {
                    // A name with no matching string header is skipped by catching the exception.
                    // The offset still advances, so later names keep their listed positions.
                    Columns.First(p => p.Header != null && (p.Header as string).Equals(columnName)).DisplayIndex = firstAutoGeneratedIndex + offset;
                }
                catch (Exception)
                {
                }
                offset++;
            }

            if (ColumnsToHide != string.Empty)
            {
                string[] columnsToHide = ColumnsToHide.Split(',');
                foreach (DataGridColumn column in Columns)
                {
                    if (columnsToHide.Contains(column.Header as string))
                    {
                        column.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            // Each loaded row container gets Row_MouseDown, which selects the row and focuses its
            // cell in the current column.
            e.Row.MouseDown += new MouseButtonEventHandler(Row_MouseDown);
        }

        private void Row_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = sender as DataGridRow;
            int rowIndex = Items.IndexOf(row.Item);
            int columnIndex = 0;
            // The current column is kept across rows; with no current column, the first column is
            // used.
            if (CurrentCell.Column != null)
            {
                columnIndex = Columns.IndexOf(CurrentCell.Column);
            }

            DataGridCell cell = GetCell(rowIndex, columnIndex, true);
            SelectedIndex = rowIndex;
            if (cell != null)
            {
                cell.Focus();
            }
        }

        protected override void OnExecutedBeginEdit(ExecutedRoutedEventArgs e)
        {
            // A pending Escape from a cell that was not editing swallows this one begin-edit.
            if (isEscapePressed)
            {
                isEscapePressed = false;
                e.Handled = true;
                return;
            }

            DataGridRow row = GetRow(CurrentItem);
            // On the new-item row, edit mode is managed here instead of by the base. Any editing
            // cell in that row is closed, the current column's cell is opened with its old value
            // recorded and then focused, and the command is marked handled.
            if (row != null && row.Item == CollectionView.NewItemPlaceholder)
            {
                CurrentItem = row.Item;
                DataGridCellsPresenter presenter = FindVisualChild<DataGridCellsPresenter>(row);

                for (int i = 0; i < Columns.Count; i++)
                {
                    DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(i) as DataGridCell;
                    if (cell != null && cell.IsEditing)
                    {
                        cell.IsEditing = false;
                    }
                }

                DataGridColumn column = CurrentCell.Column;
                if (column != null)
                {
                    DataGridCell currentCell = presenter.ItemContainerGenerator.ContainerFromIndex(Columns.IndexOf(column)) as DataGridCell;
                    if (!currentCell.IsEditing)
                    {
                        cellValueBeforeEditing = GetContentFromFrameworkElement(currentCell.Content as FrameworkElement);
                        currentCell.IsEditing = true;
                        currentCell.Focus();
                    }
                }
                e.Handled = true;
            }

            // Disabled cells refuse edit mode unless ForceCancelEdit is set.
            if (IsCellDisabled() && !ForceCancelEdit)
            {
                e.Handled = true;
            }

            if (!e.Handled)
            {
                base.OnExecutedBeginEdit(e);
            }
        }

        private bool IsCellDisabled()
        {
            bool isDisabled = false;
            // Only the grid's extended text and combo box columns can report a disabled cell. A
            // text column checks its first TextBlock, or its first Label when there is no
            // TextBlock; a combo column checks its first ComboBox. Every other column type counts
            // as enabled.
            if (CurrentColumn is ExtendedTextBoxColumn)
            {
                DataGridCell cell = GetCurrentSelectedCell();
                TextBlock textBlock = FindVisualChild<TextBlock>(cell);
                if (textBlock == null)
                {
                    Label label = FindVisualChild<Label>(cell);
                    if (label != null && !label.IsEnabled)
                    {
                        isDisabled = true;
                    }
                }
                else if (!textBlock.IsEnabled)
                {
                    isDisabled = true;
                }
            }
            else if (CurrentColumn is ExtendedComboBoxColumn)
            {
                ComboBox comboBox = FindVisualChild<ComboBox>(GetCurrentSelectedCell());
                if (comboBox != null && !comboBox.IsEnabled)
                {
                    isDisabled = true;
                }
            }
            return isDisabled;
        }

        public static T FindVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first search below parent, excluding parent itself, that returns the first T
            // found. A null parent, or no match, gives null.
            T child = default(T);
            if (parent != null)
            {
                int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < childrenCount; i++)
                {
                    Visual visual = (Visual)VisualTreeHelper.GetChild(parent, i);
                    child = visual as T;
                    if (child == null)
                    {
                        child = FindVisualChild<T>(visual);
                    }
                    if (child != null)
                    {
                        break;
                    }
                }
            }
            return child;
        }

        public static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            // Starts with the element itself, so a T passed in is returned unchanged. The walk
            // stops at the first parent that is not a UIElement.
            UIElement current = element;
            while (current != null)
            {
                T parent = current as T;
                if (parent != null)
                {
                    return parent;
                }
                current = VisualTreeHelper.GetParent(current) as UIElement;
            }
            return null;
        }

        private static void OnCustomizeColumn(object sender, ExecutedRoutedEventArgs e)
        {
            ExtendedDataGrid dataGrid = sender as ExtendedDataGrid;
            // The command is bound at class level, so the sender is the grid. A FrameworkElement
            // source gets the menu as its ContextMenu, placed to its right. A Hyperlink, being a
            // content element, gets the menu through the ContextMenu property instead. The items
            // are rebuilt before the menu opens.
            if (dataGrid.CanCustomizeColumns)
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                if (element != null)
                {
                    dataGrid._ColoumnCustomizationContextMenu.Placement = PlacementMode.Right;
                    dataGrid._ColoumnCustomizationContextMenu.PlacementTarget = element;
                    element.ContextMenu = dataGrid._ColoumnCustomizationContextMenu;
                }

                Hyperlink hyperlink = e.OriginalSource as Hyperlink;
                if (hyperlink != null)
                {
                    hyperlink.SetValue(FrameworkElement.ContextMenuProperty, dataGrid._ColoumnCustomizationContextMenu);
                }

                dataGrid.GenerateContextMenu();
                dataGrid._ColoumnCustomizationContextMenu.IsOpen = true;
            }
        }

        private void OnSelectNextRow()
        {
            // Starts after the selection, at row 0 when nothing is selected, and skips rows that
            // are not Visible. A row that GetRow cannot return at once is realized by a
            // synchronous scroll.
            int index = SelectedIndex + 1;
            while (index >= 0 && index <= Items.Count - 1)
            {
                DataGridRow row = GetRow(index, true);
                if (row == null)
                {
                    row = FetchUnloadedRow(index);
                }

                if (row != null && row.Visibility == Visibility.Visible)
                {
                    SelectedIndex = index;
                    // Once the selection has changed, a scroll to the selected item is queued at
                    // Loaded priority if the bar is showing. If no visible row follows, nothing
                    // changes.
                    if (IsScrollBarVisible())
                    {
                        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new DispatcherOperationCallback(obj =>
                        {
                            base.ScrollIntoView(SelectedItem, null);
                            return null;
                        }), null);
                    }
                    return;
                }
                index++;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The base, which raises SelectionChanged, is skipped only when SelectedItems has
            // exactly one entry while SelectedItem is null.
            if (SelectedItems.Count != 1 || SelectedItem != null)
            {
                base.OnSelectionChanged(e);
            }

            if (BringIntoViewRowOnSelection && e.AddedItems.Count == 1)
            {
                object addedItem = e.AddedItems[0];
                DataGridRow row = addedItem as DataGridRow;
                if (row == null)
                {
                    row = ItemContainerGenerator.ContainerFromItem(addedItem) as DataGridRow;
                    if (row == null)
                    {
                        RefreshVirtualizedRow(addedItem);
                    }
                }

                if (row != null)
                {
                    row.BringIntoView();
                }
            }
        }

        private void OnSelectPreviousRow()
        {
            // Walks back from the row above the selection. At row 0, or with nothing selected, the
            // loop does not run and nothing changes.
            int index = SelectedIndex - 1;
            while (index >= 0 && index <= Items.Count - 1)
            {
                DataGridRow row = GetRow(index, true);
                if (row == null)
                {
                    row = FetchUnloadedRow(index);
                }

                if (row != null && row.Visibility == Visibility.Visible)
                {
                    SelectedIndex = index;
                    if (IsScrollBarVisible())
                    {
                        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new DispatcherOperationCallback(obj =>
                        {
                            base.ScrollIntoView(SelectedItem, null);
                            return null;
                        }), null);
                    }
                    return;
                }
                index--;
            }
        }

        private void SortByDefaultColumn(int columnIndexOneBased)
        {
            // Column numbers are one-based. Zero, negative numbers (including the default -1) and
            // numbers past the column count do nothing.
            if (Columns.Count < columnIndexOneBased || columnIndexOneBased <= 0)
            {
                return;
            }

            ListSortDirection? sortDirection = Columns[columnIndexOneBased - 1].SortDirection;
            if (!sortDirection.HasValue)
            {
                sortDirection = ListSortDirection.Ascending;
            }

            // DataGrid.OnSorting is non-public, so it is reached through reflection. Invoking a
            // virtual method this way runs the most derived override, which is this class's
            // OnSorting.
            MethodInfo onSortingMethod = typeof(DataGrid).GetMethod("OnSorting", BindingFlags.Instance | BindingFlags.NonPublic);
            if (onSortingMethod != null)
            {
                // Clears other sort arrows, then gives this column a direction: its own, or
                // Ascending. The last sorted column is forgotten first, so OnSorting keeps the
                // direction set here.
                ForgetSortDirection();
                sortedColumnAndSortDirection = default;
                Columns[columnIndexOneBased - 1].SortDirection = sortDirection;
                DataGridSortingEventArgs sortingEventArgs = new DataGridSortingEventArgs(Columns[columnIndexOneBased - 1]);
                onSortingMethod.Invoke(this, new object[] { sortingEventArgs });
            }
        }

        private static void VisibleColumnsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtendedDataGrid dataGrid = d as ExtendedDataGrid;
            // Before Loaded, or without a DataContext, the mask is only stored, and
            // ExtendedDataGrid_Loaded applies it later.
            if (dataGrid != null && dataGrid.IsLoaded && dataGrid.DataContext != null)
            {
                InvalidateGrid(dataGrid);
            }
        }

        private static void EnableAutoResizeColumnWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtendedDataGrid dataGrid = d as ExtendedDataGrid;
            if (dataGrid.EnableAutoResizeColumnWidth)
            {
                dataGrid.CanUserResizeColumns = false;
                dataGrid.AutoResizeColumns();
            }
            else
            {
                dataGrid.CanUserResizeColumns = true;
            }
        }

        private static void InvalidateGrid(ExtendedDataGrid exDataGrid)
        {
            // The bit index counts every column in Columns order, including the columns the loop
            // skips, so positions match the masks built on Loaded and by the menu.
            int columnIndex = 0;
            foreach (DataGridColumn column in exDataGrid.Columns)
            {
                bool canUserShowHideColumn = (bool)column.GetValue(ExtendedDataGridColumnBehaviour.CanUserShowHideColumnProperty);
                // AlwaysHide columns, and columns the user cannot show or hide, keep whatever
                // visibility they already have.
                if (!(bool)column.GetValue(ExtendedDataGridColumnBehaviour.AlwaysHideProperty) && canUserShowHideColumn)
                {
                    Int64 columnBit = Convert.ToInt64(Math.Pow(2, columnIndex));
                    if ((exDataGrid.VisibleColumns & columnBit) == columnBit)
                    {
                        column.Visibility = Visibility.Visible;
                        // Auto-width columns keep their MinWidth. Other columns get one from their
                        // header text unless DisableAutoMinWidthCalc is set.
                        if (!exDataGrid.DisableAutoMinWidthCalc && !column.Width.IsAuto)
                        {
                            column.MinWidth = CalculateMinimumWidth(exDataGrid, column);
                        }
                    }
                    else
                    {
                        column.Visibility = Visibility.Collapsed;
                    }
                }
                columnIndex++;
            }
        }

        private object GetContentFromFrameworkElement(FrameworkElement frameworkElement)
        {
            object content = null;
            // Matches the exact runtime type, so subclasses of these controls yield null, and a
            // null element throws. A ComboBox gives its SelectedItem, a TextBlock or TextBox its
            // Text, and a Label or ContentPresenter its Content.
            Type elementType = frameworkElement.GetType();

            if (elementType == typeof(ComboBox))
            {
                content = ((ComboBox)frameworkElement).SelectedItem;
            }
            else if (elementType == typeof(TextBlock))
            {
                content = ((TextBlock)frameworkElement).Text;
            }
            else if (elementType == typeof(TextBox))
            {
                content = ((TextBox)frameworkElement).Text;
            }
            else if (elementType == typeof(Label))
            {
                content = ((Label)frameworkElement).Content;
            }
            else if (elementType == typeof(ContentPresenter))
            {
                content = ((ContentPresenter)frameworkElement).Content;
            }
            return content;
        }

        private DataGridCellArgs GenerateDataGridCellArgs(FrameworkElement frameworkElement)
        {
            DataGridCellArgs cellArgs = default(DataGridCellArgs);
            // A disabled element yields default arguments, whose null ColumnIdentifier keeps them
            // from being reported after the commit.
            if (frameworkElement.IsEnabled)
            {
                object content = GetContentFromFrameworkElement(frameworkElement);
                cellArgs.DataContext = frameworkElement.DataContext;
                cellArgs.NewValue = content;
                cellArgs.OldValue = cellValueBeforeEditing;

                DataGridRow row = FindVisualParent<DataGridRow>(frameworkElement);
                // IsNewItem marks a value typed into the new-item row; an empty string there is
                // not reported.
                if (row != null && row.Item == CollectionView.NewItemPlaceholder)
                {
                    cellArgs.IsNewItem = true;
                }
            }
            return cellArgs;
        }

        private void EditingElement_LostFocus(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                ICommand lostFocusCommand = element.GetValue(ExtendedDataGridColumnBehaviour.LostFocusCommandProperty) as ICommand;
                if (_CommandParameter.ColumnIdentifier != null && !string.IsNullOrEmpty((string)_CommandParameter.NewValue))
                {
                    if (!_CommandParameter.IsNewItem && lostFocusCommand != null)
                    {
                        lostFocusCommand.Execute(_CommandParameter);
                    }

                    if (DataRowModified != null)
                    {
                        DataRowModified.Execute(_CommandParameter);
                    }
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (MouseDoubleclick != null)
            {
                MouseDoubleclick.Execute(SelectedItem);
            }
        }

        private void RaiseMouseClickCommand()
        {
            if (MouseClickCommand != null)
            {
                object parameter = MouseClickCommandParameter;
                // Falls back to SelectedItem when no parameter is bound. Does nothing when no
                // command is bound.
                if (parameter == null)
                {
                    parameter = SelectedItem;
                }
                MouseClickCommand.Execute(parameter);
            }
        }

        protected override void OnGotMouseCapture(MouseEventArgs e)
        {
            base.OnGotMouseCapture(e);
            // Any mouse capture inside the grid reports a click and marks the event handled.
            RaiseMouseClickCommand();
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            RaiseMouseClickCommand();
            e.Handled = true;
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // The flag is set before the commit, so OnExecutedCommitEdit can skip that commit when
            // the right-click lands on the current cell's text box.
            SetAllowContextMenuOnCell(e.OriginalSource as UIElement);
            CommitEdit();
            base.OnPreviewMouseRightButtonDown(e);
        }

        private void SetAllowContextMenuOnCell(UIElement originalSource)
        {
            DataGridCell cell = FindVisualParent<DataGridCell>(originalSource);
            // Only a source inside the current cell changes the flag: it becomes true for a
            // TextBox or its TextBoxView and false for anything else. Sources outside the current
            // cell leave it unchanged.
            if (cell != null && CurrentCell == new DataGridCellInfo(cell))
            {
                allowContextMenuOnCurrentCell = originalSource.GetType().Name == TextBoxViewClassName || originalSource.GetType().Name == TextBoxClassName;
            }
        }
        #endregion

    }
}
