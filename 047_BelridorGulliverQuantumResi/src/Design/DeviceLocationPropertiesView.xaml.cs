/*
 * Code-behind for the device location properties panel. It routes clicks and engraving selections
 * on realistic keypad previews to the view model, and sets the editability of engraving text boxes
 * inside the checked radio buttons. Button and slot numbers arrive as strings in each event's
 * OriginalSource. EngravingHelper selects the faceplate engraving slot when the list box selection
 * changes, and selects the text box when the list box's EngravingTextboxTag is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationPropertiesView : UserControl, IView, IUIContextAware
    {
        #region Constructors

        public DeviceLocationPropertiesView(UIContext uiContext)
        {
            // Stored before InitializeComponent so that XAML referring to the UIContext resource
            // can already find it while the view is built.
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public UIContext UIContext
        {
            // Gives null if the resource is missing or holds something other than a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #endregion

        #region Private Properties

        private DeviceLocationPropertiesViewModel ViewModel
        {
            // Null unless the DataContext is a DeviceLocationPropertiesViewModel.
            get { return DataContext as DeviceLocationPropertiesViewModel; }
        }

        #endregion

        #region Event Handlers

        private void RealisticDevice_ButtonClick(object sender, RoutedEventArgs e)
        {
            // OriginalSource must be a number string, for example "3" gives button 3. Anything
            // else makes uint.Parse throw.
            uint buttonId = uint.Parse(e.OriginalSource as string);
            ControlStationDeviceModelView controlStationDevice = ((sender as FrameworkElement).DataContext as ControlStationDeviceModelView);
            
            // Button Engraving implementations that can use text box control templates can just use this method.
            foreach (KeypadButtonModelView button in controlStationDevice.KeypadButtonModelViewCollection)
            {
                // Only the first button with that ComponentNumber is selected. If none matches,
                // the view model is not told, but the text boxes below are still unlocked.
                if (buttonId == button.ComponentNumber)
                {
                    this.ViewModel.KeypadButtonSelected(button);
                    break;
                }
            }

            // Some Button Engraving implementations can't use text box control templates because the button cover prevents editing.
            // These will need to call this method.  
            DependencyObject devicePanelButton = sender as DependencyObject;
            TextBox buttonEngravingTextBox = null;
            List<TextBox> buttonEngravingTextBoxList = new List<TextBox>();
            // Clearing the tag ties in with RealisticDevice_EngravingTextBoxSelected, which only
            // calls SelectFaceplateEngravingTextBox while the tag is empty.
            var realisticControlStationListbox = UIHelper.FindVisualParent<RealisticControlStationListBox>(devicePanelButton);
            if (realisticControlStationListbox != null)
            {
                realisticControlStationListbox.EngravingTextboxTag = string.Empty;
            }

            // At this point the button engraving template has been diplayed in the Device Panel(meaning the RadioButton is checked).  
            // However, we need to enable the text box. See comment in HW Solutions styles for more info. 
            foreach (RadioButton rb in UtilityFunctions.FindVisualChildren<RadioButton>(devicePanelButton))
            {
                // Only the first checked radio button is used. Palladiom keypads collect every
                // TextBox under it; other devices take just the first.
                if (rb.IsChecked.GetValueOrDefault())
                {
                    if (controlStationDevice.IsPalladiomKeypad)
                    {
                        buttonEngravingTextBoxList = UtilityFunctions.FindVisualChildList<TextBox>(rb);
                    }
                    else
                    {
                        buttonEngravingTextBox = UtilityFunctions.FindVisualChild<TextBox>(rb);
                    }
                    break;
                }
            }

            // If no radio button was checked, the list is empty and the single box is null, so
            // nothing is unlocked.
            if (controlStationDevice.IsPalladiomKeypad)
            {
                foreach (TextBox t in buttonEngravingTextBoxList)
                {
                    t.IsReadOnly = false;
                }
            }
            else if (buttonEngravingTextBox != null)
            {
                buttonEngravingTextBox.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Runs for every button engraving selection, unlocking the text boxes before the view
        /// model is told which button was chosen.
        /// </summary>
        private void RealisticDevice_ButtonEngravingTextBoxSelected(object sender, RoutedEventArgs e)
        {
            DependencyObject realisticControlStationListboxItem = sender as DependencyObject;
            List<TextBox> buttonEngravingTextBoxList = new List<TextBox>();

            // BTP-2919: Chrome.
            // After testing, we've found that whenever the user selects a Button Engraving TextBox the Faceplate Engraving TextBox gets set as readonly.
            // This breaks the data binding and stops the Enter key from working to select the next Faceplate Engraving TextBox. This code is here to set the readonly to false
            foreach (RadioButton rb in UtilityFunctions.FindVisualChildren<RadioButton>(realisticControlStationListboxItem))
            {
                if (rb.IsChecked.GetValueOrDefault())
                {
                    buttonEngravingTextBoxList = UtilityFunctions.FindVisualChildList<TextBox>(rb);
                    break;
                }
            }

            foreach (TextBox t in buttonEngravingTextBoxList)
            {
                t.IsReadOnly = false;
            }

            // Need a check to validate that the OriginalSource param is actually a string. 
            // The OriginalSource can also be a DotMatrixSlot (i.e. Quantum HWI).
            uint buttonId;
            // The view model is told only when the sender is the list box itself and
            // OriginalSource parses as a number, for example "2". Other sources still get their
            // text boxes unlocked above.
            if (sender is RealisticControlStationListBox && uint.TryParse(e.OriginalSource as string, out buttonId))
            {
                this.ViewModel.ButtonEngravingTextBoxSelected(buttonId);
            }
        }

        private void RealisticDevice_EngravingTextBoxSelected(object sender, RoutedEventArgs e)
        {
            // Stays null when no device in the list has a faceplate engraving in this slot, and is
            // then passed to the view model as null.
            ControlStationDeviceModelView controlStationDeviceModelView = null;
            RealisticControlStationListBox realisticControlStationListbox = sender as RealisticControlStationListBox;
            if (realisticControlStationListbox != null)
            {
                uint engravingSlotNumber;
                // Need a check to validate that the OriginalSource param is actually a string. 
                // The OriginalSource can also be a DotMatrixSlot (i.e. Quantum HWI).
                if (uint.TryParse(e.OriginalSource as string, out engravingSlotNumber))
                {
                    foreach (ControlStationDeviceModelView csdv in realisticControlStationListbox.Items)
                    {
                        // Slot numbers are stored as strings, so the parsed number is turned back
                        // into text, for example slot 3 is compared with "3".
                        if (csdv.FaceplateEngravingsData.FirstOrDefault(engravingData => engravingData.EngravingSlotNumber.Equals(engravingSlotNumber.ToString())) != null)
                        {
                            controlStationDeviceModelView = csdv;
                            break;
                        }
                    }

                    // The view model is told before any radio button is unchecked.
                    this.ViewModel.FaceplateEngravingTextBoxSelected(engravingSlotNumber, controlStationDeviceModelView);

                    // Sometimes the Faceplate Engraving TextBox is clicked on while the Button Engraving RadioButton is selected.
                    // We need to uncheck the Button Engraving RadioButton so that the proper visibilities are set.
                    foreach (RadioButton rb in UtilityFunctions.FindVisualChildren<RadioButton>(realisticControlStationListbox))
                    {
                        // Only the first checked radio button found anywhere in the list box is
                        // cleared.
                        if (rb.IsChecked.GetValueOrDefault())
                        {
                            rb.IsChecked = false;
                            break;
                        }
                    }

                    // This is needed in the cases where the list box item was cached.
                    // So for the cases where the RealisticListBox item gets reloaded, ControlStationListBox.SelectionChanged event will take care of selecting the engraving slot.
                    if (string.IsNullOrEmpty(realisticControlStationListbox.EngravingTextboxTag))
                    {
                        // The raw OriginalSource string is passed on, not the parsed slot number.
                        EngravingHelper.SelectFaceplateEngravingTextBox(realisticControlStationListbox, (e.OriginalSource as string));
                    }
                }
            }
        }

        private void RealisticDevice_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            // If the sender is not a RealisticControlStationListBox, null is passed to the helper.
            EngravingHelper.SelectFaceplateEngravingSlot(sender as RealisticControlStationListBox);
        }
        #endregion Event Handlers
    }
}
