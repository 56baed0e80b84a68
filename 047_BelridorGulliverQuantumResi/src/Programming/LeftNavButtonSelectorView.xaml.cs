/*
 * Drives the pop-ups of the left navigation panel: an area tree inside a combo-box drop-down, and
 * a device picker that opens beside a leaf area. Resting the pointer on an area item for 500 ms,
 * or pressing it, opens the device picker for leaf areas. The view never opens or closes a pop-up
 * directly. It sets IsAreaComboOpen and IsDevicePickerOpen on the LeftNavButtonSelectorViewModel
 * data context, and the XAML binds the pop-ups to those flags. The area drop-down stays open while
 * focus or the pointer is on the combo box, its tree or the device list, tested by a recursive
 * visual-tree search. Leaving them closes it: at once when focus leaves, or after a 500 ms delay
 * when the mouse leaves.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using UserControl = System.Windows.Controls.UserControl;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    ///     Interaction logic for LeftNavButtonSelectorView.xaml
    /// </summary>
    public partial class LeftNavButtonSelectorView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Hover delay for area items: replaced on every MouseEnter and stopped on MouseLeave, so a
        /// pointer that crosses an item in under 500 ms never selects it.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Delay before closing the area drop-down after the mouse leaves a pop-up. It is null
        /// until the first leave, and a running one is stopped before a new one is made, so only
        /// the latest leave can close the drop-down.
        /// </summary>
        private DispatcherTimer closePopUpTimer;

        #region Public Methods

        /// <summary>
        /// UIContext is assigned before InitializeComponent so that the "UIContext" entry and the
        /// merged Resources.xaml dictionary are already in Resources when the XAML loads.
        /// </summary>
        public LeftNavButtonSelectorView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Held in the control's resource dictionary rather than a field; the getter yields null if
        /// the entry is missing or is not a UIContext.
        /// </summary>
        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            // Every set merges another copy of Resources.xaml; the shown code sets it only once,
            // from the constructor.
            private set
            {
                Resources["UIContext"] = value;
                ResourceDictionary resources =
                    Application.LoadComponent(
                        new Uri(
                            "Programming/Devices/Resources.xaml",
                            UriKind.Relative)) as ResourceDictionary;
                Resources.MergedDictionaries.Add(resources);
            }
        }

        #endregion

        #region Event Helper Methods

        /// <summary>
        /// When the 500 ms delay ends, the hovered item is selected and any open device picker is
        /// closed. For a leaf area, the picker is then reopened 2 pixels to the right of that item.
        /// The tick handler stops the timer, so it fires once per hover.
        /// </summary>
        private void AreaTreeItem_MouseEnter(object sender, MouseEventArgs e)
        {
            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromMilliseconds(500);
            this.timer.Tick += (object senderObject, EventArgs arguments) =>
            {
                if (sender is ExtendedListBoxTreeItem listBoxItem)
                {
                    if (!listBoxItem.IsSelected)
                    {
                        listBoxItem.IsSelected = true;
                    }

                    this.CloseDevicePicker();

                    // Treats the item's DataContext as an ExtendedListBoxTreeItemData; if its Data
                    // is not an area, or is an area with children, the picker stays closed.
                    if (((ExtendedListBoxTreeItemData)listBoxItem.DataContext).Data is AreaModelView areaModelView && areaModelView.IsLeaf)
                    {
                        this.ProgrammableDevicesPop.PlacementTarget = sender as ContentControl;
                        this.ProgrammableDevicesPop.HorizontalOffset = 2;
                        this.OpenDevicePicker();
                    }
                }

                timer.Stop();
            };
            timer.Start();
        }

        private void AreaTreeItem_MouseLeave(object sender, MouseEventArgs e)
        {
            timer.Stop();
        }

        private void AreaTreeViewComboBox_LostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Used this method to close AreaTreePop Up in case of Focus is moved to outside the AreaTreeComboBox.
            // Since we are handling the Focus lost event we should be careful about the conditions. 
            // Especially while we have the validations to verify the focussed element. So Closed this drop down in the inverse fashion.
            DependencyObject currentFocussedControl = e.NewFocus as DependencyObject;

            // Do not allow the AreaTreeViewCombo to close when the focus is on AreaTreeViewComboBoxComboBox, programmable device list or on any items on programmable device list. 
            // Any other focus on out side will close the AreaTreeViewComboBoxComboBox pop.  
            if (!IsControlPartOfAreaCombo(currentFocussedControl))

            {
                // Clearing the view-model flag closes the combo through its two-way IsDropDownOpen
                // binding.
                CloseAreaTreeComboDropDown();
            }
        }

        // To check if the focus moved to programmable device list.
        private bool IsControlPartOfAreaCombo(DependencyObject focusedControl)
        {
            // The element counts as inside if it sits anywhere under the device picker's content
            // or the drop-down's content, or is the combo box itself. For example, focus on an
            // entry of ProgrammableDeviceList returns true and keeps the drop-down open. A null
            // element counts as outside.
            bool deviceListFocus = IsVisualChild(this.ProgrammableDevicesPop.Child, focusedControl);
            bool areaListFocus = IsVisualChild(this.GetAreaComboBoxPopup().Child, focusedControl);

            if (!(deviceListFocus || areaListFocus) && focusedControl != this.AreaTreeViewComboBox)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// PART_Popup lives in the ComboBox's template name scope, not the view's, so it is looked
        /// up through the template applied to AreaTreeViewComboBox; the method yields null if the
        /// template resource is absent.
        /// </summary>
        private Popup GetAreaComboBoxPopup()
        {
            if (this.Resources["AreaTreeComboBoxControlTemplate"] is ControlTemplate template)
            {
                return template.FindName("PART_Popup", this.AreaTreeViewComboBox) as Popup;
            }

            return null;
        }

        /// <summary>
        /// Choosing a device ends area browsing, so the area drop-down is closed while the picker's
        /// IsDevicePickerOpen flag is left as it is.
        /// </summary>
        private void DevicePickerItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CloseAreaTreeComboDropDown();
        }

        /// <summary>
        /// Does the same as the hover timer but at once and without selecting the item, so a click
        /// on a leaf area opens its picker without the 500 ms wait.
        /// </summary>
        private void AreaTreeItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ExtendedListBoxTreeItem listBoxItem)
            {
                if (((ExtendedListBoxTreeItemData)listBoxItem.DataContext).Data is AreaModelView areaModelView)
                {
                    // on preview mousedown event, listview control will not get focus. so have to close devicepicker pop up
                    this.CloseDevicePicker();

                    if (areaModelView.IsLeaf)
                    {
                        this.ProgrammableDevicesPop.PlacementTarget = sender as ContentControl;
                        this.ProgrammableDevicesPop.HorizontalOffset = 2;
                        this.OpenDevicePicker();
                    }
                }
            }
        }

        private void AreaTreeItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Client Requirement: Disable mouse up for TreeView Item, so that combo box will not be closed on Area successful selection.
            e.Handled = true;
        }

        /// <summary>
        /// Both pop-ups share this handler. It cancels any pending close, then, if the drop-down is
        /// open and the pointer is now outside the area combo group, schedules a close in 500 ms.
        /// The tick checks Mouse.DirectlyOver again, so moving from the area tree into the device
        /// picker within the delay keeps the drop-down open.
        /// </summary>
        private void PART_Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.closePopUpTimer != null && this.closePopUpTimer.IsEnabled)
            {
                this.closePopUpTimer.Stop();
            }

            if (this.DataContext is LeftNavButtonSelectorViewModel leftNavButtonSelectorViewModel && leftNavButtonSelectorViewModel.IsAreaComboOpen == true)
            {
                // Tests the element under the pointer with the same containment rule used for
                // keyboard focus.
                DependencyObject currentFocussedControl = Mouse.DirectlyOver as DependencyObject;

                if (!IsControlPartOfAreaCombo(currentFocussedControl))

                {
                    this.closePopUpTimer = new DispatcherTimer();
                    closePopUpTimer.Interval = TimeSpan.FromMilliseconds(500);
                    closePopUpTimer.Tick += (object senderObject, EventArgs arguments) =>
                    {
                        DependencyObject currentFocussedControl = Mouse.DirectlyOver as DependencyObject;
                        if (!IsControlPartOfAreaCombo(currentFocussedControl))
                        {
                            CloseAreaTreeComboDropDown();
                        }

                        closePopUpTimer.Stop();
                    };
                    closePopUpTimer.Start();
                }
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// All three helpers do nothing when the DataContext is not a
        /// LeftNavButtonSelectorViewModel.
        /// </summary>
        private void CloseAreaTreeComboDropDown()
        {
            if (this.DataContext is LeftNavButtonSelectorViewModel leftNavButtonSelectorViewModel)
            {
                leftNavButtonSelectorViewModel.IsAreaComboOpen = false;
            }
        }

        private void OpenDevicePicker()
        {
            if (this.DataContext is LeftNavButtonSelectorViewModel leftNavButtonSelectorViewModel)
            {
                leftNavButtonSelectorViewModel.IsDevicePickerOpen = true;
                // Releases any mouse capture, so pointer input is no longer routed to whichever
                // element held it.
                Mouse.Capture(null);
            }
        }

        private void CloseDevicePicker()
        {
            if (this.DataContext is LeftNavButtonSelectorViewModel leftNavButtonSelectorViewModel)
            {
                leftNavButtonSelectorViewModel.IsDevicePickerOpen = false;
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree below parentObj; parentObj itself is not matched,
        /// and a null parent or null child gives false.
        /// </summary>
        private static bool IsVisualChild(DependencyObject parentObj, DependencyObject childObj)
        {
            if (parentObj != null)
            {
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parentObj); i++)
                {
                    DependencyObject VisualChild = System.Windows.Media.VisualTreeHelper.GetChild(parentObj, i);
                    if (VisualChild != null && VisualChild == childObj)
                    {
                        return true;
                    }
                    else if (IsVisualChild(VisualChild, childObj))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
