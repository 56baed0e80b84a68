/*
 * Code-behind for the engraving report. It keeps one engraving slot selected across every station
 * list box, makes the chosen slot's text boxes editable, and lets the user pick an icon for a
 * button. A double-click reads the component number from the checked radio button's Tag and picks
 * an anchor for the popup. It then publishes an OpenEngravingSelectorPopup event through the event
 * messenger, carrying the matching keypad button model view. The click and double-click handlers
 * write currentDevice and selectedComponentNumber, and DeterminePlacementTarget reads them, so
 * those fields must be set before it runs. On load the view hooks tunneling mouse, wheel and key
 * events on the host window, so this code closes the popup on outside interaction, and it chooses
 * between the report panel and the how-to-order panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for EngravingReportView.xaml
    /// </summary>
    public partial class EngravingReportView : UserControl, IView, IUIContextAware
    {
        #region private fields
        /// <summary>
        /// Component number of the checked button at the last left double-click, parsed from its
        /// Tag; read by DeterminePlacementTarget and by the match against the device's keypad
        /// buttons.
        /// </summary>
        private uint selectedComponentNumber;
        /// <summary>
        /// Model view of the device last clicked or double-clicked; null when the sender's
        /// DataContext is not a DeviceModelViewBase.
        /// </summary>
        private DeviceModelViewBase currentDevice;
        /// <summary>
        /// Window whose preview events are hooked while the view is loaded.
        /// </summary>
        private Window hookedWindow;
        #endregion private fields

        public EngravingReportView(UIContext uiContext)
        {
            // The context goes into the control's resource dictionary before InitializeComponent,
            // so it is present when the markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        #region public properties

        /// <summary>
        /// Backed by the "UIContext" resource entry rather than a field; the getter yields null
        /// when the entry is missing or has another type.
        /// </summary>
        public UIContext UIContext
        {
            get => this.Resources ["UIContext"] as UIContext;
            private set => this.Resources ["UIContext"] = value;
        }

        #endregion

        /// <summary>
        /// The three-state checkboxes cycle through null (indeterminate) on click; turning null
        /// into false means a user click only ever moves between checked and unchecked. e.Source is
        /// expected to be the CheckBox itself.
        /// </summary>
        private void ToggleCheckboxState(object commandArgs, RoutedEventArgs e)
        {
            if(!((e.Source as CheckBox).IsChecked.HasValue))
            {
                (e.Source as CheckBox).IsChecked = false;
            }
        }

        #region popupUp methods
		
        private void RealisticControlStationListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Assigned before the button check, so a right or middle double-click still changes
            // currentDevice.
            currentDevice = (sender as UserControl).DataContext as DeviceModelViewBase;

            // DPP-55717 - Unlogged exception at QRS_Design_App!Belridor.Gulliver.RealisticControls.EngravingHelper.ShowEngravingIconsPopup+0xc7
			// To avoid the crash, we kept the fix as Mouse double click with left button press only takes into account for engraving popup icons.
            if ( e.ChangedButton != MouseButton.Left )
            {
                return;
            }            
            // To avoid mouse pointer based popup hosting directly, we host engraving popup once case(mouse or keyboard focus arrived) based popup hosting and selection confirmed by each case.
            PopupHostingIconSelectorEngraving.IsOpen = false;

            // The checked radio button is the slot the user chose; with none checked, the popup
            // stays closed and nothing is published.
            RadioButton button = UtilityFunctions.FindVisualChildren<RadioButton>(sender as DependencyObject).FirstOrDefault(b => b.IsChecked.GetValueOrDefault());
            if (button == null)
            {
                return;
            }

            // Convert.ToUInt32 turns a Tag of "3" or a boxed 3 into 3, and a null Tag into 0; a
            // non-numeric string throws.
            selectedComponentNumber = Convert.ToUInt32((button.Tag), CultureInfo.InvariantCulture);

            // A null anchor means the popup must not open, for example when a single-line device's
            // text box lacks focus.
            UIElement placementTarget = this.DeterminePlacementTarget(button);

            if(placementTarget != null && currentDevice != null)
            {
                // Linear scan: the first button whose number matches and whose popup may open
                // wins, and a matching button that may not open lets the scan go on to later
                // entries.
                foreach (var item in currentDevice.KeypadButtonModelViewCollection)
                {
                    if (selectedComponentNumber == item.ComponentNumber)
                    {
                        if( EngravingPopupViewModel.CanOpenEngravingPopupView(item) )
                        {
                            var showIcon = new UICommunicationEventArgs( UIContext, QuantumResiUICommunicationType.OpenEngravingSelectorPopup, item);
                            
                            // The anchor is set before the event is published, so the popup is
                            // already placed if it opens in response.
                            this.PopupHostingIconSelectorEngraving.PlacementTarget = placementTarget;
                            
                            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent(showIcon);

                            // Stops after one publish, so a double-click raises at most one popup
                            // request.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Multiline devices anchor on the radio button itself, and only when icons may be shown
        /// for the selected component. Other devices anchor on the slot's engraving TextBox, and
        /// only while it has keyboard focus; the popup target is also moved to its enclosing Grid
        /// when there is one. Returns null in every other case.
        /// </summary>
        private UIElement DeterminePlacementTarget(RadioButton button)
        {
            UIElement placementTarget = null;

            if(EngravingViewExtensions.IsMultilineEngravingSupported(currentDevice))
            {
                if(EngravingViewExtensions.CanShowEngravingIconsPopup(currentDevice, selectedComponentNumber))
                {
                    placementTarget = button;
                }
            }
            else
            {
                // get the relevant engraving buttons
                TextBox textBox = UtilityFunctions.FindVisualChild<TextBox>(button, false);

                // if the engraving box is keyboard focus
                // this ensure the popup is not shrinked, i.e. opened at a
                // smaller size relative to the final post selection size
                if(textBox is not null && textBox.IsFocused)
                {
                    // prefer engraving box rectangular grid as the anchor to place the popup.
                    UIElement gridParent = textBox.FindVisualParent<Grid>();
                    if (gridParent is not null)
                    {
                        placementTarget = gridParent;
                    }
                    
                    // otherwise mark the 'selected' engraving box as the anchor to place the popup
                    // it was earlier the radio button tag i.e the component number, which opened up the popup
                    // this ensures dragging the window/selecting another device will close it, but is not
                    // completely dependent on the same.
                    placementTarget ??= textBox;
                }
            }

            return placementTarget;
        }

        #endregion
        
        #region event handlers

        private void EngravingReportView_Loaded (object sender, RoutedEventArgs e)
        {
            // Preview events tunnel from the window down, so the handlers see clicks, wheel turns
            // and key presses even when a child marks them handled.
            Window hostWindow = Window.GetWindow ( this );

            if ( hostWindow is not null )
            {
                hostWindow.PreviewMouseDown += this.hostWindow_PreviewMouseDown;
                hostWindow.PreviewMouseWheel += this.hostWindow_PreviewMouseWheel;
                hostWindow.PreviewKeyDown += this.hostWindow_PreviewKeyDown;
                this.hookedWindow = hostWindow;
                this.Unloaded -= this.EngravingReportView_Unloaded;
                this.Unloaded += this.EngravingReportView_Unloaded;

                // The initial panel comes from the view model's NeedOrderEngraving; DataContext is
                // expected to be an EngravingReportViewModel.
                UpdateViewAsPerShowHowToOrderEngravingView(((sender as EngravingReportView).DataContext as EngravingReportViewModel).NeedOrderEngraving);
            }
        }

        private void EngravingReportView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= this.EngravingReportView_Unloaded;
            if (this.hookedWindow is not null)
            {
                this.hookedWindow.PreviewMouseDown -= this.hostWindow_PreviewMouseDown;
                this.hookedWindow.PreviewMouseWheel -= this.hostWindow_PreviewMouseWheel;
                this.hookedWindow.PreviewKeyDown -= this.hostWindow_PreviewKeyDown;
                this.hookedWindow = null;
            }
        }

        /// <summary>
        /// Clears the selection if a device in another station list box or a device in station list under another floor are selected.
        /// </summary>
        /// <param name="depObject"></param>
        /// <param name="exclude">Component number of the selected engraving or Null when selected device is changed.</param>
        private void ClearSelection(DependencyObject depObject,object exclude)
        {
            // Writing this empty string to EngravingTextboxTag clears a list box's missing-text
            // warning.
            string missingVal = string.Empty;
            // Clearing happens only for sources inside a station list box or a tree view item, per
            // IsClearSelection.
            if (IsClearSelection(depObject))
            {
                // This local is the station list box that owns the source: the source itself or
                // its nearest such ancestor. It is not the currentDevice field.
                RealisticControlStationListBox currentDevice = depObject as RealisticControlStationListBox;
                IEnumerable<RealisticControlStationListBox> stationListBoxes = this.FindVisualChildren<RealisticControlStationListBox>();
                if (currentDevice == null)
                {
                    currentDevice = depObject.FindParent<RealisticControlStationListBox>();
                }
                // Every other list box loses its tag, and the owning one keeps its tag only when
                // the tag equals exclude.
                foreach (RealisticControlStationListBox stationListBox in stationListBoxes)
                {
                    // Belridor.Gulliver#23618 Swap / copy entire engraving content across devices
                    //     - Empty the EngravingTextboxTag to clear EngravingTextBox's missing text warning.

                    if (stationListBox != currentDevice || !stationListBox.EngravingTextboxTag.Equals(exclude))
                        stationListBox.EngravingTextboxTag = missingVal;

                    // In each other list box, the first checked radio button whose Tag differs
                    // from exclude is unchecked, then the loop breaks, which assumes at most one
                    // checked slot per box.
                    if (stationListBox != currentDevice)
                    {
                        var radioButtons = stationListBox.FindVisualChildren<RadioButton>();
                        foreach (var eb in radioButtons)
                        {
                            //Get component number of check engraving or null fro empty slots 
                            if (eb.Tag is null || !(eb.Tag).Equals(exclude))
                            {
                                if (eb.IsChecked.GetValueOrDefault())
                                {
                                    eb.IsChecked = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While the popup is open, any window click closes it except clicks on an element inside
        /// the icon selector content, on a Border inside a ComboBoxItem, or on a TextBlock inside
        /// any Border.
        /// </summary>
        private void hostWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if ( this.PopupHostingIconSelectorEngraving.IsOpen )
            {
                // Walks the whole visual tree under the selector on each click and compares
                // OriginalSource by reference.
                var icons = FindVisualChildren ( this.IconSelecterViewDevice );

                foreach ( var item in icons )
                {
                    if ( e.OriginalSource == item )
                    {
                        return;
                    }
                }

                if ( e.OriginalSource is Border && (e.OriginalSource as DependencyObject).FindParent<ComboBoxItem>() != null)
                {
                    return;
                }

                if(e.OriginalSource is TextBlock && (e.OriginalSource as DependencyObject).FindParent<Border>() != null)
                {
                    return;
                }
                
                this.PopupHostingIconSelectorEngraving.IsOpen = false;
            }
        }

        /// <summary>
        /// Returns true when the source is, or sits inside, a RealisticControlStationListBox, or
        /// sits inside any TreeViewItem; otherwise false.
        /// </summary>
        private bool IsClearSelection(DependencyObject originalSource)
        {
            bool clearSelection = false;

            // When user clicks on the device still the currently selected device should not be clear
            if ((originalSource is RealisticControlStationListBox) || originalSource.FindParent<RealisticControlStationListBox>() != null) 
                clearSelection = true;
            // When user clicks on Floor/Area/panel still the ssd's should ne cleared
            else if (originalSource.FindParent<TreeViewItem>() != null)
                clearSelection = true;

            return clearSelection;
        }

        /// <summary>
        /// Any wheel turn that reaches the window closes an open popup, so it is not left floating
        /// over content that scrolled away.
        /// </summary>
        private void hostWindow_PreviewMouseWheel ( object sender, MouseWheelEventArgs e )
        {
            if ( this.PopupHostingIconSelectorEngraving.IsOpen )
            {
                this.PopupHostingIconSelectorEngraving.IsOpen = false;
            }
        }

        /// <summary>
        /// Key presses close the popup only when keyboard focus is outside it, so typing inside the
        /// popup keeps it open.
        /// </summary>
        private void hostWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ( this.PopupHostingIconSelectorEngraving.IsOpen == true &&
                this.PopupHostingIconSelectorEngraving.IsKeyboardFocusWithin == false )
            {
                this.PopupHostingIconSelectorEngraving.IsOpen = false;
            }
        }

        /// <summary>
        /// Lazy depth-first walk that yields each child after all of its descendants and never
        /// yields parent itself; a parent whose child A holds grandchild B yields B, then A.
        /// </summary>
        private static IEnumerable FindVisualChildren(DependencyObject parent)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child != null)
                {
                    foreach (object childOfChild in FindVisualChildren(child))
                        yield return childOfChild;

                    yield return child;
                }
            }
        }

        private void RealisticDevice_ButtonClick ( object sender, RoutedEventArgs e )
        {
            // Other devices' selections are cleared first, with the clicked element as the slot to
            // keep.
            this.ClearSelection ( sender as DependencyObject, e.OriginalSource );

            DependencyObject device = sender as DependencyObject;
            TextBox txtBox = null;
            List<TextBox> txtBoxList = new List<TextBox>();
            var userCtrl = sender as UserControl;
            // sender is expected to be a UserControl; its model view becomes currentDevice.
            currentDevice = userCtrl.DataContext as DeviceModelViewBase;

            var parent = UIHelper.FindVisualParent<RealisticControlStationListBox>(device);
            if (parent is not null)
            {
                // The owning list box's warning tag is cleared after ClearSelection, which may
                // have kept it.
                parent.EngravingTextboxTag = String.Empty;

                // Assigned only when it differs; a change raises SelectionChanged, which runs
                // RealisticDevice_SelectionChanged for list boxes wired to it.
                if (parent.SelectedItem != currentDevice)
                {
                    parent.SelectedItem = currentDevice;
                }
            }
            var btns = device.FindVisualChildren<RadioButton>();
            foreach ( var btn in btns )
            {
                // Only the first checked slot counts. Palladiom slots can hold several text boxes,
                // so all of them are collected; other devices take the first one.
                if (btn.IsChecked.GetValueOrDefault())
                {
                    if (currentDevice != null && currentDevice.IsPalladiomKeypad)
                    {
                        txtBoxList = UtilityFunctions.FindVisualChildList<TextBox>(btn as DependencyObject, false);
                    }
                    else
                    {
                        txtBox = UtilityFunctions.FindVisualChild<TextBox>(btn as DependencyObject, false);
                    }
                    
                    break;
                }
            }
            // Only the text boxes inside the checked slot are made editable.
            if (currentDevice != null && currentDevice.IsPalladiomKeypad)
            {
                foreach (var item in txtBoxList)
                {
                    item.IsReadOnly = false;
                }
            }
            else
            {
                if (txtBox is not null)
                {
                    txtBox.IsReadOnly = false;
                }
            }

        }

        /// <summary>
        /// Selecting the list box's own engraving text box clears other devices' selections, then
        /// unchecks the first checked slot in this list box so only one selection stays active.
        /// </summary>
        private void RealisticDevice_EngravingTextBoxSelected(object sender, RoutedEventArgs e)
        {
            this.ClearSelection ( sender as DependencyObject, e.OriginalSource ); 

            var stationListBox = sender as RealisticControlStationListBox;
            if ( stationListBox is not null )
            {
                // Reset any previously selected engraving slot
                var btnList = stationListBox.FindVisualChildren<RadioButton>();
                
                // Guards the result of FindVisualChildren before iterating it.
                if (btnList is not null)
                {
                    foreach (var btn in btnList)
                    {
                        if (btn.IsChecked.GetValueOrDefault())
                        {
                            btn.IsChecked = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the list box holds more than one item; EngravingHelper then chooses which
        /// engraving slot to select.
        /// </summary>
        private void RealisticDevice_SelectionChanged ( object sender, SelectionChangedEventArgs args )
        {
            RealisticControlStationListBox sslist = sender as RealisticControlStationListBox;
            //DPP-39446 - Set Focus on engraving textbox on first click from same Floor.
            //DPP-68126 - Oblania: Auto select first engraving slot should be the ETC slot.
            if (sslist is not null && sslist.Items.Count > 1)
                EngravingHelper.SelectFaceplateEngravingSlot(sender as RealisticControlStationListBox);
        }

        /// <summary>
        /// Unlike RealisticDevice_ButtonClick, this clears no selection and leaves currentDevice
        /// alone; it always takes every text box in the checked slot, whatever the device type.
        /// </summary>
        private void RealisticDevice_ButtonEngravingTextBoxSelected(object sender, RoutedEventArgs e)
        {
            var device = sender as DependencyObject;
            List<TextBox> txtBoxList = new List<TextBox>();
            var btns = device.FindVisualChildren<RadioButton>();
            foreach (var btn in btns)
            {
                if (btn.IsChecked.GetValueOrDefault())
                {
                    txtBoxList = UtilityFunctions.FindVisualChildList<TextBox>(btn as DependencyObject, false);
                    break;
                }
            }
            foreach (var item in txtBoxList)
            {
                item.IsReadOnly = false;
            }

        }

        /// <summary>
        /// Both how-to-order buttons go to the report panel.
        /// </summary>
        private void GetStartedWithEngraving(object sender, RoutedEventArgs e)
        {
            UpdateViewAsPerShowHowToOrderEngravingView(false);
        }

        /// <summary>
        /// The two panels always have opposite visibility; true shows the how-to-order help and
        /// collapses the report.
        /// </summary>
        private void UpdateViewAsPerShowHowToOrderEngravingView(bool showHowToOrderEngravingView)
        {
            EngravingReportsView.Visibility = showHowToOrderEngravingView ? Visibility.Collapsed : Visibility.Visible;
            HowToOrderEngravingView.Visibility = showHowToOrderEngravingView ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion event handlers
    }
}
