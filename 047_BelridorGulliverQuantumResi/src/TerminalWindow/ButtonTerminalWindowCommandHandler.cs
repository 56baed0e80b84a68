/*
 * Builds button-press and LED-status requests through a chain of selection levels that all share
 * one CommandPropertiesWithLevelDictionary. Choosing the command type fills the third level with
 * eligible control-station devices. Choosing a device fills the fourth level with its buttons, LED
 * buttons or sensors. Choosing a button either fills the fifth level with command actions or, if
 * an action is already picked, builds the text. PopulateCommandText sets LeapActionID from the
 * chosen button or LED and hands off to PopulateLEAPRequestMessage. The RequestForLeapMessage
 * override turns LED-status commands into a get request on that id.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    /// <summary>
    /// Handlers class to handle Button command type.
    /// </summary>
    class ButtonTerminalWindowCommandHandler : TerminalWindowCommandHandlerBase, ISecondLevelSelectionHandler, IThirdLevelSelectionHandler, IFourthLevelSelectionHandler, IFifthLevelSelectionHandler
    {
        /// <summary>
        /// Constructor with CommandProperties dictionary.
        /// </summary>
        /// <param name="commandPropertiesWithLevelDictionary">The CommandProperties dictionary which needs CommandType</param>
        public ButtonTerminalWindowCommandHandler(ObservableDictionary<SelectionLevel, CommandProperties> commandPropertiesWithLevelDictionary)
        {
            // Every level's DataSource, SelectedItem and enabled state is read and written through
            // this dictionary at call time, so selections made in the view are seen directly by
            // the handler.
            CommandPropertiesWithLevelDictionary = commandPropertiesWithLevelDictionary;
        }

        /// <summary>
        /// Handles the second level selection and returns the formatted string.
        /// </summary>
        /// <returns>The default selected value of the command.</returns>
        public string HandleSecondLevelSelection()
        {
            // Picking the command type only opens the device level; EmptyString is returned
            // because no button exists yet to build text from.
            EnableLevel(SelectionLevel.Third);
            PopulateDataSourceForLevel(SelectionLevel.Third);
            return EmptyString;
        }

        /// <summary>
        /// Handles the third level selection and returns the formatted string.
        /// </summary>
        /// <returns>The default selected value of the command.</returns>
        public string HandleThirdLevelSelection()
        {
            // Only a control-station device opens the button level, and the fifth level is
            // switched off until a button is chosen again. For any other item, nothing changes and
            // the later levels keep their current state.
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ControlStationDeviceModelView)
            {
                PopulateDataSourceForLevel(SelectionLevel.Fourth);
                EnableLevel(SelectionLevel.Fourth);
                DisableSubsequentLevels(SelectionLevel.Fifth);
            }

            return EmptyString;
        }

        /// <summary>
        /// Handles the fourth level selection and returns the formatted string.
        /// </summary>
        /// <returns>The default selected value of the command.</returns>
        public string HandleFourthLevelSelection()
        {
            // If a button and a CommandAction are both already chosen, for example when the button
            // is changed after an action was picked, the text is rebuilt at once. Otherwise the
            // action level is filled and opened, and EmptyString is returned.
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem is KeypadButtonModelView && CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
            {
                return PopulateCommandText();
            }

            PopulateDataSourceForLevel(SelectionLevel.Fifth);
            EnableLevel(SelectionLevel.Fifth);
            return EmptyString;
        }

        /// <summary>
        /// Handles the fifth level selection and returns the formatted string.
        /// </summary>
        /// <returns>The default selected value of the command.</returns>
        public string HandleFifthLevelSelection()
        {
            // If the fourth-level item is not a KeypadButtonModelView, LeapActionID keeps its
            // earlier value and the message is built from that.
            return PopulateCommandText();
        }

        /// <summary>
        /// Populates the data source based on the current level.
        /// </summary>
        /// <param name="selectionLevel">The current selection level.</param>
        private void PopulateDataSourceForLevel(SelectionLevel selectionLevel)
        {
            // The fourth-level branch enables its own level after filling it. The fifth level is
            // filled from the command's actions by FillCommandActions. Any other level, such as
            // the second, fills nothing.
            switch (selectionLevel)
            {
                case SelectionLevel.Third:
                    PopulateDataSourceForThirdLevel();
                    break;

                case SelectionLevel.Fourth:
                    PopulateDataSourceForFourthLevel();
                    break;

                case SelectionLevel.Fifth:
                    FillCommandActions();
                    EnableLevel(selectionLevel);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Populate data source for fourth level. (Button selection).
        /// </summary>
        private void PopulateDataSourceForFourthLevel()
        {
            // An item that is not a DeviceModelViewBase leaves the fourth level untouched and
            // disabled.
            var selectedKeypadOrComponent = CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem;
            if (selectedKeypadOrComponent is DeviceModelViewBase)
            {
                var keypad = (DeviceModelViewBase)selectedKeypadOrComponent;
                ClearDataSource(SelectionLevel.Fourth);
                IList<KeypadButtonModelView> filteredButtons = new List<KeypadButtonModelView>();
                switch ((ControlStationDeviceType)keypad.DeviceType)
                {
                    // Dynamic keypads combine their own buttons with those in touchscreen function
                    // groups, both at the top level and nested inside touchscreen areas. Union
                    // keeps one entry for an item found in more than one source.
                    case ControlStationDeviceType.Dynamic:
                        filteredButtons = keypad.KeypadButtonModelViewCollection
                                .Union(((DynamicKeypadModelView)keypad).TouchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection
                                .SelectMany(p => p.TouchScreenKeypadUserInterfaceModelViewCollection.SelectMany(q => q.KeypadButtonModelViewCollection)))
                                .Union(((DynamicKeypadModelView)keypad).TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection
                                .SelectMany(r => r.TouchScreenFunctionGroupModelViewCollection.SelectMany(p => p.TouchScreenKeypadUserInterfaceModelViewCollection.SelectMany(q => q.KeypadButtonModelViewCollection)))).ToList();
                        break;

                    // Phantom keypads list all their buttons, with no IR filter.
                    case ControlStationDeviceType.PhantomKeypad:
                    case ControlStationDeviceType.PhantomKeypadEcosystem:
                        filteredButtons = keypad.KeypadButtonModelViewCollection;
                        break;

                    // For on, off, raise and lower commands, the command's own CommandActions go
                    // into the fourth level instead of buttons. Other command types use the
                    // repeater's buttons.
                    case ControlStationDeviceType.ControlLinkMainRepeater:
                        ClearDataSource(SelectionLevel.Fourth);
                        if (SelectedTerminalWindowCommand != null)
                        {
                            switch (SelectedTerminalWindowCommand.CommandType)
                            {
                                case CommandType.OnButton:
                                case CommandType.OffButton:
                                case CommandType.RaiseButton:
                                case CommandType.LowerButton:
                                    foreach (var commandAction in SelectedTerminalWindowCommand.CommandActions)
                                    {
                                        CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].DataSource.Add(commandAction);
                                    }

                                    EnableLevel(SelectionLevel.Fourth);
                                    return;

                                default:
                                    filteredButtons = keypad.KeypadButtonModelViewCollection;
                                    break;
                            }
                        }
                        

                        break;

                    // Modbus softbuttons list sensors rather than buttons. These are the
                    // softbutton's own sensors plus the binary third-party logic-processor sensors
                    // of every device node on its assigned Modbus link.
                    case ControlStationDeviceType.ModbusSoftbutton:
                        List<SensorModelView> sensors = new List<SensorModelView>();
                        ControlStationDeviceModelView modbusSoftButton = keypad as ControlStationDeviceModelView;

                        sensors.AddRange(modbusSoftButton.SensorModelViewCollection);

                        foreach (ThirdPartyDeviceModelView linkNode in modbusSoftButton.ModbusLinkNode.DeviceNodesOnAssignedLink.Select((linkNode) => linkNode.DeviceModelView as ThirdPartyDeviceModelView))
                        {
                            sensors.AddRange(linkNode.SensorModelViewCollection.Where(s => s.SensorTypes == SensorTypes.BinaryThirdPartyLogicProcessor));
                        }

                        CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].DataSource = new ObservableCollection<object>(sensors);
                        EnableLevel(SelectionLevel.Fourth);
                        return;

                    // Only buttons explicitly marked as not IR are kept; a button whose IsIRButton
                    // is null is excluded.
                    default:
                        filteredButtons = keypad.KeypadButtonModelViewCollection.Where(button => button.IsIRButton.HasValue && !button.IsIRButton.Value).ToList();
                        break;
                }

                // Buttons are listed by ComponentNumber, so components 3, 1, 2 appear as 1, 2, 3.
                // LED-status commands keep only buttons whose HasLed is true, and a null HasLed is
                // dropped. Other commands drop buttons whose PhysicalButtonType is Control.
                filteredButtons = filteredButtons.OrderBy(keypadButton => keypadButton.ComponentNumber).ToList();
                if (SelectedTerminalWindowCommand.CommandType == CommandType.GetLEDState)
                {
                    CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].DataSource = new ObservableCollection<object>(filteredButtons.Where(b => b.HasLed.HasValue && b.HasLed.Value));
                }
                else
                {
                    CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].DataSource = new ObservableCollection<object>(filteredButtons.Where(b => b.PhysicalButtonType != PhysicalButtonType.Control));
                }

                EnableLevel(SelectionLevel.Fourth);
            }
        }

        /// <summary>
        /// Populate data source for third level. (Keypad selection)
        /// </summary>
        private void PopulateDataSourceForThirdLevel()
        {
            // Collects the selected root area's leaf areas plus the leaf children of its non-leaf
            // areas, then every programmable device on their control stations. Union keeps one
            // entry for a leaf area reached both ways.
            ClearDataSource(SelectionLevel.Third);
            List<DomainObjectModelViewBase> programmableDevice = new List<DomainObjectModelViewBase>();
            programmableDevice.AddRange(Common.ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection
                                                                                .Where(p => p.IsLeaf)
                                                                                .Union(Common.ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection
                                                                                .Where(p => !p.IsLeaf)
                                                                                .SelectMany(p => p.ChildLeafAreaModelViewList))
                                                                                .SelectMany(p => p.ControlStationModelViewCollection).SelectMany(p => p.ProgrammableDeviceModelViewCollection).ToList());

            // The button level stays off until a device is picked here; HandleThirdLevelSelection
            // re-enables it.
            DisableLevel(SelectionLevel.Fourth);

            // For LED status, occupancy sensors, dynamic keypads and GUI-only child components are
            // left out.
            if (SelectedTerminalWindowCommand.CommandType == CommandType.GetLEDState)
            {
                foreach (DeviceModelViewBase device in programmableDevice)
                {
                    if (device.IsProgrammableDevice && !device.IsOccupancySensor && !(device is DynamicKeypadModelView))
                    {
                        // A Pico is skipped when every button has HasLed explicitly false; a Pico
                        // with no buttons is skipped too, since All on an empty collection is
                        // true. A button whose HasLed is null keeps the Pico in the list.
                        if (device.ControlStationDeviceInfo != null && device.ControlStationDeviceInfo.IsPico && device.KeypadButtonModelViewCollection.All(button => button.HasLed is false))
                            continue;
                        if (device is ControlStationDeviceModelView ctrlStation
                            && !ctrlStation.ChildComponentForGUIOnly)
                        {
                            CommandPropertiesWithLevelDictionary[SelectionLevel.Third].DataSource.Add(device);
                        }
                    }
                }
            }
            else
            {
                // Other commands list every programmable, non-occupancy control-station device
                // that is not GUI-only, including dynamic keypads and Picos.
                foreach (DeviceModelViewBase device in programmableDevice)
                {
                    if (device.IsProgrammableDevice && !device.IsOccupancySensor && device is ControlStationDeviceModelView ctrlStation
                        && !ctrlStation.ChildComponentForGUIOnly)
                    {
                        CommandPropertiesWithLevelDictionary[SelectionLevel.Third].DataSource.Add(device);
                    }
                }
            }
        }

        /// <summary>
        /// Populate Command text.
        /// </summary>
        /// <returns>CommandText</returns>
        private string PopulateCommandText()
        {
            // LeapActionID becomes "/led/" plus the LED id, or "/button/" plus the button id, so a
            // button with Id 42 gives "/button/42". For LED status, the id is set only when the
            // button has LedInfo or the device is a phantom keypad; otherwise the previous value
            // stays.
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem is KeypadButtonModelView)
            {
                if (SelectedTerminalWindowCommand.CommandType == CommandType.GetLEDState)
                {
                    var selectedDevice = CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem as ControlStationDeviceModelView;
                    var keypadButton = (KeypadButtonModelView)CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem;
                    if (keypadButton.LedInfo != null || (selectedDevice != null && ((ControlStationDeviceType)selectedDevice.DeviceType).IsPhantomKeypad()))
                    {
                        this.LeapActionID = "/led/" + keypadButton.LedModelView.Id;
                    }
                }
                else
                {
                    var keypadButton = (KeypadButtonModelView)CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem;
                    this.LeapActionID = "/button/" + keypadButton.Id;
                }
            }

            return this.PopulateLEAPRequestMessage();
        }

        /// <summary>
        /// stitch the request dto fields and return request object
        /// </summary>
        /// <returns>request object</returns>
        protected override object RequestForLeapMessage()
        {
            // LED status is sent as a get on the chosen LED, so "/led/7" becomes Url
            // "/led/7/status" with no body. Every other command type uses the base request.
            object requestModel = null;
            if (SelectedTerminalWindowCommand.CommandType == CommandType.GetLEDState)
            {
                requestModel = RequestMessageForGetRequests(LeapActionID + "/status");
            }
            else
            {
                requestModel = base.RequestForLeapMessage();
            }

            return requestModel;
        }

        /// <summary>
        /// Stitch the request dto fields for the get request and return request object
        /// </summary>
        /// <param name="url">The LeapActionID</param>
        /// <returns>request object</returns>
        private object RequestMessageForGetRequests(string url)
        {
            // The anonymous type's property names give the message its CommuniqueType and
            // Header.Url fields.
            var requestModel = new { CommuniqueType = SelectedTerminalWindowCommand.CommuniqueType, Header = new { Url = url } };
            return requestModel;
        }
    }
}
