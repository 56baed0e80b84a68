/*
 * Backs the popup where a designer picks the engraving icon for a keypad button. An open-popup
 * event for this view's UI context selects the button, then its control station and device.
 * Choosing a button copies the icon from the button's first engraving position, builds the allowed
 * text alignments, picks the icon tab and switches to button engraving mode; clearing it returns
 * to faceplate mode. Commands write a chosen icon back to that position, restoring the stored icon
 * when validation rejects it, or publish a close event. Property change listeners on engravings
 * keep IconCharacter and the EngravingText notification in step with edits made elsewhere.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Icons;


namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// The control station and device have private setters and are assigned only by
    /// KeypadButtonSelected. SelectedKeypadButton and SelectedEngravingSlotNumber have public
    /// setters and can be changed on their own afterwards.
    /// </summary>
    public class IconsAvailableForEngravingButtonViewModel : ViewModelBase
    {
        #region Data Members
        /// <summary>
        /// EngravingViewModel_PropertyChanged compares the changed property name against these two
        /// names; a change under any other name is ignored.
        /// </summary>
        private const String iconCharacterPropertyName = "IconCharacter";
        private const String engravingTextPropertyName = "Text";
        private IList<EngravingJustifications> _TextAlignmentList;
        private KeypadButtonModelView _SelectedKeypadButton;
        private ControlStationModelView _SelectedControlStation;
        private DomainObjectModelViewBase _SelectedDevice;
        private UInt32 _SelectedEngravingSlotNumber;
        private Char? _IconCharacter;
        public const char DefaultIconCharacter = '\u000B';
        private EngravingIconTypes _SelectedTabName;
        private Action _SelectedEngravingListenerRemover;
        #endregion

        #region Uncategorized Methods

        /// <summary>
        /// Event subsription used to set property changed on selection of keypad button 
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only events whose data is a keypad button and whose UI context matches this view
            // model's pass the filter. Popups opened for other views therefore leave this
            // selection alone, and KeypadButtonSelected can cast the data without checking.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(KeypadButtonSelected, QuantumResiUICommunicationType.OpenEngravingSelectorPopup, args => args.Data is KeypadButtonModelView && args.UIContext == UIContext);
        }

        /// <summary>
        /// Define commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The toggle command receives the clicked icon character as its parameter.
            // ChangeSelectedIconCommand writes the icon already held in IconCharacter, and the
            // close command does not look at its parameter.
            ToggleUseIconCommand = new DelegateCommand<object>(
                param =>
                {
                    ChangeSelectedIconFromToggle(param);
                });
            ChangeSelectedIconCommand = new DelegateCommand<object>(
                param =>
                {
                    ChangeSelectedIcon(param);
                });
            CloseEngravingPopupCommand = new DelegateCommand<object>(
                param =>
                {
                    CloseEngravingPopup();
                });
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The selected faceplate engraving slot number
        /// </summary>
        public UInt32 SelectedEngravingSlotNumber
        {
            get
            {
                return _SelectedEngravingSlotNumber;
            }
            set
            {
                if (_SelectedEngravingSlotNumber != value)
                {
                    RemoveSelectedEngravingListener();
                    _SelectedEngravingSlotNumber = value;
                    // The engraving for the new slot is looked up on the selected device when it
                    // is a control station device, and otherwise on the selected control station.
                    // When neither applies, only the notifications below are raised.
                    if (SelectedDevice is ControlStationDeviceModelView)
                    {
                        // The handler is removed before it is added, so an engraving that already
                        // has it is not left with it twice.
                        RemovePropertyChangeListener(((ControlStationDeviceModelView)SelectedDevice).FaceplateEngravings[_SelectedEngravingSlotNumber], 
                            EngravingViewModel_PropertyChanged);
                        AddPropertyChangeListener(((ControlStationDeviceModelView)SelectedDevice).FaceplateEngravings[_SelectedEngravingSlotNumber], 
                            EngravingViewModel_PropertyChanged);
                        var faceplateEngraving = ((ControlStationDeviceModelView)SelectedDevice).FaceplateEngravings[_SelectedEngravingSlotNumber];
                        _SelectedEngravingListenerRemover = () => RemovePropertyChangeListener(faceplateEngraving, EngravingViewModel_PropertyChanged);
                    }
                    else if (_SelectedControlStation != null)
                    {
                        RemovePropertyChangeListener(SelectedControlStation.FaceplateEngravings[_SelectedEngravingSlotNumber], EngravingViewModel_PropertyChanged);
                        AddPropertyChangeListener(SelectedControlStation.FaceplateEngravings[_SelectedEngravingSlotNumber], EngravingViewModel_PropertyChanged);
                        var stationEngraving = SelectedControlStation.FaceplateEngravings[_SelectedEngravingSlotNumber];
                        _SelectedEngravingListenerRemover = () => RemovePropertyChangeListener(stationEngraving, EngravingViewModel_PropertyChanged);
                    }
                    this.RaisePropertyChangedEvent("SelectedEngravingSlotNumber");
                    // EngravingText is also notified when the listened engraving's Text changes,
                    // so both a new slot and an edited text refresh it.
                    this.RaisePropertyChangedEvent("EngravingText");
                }
            }
        }

        /// <summary>
        /// The control station model view
        /// </summary>
        public ControlStationModelView SelectedControlStation
        {
            get
            {
                return _SelectedControlStation;
            }
            private set
            {
                if (value != _SelectedControlStation)
                {
                    _SelectedControlStation = value;
                    OnPropertyChanged("SelectedControlStation");
                }
            }
        }

        /// <summary>
        /// The SelectedDevice
        /// </summary>
        public DomainObjectModelViewBase SelectedDevice
        {
            get
            {
                return _SelectedDevice;
            }
            private set
            {
                if (value != _SelectedDevice)
                {
                    RemoveSelectedEngravingListener();
                    _SelectedDevice = value;
                    RaisePropertyChangedEvent("SelectedDevice");
                    // The backing field is reset without the setter, and set just off the lowest
                    // key before the assignment below, so the setter always sees a change and
                    // attaches a listener to the lowest slot.
                    _SelectedEngravingSlotNumber = 0;
                    var controlStationDevice = SelectedDevice as ControlStationDeviceModelView;
                    // A device that is not a control station device, or one with no faceplate
                    // engravings, stays on slot 0.
                    if (controlStationDevice != null && controlStationDevice.FaceplateEngravings.Count > 0)
                    {
                        var lowestSlot = controlStationDevice.FaceplateEngravings.Keys.Min();
                        _SelectedEngravingSlotNumber = lowestSlot + 1;
                        SelectedEngravingSlotNumber = lowestSlot;
                    }
                }
            }
        }

        public KeypadButtonModelView SelectedKeypadButton
        {
            get
            {
                return _SelectedKeypadButton;
            }
            set
            {
                if (_SelectedKeypadButton != value)
                {
                    if (_SelectedKeypadButton != null && _SelectedKeypadButton.FirstEngravingPositionModelView != null)
                    {
                        RemovePropertyChangeListener(_SelectedKeypadButton.FirstEngravingPositionModelView, EngravingViewModel_PropertyChanged);
                    }
                    // The field is stored before the helpers below run because they read
                    // SelectedKeypadButton and must see the new button.
                    _SelectedKeypadButton = value;
                    if (SelectedKeypadButton != null)
                    {
                        if (SelectedKeypadButton.EngravingPositionModelViewCollection != null && SelectedKeypadButton.EngravingPositionModelViewCollection.Count > 0)
                        {
                            // The icon is copied before SetSelectedTab runs, because the tab is
                            // chosen from it. A button with no engraving positions keeps the
                            // previous IconCharacter and alignment list, and the tab is then
                            // picked from that older icon.
                            IconCharacter = SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter;
                            RemovePropertyChangeListener(SelectedKeypadButton.FirstEngravingPositionModelView, EngravingViewModel_PropertyChanged);
                            AddPropertyChangeListener(SelectedKeypadButton.FirstEngravingPositionModelView, EngravingViewModel_PropertyChanged);
                            SetEngraving();
                        }
                        SetSelectedTab();
                        SelectedEngravingMode = EngravingMode.ButtonEngraving;
                    }
                    else
                    {
                        SelectedEngravingMode = EngravingMode.FaceplateEngraving;
                    }
                    OnPropertyChanged("SelectedKeypadButton");
                    // The new selection, including null, is published as an ObjectSelectedEvent
                    // for this UI context after the property notification.
                    UIEventArgs args = new UIEventArgs(UIContext, SelectedKeypadButton);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                }
            }
        }

        /// <summary>
        /// Gets or sets TextAlignmentList
        /// </summary>
        public IList<EngravingJustifications> TextAlignmentList
        {
            get
            {
                return _TextAlignmentList;
            }
            private set
            {
                if (_TextAlignmentList != value)
                {
                    _TextAlignmentList = value;
                    OnPropertyChanged("TextAlignmentList");
                }
            }
        }

        /// <summary>
        /// Gets or sets IconCharacter
        /// </summary>
        public Char? IconCharacter
        {
            get
            {
                return _IconCharacter;
            }
            set
            {
                // With nullable comparison, null equals null and differs from any character, so
                // setting null over null raises nothing.
                if ((char?)_IconCharacter != value)
                {
                    _IconCharacter = value;
                    OnPropertyChanged("IconCharacter");
                }
            }
        }

        /// <summary>
        /// Gets or sets SelectedTab
        /// </summary>
        public EngravingIconTypes SelectedTab
        {
            get
            {
                return _SelectedTabName;
            }
            set
            {
                // Unlike the other setters, this one notifies even when the tab is unchanged.
                _SelectedTabName = value;
                OnPropertyChanged("SelectedTab");
            }
        }

        /// <summary>
        /// Starts in faceplate mode, the same mode chosen when the button is cleared.
        /// </summary>
        private EngravingMode _SelectedEngravingMode = EngravingMode.FaceplateEngraving;

        public EngravingMode SelectedEngravingMode
        {
            get { return _SelectedEngravingMode; }
            set
            {
                if (_SelectedEngravingMode != value)
                {
                    _SelectedEngravingMode = value;
                    OnPropertyChanged("SelectedEngravingMode");
                }
            }
        }

        /// <summary>
        /// Toggle the Use Icon Button click handler
        /// </summary>
        public ICommand ToggleUseIconCommand { get; private set; }

        /// <summary>
        /// Change the Selected Icon Click Handler
        /// </summary>
        public ICommand ChangeSelectedIconCommand { get; private set; }

        /// <summary>
        /// Command to close the engraving popup.
        /// </summary>
        public ICommand CloseEngravingPopupCommand { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Toggles the Icon Character which is been assigned to Keypad Button
        /// </summary>
        /// <param name="parameter">Button Character in the Keypad Button which is selected</param>
        private void ChangeSelectedIconFromToggle(object parameter)
        {
            try
            {
                // Clicking the icon already in use clears it, and any other icon replaces it. For
                // example, with 'A' set, a parameter of 'A' leaves null and 'B' leaves 'B'.
                if ((char?)parameter != IconCharacter)
                {
                    IconCharacter = (char?)parameter;
                }
                else
                {
                    IconCharacter = null;
                }
                if (SelectedKeypadButton.FirstEngravingPositionModelView != null)
                {
                    // The position's setter can throw PreValidationException. IconCharacter has
                    // already changed by then, so the catch below reads it back from the position.
                    SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter = IconCharacter;
                }
                if (SelectedKeypadButton != null)
                {
                    SetSelectedTab();
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
                IconCharacter = SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter;
            }
        }

        /// <summary>
        /// Changes the selected Icon Character for Keypad Button
        /// </summary>
        /// <param name="parameter">Button Character in the Keypad Button which is selected</param>
        private void ChangeSelectedIcon(object parameter)
        {
            try
            {
                if (SelectedKeypadButton.FirstEngravingPositionModelView != null)
                {
                    // The parameter is not read; the icon written is the one already bound into
                    // IconCharacter. The property is notified again after the write.
                    SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter = IconCharacter;
                    OnPropertyChanged("IconCharacter");
                }
            }
            catch (PreValidationException ex)
            {
                // A rejected icon is reported in an OK dialog on the active window, titled with
                // the localized invalid-entry string, and the icon is then read back from the
                // engraving position.
                MessageDialogService.ShowDialogBoxOnActiveWindow(ex.Message, languageManager.GetString(I18NStringKey.InvalidEntry), CustomDialogButtons.OK, CustomDialogIcons.Exclamation);
                IconCharacter = SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter;
            }
        }

        /// <summary>
        /// Close the Engraving Window
        /// </summary>
        private void CloseEngravingPopup()
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext,
                QuantumResiUICommunicationType.CloseEngravingSelectorPopup);
            // Closing is requested by publishing a UI communication event tagged with this view's
            // context rather than by acting on a window.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Perform actions on KeypadButtonSelected Event
        /// </summary>
        /// <param name="args">Arguments associated with the event.</param>
        private void KeypadButtonSelected(UICommunicationEventArgs args)
        {
            // The button setter runs first, so its icon, alignment, tab and mode work happens
            // before the station and device change. The button's parent becomes the device, and
            // that parent's parent becomes the control station, which is null when it is not a
            // ControlStationModelView.
            SelectedKeypadButton = (KeypadButtonModelView)args.Data;
            SelectedControlStation = _SelectedKeypadButton.ParentModelView.ParentModelView as ControlStationModelView;
            SelectedDevice = _SelectedKeypadButton.ParentModelView;
        }

        /// <summary>
        /// Sets the Engraving Configuration for the Selected Keypad Button
        /// </summary>
        private void SetEngraving()
        {
            // When the first position or its PositionInfo is missing, the previous alignment list
            // is kept.
            if (SelectedKeypadButton.FirstEngravingPositionModelView != null && SelectedKeypadButton.FirstEngravingPositionModelView.PositionInfo != null)
            {
                List<EngravingJustifications> textAlignmentList = new List<EngravingJustifications>();

                // A value is kept only when all of its bits are set in AllowableJustifications, so
                // a combined value is listed only when every part of it is allowed. Values come
                // out in ascending numeric order.
                foreach (EngravingJustifications item in Enum.GetValues(typeof(EngravingJustifications)))
                {
                    if (item != EngravingJustifications.Unknown && (SelectedKeypadButton.FirstEngravingPositionModelView.PositionInfo.AllowableJustifications & item) == item)
                    {
                        textAlignmentList.Add(item);
                    }
                }
                TextAlignmentList = textAlignmentList;
            }
        }

        private void RemoveSelectedEngravingListener()
        {
            if (_SelectedEngravingListenerRemover != null)
            {
                _SelectedEngravingListenerRemover();
                _SelectedEngravingListenerRemover = null;
            }
        }

        private void SetSelectedTab()
        {
            // A null icon, or one in none of the three sets, leaves the tab as it was. The sets
            // are checked in the order Lights, Shades, Scenes, so a character found in more than
            // one picks the first.
            if (IconCharacter.HasValue)
            {
                if (EngravingIconTypes.Lights.IconsCodes.Contains(IconCharacter.Value))
                {
                    SelectedTab = EngravingIconTypes.Lights;
                }
                else if (EngravingIconTypes.Shades.IconsCodes.Contains(IconCharacter.Value))
                {
                    SelectedTab = EngravingIconTypes.Shades;
                }
                else if (EngravingIconTypes.Scenes.IconsCodes.Contains(IconCharacter.Value))
                {
                    SelectedTab = EngravingIconTypes.Scenes;
                }
            }
        }

        /// <summary>
        /// Occurs when the selected engraving view model's property changes.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        private void EngravingViewModel_PropertyChanged(PropertyChangeEventArgs e)
        {
            // The sender may be the button's engraving position or a faceplate engraving. Either
            // way, the icon is read back from the selected button's first engraving position, not
            // from the sender.
            if (e.Value.PropertyName == iconCharacterPropertyName)
            {
                if (SelectedKeypadButton != null && SelectedKeypadButton.FirstEngravingPositionModelView != null)
                {
                    if (SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter != null)
                    {
                        IconCharacter = SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter;
                    }
                    else
                    {
                        IconCharacter = null;
                    }
                }
            }
            else if(e.Value.PropertyName == engravingTextPropertyName)
            {
                RaisePropertyChangedEvent("EngravingText");
            }
        }

        /// <summary>
        /// Clearing first means the result is null, which selects faceplate mode, when the device
        /// is not a control station device or has no buttons. Otherwise the first button with an
        /// engraving position and ButtonInfoNumber 0 wins, falling back to the first button in the
        /// collection.
        /// </summary>
        private void SetSelectedKeyPadButton()
        {
            SelectedKeypadButton = null;
            if (SelectedDevice is ControlStationDeviceModelView)
            {
                foreach (var kpButton in ((ControlStationDeviceModelView)SelectedDevice).KeypadButtonModelViewCollection)
                {
                    if (kpButton.FirstEngravingPositionModelView != null && kpButton.ButtonInfoNumber == 0)
                    {
                        SelectedKeypadButton = kpButton;
                        break;
                    }
                }

                if (SelectedKeypadButton == null && ((ControlStationDeviceModelView)SelectedDevice).KeypadButtonModelViewCollection != null && ((ControlStationDeviceModelView)SelectedDevice).KeypadButtonModelViewCollection.Count > 0)
                {
                    SelectedKeypadButton = ((ControlStationDeviceModelView)SelectedDevice).KeypadButtonModelViewCollection[0];
                }
            }
        }
        #endregion
    }
}
