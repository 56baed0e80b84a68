/*
 * Drives a side panel of two linked popups: a combo box whose drop-down shows an area tree, and a
 * device popup that opens beside a leaf area. Hovering an area item for 500 ms selects it, and for
 * a leaf area it anchors the device popup to that item. Pressing on the item does the same at
 * once. Both popups' open state is held in the view model's IsAreaComboOpen and IsDevicePickerOpen
 * flags, which the XAML binds two-way, so the handlers only change those flags. The area drop-down
 * closes when keyboard focus leaves, or when the mouse stays outside both popups for 500 ms,
 * unless the new target is the combo or lies inside either popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Popup = System.Windows.Controls.Primitives.Popup;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class ShadowSensorsLeftNavigation : IView, IUIContextAware
    {
        /// <summary>
        /// Hover-delay timer for area items. A new instance is made on every MouseEnter and stopped
        /// on MouseLeave, so its Tick runs only after 500 ms of unbroken hover.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Timer that closes the area drop-down after the mouse has been outside both popups for
        /// 500 ms. It is stopped at the start of each popup MouseLeave, so only the latest exit
        /// counts.
        /// </summary>
        private DispatcherTimer closePopUpTimer;

        public ShadowSensorsLeftNavigation(UIContext uiContext)
        {
            // The context is set before InitializeComponent so that the UIContext resource and the
            // merged device resources already exist while the XAML loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Kept in the resource dictionary rather than in a field, so XAML can reach it as the
            // UIContext resource.
            get { return Resources["UIContext"] as UIContext; }
            private set 
            { 
                Resources["UIContext"] = value;
                // Each call to this setter merges the device resources again; only the constructor
                // calls it, so they are merged once.
                ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri("Programming/Devices/Resources.xaml", UriKind.Relative)) as ResourceDictionary;
                Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }

        object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        #region Tree Drop Down
        private void AreaTreeItem_MouseEnter(object sender, MouseEventArgs e)
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);
            // The Tick runs once. It selects the item if it is not already selected, closes any
            // open device popup, and for a leaf area reopens that popup on this item with a
            // 2-pixel offset. Hovering the item that is already selected leaves the device popup
            // as it is.
            timer.Tick += (senderObject, arguments) =>
            {
                ExtendedListBoxTreeItem item = sender as ExtendedListBoxTreeItem;
                if (item != null && !item.IsSelected)
                {
                    item.IsSelected = true;

                    CloseDevicePicker();

                    // The bound object sits in the Data of the item's ExtendedListBoxTreeItemData;
                    // only AreaModelView data with IsLeaf set gets a device popup.
                    AreaModelView areaModelView = (item.DataContext as ExtendedListBoxTreeItemData).Data as AreaModelView;
                    if (areaModelView != null && areaModelView.IsLeaf)
                    {
                        ProgrammableDevicesPop.PlacementTarget = (sender as ContentControl);
                        ProgrammableDevicesPop.HorizontalOffset = 2;
                        OpenDevicePicker();
                    }
                }
                
                timer.Stop();
            };
            timer.Start();
            
        }

        

        private void AreaTreeItem_MouseLeave(object sender, MouseEventArgs e)
        {
            // Cancels a pending hover selection, so sweeping quickly across items selects none of
            // them.
            timer.Stop();
        }

        /// <summary>
        /// Wired to the whole control's PreviewLostKeyboardFocus, so it sees every focus move but
        /// closes the drop-down only when focus lands outside the combo and both popups.
        /// </summary>
        private void AreaTreeViewComboBox_LostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DependencyObject focusedControl = e.NewFocus as DependencyObject;

            if (!IsControlPartOfAreaCombo(focusedControl))
            {
                CloseAreaTreeComboDropDown();
            }
        }

        /// <summary>
        /// Returns true when the control is the combo itself or a visual descendant of either
        /// popup's child. A null control matches none of these and gives false.
        /// </summary>
        private bool IsControlPartOfAreaCombo(DependencyObject focusedControl)
        {
            // Find if control beling to DropDown ListBox
            bool isControlInDropDown = IsVisualChild(ProgrammableDevicesPop.Child, focusedControl);

            // Find if control belongs to Area ComboBox popup
            bool isControlInComboPopUp = IsVisualChild(GetAreaComboBoxPopup().Child, focusedControl);

            if (!isControlInDropDown && !isControlInComboPopUp && (focusedControl != AreaTreeViewComboBox))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the popup by name in the template applied to AreaTreeViewComboBox; returns null
        /// when the template resource is absent.
        /// </summary>
        private Popup GetAreaComboBoxPopup()
        {
            ControlTemplate controlTemplate = Resources["AreaTreeComboBoxControlTemplate"] as ControlTemplate;
            if (controlTemplate != null)
            {
                return controlTemplate.FindName("PART_Popup", AreaTreeViewComboBox) as Popup;
            }
            return null;
        }

        private void DevicePickerItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Close PopUp on 'Device' selection but let it open on 'Area' selection
            CloseAreaTreeComboDropDown();
        }

        /// <summary>
        /// Acts at once, unlike the hover path, and does not set selection itself. The device popup
        /// is closed even for a non-leaf area.
        /// </summary>
        private void AreaTreeItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ExtendedListBoxTreeItem item = sender as ExtendedListBoxTreeItem;
            if (item != null)
            {
                AreaModelView areaModelView = (item.DataContext as ExtendedListBoxTreeItemData).Data as AreaModelView;
                if (areaModelView != null)
                {
                    CloseDevicePicker();
                    // Check if the area is leaf one then only show dropdown
                    // If not but user is clicking then show dropdown only if it is already opened, otherwise in close state
                    // It is consistent with selection behavior of area.
                    if (areaModelView.IsLeaf)
                    {
                        ProgrammableDevicesPop.PlacementTarget = (sender as ContentControl);
                        ProgrammableDevicesPop.HorizontalOffset = 2;
                        OpenDevicePicker();
                    }
                }
            }
            
        }

        private void AreaTreeItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Do not propogate click in MouseUp (otherwise it gets selected/deselected
            e.Handled = true;
        }

      
        /// <summary>
        /// Depth-first walk of the visual tree under parentObj. The parent itself never counts as a
        /// match, and a null parent gives false. Popup content lives in its own visual tree, which
        /// is why callers start from each popup's Child.
        /// </summary>
        private static bool IsVisualChild(DependencyObject parentObj, DependencyObject childObj)
        {
            if (parentObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parentObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(parentObj, i);
                    if (child != null && (child == childObj))
                    {
                        return true;
                    }

                    if (IsVisualChild(child, childObj))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shared by both popups' MouseLeave handlers. Moving from one popup into the other counts
        /// as staying inside, because the check covers both popups. After 500 ms the timer checks
        /// Mouse.DirectlyOver again, so a brief exit does not close the drop-down.
        /// </summary>
        private void PART_Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            if (closePopUpTimer != null && closePopUpTimer.IsEnabled == true)
            {
                closePopUpTimer.Stop();
            }
            ShadowSensorsLeftNavigationViewModel viewModel = DataContext as ShadowSensorsLeftNavigationViewModel;
            if (viewModel != null && viewModel.IsAreaComboOpen == true)
            {
                DependencyObject directlyOver = Mouse.DirectlyOver as DependencyObject;
                if (!IsControlPartOfAreaCombo(directlyOver))
                {
                    closePopUpTimer = new DispatcherTimer();
                    closePopUpTimer.Interval = TimeSpan.FromMilliseconds(500);
                    closePopUpTimer.Tick += (senderObject, arguments) =>
                    {
                        DependencyObject mouseDirectlyOver = Mouse.DirectlyOver as DependencyObject;
                        if (!IsControlPartOfAreaCombo(mouseDirectlyOver))
                        {
                            CloseAreaTreeComboDropDown();
                        }
                        closePopUpTimer.Stop();
                    };
                    closePopUpTimer.Start();
                }
                
            }
        }

        private void CloseAreaTreeComboDropDown()
        {
            ShadowSensorsLeftNavigationViewModel viewModel = DataContext as ShadowSensorsLeftNavigationViewModel;
            if (viewModel != null)
            {
                // Only the flag is cleared; the combo closes through its two-way IsDropDownOpen
                // binding.
                viewModel.IsAreaComboOpen = false;
            }
        }

        private void OpenDevicePicker()
        {
            ShadowSensorsLeftNavigationViewModel viewModel = DataContext as ShadowSensorsLeftNavigationViewModel;
            if (viewModel != null)
            {
                viewModel.IsDevicePickerOpen = true;
                Mouse.Capture(null); // closes open combo box
            }
        }

        private void CloseDevicePicker()
        {
            ShadowSensorsLeftNavigationViewModel viewModel = DataContext as ShadowSensorsLeftNavigationViewModel;
            if (viewModel != null)
            {
                viewModel.IsDevicePickerOpen = false;
            }
        }

        #endregion

    }
}
