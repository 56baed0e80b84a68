/*
 * Shows the selected device, either as a realistic rendering or as a MyControlStation drawing, and
 * turns clicks on its buttons, sensor inputs and IR entries into selection calls on
 * DeviceButtonSelectorViewModel, which is read from DataContext. When the view model's
 * SelectedDevice or SelectedDisplayMode changes, the matching Load method runs and preselects the
 * first selectable button, the first sensor connection or the first IR button. Each realistic
 * device is recorded when it loads, so Dispose can later detach its handlers and bindings. The
 * host window's preview mouse and key events close the engraving icon popup, and a left
 * double-click on a checked button publishes the event that opens that popup.
 */
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DeviceButtonSelectorView.xaml
    /// </summary>
    public partial class DeviceButtonSelectorView : UserControl, IView, IUIContextAware, IDisposable
    {
        /// <summary>
        /// Component number of the checked button, read by the double-click handler or by
        /// ExitStandAloneMode_Click; CanShowEngravingIconsPopup looks up the button by this value.
        /// </summary>
        private uint selectedComponentNumber;
        /// <summary>
        /// Device model taken from the double-clicked control's DataContext. The double-click
        /// handler and CanShowEngravingIconsPopup share it.
        /// </summary>
        private DeviceModelViewBase currentDevice;
        /// <summary>
        /// Window whose preview input events are hooked. Change it only through HostWindow so the
        /// handlers move with it.
        /// </summary>
        private Window hostWindow;
        /// <summary>
        /// Captured when the combo box raises Initialized, so Dispose can detach the combo box's
        /// handlers.
        /// </summary>
        private ComboBox availableFunctionsComboBox;
        #region Constructor
        /// <summary>
        /// Set by Dispose(bool); a second Dispose call skips the cleanup.
        /// </summary>
        private bool disposed = false;
        private KeyBinding clearKeyBinding;
        /// <summary>
        /// Every RealisticProgrammableDevice passed to RealisticDevice_Loaded, each held once.
        /// Dispose walks this list to detach handlers and clear bindings.
        /// </summary>
        List<RealisticProgrammableDevice> realisticProgrammableDevices = new List<RealisticProgrammableDevice>();
        /// <summary>
        /// UIContext is assigned before InitializeComponent, so the context and the merged
        /// programming resource dictionary are already in Resources when the XAML loads.
        /// </summary>
        public DeviceButtonSelectorView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
            DataContextChanged += LeftNavButtonSelectorView_DataContextChanged;
        }
        /// <summary>
        /// Setting a different window removes the three preview handlers from the old window and
        /// then adds them to the new one. Setting the same window does nothing, and setting null
        /// only detaches, which is what Dispose relies on.
        /// </summary>
        public Window HostWindow
        {
            get
            {
                return hostWindow;
            }
            set
            {
                if (hostWindow != value)
                {
                    ClearHostWindowHandlers();
                    hostWindow = value;
                    AddHostWindowHandler();
                }
            }
        }

        /// <summary>
        /// Uses the current hostWindow, so the setter must call it before hostWindow is reassigned.
        /// </summary>
        private void ClearHostWindowHandlers()
        {
            if (hostWindow != null)
            {
                hostWindow.PreviewMouseDown -= hostWindow_PreviewMouseDown;
                hostWindow.PreviewMouseWheel -= hostWindow_PreviewMouseWheel;
                hostWindow.PreviewKeyDown -= hostWindow_PreviewKeyDown;
            }
        }

        /// <summary>
        /// Called after hostWindow is assigned; with null, nothing is attached.
        /// </summary>
        private void AddHostWindowHandler()
        {
            if (hostWindow != null)
            {
                hostWindow.PreviewMouseDown += hostWindow_PreviewMouseDown;
                hostWindow.PreviewMouseWheel += hostWindow_PreviewMouseWheel;
                hostWindow.PreviewKeyDown += hostWindow_PreviewKeyDown;
            }
        }
        /// <summary>
        /// Binds Alt+Delete to the view model's clear-custom-programming-and-engraving command and
        /// hooks the window that hosts this view. DataContext must already hold the view model,
        /// because the command is read from it here.
        /// </summary>
        private void DeviceButtonSelectorView_Loaded(object sender, RoutedEventArgs e)
        {
            if (clearKeyBinding != null)
            {
                this.InputBindings.Remove(clearKeyBinding);
            }
            clearKeyBinding = new KeyBinding(ViewModel.ClearDeviceCustomProgrammingAndEngravingCommand, Key.Delete, ModifierKeys.Alt);
            this.InputBindings.Add(clearKeyBinding);
            HostWindow = Window.GetWindow(this);
        }
        #endregion Constructor
        #region Properties
        /// <summary>
        /// Null whenever DataContext is not a DeviceButtonSelectorViewModel.
        /// </summary>
        private DeviceButtonSelectorViewModel ViewModel
        {
            get { return this.DataContext as DeviceButtonSelectorViewModel; }
        }

        /// <summary>
        /// Null when there is no view model or when the view model has no selected device.
        /// </summary>
        private DeviceModelViewBase CurrentDeviceModel
        {
            get
            {
                if (ViewModel == null)
                {
                    return null;
                }
                return ViewModel.SelectedDevice;
            }
        }

        /// <summary>
        /// Called when ViewModel changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftNavButtonSelectorView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hooks PropertyChanged on the new view model, so that a change of device or display
            // mode reloads the shown device.
            var oldViewModel = e.OldValue as DeviceButtonSelectorViewModel;
            if (oldViewModel != null)
            {
                oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }
        /// <summary>
        /// Called when ViewModel property changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every change is ignored while no device is selected, so clearing SelectedDevice
            // triggers no load.
            if (CurrentDeviceModel == null)
            {
                return;
            }

            // Property names are matched as literal strings and must equal the view model's
            // property names exactly.
            switch (e.PropertyName)
            {
                case "SelectedDisplayMode":
                    LoadDomainDeviceForSelectedControlStationDisplayMode();
                    break;
                case "SelectedDevice":
                    LoadDomainDeviceForProgramming(CurrentDeviceModel);
                    break;
            }
        }

        /// <summary>
        /// The context is stored under the "UIContext" resource key, and the getter returns null if
        /// that entry is missing or of another type. Each run of the setter merges Resources.xaml
        /// again; only the constructor calls it.
        /// </summary>
        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set
            {
                this.Resources["UIContext"] = value;
                // Programmable device
                ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri("Programming/Devices/Resources.xaml", UriKind.Relative)) as ResourceDictionary;
                this.Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }
        #endregion Properties

        #region Event Handler

        /// <summary>
        /// MyControlStation exposes the clicked button's SelectedButtonInfoId, and that id is what
        /// goes to SelectedKeypadButtonChangedCommand. LoadDomainDeviceForProgramming also calls
        /// this handler directly after setting the id.
        /// </summary>
        private void DomainDevice_ButtonClick(object sender, RoutedEventArgs e)
        {
            uint componentNumber = (sender as MyControlStation).SelectedButtonInfoId;
            ViewModel.SelectedKeypadButtonChangedCommand.Execute(componentNumber);
        }

        /// <summary>
        /// A ContextMenu lives in its own tree and does not inherit DataContext from the view, so
        /// the view model is assigned when the menu loads.
        /// </summary>
        private void ContextMenu_ForDevice_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ContextMenu).DataContext = ViewModel;
        }

        private void DomainDevice_DeviceClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sends the connection number of the selected sensor connection.
        /// LoadDomainDeviceForProgramming calls this handler directly after setting
        /// SelectedSensorConnectionDetailInfo.
        /// </summary>
        private void DomainDevice_SensorConnectionClick(object sender, RoutedEventArgs e)
        {
            SensorConnectionDetailInfo detailInfo = (sender as MyControlStation).SelectedSensorConnectionDetailInfo;
            ViewModel.SelectedSensorChangedCommand.Execute(detailInfo.SensorConnectionNumber);
        }

        /// <summary>
        /// The station drawing is filled only after it has loaded, through the same dispatch used
        /// for display-mode changes.
        /// </summary>
        private void MyControlStationFromDevice_Loaded(object sender, RoutedEventArgs e)
        {
            LoadDomainDeviceForSelectedControlStationDisplayMode();
        }

        /// <summary>
        /// CCI loads sensor connections, IR selects the first IR button, and BUTTON runs the full
        /// device load. Any other display mode leaves the view unchanged.
        /// </summary>
        private void LoadDomainDeviceForSelectedControlStationDisplayMode()
        {
            switch (ViewModel.SelectedDisplayMode)
            {
                case ControlStationDisplayMode.CCI:
                    LoadCCIForProgramming(CurrentDeviceModel);
                    break;
                case ControlStationDisplayMode.IR:
                    LoadIRForProgramming(CurrentDeviceModel);
                    break;
                case ControlStationDisplayMode.BUTTON:
                    LoadDomainDeviceForProgramming(CurrentDeviceModel);
                    break;
            }
        }

        /// <summary>
        /// Records the realistic device, then, for a control station in BUTTON mode only,
        /// preselects a button. A custom QS keypad selects its selectable button with the lowest
        /// component number. A RealisticAvienaKeypad sender keeps its already checked button. Every
        /// other keypad takes the first model button, in collection order, that has a visible
        /// tagged toggle button and passes CanSelectButton. LoadDomainDeviceForProgramming also
        /// calls this method directly with a fresh RoutedEventArgs.
        /// </summary>
        private void RealisticDevice_Loaded(object sender, RoutedEventArgs e)
        {
            var realisticProgrammableDevice = sender as RealisticProgrammableDevice;
            if (realisticProgrammableDevice != null)
            {
                if (!realisticProgrammableDevices.Contains(realisticProgrammableDevice))
                {
                    realisticProgrammableDevices.Add(realisticProgrammableDevice);
                }
            }
            // Non-control-station devices are only recorded and get no initial selection.
            var controlStationModel = CurrentDeviceModel as ControlStationDeviceModelView;
            if (controlStationModel != null)
            {
                if (ViewModel.SelectedDisplayMode == ControlStationDisplayMode.BUTTON)
                {
                    if (controlStationModel.IsCustomQSKeypad)
                    {
                        //NOTE: We are loading first regular button because eg. in SeeTouch 8B we don't have menu button configured by default and menu button cna be regular button as well.
                        //thats why to keep consistent functionality we are loading first regular button.
                        if (controlStationModel.KeypadButtonModelViewCollection.Any(CanSelectButton))
                        {
                            // For example, if the selectable buttons have component numbers 3, 1
                            // and 5, Min gives 1 and button 1 is selected. When no visible toggle
                            // button is tagged 1, a null button is passed on.
                            var smallestComponentNumber = controlStationModel.KeypadButtonModelViewCollection.Where(CanSelectButton).Min(m => m.ComponentNumber);
                            var keypadButtonModelView = controlStationModel.KeypadButtonModelViewCollection.FirstOrDefault(b => b.ComponentNumber == smallestComponentNumber && CanSelectButton(b));
                            if (keypadButtonModelView != null)
                            {
                                // uint.Parse requires every visible tagged toggle button to carry
                                // a numeric tag; a non-numeric tag throws FormatException.
                                var button = (sender as RealisticProgrammableDevice).FindVisualChildren<ToggleButton>().FirstOrDefault(b => b.Visibility == System.Windows.Visibility.Visible && b.Tag != null && uint.Parse(b.Tag.ToString()) == keypadButtonModelView.ComponentNumber);
                                SetSelectedComponentNumber(sender, button, keypadButtonModelView);
                            }
                        }
                        // A custom QS keypad always returns here, even when nothing was
                        // selectable, so the generic search below never runs for it.
                        return;
                    }
                    if (controlStationModel.IsAvienaKeypad)
                    {
                        // Applies only when the sender really is a RealisticAvienaKeypad; any
                        // other sender falls through to the generic search.
                        var realisticAvienaDevice = sender as RealisticAvienaKeypad;
                        if (realisticAvienaDevice != null)
                        {
                            // Exactly one toggle button must already be checked; First throws
                            // InvalidOperationException when none is.
                            var checkedButton = realisticAvienaDevice.FindVisualChildren<ToggleButton>().First(b => b.IsChecked == true);
                            //NOTE: Tag belongs to Avienakeypad devices is always string instead of uint
                            int componentNumber = int.Parse(checkedButton.Tag as string);
                            // The checked button must map to a selectable model button, otherwise
                            // First throws.
                            var keypadButtonModelView = controlStationModel.KeypadButtonModelViewCollection.First(b => b.ComponentNumber == componentNumber && CanSelectButton(b));
                            SetSelectedComponentNumber(realisticAvienaDevice, checkedButton, keypadButtonModelView);
                            return;
                        }
                    }
                    // Model order decides the result: the first selectable model button that has a
                    // matching visible toggle button wins, not the lowest component number.
                    foreach (KeypadButtonModelView keypadButtonModelView in CurrentDeviceModel.KeypadButtonModelViewCollection)
                    {
                        foreach (var button in ((sender as RealisticProgrammableDevice).FindVisualChildren<ToggleButton>()))
                        {
                            if ((button.Visibility == System.Windows.Visibility.Visible) && button.Tag != null && uint.Parse(button.Tag.ToString()) == keypadButtonModelView.ComponentNumber)
                            {
                                if (CanSelectButton(keypadButtonModelView))
                                {
                                    SetSelectedComponentNumber(sender, button, keypadButtonModelView);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A button is selectable only when IsIRButton is known and false and it has a
        /// ButtonInfoId. A null IsIRButton makes it unselectable. LoadDomainDeviceForProgramming
        /// repeats the same test inline.
        /// </summary>
        private bool CanSelectButton(KeypadButtonModelView keypadButtonModelView)
        {
            return keypadButtonModelView.IsIRButton != null && (keypadButtonModelView.IsIRButton.Value == false && keypadButtonModelView.ButtonInfoId != null);
        }

        /// <summary>
        /// The sender must be a RealisticProgrammableDevice. Its SelectedComponentNumber is first
        /// set to 0 and then to the button's number, and the view model is told which button is
        /// selected.
        /// </summary>
        private void SetSelectedComponentNumber(object sender, ToggleButton button, KeypadButtonModelView keypadButtonModelView)
        {
            (sender as RealisticProgrammableDevice).SelectedComponentNumber = 0;
            // Needed to reset the value. otherwise for the currently selected button control doesn't display the content and showing others.
            // With this change the control will always show the correct value.
            (sender as RealisticProgrammableDevice).SelectedComponentNumber = (uint)keypadButtonModelView.ComponentNumber;
            ViewModel.KeypadButtonSelected(keypadButtonModelView.ComponentNumber);
            // In Toggle and SingleSwitch group programming, the matched toggle button is left
            // unchecked after the selection.
            if (button != null && (ViewModel.SelectedButtonGroupProgrammingType == ButtonGroupProgrammingType.Toggle || ViewModel.SelectedButtonGroupProgrammingType == ButtonGroupProgrammingType.SingleSwitch))
            {
                button.IsChecked = false;
            }
        }


        /// <summary>
        /// The component number arrives as a string in OriginalSource. After the view model
        /// selection is made, the text boxes of the first checked radio button become read-only,
        /// which ends engraving editing on a click. A button whose content is a
        /// ToggleButtonPosition instead updates SelectedToggleButtonPosition, and no text box is
        /// locked. RealisticDevice_ButtonEngravingTextBoxSelected unlocks the text boxes again.
        /// </summary>
        private void RealisticDevice_ButtonClick(object sender, RoutedEventArgs e)
        {
            uint componentNumber = uint.Parse(e.OriginalSource as string);
            // Assumes the current device is a ControlStationDeviceModelView, because the multiline
            // checks below call methods on this value.
            var controlStationModel = CurrentDeviceModel as ControlStationDeviceModelView;
            ViewModel.KeypadButtonSelected(componentNumber);
            DependencyObject allButtons = sender as DependencyObject;

            TextBox curSelectedButtonTextBox = null;
            List<TextBox> curSelectedButtonMultilineTextBoxList = new List<TextBox>();

            // Only the first checked radio button is examined; the breaks end the loop as soon as
            // it is handled.
            foreach (var button in allButtons.FindVisualChildren<RadioButton>())
            {
                if (button.IsChecked == true)
                {
                    if (EngravingViewExtensions.IsMultilineEngravingSupported(controlStationModel))
                    {
                        curSelectedButtonMultilineTextBoxList = button.FindVisualChildList<TextBox>();
                        break;
                    }
                    else
                    {
                        object buttonContent = button.Content;
                        if (buttonContent is ToggleButtonPosition)
                        {
                            ToggleButtonPosition toggleButtonPosition = (ToggleButtonPosition)buttonContent;
                            ViewModel.SelectedToggleButtonPosition = toggleButtonPosition;
                            break;
                        }
                        // In the single-line case, only the first TextBox inside the button is
                        // locked.
                        curSelectedButtonTextBox = button.FindVisualChild<TextBox>();
                    }
                    break;
                }
            }

            // In the multiline case, every text box of the checked button becomes read-only, one
            // per engraving line.
            if (EngravingViewExtensions.IsMultilineEngravingSupported(controlStationModel))
            {
                foreach (TextBox unSelectedTextBox in curSelectedButtonMultilineTextBoxList)
                {
                    unSelectedTextBox.IsReadOnly = true;
                }
            }
            else if (curSelectedButtonTextBox != null)
            {
                (curSelectedButtonTextBox as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Counterpart to RealisticDevice_ButtonClick: makes every text box of the first checked
        /// radio button editable again, whether or not the device supports multiline engraving.
        /// </summary>
        private void RealisticDevice_ButtonEngravingTextBoxSelected(object sender, RoutedEventArgs e)
        {
            var allButtons = sender as DependencyObject;

            List<TextBox> curSelectedButtonMultilineTextBoxList = new List<TextBox>();
            foreach (var button in allButtons.FindVisualChildren<RadioButton>())
            {
                if (button.IsChecked == true)
                {
                    curSelectedButtonMultilineTextBoxList = button.FindVisualChildList<TextBox>();
                    break;
                }
            }


            foreach (TextBox curSelectedBtnMultilineTextBox in curSelectedButtonMultilineTextBoxList)
            {
                (curSelectedBtnMultilineTextBox as TextBox).IsReadOnly = false;
            }
        }


        /// <summary>
        /// The sensor connection number arrives as a string in OriginalSource and must be numeric
        /// for uint.Parse.
        /// </summary>
        private void RealisticDevice_InputClick(object sender, RoutedEventArgs e)
        {
            uint connectionNumber = uint.Parse(e.OriginalSource as string);
            ViewModel.SensorInputSelected(connectionNumber);
        }

        /// <summary>
        /// Radio buttons tagged with a ToggleButtonPosition drive the keypad. When the position
        /// differs from the view model's, the RealisticAvienaKeypad found in the tab control is
        /// asked to change position and fire its click event. When the view model already holds
        /// that position, nothing fires. A RealisticAvienaKeypad must be present in the tab
        /// control.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton radioButton)
            {
                if (radioButton.Tag is ToggleButtonPosition toggleButtonPosition)
                {
                    if (toggleButtonPosition != ViewModel.SelectedToggleButtonPosition)
                    {
                        var avienaKeypad = ButtonCCIIRTabControl.FindVisualChild<RealisticAvienaKeypad>();
                        avienaKeypad.ChangeToggleButtonPositionAndFireClickEvent(toggleButtonPosition, true);
                    }
                }
            }
        }
        #endregion Event Handler/Methods

        #region Load Device
        /// <summary>
        /// Only devices that pass IsLoadDomainDeviceForProgramming and have a physical button or at
        /// least one sensor connection are loaded. If the realistic rendering is visible, selection
        /// is delegated to RealisticDevice_Loaded. Otherwise MyControlStation is rebuilt for the
        /// device, and its first selectable button, or failing that its first sensor connection, is
        /// clicked programmatically.
        /// </summary>
        public void LoadDomainDeviceForProgramming(DeviceModelViewBase deviceModel)
        {
            if (IsLoadDomainDeviceForProgramming(deviceModel))
            {
                if (deviceModel.ModelInfo.HasPhysicalButton || deviceModel.SensorConnectionModelViewCollection.Count > 0)
                {
                    if (RealisticControlExists(deviceModel))
                    {
                        // If no realistic device is found in the tab control, nothing is selected
                        // here.
                        RealisticProgrammableDevice realisticDevice = ButtonCCIIRTabControl.FindVisualChild<RealisticProgrammableDevice>();
                        if (realisticDevice != null)
                        {
                            RealisticDevice_Loaded(realisticDevice, new RoutedEventArgs());
                        }
                    }
                    else
                    {
                        MyControlStation myControlStation = ButtonCCIIRTabControl.FindVisualChild<MyControlStation>();
                        if (myControlStation != null)
                        {
                            // Resets the four clipboard flags before the station is rebuilt for
                            // the new device.
                            myControlStation.IsClipboardDeviceCopy = false;
                            myControlStation.IsClipboardDeviceCut = false;
                            myControlStation.IsClipboardButtonCopy = false;
                            myControlStation.IsClipboardButtonCut = false;
                            myControlStation.CreateControlStation(LogicalButtonTypes.IRCommandFromInfraredReceiverOrSensor);
                            if (deviceModel is ControlStationDeviceModelView)
                            {
                                // Control station models pass their domain device and shade group
                                // count; every other device passes null and 0.
                                myControlStation.AddDevice(deviceModel.ModelInfo, (deviceModel as ControlStationDeviceModelView).GetDevice(), (deviceModel as ControlStationDeviceModelView).ControlStationModelView.ShadeGroupCount);
                            }
                            else
                            {
                                myControlStation.AddDevice(deviceModel.ModelInfo, null, 0);
                            }

                            // Buttons take precedence over sensor connections. A device with
                            // buttons of which none is selectable ends with no selection at all.
                            if (deviceModel.KeypadButtonModelViewCollection.Count > 0)
                            {
                                foreach (KeypadButtonModelView button in deviceModel.KeypadButtonModelViewCollection)
                                {
                                    if (button.IsIRButton != null && button.IsIRButton.Value == false && button.ButtonInfoId != null)
                                    {
                                        myControlStation.SelectedButtonInfoId = button.ButtonInfoId.Value;
                                        // The synthetic click sends the selection down the same
                                        // path as a user's click on the drawing.
                                        DomainDevice_ButtonClick(myControlStation, new RoutedEventArgs());
                                        break;
                                    }
                                }
                            }
                            else if (deviceModel.SensorConnectionModelViewCollection.Count > 0)
                            {
                                // Index 0 is safe here because the Count check above guarantees at
                                // least one connection.
                                myControlStation.SelectedSensorConnectionDetailInfo = deviceModel.SensorConnectionModelViewCollection[0].SensorConnectionDetailInfo;
                                DomainDevice_SensorConnectionClick(myControlStation, new RoutedEventArgs());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for null, for enclosures, and for control stations whose SensorModelView
        /// is a programmable device; every other device is loaded.
        /// </summary>
        private static bool IsLoadDomainDeviceForProgramming(DeviceModelViewBase deviceModel)
        {
            bool result = true;
            if ((deviceModel == null) || (deviceModel is EnclosureDeviceModelView))
            {
                result = false;
            }
            else
            {
                // Project device doen't have sensorModelView. It is visible on load, Hence adding this condition here.
                var debugModeModel = deviceModel as ControlStationDeviceModelView;
                if (debugModeModel != null && debugModeModel.SensorModelView != null && debugModeModel.SensorModelView.IsProgrammableDevice)
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Selects the ButtonInfoId of the first IR button, which may be null. Control station
        /// models must have at least one IR button, otherwise First throws
        /// InvalidOperationException.
        /// </summary>
        public void LoadIRForProgramming(DeviceModelViewBase deviceModel)
        {
            if (deviceModel != null)
            {
                if (deviceModel is ControlStationDeviceModelView)
                {
                    uint? componentNumber = deviceModel.IRKeypadButtonModelViewCollection.First().ButtonInfoId;
                    ViewModel.SelectedKeypadButtonChangedCommand.Execute(componentNumber);
                }
            }
        }
        /// <summary>
        /// Builds the sensor connection drawing when a MyControlStation is present, then selects
        /// the first sensor connection even if no drawing was found. The device must have at least
        /// one sensor connection.
        /// </summary>
        public void LoadCCIForProgramming(DeviceModelViewBase deviceModel)
        {

            if (deviceModel is ControlStationDeviceModelView)
            {
                MyControlStation myControlStation = ButtonCCIIRTabControl.FindVisualChild<MyControlStation>();
                if (myControlStation != null)
                {
                    myControlStation.CreateSensorConnection(deviceModel.ModelInfo, deviceModel);
                }
                ViewModel.SelectedSensorChangedCommand.Execute(deviceModel.SensorConnectionModelViewCollection[0].SensorConnectionDetailInfo.SensorConnectionNumber);
            }
        }
        /// <summary>
        /// Calls the RealisticControlVisibilityConverter resource directly, with the device and the
        /// current display mode as values and the template selector as parameter. A Visible result
        /// means the realistic rendering is the one shown. FindResource throws when either resource
        /// key is missing.
        /// </summary>
        private bool RealisticControlExists(DeviceModelViewBase deviceModel)
        {
            var realisticControlVisibilityConverter = this.FindResource("RealisticControlVisibilityConverter") as IMultiValueConverter;
            //NOTE: Tag 'RealisticProgrammableDeviceTemplateSelector' is given to dataTemplate type 'RealisticDeviceTemplateSelector' in Resources.xaml so need this cast
            var realisticDeviceTemplateSelector = this.FindResource("RealisticProgrammableDeviceTemplateSelector") as RealisticDeviceTemplateSelector;

            return ((Visibility)realisticControlVisibilityConverter.Convert(new object[] { deviceModel, ViewModel.SelectedDisplayMode }, null, realisticDeviceTemplateSelector, CultureInfo.CurrentCulture) == Visibility.Visible);
        }

        #endregion Load Device

        #region Standalone mode
        /// <summary>
        /// Changes at most one toggle button per selection change. In StandAlone group programming,
        /// the first visible tagged button becomes checked. In every other mode, the first visible
        /// tagged button that is checked becomes unchecked.
        /// </summary>
        private void AvailableFunctionsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var realisticDevice = ButtonCCIIRTabControl.FindVisualChild<RealisticProgrammableDevice>();
            if (realisticDevice != null)
            {
                var selectedButtons = realisticDevice.FindVisualChildren<ToggleButton>();
                foreach (var button in selectedButtons)
                {
                    if (button.Visibility == System.Windows.Visibility.Visible && button.Tag != null)
                    {
                        if (ViewModel.SelectedButtonGroupProgrammingType == ButtonGroupProgrammingType.Manual)
                        {
                            button.IsChecked = true;
                            break;
                        }
                        else
                        {
                            if (button.IsChecked == true)
                            {
                                button.IsChecked = false;
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void AvailableFunctionsComboBox_Initialized(object sender, EventArgs e)
        {
            availableFunctionsComboBox = sender as ComboBox;
        }

        /// <summary>
        /// A left double-click opens the engraving icon popup for the checked radio button. With
        /// multiline engraving, the popup is anchored to the button itself, and only while
        /// engraving is being edited and the button has engraving positions. Otherwise the button's
        /// text box must have focus. The popup is first anchored to the text box's nearest Grid
        /// ancestor and is then re-anchored to the text box itself before the event is published.
        /// </summary>
        private void RealisticControlStationListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            UserControl customSeeTouch = sender as UserControl;
            // currentDevice is refreshed on every double-click, whichever mouse button caused it.
            currentDevice = customSeeTouch.DataContext as DeviceModelViewBase;
            if (e.ChangedButton == MouseButton.Left)
            {
                DependencyObject allButtons = sender as DependencyObject;
                UIElement selectedTextBox = null;

                foreach (var button in allButtons.FindVisualChildren<RadioButton>())
                {
                    if (button.IsChecked == true)
                    {
                        // Convert.ToUInt32 with the invariant culture accepts either a numeric tag
                        // or a numeric string tag.
                        selectedComponentNumber = Convert.ToUInt32(button.Tag, System.Globalization.CultureInfo.InvariantCulture);
                        if (EngravingViewExtensions.IsMultilineEngravingSupported(currentDevice))
                        {
                            // Leaving with selectedTextBox still null means the popup is not
                            // opened.
                            if (!CanShowEngravingIconsPopup()) break;
                            selectedTextBox = button;
                            break;
                        }
                        else
                        {
                            TextBox textBox = button.FindVisualChild<TextBox>();
                            if ((textBox != null) && textBox.IsFocused)
                            {
                                selectedTextBox = textBox;
                                UIElement buttonLayout = FindVisualParent<Grid>(selectedTextBox);
                                // Without a Grid ancestor the loop ends, and selectedTextBox stays
                                // set, so the popup still opens anchored to the text box.
                                if (buttonLayout == null) break;
                                PopupHostingIconSelectorDevice.PlacementTarget = buttonLayout;
                            }
                            break;
                        }
                    }
                }

                // The model button is matched by component number and sent as the event payload;
                // the popup is anchored just before publishing.
                if ((selectedTextBox != null) && (currentDevice != null))
                {
                    foreach (KeypadButtonModelView button in currentDevice.KeypadButtonModelViewCollection)
                    {
                        if (selectedComponentNumber == button.ComponentNumber)
                        {
                            UICommunicationEventArgs communicationEventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.OpenEngravingSelectorPopup, button);
                            PopupHostingIconSelectorDevice.PlacementTarget = selectedTextBox;
                            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(communicationEventArgs);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only while the view model is editing engraving and the button found by
        /// selectedComponentNumber has at least one engraving position. A null currentDevice or no
        /// matching button gives false.
        /// </summary>
        private bool CanShowEngravingIconsPopup()
        {
            bool canOpenIconsPopup = false;
            if (ViewModel.IsEditingEngraving && (currentDevice != null))
            {
                KeypadButtonModelView button = currentDevice.KeypadButtonModelViewCollection.FirstOrDefault(b => b.ComponentNumber == selectedComponentNumber);
                if (button != null && button.EngravingPositionModelViewCollection.Count > 0)
                {
                    canOpenIconsPopup = true;
                }
            }
            return canOpenIconsPopup;
        }

        /// <summary>
        /// Starts at the element itself, so an element that is already a T is returned as is. The
        /// search climbs through VisualTreeHelper.GetParent and ends with null at the root or at
        /// any parent that is not a UIElement.
        /// </summary>
        public static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            var parent = element;
            while (parent != null)
            {
                var correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            return null;
        }

        /// <summary>
        /// When the selected programming function is a ButtonGroupCustomTemplate, the first visible
        /// tagged toggle button is checked and selected in the view model. Otherwise the first
        /// visible tagged button that is checked is unchecked. At most one button changes.
        /// </summary>
        private void ExitStandAloneMode_Click(object sender, RoutedEventArgs e)
        {
            var realisticDevice = ButtonCCIIRTabControl.FindVisualChild<RealisticProgrammableDevice>();
            if (realisticDevice != null)
            {
                var selectedButtons = realisticDevice.FindVisualChildren<ToggleButton>();
                foreach (var button in selectedButtons)
                {
                    if (button.Visibility == System.Windows.Visibility.Visible && button.Tag != null)
                    {
                        // With select all programming function button group is buttons are active but button intemselves are not selectable.
                        // So only for Button group type function, when a button is clicked, setting it as checked
                        if (ViewModel.SelectedProgrammingFunction is ButtonGroupCustomTemplate)
                        {
                            button.IsChecked = true;
                            selectedComponentNumber = Convert.ToUInt32(button.Tag, System.Globalization.CultureInfo.InvariantCulture);
                            ViewModel.KeypadButtonSelected(selectedComponentNumber);
                            break;
                        }
                        else
                        {
                            if (button.IsChecked == true)
                            {
                                button.IsChecked = false;
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion Standalone mode

        #region Host Window events
        /// <summary>
        /// Hide the icon selector popup onclick of window outside of the icon selector region
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void hostWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The popup stays open when the click lands on any visual inside
            // IconSelecterViewDevice, on a Border inside a ComboBoxItem, or on a TextBlock that
            // has a Border ancestor. Any other click closes it.
            if (PopupHostingIconSelectorDevice.IsOpen)
            {
                // Walks the whole visual subtree of the icon selector on every mouse-down while
                // the popup is open.
                foreach (var visualChild in FindVisualChildren(IconSelecterViewDevice))
                {
                    if (e.OriginalSource == visualChild)
                    {
                        return;
                    }
                }

                // ComboBox items are drawn in the drop-down's own popup rather than under the
                // selector view, so the subtree check above does not reach clicks on them.
                if (((e.OriginalSource) is Border) && (UtilityFunctions.FindParent<ComboBoxItem>(e.OriginalSource as DependencyObject) != null))
                {
                    return;
                }

                if (((e.OriginalSource) is TextBlock) && (UtilityFunctions.FindParent<Border>(e.OriginalSource as DependencyObject) != null))
                {
                    return;
                }

                PopupHostingIconSelectorDevice.IsOpen = false;
            }
        }

        /// <summary>
        /// Hide the icon selector popup onmouse wheel of window outside of the icon selector region
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hostWindow_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Any wheel event the host window previews closes the popup.
            if (PopupHostingIconSelectorDevice.IsOpen)
            {
                PopupHostingIconSelectorDevice.IsOpen = false;
            }
        }

        /// <summary>
        /// Hide the icon selector popup on press of ESC key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hostWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key the host window previews closes the popup, not only Escape, unless keyboard
            // focus is inside the popup.
            if (PopupHostingIconSelectorDevice.IsOpen)
            {
                // To Skip when text box is focused
                if (PopupHostingIconSelectorDevice.IsKeyboardFocusWithin) return;

                PopupHostingIconSelectorDevice.IsOpen = false;
            }
        }

        /// <summary>
        /// Depth-first and lazy: each child's descendants are yielded before the child itself. For
        /// a parent with child A, whose own child is A1, the order is A1 and then A. The items are
        /// DependencyObjects in a non-generic IEnumerable.
        /// </summary>
        private static IEnumerable FindVisualChildren(DependencyObject parent)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child != null)
                {
                    foreach (var visualChild in FindVisualChildren(child))
                    {
                        yield return visualChild;
                    }
                    yield return child;
                }
            }
        }
        #endregion Host Window events

        /// <summary>
        /// Runs the cleanup in Dispose(true), then tells the garbage collector that no finalization
        /// is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleanup runs only on the first call and only when disposing is true. Assigning null to
        /// HostWindow goes through its setter and detaches the window handlers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    this.InputBindings.Clear();
                    HostWindow = null;
                    DataContextChanged -= LeftNavButtonSelectorView_DataContextChanged;
                    if (ViewModel != null)
                    {
                        ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                    }
                    // currentDevice is cleared only inside this branch, that is, only when a
                    // functions combo box was captured.
                    if (availableFunctionsComboBox != null)
                    {
                        availableFunctionsComboBox.Initialized -= AvailableFunctionsComboBox_Initialized;
                        availableFunctionsComboBox.SelectionChanged -= AvailableFunctionsComboBox_SelectionChanged;
                        availableFunctionsComboBox = null;
                        currentDevice = null;
                    }
                    // Each recorded realistic device loses its ButtonClick, MouseDoubleClick and
                    // InputClick handlers, its DataContext and all its bindings, so it no longer
                    // refers to this view or to the view model.
                    realisticProgrammableDevices.ForEach(realisticeDevice =>
                    {
                        realisticeDevice.ButtonClick -= RealisticDevice_ButtonClick;
                        realisticeDevice.MouseDoubleClick -= RealisticControlStationListBox_MouseDoubleClick;
                        realisticeDevice.InputClick -= RealisticDevice_InputClick;
                        realisticeDevice.DataContext = null;
                        BindingOperations.ClearAllBindings(realisticeDevice);
                    });
                    realisticProgrammableDevices.Clear();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Forwards to FrameworkElement.DataContext, so a view model set through IView raises
        /// DataContextChanged and gets hooked like one set directly.
        /// </summary>
        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
