/*
 * Defines the attached properties that the grid's columns, and the cell elements generated for
 * them, carry: the owner grid, an identifier, grouping and merging settings, edit-on-click and
 * focus markers, commands, and visibility controls. Only the visibility properties have logic.
 * AlwaysHide collapses or shows a column, either directly or through the column stored in a
 * generated element's Tag. It then recomputes the column's own AlwaysHide from its Visibility and
 * updates the customize-columns group label. VisibilityEx applies a column's bound Visibility from
 * its generated elements, with VisibilityPreference able to override it, and preference changes
 * are forwarded to the owner grid.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Only static members are declared; the type serves as the owner type for every attached
    /// property registered below.
    /// </summary>
    public class ExtendedDataGridColumnBehaviour : DependencyObject
    {
        /// <summary>
        /// Holds the grid a column belongs to. The AlwaysHide and VisibilityPreference handlers
        /// read it to reach that grid, and the getter returns null when nothing was set.
        /// </summary>
        public static readonly DependencyProperty ExtendedDataGridOwnerProperty =
            DependencyProperty.RegisterAttached("ExtendedDataGridOwner", typeof(ExtendedDataGrid), typeof(ExtendedDataGridColumnBehaviour));

        /// <summary>
        /// Defaults to true, so a column counts as user show/hide-able unless it is set to false.
        /// The AlwaysHide handler scans this flag on every column to decide whether the group label
        /// is shown.
        /// </summary>
        public static readonly DependencyProperty CanUserShowHideColumnProperty =
            DependencyProperty.RegisterAttached("CanUserShowHideColumn", typeof(bool), typeof(ExtendedDataGridColumnBehaviour),
            new PropertyMetadata(true, OnCanUserShowHideColumnPropertyChanged));
        /// <summary>
        /// A static flag shared by all columns. It is true only inside the CoerceValue call in
        /// OnAlwaysHidePropertyChanged; at every other time OnCoerceAlwaysHideProperty returns the
        /// base value unchanged.
        /// </summary>
        static bool shouldCoerceAlwaysHide = false;
        public static ExtendedDataGrid GetExtendedDataGridOwner(DependencyObject element)
        {
            return (ExtendedDataGrid)element.GetValue(ExtendedDataGridOwnerProperty);
        }

        public static void SetExtendedDataGridOwner(DependencyObject element, ExtendedDataGrid value)
        {
            element.SetValue(ExtendedDataGridOwnerProperty, value);
        }
        public static bool GetCanUserShowHideColumn(DependencyObject element)
        {
            return (bool)element.GetValue(CanUserShowHideColumnProperty);
        }

        public static void SetCanUserShowHideColumn(DependencyObject element, bool value)
        {
            element.SetValue(CanUserShowHideColumnProperty, value);
        }
        private static void OnCanUserShowHideColumnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }
        #region ColumnIdentifier

        /// <summary>
        /// The column identifier property
        /// </summary>
        public static readonly DependencyProperty ColumnIdentifierProperty =
            DependencyProperty.RegisterAttached("ColumnIdentifier", typeof(string), typeof(ExtendedDataGridColumnBehaviour),
            new PropertyMetadata(string.Empty, OnColumnIdentifierPropertyChanged));

        /// <summary>
        /// Gets the ColumnIdentifier.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string GetColumnIdentifier(DependencyObject element)
        {
            // Returns string.Empty rather than null for an element where the identifier was never
            // set.
            return (string)element.GetValue(ColumnIdentifierProperty);
        }

        /// <summary>
        /// Sets the ColumnIdentifier.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetColumnIdentifier(DependencyObject element, string value)
        {
            element.SetValue(ColumnIdentifierProperty, value);
        }

        /// <summary>
        /// Called when [ColumnIdentifier property changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnColumnIdentifierPropertyChanged(DependencyObject d,
                                                          DependencyPropertyChangedEventArgs e)
        {
            // Only called when the effective value actually changes, so setting a value equal to
            // the current one skips the check.
            ValidateIfDataGrid(d, e);
        }
        #endregion

        #region IsMultipleTextBoxColumn
        /// <summary>
        /// Is multiple action column property
        /// </summary>
        public static readonly DependencyProperty IsMultipleTextBoxColumnProperty =
            DependencyProperty.RegisterAttached("IsMultipleTextBoxColumn", typeof(bool), typeof(ExtendedDataGridColumnBehaviour),
            new PropertyMetadata(false));

        /// <summary>
        /// Gets whether this column accepts multiple textbox with action strings as input.
        /// </summary>
        /// <param name="element">Column.</param>
        /// <returns>Multiple action.</returns>
        public static bool GetIsMultipleTextBoxColumn(DependencyObject element)
        {
            return (bool)element.GetValue(IsMultipleTextBoxColumnProperty);
        }

        /// <summary>
        /// Sets whether this column accepts multiple textbox with action strings as input.
        /// </summary>
        /// <param name="element">Column.</param>
        /// <param name="value">Multiple action.</param>
        public static void SetIsMultipleTextBoxColumn(DependencyObject element, bool value)
        {
            element.SetValue(IsMultipleTextBoxColumnProperty, value);
        }

        #endregion

        #region LostFocusCommand

        /// <summary>
        /// LostFocus Command property.
        /// </summary>
        public static readonly DependencyProperty LostFocusCommandProperty =
            DependencyProperty.RegisterAttached("LostFocusCommand", typeof(ICommand), typeof(ExtendedDataGridColumnBehaviour)
                                            , new PropertyMetadata(new PropertyChangedCallback(OnLostFocusCommandChanged)));


        /// <summary>
        /// Gets the command invoked when LostFocus happens.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <returns>Command</returns>
        public static ICommand GetLostFocusCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(LostFocusCommandProperty);
        }

        /// <summary>
        /// Sets the command invoked when losing focus.
        /// </summary>
        /// <param name="element">Sets the specific element.</param>
        /// <param name="value">Command.</param>
        public static void SetLostFocusCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(LostFocusCommandProperty, value);
        }

        /// <summary>
        /// Called when [lost focus command changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnLostFocusCommandChanged(DependencyObject d,
                                                          DependencyPropertyChangedEventArgs e)
        {
        }


        #endregion

        #region GotFocusCommand

        /// <summary>
        /// GotFocus Command property.
        /// </summary>
        public static readonly DependencyProperty GotFocusCommandProperty =
            DependencyProperty.RegisterAttached("GotFocusCommand", typeof(ICommand), typeof(ExtendedDataGridColumnBehaviour));


        /// <summary>
        /// Gets the command invoked when GotFocus happens.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <returns>Command</returns>
        public static ICommand GetGotFocusCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(GotFocusCommandProperty);
        }

        /// <summary>
        /// Sets the command invoked when GotFocus happens.
        /// </summary>
        /// <param name="element">Sets the specific element.</param>
        /// <param name="value">Command.</param>
        public static void SetGotFocusCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(GotFocusCommandProperty, value);
        }


        #endregion

        #region private Method


        /// <summary>
        /// Shared guard for attached properties that are only meaningful on a DataGridColumn.
        /// </summary>
        private static void ValidateIfDataGrid(DependencyObject d,
                                               DependencyPropertyChangedEventArgs e)
        {
            // Validate if  the DependencyObject is DataGridColumn to ensure whether the object is type of dataGrid.
            if (d is not DataGridColumn)
            {
                // Any target that is not a DataGridColumn fails here, with the property's name
                // built into the message.
                throw new InvalidOperationException("These ExtendedDataGridColumProperties." + e.Property.Name + "attached property can only be used in DataGridColumn.");
            }
        }

        #endregion

        #region VisibilityEx

        /// <summary>
        /// Internal target for the column's own Visibility binding. CopyBindings in the template
        /// column moves that binding onto each generated element, so a binding change arrives
        /// through an element rather than on the column. Its default is Visible, the first
        /// Visibility value.
        /// </summary>
        internal static readonly DependencyProperty VisibilityExProperty =
            DependencyProperty.RegisterAttached("VisibilityEx", typeof(Visibility), typeof(ExtendedDataGridColumnBehaviour),
            new PropertyMetadata(OnVisibilityExPropertyChanged));

        internal static Visibility GetVisibilityEx(DependencyObject dependencyObject)
        {
            return (Visibility)dependencyObject.GetValue(VisibilityExProperty);
        }

        internal static void SetVisibilityEx(DependencyObject dependencyObject, Visibility value)
        {
            dependencyObject.SetValue(VisibilityExProperty, value);
        }

        internal static void OnVisibilityExPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Expects a FrameworkElement target; a change on any other DependencyObject fails the
            // cast.
            FrameworkElement frameworkElement = (FrameworkElement)dependencyObject;

            // Generated elements carry their owning column in Tag, which CopyBindings assigns; an
            // element without it is ignored.
            DataGridColumn column = frameworkElement.Tag as DataGridColumn;

            if (column != null)
            {
                // The bound value is applied first so that a set preference can override it below.
                column.Visibility = (Visibility)args.NewValue;

                // A null preference leaves the bound value in place. True forces Visible and false
                // forces Collapsed; for example, a bound value of Collapsed with the preference
                // set to true ends as Visible.
                if ((bool?)column.GetValue(ExtendedDataGridColumnBehaviour.VisibilityPreferenceProperty) == true)
                {
                    column.Visibility = System.Windows.Visibility.Visible;
                }
                else if ((bool?)column.GetValue(ExtendedDataGridColumnBehaviour.VisibilityPreferenceProperty) == false)
                {
                    column.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        #endregion

        #region AlwaysHide
        /// <summary>
        /// Registered with both a change callback and a coerce callback; the coerce step only
        /// alters the value while shouldCoerceAlwaysHide is set.
        /// </summary>
        public static readonly DependencyProperty AlwaysHideProperty =
            DependencyProperty.RegisterAttached("AlwaysHide", typeof(bool), typeof(ExtendedDataGridColumnBehaviour),
            new PropertyMetadata(false, OnAlwaysHidePropertyChanged, OnCoerceAlwaysHideProperty));

        public static bool GetAlwaysHide(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(AlwaysHideProperty);
        }

        public static void SetAlwaysHide(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(AlwaysHideProperty, value);
        }

        /// <summary>
        /// Handles two kinds of target: a column itself, or a generated element whose Tag names its
        /// column. Both paths end in the group-label update.
        /// </summary>
        internal static void OnAlwaysHidePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            DataGridColumn dataGridColumn = dependencyObject as DataGridColumn;

            // Direct case: true collapses the column and false makes it visible.
            if (dataGridColumn != null)
            {
               
                ((DataGridColumn)dependencyObject).Visibility = ((bool)(args.NewValue) == true) ? Visibility.Collapsed : Visibility.Visible;
            }
            else if (dataGridColumn == null && dependencyObject is FrameworkElement frameworkElement)
            {
                // Element case: the column is taken from the element's Tag, as assigned by
                // CopyBindings.
                dataGridColumn = frameworkElement.Tag as DataGridColumn;
                if (dataGridColumn != null && (bool)args.NewValue == true)
                {
                    dataGridColumn.Visibility = Visibility.Collapsed;
                }
                else if (dataGridColumn != null)
                {
                    dataGridColumn.Visibility = Visibility.Visible;
                }
                // The flag makes coercion recompute the column's AlwaysHide from the Visibility
                // just set. For example, an element value of true collapses the column, so
                // coercion gives the column AlwaysHide true. The flag is cleared right away so
                // that other coercions pass their base value through.
                shouldCoerceAlwaysHide = true;
                dataGridColumn?.CoerceValue(AlwaysHideProperty);
                shouldCoerceAlwaysHide = false;
            }

            // Runs for both paths, but only when the column has an owner grid.
            if (dataGridColumn != null && dataGridColumn.GetValue(ExtendedDataGridOwnerProperty) is ExtendedDataGrid fewestGrid)
            {
                List<TextBlock> groupNameChildControl = null;
                // Looks among the grid's ancestors for the container named by the grid's
                // GridContainerName, then collects TextBlocks under it using the grid's
                // customize-columns group name.
                FrameworkElement parentgridContainer = ExtendedDataGrid.FindParentControl<FrameworkElement>(fewestGrid, ExtendedDataGrid.GetGridContainerName(fewestGrid));
                if (parentgridContainer != null)
                {
                    ExtendedDataGrid.FindChildControl<TextBlock>(parentgridContainer, ExtendedDataGrid.GetCustomizeColumnsGroupName(fewestGrid),
                                                       ExtendedDataGrid.CustomizeColumnsGroupNameProperty,
                                                       ref groupNameChildControl);
                }

                // Exactly one label must be found. With zero or several matches the label is left
                // as it was.
                if (groupNameChildControl == null || groupNameChildControl.Count != 1)
                    return;

                // when no column has any value of CanUserShowHideColumnProperty it is set true so all the column will be listed in the column
                // selector and customize column groupName shuld not be visible and then if any column has CanUserShowHideColumnProperty property
                // set as false then group name should be visible in the customize columns list.
                if (fewestGrid != null)
                {
                    // The label starts as Hidden, which keeps its layout space, and turns Visible
                    // at the first column with CanUserShowHideColumn true. For example, columns
                    // flagged false, false, true give Visible, and all false give Hidden; because
                    // the default is true, one unset column is enough.
                    groupNameChildControl[0].Visibility = System.Windows.Visibility.Hidden;
                    for (int i = 0; i < fewestGrid.Columns.Count; i++)
                    {
                        if ((bool)fewestGrid.Columns[i].GetValue(ExtendedDataGridColumnBehaviour.CanUserShowHideColumnProperty))
                        {
                            groupNameChildControl[0].Visibility = System.Windows.Visibility.Visible;
                            break;
                        }
                    }
                }
            }

        }

        

        #endregion

        #region Focusable
        /// <summary>
        /// The template column uses this marker to pick which control inside an editing cell
        /// receives focus and the key event.
        /// </summary>
        public static readonly DependencyProperty FocusableProperty =
            DependencyProperty.RegisterAttached("Focusable", typeof(bool), typeof(ExtendedDataGridColumnBehaviour),
            new PropertyMetadata(false));
        /// <summary>
        /// Coerce callback for AlwaysHide. Outside the flag window, or on a non-column, it returns
        /// the base value.
        /// </summary>
        private static object OnCoerceAlwaysHideProperty(DependencyObject dependencyObject, object baseValue)
        {
            object value = baseValue;
            if (shouldCoerceAlwaysHide && dependencyObject is DataGridColumn dataGridColumn)
            {
                // Inside the window, any Visibility other than Visible (Hidden or Collapsed)
                // yields true.
                value = dataGridColumn.Visibility != Visibility.Visible;
            }
            return value;
        }
        public static bool GetFocusable(DependencyObject element)
        {
            return (bool)element.GetValue(FocusableProperty);
        }

        public static void SetFocusable(DependencyObject element, bool value)
        {
            element.SetValue(FocusableProperty, value);
        }
        #endregion

        #region GroupName
        public static readonly DependencyProperty GroupNameProperty =
           DependencyProperty.RegisterAttached("GroupName",
           typeof(string), typeof(ExtendedDataGridColumnBehaviour),
           new PropertyMetadata(null));

        public static string GetGroupName(DependencyObject element)
        {
            return (string)element.GetValue(GroupNameProperty);
        }

        public static void SetGroupName(DependencyObject element, string value)
        {
            element.SetValue(GroupNameProperty, value);
        }
        #endregion

        #region VisibilityPreference

        /// <summary>
        /// A nullable preference whose default, null, means "no preference". The VisibilityEx
        /// handler reads it to override bound visibility, and changes to it are forwarded to the
        /// grid.
        /// </summary>
        public static readonly DependencyProperty VisibilityPreferenceProperty =
           DependencyProperty.RegisterAttached("VisibilityPreference",
           typeof(bool?),
           typeof(ExtendedDataGridColumnBehaviour),
           new PropertyMetadata(null, OnVisibilityPreferencePropertyChanged));

        public static bool GetVisibilityPreference(DependencyObject dependencyObject)
        {
            return (bool?)dependencyObject.GetValue(VisibilityPreferenceProperty) == true;
        }

        public static void SetVisibilityPreference(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(VisibilityPreferenceProperty, value);
        }

        /// <summary>
        /// Forwards a new preference to the owner grid as a Visibility. For example, true becomes
        /// UpdateVisibleColumns(column, Visible).
        /// </summary>
        internal static void OnVisibilityPreferencePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            DataGridColumn dataGridColumn = dependencyObject as DataGridColumn;
            
            ExtendedDataGrid extendedDataGrid = dataGridColumn.GetValue(ExtendedDataGridOwnerProperty) as ExtendedDataGrid;
                                                                           
            // Nothing is forwarded while the grid's VisibleColumns is 0 or when the preference is
            // cleared to null; the VisibilityEx handler still applies a non-null preference
            // whenever the bound visibility changes.
            if(extendedDataGrid != null && extendedDataGrid.VisibleColumns != 0 &&  args.NewValue!= null)
            {
                extendedDataGrid.UpdateVisibleColumns(dataGridColumn, (bool)args.NewValue ? Visibility.Visible : Visibility.Collapsed);
            }
                                                                          
        }
        #endregion

        #region TargetAssignmentType

        /// <summary>
        /// Columns that never set this report Unknown.
        /// </summary>
        public static readonly DependencyProperty TargetAssignmentTypeProperty =
        DependencyProperty.RegisterAttached(
            "TargetAssignmentType",
            typeof(AssignmentTypeEnum),
            typeof(ExtendedDataGridColumnBehaviour), new UIPropertyMetadata(AssignmentTypeEnum.Unknown));

        public static AssignmentTypeEnum GetTargetAssignmentType(DependencyObject obj)
        {
            return (AssignmentTypeEnum)obj.GetValue(TargetAssignmentTypeProperty);
        }

        public static void SetTargetAssignmentType(DependencyObject obj,
                                               AssignmentTypeEnum value)
        {
            obj.SetValue(TargetAssignmentTypeProperty, value);
        }
        #endregion
        #region GroupParameters

        /// <summary>
        /// GroupParameters Attached Property. This property is used to provide group parameter to a column.
        /// </summary>
        public static readonly DependencyProperty GroupParametersProperty =
            DependencyProperty.RegisterAttached("GroupParameters", typeof(GroupParameters), typeof(ExtendedDataGridColumnBehaviour));

        /// <summary>
        /// Gets the current GroupParametrs set to a DataGridColumn.
        /// </summary>
        /// <param name="element">The DataGridColumn</param>
        /// <returns>The Group name.</returns>
        public static GroupParameters GetGroupParameters(DependencyObject element)
        {
            return (GroupParameters)element.GetValue(GroupParametersProperty);
        }

        /// <summary>
        /// Sets the GroupParameters on a DataGridColumn.
        /// </summary>
        /// <param name="element">The DataGridColumn</param>
        /// <param name="value">The group name to set</param>
        public static void SetGroupParameters(DependencyObject element, GroupParameters value)
        {
            element.SetValue(GroupParametersProperty, value);
        }
        #endregion


        #region IsMergingEnabled
        /// <summary>
        ///  The IsMergingEnabled Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsMergingEnabledProperty =
            DependencyProperty.RegisterAttached("IsMergingEnabled", typeof(bool), typeof(ExtendedDataGridColumnBehaviour),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Gets whether merging base on parameter is enabled or not
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool GetIsMergingEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(IsMergingEnabledProperty);
        }

        /// <summary>
        /// Sets whether merging base on parameter is enabled or not
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetIsMergingEnabled(DependencyObject element, bool value)
        {
            element.SetValue(IsMergingEnabledProperty, value);
        }
        #endregion

        #region EnableEditModeOnMouseClickRequired

        /// <summary>
        ///  The EnableEditModeOnMouseClickRequired Dependency Property
        /// </summary>
        public static readonly DependencyProperty EnableEditModeOnMouseClickRequiredProperty =
            DependencyProperty.RegisterAttached("EnableEditModeOnMouseClickRequired", typeof(bool), typeof(ExtendedDataGridColumnBehaviour),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Gets whether EditMode on MouseClick is enabled or not
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool GetEnableEditModeOnMouseClickRequired(DependencyObject element)
        {
            return (bool)element.GetValue(EnableEditModeOnMouseClickRequiredProperty);
        }

        /// <summary>
        /// Sets whether EditMode on MouseClick is enabled or not
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetEnableEditModeOnMouseClickRequired(DependencyObject element, bool value)
        {
            element.SetValue(EnableEditModeOnMouseClickRequiredProperty, value);
        }


        #endregion


        #region CanEditOnMouseClick

        /// <summary>
        /// Gets a boolean value whether an element in a DataGridCell's DataTemplate
        /// can enter edit mode on mouse click. If this property is true for an element in a
        /// DataGridCell's DataTemplate, the cell will enter edit mode when this element
        /// is clicked by mouse, when editmode is allowed on mouse click.
        /// </summary>
        /// <param name="obj">DependencyObject.</param>
        /// <returns>The value of CanEditOnMouseClick property.</returns>
        public static bool GetCanEditOnMouseClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanEditOnMouseClickProperty);
        }

        /// <summary>
        /// Set a boolean value whether an element in a DataGridCell's DataTemplate
        /// can enter edit mode on mouse click. If this property is true for an element in a
        /// DataGridCell's DataTemplate, the cell will enter edit mode when this element
        /// is clicked by mouse, when editmode is allowed on mouse click.
        /// </summary>
        /// <param name="obj">DependencyObject.</param>
        /// <param name="value">The value.</param>
        public static void SetCanEditOnMouseClick(DependencyObject obj, bool value)
        {
            obj.SetValue(CanEditOnMouseClickProperty, value);
        }

        /// <summary>
        /// Dependency property whether an element in a DataGridCell's DataTemplate 
        /// can enter edit mode on mouse click. If this property is true for an element in a
        /// DataGridCell's DataTemplate, the cell will enter edit mode when this element
        /// is clicked by mouse, when editmode is allowed on mouse click. The
        /// default value is false.
        /// </summary>
        public static readonly DependencyProperty CanEditOnMouseClickProperty =
            DependencyProperty.RegisterAttached(
            "CanEditOnMouseClick",
            typeof(bool),
            typeof(ExtendedDataGridColumnBehaviour),
            new FrameworkPropertyMetadata(
            false, FrameworkPropertyMetadataOptions.Inherits));

        #endregion

        #region ColumnGroupName

        /// <summary>
        /// ColumnGroupName
        /// </summary>
        public static readonly DependencyProperty ColumnGroupNameProperty =
            DependencyProperty.RegisterAttached("ColumnGroupName",
                                                          typeof(string),
                                                          typeof(ExtendedDataGridColumnBehaviour));

        public static string GetColumnGroupName(DependencyObject element)
        {
            return (string)element.GetValue(ColumnGroupNameProperty);
        }

        public static void SetColumnGroupName(DependencyObject element, string value)
        {
            element.SetValue(ColumnGroupNameProperty, value);
        }


        #endregion


        #region EnableHoveringCombobox

        /// <summary>
        /// The EnableHoveringCombobox Dependency Property
        /// </summary>
        public static readonly DependencyProperty EnableHoveringComboboxProperty =
            DependencyProperty.RegisterAttached("EnableHoveringCombobox", typeof(bool), typeof(ExtendedDataGridColumnBehaviour),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Gets whether Hovering Combobox is enabled or not
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool GetEnableHoveringCombobox(DependencyObject element)
        {
            return (bool)element.GetValue(EnableHoveringComboboxProperty);
        }

        /// <summary>
        /// Sets whether Hovering Combobox is enabled or not
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetEnableHoveringCombobox(DependencyObject element, bool value)
        {
            element.SetValue(EnableHoveringComboboxProperty, value);
        }
        #endregion

    }
}
