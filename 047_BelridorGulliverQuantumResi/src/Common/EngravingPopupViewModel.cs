/*
 * Holds the engraving choices of one keypad button for a popup and keeps them in step with that
 * button's model. A button arrives through the OpenEngravingSelectorPopup communication event for
 * this UI context. Assigning SelectedKeypadButton copies the icon character, icon text and button
 * name from the button's first engraving position, hooks the button's EngravingData changes,
 * reloads the text alignments, drops the cached icon tabs and raises the dependent notifications.
 * User edits are written back to that first engraving position, or to the parent device's
 * engraving style for alignment. A PreValidationException from those writes is shown through
 * MessageDialogService, and the displayed values are read back from the model.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Icons;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class EngravingPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Lazily filled by EngravingIconTypeValues from the current device; reset to null whenever
        /// the selected button changes so the next read recomputes it.
        /// </summary>
        private ICollection<EngravingIconTypes> _engravingIconTypeValues;

        private IEnumerable<EngravingJustifications> textAlignmentList;
        /// <summary>
        /// Only SetEngraving assigns this, and a change is raised only when the new sequence is a
        /// different reference.
        /// </summary>
        public IEnumerable<EngravingJustifications> TextAlignmentList
        {
            get { return textAlignmentList; }
            private set
            {
                if (textAlignmentList != value)
                {
                    textAlignmentList = value;
                    OnPropertyChanged(nameof(TextAlignmentList));
                }
            }
        }

        /// <summary>
        /// Parent of the selected button, cast with as, so it is null when the parent is another
        /// kind of model view; getters below fall back to defaults then. Setting the button to null
        /// does not clear it, so it keeps the previous device.
        /// </summary>
        private ControlStationDeviceModelView selectedControlStationDevice;
        public ControlStationDeviceModelView SelectedControlStationDevice => selectedControlStationDevice;
        private KeypadButtonModelView currentKeypadButton;
        /// <summary>
        /// All of the work below runs only when a different button reference arrives;
        /// SetSelectedTab at the end also runs when the same button is assigned again.
        /// </summary>
        public KeypadButtonModelView SelectedKeypadButton
        {
            get { return currentKeypadButton; }
            set
            {
                if (currentKeypadButton != value)
                {
                    if (currentKeypadButton != null)
                    {
                        RemovePropertyChangeListener(currentKeypadButton.EngravingData, EngravingViewModel_PropertyChanged);
                    }

                    currentKeypadButton = value;

                    if (SelectedKeypadButton != null)
                    {
                        selectedControlStationDevice = SelectedKeypadButton.ParentModelView as ControlStationDeviceModelView;

                        // Icon fields are copied only when the button has at least one engraving
                        // position; otherwise IconCharacter and IconText keep the previous
                        // button's values.
                        if (SelectedKeypadButton.EngravingPositionModelViewCollection != null
                            && SelectedKeypadButton.EngravingPositionModelViewCollection.Count > 0)
                        {
                            //the first engraving position is the main engraving display

                            IconCharacter = SelectedKeypadButton?.FirstEngravingPositionModelView?.IconCharacter;
                            IconText = SelectedKeypadButton?.FirstEngravingPositionModelView?.IconText;
                            // ResetButtonName reads ShowButtonNameOption, which depends on the
                            // device, so the device must be assigned above first.
                            this.ResetButtonName();

                            // Removing the handler from the same EngravingData before adding it
                            // keeps a single subscription when this button's data was already
                            // hooked.
                            RemovePropertyChangeListener(SelectedKeypadButton.EngravingData, EngravingViewModel_PropertyChanged);
                            AddPropertyChangeListener(SelectedKeypadButton.EngravingData, EngravingViewModel_PropertyChanged);
                            this.SetEngraving();
                        }
                    }

                    OnPropertyChanged(nameof(SelectedKeypadButton));
                    OnPropertyChanged("IsCustomVisible");
                    OnPropertyChanged(nameof(this.EngravingIconTypeValues));
                    OnPropertyChanged(nameof(SelectedControlStationDevice));
                    OnPropertyChanged(nameof(FontAlignment));

                    // Only the notification after this reset makes bindings read a tab list
                    // computed for the new device.
                    _engravingIconTypeValues = null;

                    OnPropertyChanged(nameof(this.EngravingIconTypeValues));

                    // Content and icon position bindings are refreshed only for devices with
                    // advanced engraving options.
                    if (IsAdvancedEngravingOptionsEnabled)
                    {
                        OnPropertyChanged(nameof(this.ContentPositionList));
                        OnPropertyChanged(nameof(this.SelectedContentPosition));
                        OnPropertyChanged(nameof(this.SelectedIconPosition));
                    }

                    OnPropertyChanged(nameof(this.HideTextAlignmentOption));
                    OnPropertyChanged(nameof(this.IsAdvancedEngravingOptionsEnabled));

                    // The selection, which may be null, is published so other views can follow it.
                    UIEventArgs args = new UIEventArgs(this.UIContext, SelectedKeypadButton);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                    OnPropertyChanged(nameof(this.ShowButtonNameOption));
                }

                if (SelectedKeypadButton != null)
                {
                    SetSelectedTab();
                }
            }
        }

        /// <summary>
        /// Reads ShowStandardEngraving when no button is selected. The notifications after the try
        /// run whether or not the model rejected the value, so the binding re-reads the button's
        /// actual option and a rejected choice snaps back.
        /// </summary>
        public ButtonEngravingOption SelectedButtonEngravingOption
        {
            get { return SelectedKeypadButton?.ButtonEngravingOption ?? ButtonEngravingOption.ShowStandardEngraving; }
            set
            {
                if (this.SelectedButtonEngravingOption != value)
                {
                    try
                    {
                        this.SelectedKeypadButton.ButtonEngravingOption = value;

                        if (IsAdvancedEngravingOptionsEnabled)
                        {
                            OnPropertyChanged(nameof(this.ContentPositionList));
                            OnPropertyChanged(nameof(this.SelectedContentPosition));
                            OnPropertyChanged(nameof(this.SelectedIconPosition));
                        }

                        OnPropertyChanged(nameof(this.HideTextAlignmentOption));

                        this.SetSelectedTab();
                        this.ResetButtonName();
                    }
                    catch (PreValidationException ex)
                    {
                        this.MessageDialogService.ShowError(ex.Message);
                    }

                    this.RaisePropertyChangedEventAsync("SelectedButtonEngravingOption");
                    this.RaisePropertyChangedEvent("ShowButtonNameOption");
                }
            }
        }

        /// <summary>
        /// Alignment lives on the parent device's engraving style, so it is shared by every button
        /// of that device; reads Center without a device, and writes are ignored then. The
        /// notification after a rejected write restores the displayed value.
        /// </summary>
        public EngravingJustifications FontAlignment
        {
            get { return selectedControlStationDevice?.EngravingStyleModelView.FontAlignment ?? EngravingJustifications.Center; }
            set
            {
                if (this.FontAlignment != value && selectedControlStationDevice != null)
                {
                    try
                    {
                        selectedControlStationDevice.EngravingStyleModelView.FontAlignment = value;
                    }
                    catch (PreValidationException ex)
                    {
                        this.MessageDialogService.ShowError(ex.Message);
                    }

                    this.RaisePropertyChangedEventAsync(nameof(FontAlignment));
                }
            }
        }

        private char? iconCharacter;
        /// <summary>
        /// Local only; ChangeSelectedIcon and ChangeSelectedIconFromToggle copy it into the
        /// engraving position.
        /// </summary>
        public char? IconCharacter
        {
            get { return iconCharacter; }
            set
            {
                if (iconCharacter != value)
                {
                    iconCharacter = value;
                    OnPropertyChanged(nameof(IconCharacter));
                }
            }
        }

        private string iconText;
        /// <summary>
        /// Unlike IconCharacter, this writes straight through to the first engraving position.
        /// SelectedKeypadButton is read without a null check, so a button must be selected before
        /// it is set.
        /// </summary>
        public string IconText
        {
            get { return iconText; }
            set
            {
                if (iconText != value)
                {
                    iconText = value;
                    if (SelectedKeypadButton.FirstEngravingPositionModelView != null)
                    {
                        SelectedKeypadButton.FirstEngravingPositionModelView.IconText = value;
                    }

                    OnPropertyChanged(nameof(IconText));
                }
            }
        }

        private string buttonName;
        /// <summary>
        /// On keypads where IsSunnataOrViertiKeypads is true the name is stored as the icon text;
        /// on all others it is stored as the engraving text.
        /// </summary>
        public string ButtonName
        {
            get
            {
                return buttonName;
            }
            set
            {
                if (buttonName != value)
                {
                    buttonName = value;
                    if (this.SelectedKeypadButton?.FirstEngravingPositionModelView != null)
                    {
                        if (selectedControlStationDevice?.Device.IsSunnataOrViertiKeypads ?? false)
                        {
                            this.SelectedKeypadButton.FirstEngravingPositionModelView.IconText = buttonName;
                        }
                        else
                        {
                            this.SelectedKeypadButton.FirstEngravingPositionModelView.Text = buttonName;
                        }
                    }

                    OnPropertyChanged(nameof(ButtonName));
                }
            }
        }

        public const char DefaultIconCharacter = '\x0B';

        EngravingIconTypes selectedTab;
        /// <summary>
        /// Raises a change on every assignment, even of the same value.
        /// </summary>
        public EngravingIconTypes SelectedTab
        {
            get
            {
                return selectedTab;
            }

            set
            {
                selectedTab = value;
                OnPropertyChanged(nameof(SelectedTab));
            }
        }

        /// <summary>
        /// Built from selectedControlStationDevice on first read after a button change.
        /// </summary>
        public ICollection<EngravingIconTypes> EngravingIconTypeValues
        {
            get
            {
                if (_engravingIconTypeValues == null)
                {
                    _engravingIconTypeValues = EngravingViewExtensions.ComputeEngravingIconTypeValues(selectedControlStationDevice);
                }

                return _engravingIconTypeValues;
            }
        }

        IEnumerable<EngravingIconPosition> allIconPositions;
        /// <summary>
        /// Computed once per instance and not reset on button changes.
        /// </summary>
        public IEnumerable<EngravingIconPosition> AllIconPositions
        {
            get
            {
                if (allIconPositions == null)
                {
                    allIconPositions = EngravingViewExtensions.GetAllIconPositions();
                }

                return this.allIconPositions;
            }
        }

        /// <summary>
        /// Writes only when the button has a first engraving position; otherwise the value is
        /// dropped and no change is raised.
        /// </summary>
        public EngravingIconPosition SelectedIconPosition
        {
            get
            {
                return this.SelectedKeypadButton?.FirstEngravingPositionModelView?.IconPosition ?? EngravingIconPosition.None;
            }

            set
            {
                if (this.SelectedKeypadButton?.FirstEngravingPositionModelView?.IconPosition != null)
                {
                    this.SelectedKeypadButton.FirstEngravingPositionModelView.IconPosition = value;
                    OnPropertyChanged(nameof(SelectedIconPosition));
                }
            }
        }

        /// <summary>
        /// Recomputed on every read from the first engraving position; refreshed when Text2 changes
        /// on the engraving data.
        /// </summary>
        public IDictionary<EngravingContentPosition, string> ContentPositionList
        {
            get
            {
                return EngravingViewExtensions.GetContentPositions(this.SelectedKeypadButton?.FirstEngravingPositionModelView);
            }
        }

        public EngravingContentPosition SelectedContentPosition
        {
            get
            {
                // Reads None when no button is selected.
                return this.SelectedKeypadButton?.FirstEngravingPositionModelView?.ContentPosition ?? EngravingContentPosition.None;
            }

            set
            {
                this.SelectedKeypadButton.FirstEngravingPositionModelView.ContentPosition = value;
                OnPropertyChanged(nameof(SelectedContentPosition));
            }
        }

        public bool IsAdvancedEngravingOptionsEnabled
        {
            get
            {
                return EngravingViewExtensions.IsAdvancedEngravingOptionsEnabled(selectedControlStationDevice);
            }
        }

        public bool HideTextAlignmentOption
        {
            get
            {
                return EngravingViewExtensions.HideTextAlignmentOption(SelectedKeypadButton);
            }
        }

        /// <summary>
        /// The rule is inverted by keypad family. For example, with CustomIcon selected it is true
        /// on a keypad where IsSunnataOrViertiKeypads holds and false on others; with
        /// ShowStandardEngraving it is false on the former and true on the latter.
        /// </summary>
        public bool ShowButtonNameOption
        {
            get
            {
                if (selectedControlStationDevice?.Device.IsSunnataOrViertiKeypads ?? false)
                {
                    return this.SelectedButtonEngravingOption == ButtonEngravingOption.CustomIcon || this.SelectedButtonEngravingOption == ButtonEngravingOption.CustomIconText;
                }

                return !(this.SelectedButtonEngravingOption == ButtonEngravingOption.CustomIcon || this.SelectedButtonEngravingOption == ButtonEngravingOption.CustomIconText);
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter takes only events carrying a keypad button for this popup's UIContext, so
            // popups in other contexts are unaffected.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnKeyPadSelected,
                QuantumResiUICommunicationType.OpenEngravingSelectorPopup,
                (args) => { return args.Data is KeypadButtonModelView && args.UIContext == UIContext; },
                false);

            // No filter is given, so every ApplyNonStandatrdEngravingOption event reaches the
            // handler.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ApplyNonStandardEngravingOption, QuantumResiUICommunicationType.ApplyNonStandatrdEngravingOption, null, false);
        }

        #region Commands

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ToggleUseIconCommand = new DelegateCommand<object>(param =>
            {
                ChangeSelectedIconFromToggle(param);
            });

            ChangeSelectedIconCommand = new DelegateCommand<object>(param =>
            {
                ChangeSelectedIcon(param);
            });

            CloseEngravingPopupCommand = new DelegateCommand<object>(param =>
            {
                this.CloseEngravingPopup();
            });
        }

        public System.Windows.Input.ICommand ToggleUseIconCommand { get; private set; }

        public System.Windows.Input.ICommand ChangeSelectedIconCommand { get; private set; }

        public System.Windows.Input.ICommand CloseEngravingPopupCommand { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// A parameter different from the current icon selects it. Clicking the current icon again
        /// clears both icon and text only when IsButtonEngravingOptionsValid is false; otherwise
        /// the icon stays. The result is then written to the model. If the model rejects it, the
        /// error is shown and the local values are read back from the engraving position.
        /// </summary>
        private void ChangeSelectedIconFromToggle(object parameter)
        {
            try
            {
                if ((char?)parameter != this.IconCharacter)
                {
                    this.IconCharacter = (char?)parameter;
                }
                else if (!SelectedKeypadButton.IsButtonEngravingOptionsValid)
                {
                    this.IconCharacter = null;
                    this.IconText = null;
                }

                if (SelectedKeypadButton.FirstEngravingPositionModelView != null)
                {
                    SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter = this.IconCharacter;
                }

                if (this.SelectedKeypadButton != null)
                {
                    this.SetSelectedTab();
                }
            }
            catch (PreValidationException ex)
            {
                this.MessageDialogService.ShowError(ex.Message);
                this.IconCharacter = SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter;
                this.IconText = SelectedKeypadButton.FirstEngravingPositionModelView.IconText;
            }
        }

        /// <summary>
        /// Commits the IconCharacter already set by the binding. Both notifications are raised
        /// because the model write may also change the icon text. On rejection the local values are
        /// reset from the model.
        /// </summary>
        private void ChangeSelectedIcon(object parameter)
        {
            try
            {
                if (SelectedKeypadButton.FirstEngravingPositionModelView != null)
                {
                    SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter = this.IconCharacter;
                    OnPropertyChanged(nameof(IconCharacter));
                    OnPropertyChanged(nameof(IconText));
                }
            }
            catch (PreValidationException ex)
            {
                this.MessageDialogService.ShowError(ex.Message);
                this.IconCharacter = SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter;
                this.IconText = SelectedKeypadButton.FirstEngravingPositionModelView.IconText;
            }
        }

        /// <summary>
        /// When an icon is chosen and the current tab does not hold its code, switch to the tab
        /// that does, keeping the current tab if none is found, and stop there. Otherwise make sure
        /// the tab is one the device offers, falling back to the first.
        /// </summary>
        private void SetSelectedTab()
        {
            if (this.IconCharacter.HasValue
                && (this.SelectedTab == null || !this.SelectedTab.IconsCodes.Contains(this.IconCharacter.Value)))
            {
                var selectedTab = EngravingViewExtensions.GetEngravingIconTypes(this.selectedControlStationDevice, this.IconCharacter.Value);
                if (selectedTab != null)
                {
                    this.SelectedTab = selectedTab;
                }

                return;
            }

            if (EngravingIconTypeValues.Count > 0 && !EngravingIconTypeValues.Contains(this.SelectedTab))
            {
                this.SelectedTab = EngravingIconTypeValues.ElementAt(0);
            }
        }

        /// <summary>
        /// Only publishes the close request; closing the popup is left to the event's subscribers.
        /// </summary>
        private void CloseEngravingPopup()
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(
                                                       this.UIContext,
                                                       QuantumResiUICommunicationType.CloseEngravingSelectorPopup);

            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        #endregion

        #region Event Handlers

        //event handler for selecting a keypad button on a design view device
        private void OnKeyPadSelected(UICommunicationEventArgs args)
        {
            // The SelectedKeypadButton setter does not raise SelectedButtonEngravingOption, so it
            // is raised here after the switch.
            SelectedKeypadButton = (KeypadButtonModelView)args.Data;

            OnPropertyChanged(nameof(this.SelectedButtonEngravingOption));
        }

        private void SetEngraving()
        {
            // Alignments come from the first engraving position; with no button, null is passed
            // on.
            TextAlignmentList = EngravingViewExtensions.GetSupportedTextAlignments(this.SelectedKeypadButton?.FirstEngravingPositionModelView);
        }

        /// <summary>
        /// Any one of the three conditions is enough to open the popup. The first two are read
        /// without a null check, so the argument must not be null.
        /// </summary>
        internal static bool CanOpenEngravingPopupView(KeypadButtonModelView keypadButtonModelView)
        {
            return keypadButtonModelView.IsIconEngravingSupported
                                     || keypadButtonModelView.IsButtonEngravingOptionsValid
                                     || EngravingViewExtensions.GetSupportedTextAlignments(keypadButtonModelView?.FirstEngravingPositionModelView).Any();
        }

        /// <summary>
        /// Text alignments are reloaded only when a button is selected and its device reports
        /// IsPalladiomKeypad.
        /// </summary>
        private void ApplyNonStandardEngravingOption(UICommunicationEventArgs args)
        {
            if (this.SelectedKeypadButton != null && (selectedControlStationDevice?.IsPalladiomKeypad ?? false))
            {
                this.SetEngraving();
            }
        }

        /// <summary>
        /// Writes the backing field rather than the property, so loading the name never writes it
        /// back into the model. It prefers the engraving text, falls back to the icon text, and
        /// stays empty when the name option is hidden.
        /// </summary>
        private void ResetButtonName()
        {
            buttonName = string.Empty;
            if (ShowButtonNameOption)
            {
                var text = this.SelectedKeypadButton?.FirstEngravingPositionModelView?.Text;
                if (string.IsNullOrEmpty(text))
                {
                    this.buttonName = this.SelectedKeypadButton?.FirstEngravingPositionModelView?.IconText;
                }
                else
                {
                    this.buttonName = text;
                }
            }

            OnPropertyChanged(nameof(this.ButtonName));
        }

        /// <summary>
        /// Pulls model changes into the popup. The icon character check stands alone, while the
        /// icon text, TextAlignment and Text2 checks form one chain. Assigning IconText writes the
        /// same value back, which the equality check in its setter stops from looping.
        /// </summary>
        private void EngravingViewModel_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == iconCharacterPropertyName)
            {
                this.IconCharacter = this.SelectedKeypadButton?.FirstEngravingPositionModelView?.IconCharacter;
            }

            if (e.Value.PropertyName == iconTextPropertyName)
            {
                if (SelectedKeypadButton != null && SelectedKeypadButton.FirstEngravingPositionModelView != null)
                {
                    if (SelectedKeypadButton.FirstEngravingPositionModelView.IconText == null)
                    {
                        IconText = null;
                    }
                    else
                    {
                        IconText = SelectedKeypadButton.FirstEngravingPositionModelView.IconText;
                    }
                }
            }
            else if (e.Value.PropertyName == "TextAlignment")
            {
                this.OnPropertyChanged(nameof(this.FontAlignment));
            }
            else if (e.Value.PropertyName == "Text2")
            {
                this.OnPropertyChanged(nameof(this.ContentPositionList));
                this.OnPropertyChanged(nameof(this.SelectedContentPosition));
            }
        }

        /// <summary>
        /// nameof yields just the last member name, so these compare against the plain property
        /// names IconCharacter and IconText.
        /// </summary>
        readonly string iconCharacterPropertyName = nameof(KeypadButtonModelView.FirstEngravingPositionModelView.IconCharacter);
        readonly string iconTextPropertyName = nameof(KeypadButtonModelView.FirstEngravingPositionModelView.IconText);

        #endregion
    }
}
