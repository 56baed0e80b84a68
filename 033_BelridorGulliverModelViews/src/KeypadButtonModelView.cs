/*
 * Wraps a keypad button domain object so the UI can bind to it, mostly by forwarding its values
 * and adding rules that depend on the parent model view and the ancestor control station device.
 * Engraving text is read and written through the first engraving position model view, which is
 * built lazily from the button's observable engraving positions. InitializeMyself must run before
 * change forwarding works: it subscribes to the button, its first engraving position and, for
 * audio buttons, the touchscreen button UI. Those handlers turn domain property names into the
 * dependent view property names. Paste, clear and reset change the domain object, then ask the
 * parent device to refresh its engraving rule line.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    using DomainObjects;

    /// <summary>
    /// Serves as the child model view for every listed parent kind, so the parent can be any of
    /// these view types and the code below checks it by type at run time.
    /// </summary>
    public class KeypadButtonModelView : ProgrammableItemModelViewBase, IEngravableItemModelView,
        IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>
        , IParentModelViewType<VoiceCommandKeypadModelView, VoiceCommandKeypad>
        , IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>
        , IParentModelViewType<ControlStationDeviceModelView, PhantomKeypad>
        , IParentModelViewType<DynamicKeypadModelView, DynamicKeypad>
        , IParentModelViewType<SliderControlStationDeviceModelView, SliderControlStationDevice>
        , IParentModelViewType<ProcessorModelView, Processor>
        , IParentModelViewType<TouchscreenKeypadUserInterfaceModelView, TouchscreenKeypadUserInterface>
        , IParentModelViewType<TouchscreenAudioKeypadUserInterfaceModelView, TouchscreenAudioKeypadUserInterface>
    {
        /// <summary>
        /// When HWI Designs converted to V3, the IR Button component number was kept, just offset by 26.
        /// To accomplish this, we are hard coding to create the component number offset for Lower Button to 44, and DCS automatically assigns the raise to 45.
        /// </summary>
        internal static int ComponentNumberOffsetForHWIIRButton = 26;
        internal static int HWILowerIRButtonComponentNumber = 44;
        internal static int HWIRaiseIRButtonComponentNumber = 45;
        /// <summary>
        /// View-only state that starts as true; it is kept here and never written to the domain
        /// object.
        /// </summary>
        private bool isIREnabled = true;
        /// <summary>
        /// Set only through the internal setter below, which raises a change only when a different
        /// value arrives.
        /// </summary>
        private EngravingData engravingData;
        /// <summary>
        /// Created on first use, either by the EngravingPositionModelViewCollection getter or by
        /// InitializeMyself, and reused after that.
        /// </summary>
        private EngravingPositionModelViewCollection engravingPositionModelViewCollection;

        public bool IsButtonEngravingOptionsValid
        {
            get
            {
                return KeypadButton.IsButtonEngravingOptionsValid;
            }
        }

        public bool IsDeviceGrafikT
        {
            get
            {
                return KeypadButton.IsDeviceGrafikT;
            }
        }

        /// <summary>
        /// The domain object stores the level as a byte, and the getter casts it straight to the
        /// enum.
        /// </summary>
        public LevelValuesForKeypadBacklightBrightness BacklightLevel
        {
            get
            {
                return (LevelValuesForKeypadBacklightBrightness)KeypadButton.BacklightLevel;
            }
            set
            {
                // Writes are dropped without notice unless the domain flag is exactly true, so
                // both false and null block the change.
                if (this.CanBacklightBrightnessBeChanged == true)
                {
                    KeypadButton.BacklightLevel = (byte)value;
                }
            }
        }

        public bool? IsPhantomButton
        {
            get
            {
                return KeypadButton.IsPhantomButton;
            }
        }

        public bool? IsIRButton
        {
            get
            {
                return KeypadButton.IsIRButton;
            }
        }

        public bool IsPuckButton
        {
            get
            {
                return KeypadButton.PhysicalButtonType == PhysicalButtonType.Puck;
            }
        }

        public bool IsDimmerOrGrafikTSliderButton
        {
            get
            {
                return KeypadButton.IsDimmerOrGrafikTSliderButton;
            }
        }

        /// <summary>
        /// Reads only the first button position, so the domain list must hold at least one entry.
        /// </summary>
        public IRCodeInfo IRCodeInfo
        {
            get
            {
                return KeypadButton.ButtonPositionInfoList[0].IRCodeInfo;
            }
        }

        public uint? ButtonInfoNumber
        {
            get
            {
                return KeypadButton.ButtonInfoNumber;
            }
        }

        public uint? ButtonInfoId
        {
            get
            {
                return KeypadButton.ButtonInfoId;
            }
        }

        public bool? CanBacklightBrightnessBeChanged
        {
            get
            {
                return KeypadButton.CanBacklightBrightnessBeChanged;
            }
        }

        public uint ButtonNumber
        {
            get
            {
                return KeypadButton.ButtonNumber;
            }
        }

        public LedInfo LedInfo
        {
            get
            {
                return KeypadButton.LedInfo;
            }
        }

        /// <summary>
        /// Every forwarding property reads through this cast, so DomainObject must be a
        /// KeypadButton or these getters throw an invalid cast.
        /// </summary>
        private KeypadButton KeypadButton
        {
            get
            {
                return (KeypadButton)DomainObject;
            }
        }

        public string EngravingText
        {
            get
            {
                // A button with no engraving positions reads as empty text instead of null.
                if (this.FirstEngravingPositionModelView != null)
                {
                    return this.FirstEngravingPositionModelView.Text;
                }
                else
                { 
                    return string.Empty;
                }
            }

            set
            {
                // The setter does nothing when there is no engraving position or the text is
                // unchanged, which avoids a redundant change notification.
                if (this.FirstEngravingPositionModelView != null && this.FirstEngravingPositionModelView.Text != value)
                {
                    this.FirstEngravingPositionModelView.Text = value;
                    // The Text change handler on the first position can also raise EngravingText,
                    // so bound views may be notified twice for one edit.
                    this.OnPropertyChanged(nameof(EngravingText));
                }
            }
        }

        /// <summary>
        /// User Engraved Text (only first line)
        /// </summary>
        public string UserEngravedText
        {
            get
            {
                // Defaults to an empty string so callers need no null check when the button has no
                // engraving positions.
                string engravedText = string.Empty;
                if (this.FirstEngravingPositionModelView != null)
                {
                    engravedText = this.FirstEngravingPositionModelView.UserEngravedText;
                }

                return engravedText;
            }
        }

        /// <summary>
        /// User Engraved Text (All Lines - used for where programmed, i.e. Main Repeater or any keypad that comes from the Seetouch group.)
        /// </summary>
        public string CompleteUserEngravedText
        {
            get
            {
                string engravedText = string.Empty;
                if (this.FirstEngravingPositionModelView != null)
                {
                    engravedText = this.FirstEngravingPositionModelView.CompleteUserEngravedText;
                }

                return engravedText;
            }
        }

        public string EngravingText2
        {
            get
            {
                if (this.FirstEngravingPositionModelView != null)
                {
                    return this.FirstEngravingPositionModelView.Text2;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override bool IsEngravingSupported
        {
            get
            {
                bool flag = false;
                // A button under a touchscreen keypad UI asks its ancestor control station device;
                // the direct cast throws if that ancestor is missing or of another type.
                if(ParentModelView is TouchscreenKeypadUserInterfaceModelView)
                {
                    flag = ((ControlStationDeviceModelView)GetAncestorObject(ObjectType.ControlStationDevice)).IsEngravingSupported;
                }
                else if(ParentModelView is DeviceModelViewBase)
                {
                    // Any other device parent answers for itself; every other parent kind falls
                    // through to false.
                    flag = ((DeviceModelViewBase)ParentModelView).IsEngravingSupported;
                }

                return flag;
            }
        }

        public ButtonType ButtonType
        {
            get
            {
                return KeypadButton.ButtonType;
            }
        }

        public PhysicalButtonType PhysicalButtonType
        {
            get
            {
                return KeypadButton.PhysicalButtonType;
            }
        }

        public uint? ButtonNumberOneBased
        {
            get
            {
                // Turns the zero-based number into a one-based one, so 0 becomes 1 and 4 becomes
                // 5, while a missing number stays null.
                return KeypadButton.ButtonInfoNumber.HasValue ? (KeypadButton.ButtonInfoNumber + 1) : default(uint?);
            }
        }

        public uint LedNumber
        {
            get
            {
                // Reads through LedInfo, which must not be null here.
                return this.LedInfo.Number;
            }
        }

        public uint ButtonComponentNumber
        {
            get
            {
                return KeypadButton.ComponentNumber;
            }
        }

        public bool IsIREnabled
        {
            get
            {
                return this.isIREnabled;
            }

            set
            {
                if (value != this.isIREnabled)
                {
                    // The change is raised only when the value actually flips, so setting the
                    // current value again stays silent.
                    this.isIREnabled = value;
                    this.OnPropertyChanged(nameof(IsIREnabled));
                }
            }
        }

        public bool IsHomeownerKeypadButton
        {
            get
            {
                return KeypadButton.IsHomeownerKeypadButton;
            }
        }

        public bool IsSinglePresetKeypadButton
        {
            get
            {
                return KeypadButton.IsSinglePresetKeypadButton;
            }
        }

        public bool IsLowerButton
        {
            get
            {
                return KeypadButton.PhysicalButtonType.IsLowerButtonType();
            }
        }

        public bool IsRaiseButton
        {
            get
            {
                return KeypadButton.PhysicalButtonType.IsRaiseButtonType();
            }
        }

        /// <summary>
        /// Led Component Number
        /// </summary>
        public uint LedComponentNumber
        {
            get
            {
                // A phantom button gets its number from the LED found through GetCorrespondingLed,
                // not from its own LedInfo.
                if (this.DomainObject is PhantomKeypadButton)
                {
                    return ((PhantomKeypadButton)this.DomainObject).GetCorrespondingLed().ComponentNumber;
                }

                return this.LedInfo.ComponentNumber;
            }
        }

        public bool HasToolboxProperties
        {
            get
            {
                // A null flag counts as false here.
                return this.KeypadButton.CanBacklightBrightnessBeChanged == true;
            }
        }

        public bool? HasLed 
        { 
            get
            {
                return this.KeypadButton.HasLed;
            }
        }

        public bool IsAudioButton
        {
            get
            {
                // Decided only by the parent view type, not by the domain object.
                return ParentModelView is TouchscreenAudioKeypadUserInterfaceModelView;
            }
        }

        public LedModelView LedModelView
        {
            get
            {
                // Returns the cached model view for the matching LED, or null when the button has
                // no LED.
                Led led = this.KeypadButton.GetCorrespondingLed();
                LedModelView ledModelView = null;
                if (led != null)
                {
                    ledModelView = ModelViewCache.GetModelView<LedModelView>(led);
                }

                return ledModelView;
            }
        }

        public bool IsAliasTextSupported
        { 
            get
            {
                return KeypadButton.IsAliasTextSupported;
            }
        }

        public string AliasText
        { 
            get
            {
                return KeypadButton.AliasText;
            }
        }

        public bool IsVoiceCommandKeypadButton
        { 
            get
            {
                return KeypadButton.IsVoiceCommandKeypadButton;
            }
        }

        public bool IsSunnataLoadControllerButton
        {
            get
            {
                return KeypadButton.IsSunnataLoadControllerButton;
            }
        }

        public int? PositionInTemplate
        {
            get
            {
                int? positionInTemplate = null;
                // Only dynamic keypad buttons have a template position; all other buttons report
                // null.
                if(KeypadButton is DynamicKeypadButton)
                {
                    positionInTemplate = (int)(KeypadButton as DynamicKeypadButton).PositionInTemplate;
                }

                return positionInTemplate;
            }
        }

        public char? ButtonIconIndex
        {
            get
            {
                if(KeypadButton is DynamicKeypadButton)
                {
                    DynamicKeypadButton dynamicKeypadButton = KeypadButton as DynamicKeypadButton;
                    // Non-dynamic buttons, and dynamic ones with no icon set, read as null.
                    if(dynamicKeypadButton.TouchscreenButtonUserInterafce.ButtonIconIndex.HasValue)
                    {
                        return dynamicKeypadButton.TouchscreenButtonUserInterafce.ButtonIconIndex.Value;
                    }
                }

                return null;
            }

            set
            {
                // Setting the value on a non-dynamic button does nothing, and no change is raised
                // from here.
                if (KeypadButton is DynamicKeypadButton)
                {
                    DynamicKeypadButton dynamicKeypadButton = KeypadButton as DynamicKeypadButton;
                    dynamicKeypadButton.TouchscreenButtonUserInterafce.ButtonIconIndex = value;
                }
            }
        }

        /// <summary>
        /// Filled in only by InitializeMyself, and only when the domain flag is true; otherwise it
        /// stays null.
        /// </summary>
        public SwitchLegControllerModelView AssociatedSwitchLegControllerModelView { get; private set; }

        public ButtonGroupModelView ButtonGroupAssignedTo
        {
            get
            {
                ButtonGroupModelView buttonGroupModelView = null;
                // Looks the assigned group up in the parent's own collection, so the result is the
                // group's shared model view rather than a new one.
                if(KeypadButton.ButtonGroupAssignedTo != null)
                {
                    if(ParentModelView is TouchscreenKeypadUserInterfaceModelView)
                    {
                        // Under a touchscreen keypad UI an audio button always yields null, even
                        // if the domain object has a group.
                        if(!IsAudioButton)
                        {
                            buttonGroupModelView = ((TouchscreenKeypadUserInterfaceModelView)ParentModelView).ButtonGroupModelViewCollection.GetModelView(KeypadButton.ButtonGroupAssignedTo);
                        }
                    }
                    else if(ParentModelView is DeviceModelViewBase)
                    {
                        // Any other device parent uses its child button group collection; parents
                        // of other kinds yield null.
                        buttonGroupModelView = ((DeviceModelViewBase)ParentModelView).ChildButtonGroupModelViewCollection.GetModelView(KeypadButton.ButtonGroupAssignedTo);
                    }
                }

                return buttonGroupModelView;
            }
        }

        /// <summary>
        /// Reads the same domain component number as ButtonComponentNumber but as ushort, and the
        /// setter writes it without raising a change from here.
        /// </summary>
        public ushort ComponentNumber 
        { 
            get
            {
                return KeypadButton.ComponentNumber;
            }

            set
            {
                KeypadButton.ComponentNumber = value;
            }
        }

        public EngravingPositionModelViewCollection EngravingPositionModelViewCollection
        {
            get
            {
                // Built once from the button's observable engraving positions, so later additions
                // reach the UI through that collection rather than through a rebuild.
                if(this.engravingPositionModelViewCollection == null && this.KeypadButton != null)
                {
                    this.engravingPositionModelViewCollection = new EngravingPositionModelViewCollection(this.KeypadButton.ObservableEngravingPositions, this);
                }

                return this.engravingPositionModelViewCollection;
            }
        }

        public EngravingPositionModelView FirstEngravingPositionModelView
        {
            get
            {
                // Null when the button has no engraving positions; the text properties above
                // depend on that check.
                if (this.EngravingPositionModelViewCollection.Count > 0)
                {
                    return this.EngravingPositionModelViewCollection[0];
                }

                return null;
            }
        }

        public bool IsSeeTouchRaiseLowerButton
        {
            get
            {
                return KeypadButton.IsSeeTouchRaiseLowerButton;
            }
        }

        public bool IsPICORaiseLowerButton
        {
            get
            {
                return PhysicalButtonType == PhysicalButtonType.PicoRaiseOnly || PhysicalButtonType == PhysicalButtonType.PicoLowerOnly;
            }
        }

        public bool IsPICO
        {
            get
            {
                switch(this.PhysicalButtonType)
                {
                    // Six physical types count as this family, including both favorite types and
                    // the raise-only and lower-only types.
                    case PhysicalButtonType.PicoControl:
                    case PhysicalButtonType.PicoLowerOnly:
                    case PhysicalButtonType.PicoRaiseLower:
                    case PhysicalButtonType.PicoRaiseOnly:
                    case PhysicalButtonType.PicoFavorite1:
                    case PhysicalButtonType.PicoFavorite2:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsSeeTouchOnOffButton
        {
            get
            {
                switch (this.PhysicalButtonType)
                {
                    case PhysicalButtonType.seeTouchOn:
                    case PhysicalButtonType.seeTouchOff:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsPICOFavorite
        {
            get
            {
                return PhysicalButtonType == PhysicalButtonType.PicoFavorite2 ||
                    PhysicalButtonType == PhysicalButtonType.PicoFavorite1;
            }
        }

        public bool IsPhantomRaiseLowerProgrammedDevicesButton
        {
            get
            {
                // The explicit comparison with true treats a null phantom flag as false.
                return IsPhantomButton == true && (LightingControlType == LightingControlType.RaiseOnly || LightingControlType == LightingControlType.LowerOnly);
            }
        }

        public bool IsGrafikTHybridRaiseLowerProgrammedDevicesButton
        {
            get
            {
                // Needs the ancestor control station device, so buttons without one always give
                // false.
                return ParentControlStationDevice != null && ParentControlStationDevice.IsGrafikTHybridKeypad &&
                       (LightingControlType == LightingControlType.RaiseOnly ||
                        LightingControlType == LightingControlType.LowerOnly);
            }
        }

        public bool IsKeySwitch
        {
            get
            {
                return KeypadButton.IsKeySwitch;
            }
        }

        public bool IsEngraved 
        { 
            get
            {
                return KeypadButton.IsEngraved;
            }
        }

        public bool HasTextEngraving
        {
            get
            {
                return KeypadButton.HasTextEngraving;
            }
        }

        public bool HasIconEngraving
        {
            get
            {
                return KeypadButton.HasIconEngraving;
            }
        }

		// FB55212: System Explorer Tree: Custom button name gets replaced with default name in System Explorer tree when clear engraving is used
        public override bool IsDefaultEngravingChanged 
        {
            get
            {
                bool flag = false;
                // Audio buttons ask their parent, which compares both engraving and icon against
                // the defaults; other buttons ask the domain object.
                if(IsAudioButton)
                {
                    flag = ((TouchscreenAudioKeypadUserInterfaceModelView)ParentModelView).IsDefaultEngravingAndIconChanged(DomainObject);
                }
                else
                {
                    flag = KeypadButton.IsDefaultEngravingChanged;
                }

                return flag;
            }
        }

        public EngravingData EngravingData
        {
            get
            {
                return this.engravingData;
            }

            internal set
            {
                // Comparing before assigning keeps the change event from firing when the same
                // value is set again.
                if(this.engravingData != value)
                {
                    this.engravingData = value;
                    base.RaisePropertyChangedEvent(nameof(EngravingData));
                }
            }
        }

        /// <summary>
        /// Gets the sorted button engraving options supported for the control station device.
        /// </summary>
        public IEnumerable<ButtonEngravingOption> ButtonEngravingOptions
        {
            get
            {
                IEnumerable<ButtonEngravingOption> buttonEngravingOptions;
                // Starts from every enum value except None and then removes what each keypad
                // family cannot use; for example the hybrid branch also drops
                // ListProvidedEngravingAndDefaultIcon and Icon.
                if (this.ParentControlStationDevice != null && this.ParentControlStationDevice.IsGrafikTHybridKeypad)
                {
                    buttonEngravingOptions = EnumerableUtils.GetEnumerator<ButtonEngravingOption>().Where(option => option != ButtonEngravingOption.None && option != ButtonEngravingOption.ListProvidedEngravingAndDefaultIcon && option != ButtonEngravingOption.IconOnly);
                }
                else if (this.ParentControlStationDevice != null && this.ParentControlStationDevice.IsRFDartKeypad)
                {
                    buttonEngravingOptions = EnumerableUtils.GetEnumerator<ButtonEngravingOption>().Where(option => option != ButtonEngravingOption.None && option != ButtonEngravingOption.ListProvidedEngravingAndDefaultIcon);
                }
                else if (this.ParentControlStationDevice != null && this.ParentControlStationDevice.IsViertiKeypad)
                {
                    buttonEngravingOptions = EnumerableUtils.GetEnumerator<ButtonEngravingOption>().Where(option => option != ButtonEngravingOption.None && option != ButtonEngravingOption.ListProvidedEngravingAndDefaultIcon && option != ButtonEngravingOption.TextAndIcon);
                }
                else
                {
                    buttonEngravingOptions = EnumerableUtils.GetEnumerator<ButtonEngravingOption>().Where(option => option != ButtonEngravingOption.None);
                }

                // The query is deferred, so the filter and the SortOrder ordering run again each
                // time a binding enumerates the result.
                return buttonEngravingOptions.OrderBy(option => option.SortOrder());
            }
        }

        /// <summary>
        /// Gets or sets the button engraving option for the control station device.
        /// </summary>
        public ButtonEngravingOption ButtonEngravingOption
        {
            get
            {
                return this.KeypadButton.ButtonEngravingOption;
            }

            set
            {
                // Nothing happens when the option is unchanged; otherwise the project's spelling
                // error count is marked for recount, since the option can change which text
                // counts.
                if (ButtonEngravingOption != value)
                {
                    // No change is raised here; the domain object's own change reaches
                    // DomainObject_PropertyChanged, which raises IsIconEngravingSupported.
                    this.KeypadButton.ButtonEngravingOption = value;
                    ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated = true;
                }
            }
        }

        private ControlStationDeviceModelView ParentControlStationDevice
        {
            // Uses a soft cast, so it is null when there is no ancestor control station device or
            // when that ancestor has another view type.
            get { return GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView; }
        }

        /// <summary>
        /// Null for parents that are not device model views, which is why the callers below use the
        /// null-conditional call.
        /// </summary>
        private DeviceModelViewBase ParentDeviceModelView => this.ParentModelView as DeviceModelViewBase;

        public bool IsIconEngravingSupported
        {
            get
            {
                // The default answer is true when any engraving position on any button position
                // allows an icon.
                var isIconEngravingSupported = this.KeypadButton.ButtonPositionInfoList.Any(bp => bp.EngravingPositionInfoList.Any(ep => ep.AllowableIconPositions != EngravingIconPosition.None));
                if (this.ParentControlStationDevice != null)
                {
                    // For these three keypad families the option chosen overrides the layout
                    // answer.
                    if (this.ParentControlStationDevice.IsPalladiomKeypad || 
                        this.ParentControlStationDevice.IsGrafikTHybridKeypad || 
                        this.ParentControlStationDevice.ControlStationDevice.IsSunnataOrViertiKeypads)
                    {
                        var buttonEngravingOption = this.ButtonEngravingOption;
                        // Icons are allowed for every option except Text and
                        // NoEngravingDefaultIcon, so TextAndIcon gives true even when no position
                        // lists an allowed icon.
                        isIconEngravingSupported = buttonEngravingOption != ButtonEngravingOption.TextOnly &&
                                                   buttonEngravingOption != ButtonEngravingOption.NoEngravingDefaultIcon;
                    }
                }

                return isIconEngravingSupported;
            }
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps domain property names to the view properties computed from them, so bindings
            // refresh even though those properties are not stored here.
            if (e.PropertyName == "ButtonInfo")
            {
                RaisePropertyChangedEvent(nameof(IsAliasTextSupported));
            }
            else if (e.PropertyName == "ButtonEngravingOption")
            {
                RaisePropertyChangedEvent("IsIconEngravingSupported");
            }

            // The base handler runs after the mapping, so its own processing still sees every
            // change.
            base.DomainObject_PropertyChanged(sender, e);
        }


        public override void PasteProgrammableItemIn(ProgrammableItemModelViewBase targetProgrammableItem)
        {
            // The domain copy happens first, and it happens for any target kind.
            this.KeypadButton.PasteObjectIn(targetProgrammableItem.DomainObject);
            KeypadButtonModelView keypadButtonModelView = targetProgrammableItem as KeypadButtonModelView;
            if (keypadButtonModelView != null)
            {
                // Only a keypad button target under a control station device gets its rule line
                // refreshed; other targets receive the data with no refresh.
                if (keypadButtonModelView.ParentControlStationDevice != null)
                {
                    keypadButtonModelView.ParentControlStationDevice.RefreshEngravingRuleLine();
                }
            }
        }

        public void ClearEngraving()
        {
            // An unengraved button is left alone, which also skips a needless rule line refresh.
            if (this.IsEngraved)
            {
                this.KeypadButton.ClearEngraving();
                this.ParentDeviceModelView?.RefreshEngravingRuleLine();
            }
        }

        public void ResetEngraving()
        {
            // Audio buttons always have their parent restore the default engraving and icon,
            // without first checking whether anything changed.
            if(IsAudioButton)
            {
                ((TouchscreenAudioKeypadUserInterfaceModelView)ParentModelView).SetDefaultEngravingAndIcon(DomainObject);
            }
            else if (IsDefaultEngravingChanged)
            {
                this.KeypadButton.ResetEngraving();
                this.ParentDeviceModelView?.RefreshEngravingRuleLine();
            }
        }

        public bool HasTemplateProgramming
        {
            get
            {
                bool flag = false;

                // True only when the assigned group has a template with at least one assignment;
                // each check runs the ButtonGroupAssignedTo lookup again.
                if (this.ButtonGroupAssignedTo != null && this.ButtonGroupAssignedTo.ButtonGroupTemplateModelView != null && this.ButtonGroupAssignedTo.ButtonGroupTemplateModelView.TemplateAssignmentModelViewCollection.Count > 0)
                {
                    flag = true;
                }

                return flag;
            }
        }

        private string DefaultName
        {
            get
            {
                // Built from the localized default name string and the button, so the value can
                // change with language or button data.
                return KeypadButtonNameGenerator.GenerateButtonName(I18NStringKey.Get((uint)I18NStrings.ButtonDefaultName), this.KeypadButton);
            }
        }

        public bool HasCustomName()
        {
            bool hasCustomName = false;
            // A name counts as custom only on buttons without engraving support and not of the
            // hybrid action type, and only when it differs from the generated default.
            if (!IsEngravingSupported && PhysicalButtonType != PhysicalButtonType.GrafikTHybridHybridActionButton && !Name.Equals(DefaultName))
            {
                hasCustomName = true;
            }

            return hasCustomName;
        }

        public void ResetButtonNameToDefault()
        {
            // Names that are not custom are left as they are.
            if (HasCustomName())
            {
                Name = DefaultName;
            }
        }

        protected override Dictionary<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> FilterProgrammingModelTypeCollection()
        {
            // The collection is built once from the physical button type at first call and then
            // reused, so a later change to that type is not picked up.
            if (this.buttonActionToProgrammingModelTypes == null)
            {
                this.buttonActionToProgrammingModelTypes =
                    Singleton<ButtonActionGroupsStrategyFactory>.Instance.ButtonActionGroupsStrategy.
                    GetProgrammingModelTypeCollection(this.KeypadButton.PhysicalButtonType);
            }

            return this.buttonActionToProgrammingModelTypes;
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // Base initialization runs first because the steps below read KeypadButton and
            // ParentModelView.
            base.InitializeMyself(domainObject);

            // All subscriptions in this block are made only under a device parent, which the
            // handlers below depend on.
            if(this.KeypadButton != null && base.ParentModelView is DeviceModelViewBase)
            {
                if(this.KeypadButton.HasAssociatedSwitchLegControllerOutput.HasValue)
                {
                    if(this.KeypadButton.HasAssociatedSwitchLegControllerOutput.Value)
                    {
                        this.AssociatedSwitchLegControllerModelView = ((DeviceModelViewBase)base.ParentModelView).SwitchLegControllerModelViewCollection.GetModelView(this.KeypadButton.GetCorrespondingSwitchLegController());
                    }
                }

                if (this.FirstEngravingPositionModelView != null)
                {
                    // Only the position that is first at this moment is watched; a position added
                    // later is not subscribed.
                    this.FirstEngravingPositionModelView.PropertyChanged += this.FirstEngravingPositionModelView_PropertyChanged;
                }

                if(this.engravingPositionModelViewCollection == null)
                {
                    this.engravingPositionModelViewCollection = new EngravingPositionModelViewCollection(this.KeypadButton.ObservableEngravingPositions, this);
                }

                // Lets deletion and button info changes on the domain object reach this view.
                this.KeypadButton.PropertyChanged += this.KeypadButton_PropertyChanged;
            }

            // Audio buttons follow icon changes on their touchscreen button UI so ButtonIconIndex
            // bindings refresh; the soft cast assumes an audio button is a dynamic keypad button.
            if(IsAudioButton)
            {
                DynamicKeypadButton dynamicKeypadButton = KeypadButton as DynamicKeypadButton;
                if(dynamicKeypadButton.TouchscreenButtonUserInterafce != null)
                {
                    dynamicKeypadButton.TouchscreenButtonUserInterafce.PropertyChanged += TouchscreenButtonUserInterafce_PropertyChanged;
                }
            }
        }

        private void KeypadButton_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ButtonInfo")
            {
                // New button info can change the component number, so its binding is refreshed.
                OnPropertyChanged(nameof(this.ButtonComponentNumber));
            }

            if (e.PropertyName == "IsDeleted")
            {
                // A deleted button is dropped from the cache so the cache cannot hand out this
                // view again.
                ModelViewCache.Remove(this);
            }
        }

        private void TouchscreenButtonUserInterafce_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only icon index changes are passed on; other UI property changes are ignored here.
            if(e.PropertyName == "ButtonIconIndex")
            {
                OnPropertyChanged(nameof(ButtonIconIndex));
            }
        }

        protected void FirstEngravingPositionModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A text change notifies the parent device under the name KeypadButtonEngravings and
            // this view's EngravingText; the cast holds because this handler is attached only when
            // the parent is a device model view.
            if (e.PropertyName == "Text")
            {
                ((DeviceModelViewBase)base.ParentModelView).OnPropertyChanged("KeypadButtonEngravings");
                this.OnPropertyChanged(nameof(EngravingText));
            }

            // Forwards an option change seen on the position as a refresh of
            // IsIconEngravingSupported.
            if (e.PropertyName == "ButtonEngravingOption")
            {
                this.OnPropertyChanged("IsIconEngravingSupported");
            }
        }

        public override string WhereProgrammedDisplayString()
        {
            string displayString;
            // The branches are tried in order and the first match wins; an IR button shows only
            // its engraving text, which is empty when it has no positions.
            if (IsIRButton != null && IsIRButton.Value == true)
            {
                displayString = string.Format("{0}", this.EngravingText);
            }
            else if (this.PhysicalButtonType == PhysicalButtonType.GrafikTHybridZoneButton)
            {
                // Hybrid zone buttons use their own localized name pattern and show no engraved
                // text.
                displayString = KeypadButtonNameGenerator.GenerateButtonName(I18NStringKey.Get((uint)I18NStrings.WhereProgrammedHybridZone), KeypadButton);
            }
            else if (this.PhysicalButtonType == PhysicalButtonType.ListSeTouchRaise || this.PhysicalButtonType == PhysicalButtonType.PicoRaiseOnly || this.PhysicalButtonType == PhysicalButtonType.HWIPicoIRButton)
            {
                // Raise types add the localized raise label after the generated button name,
                // separated by a dash.
                displayString = string.Format("{0} - {1}", KeypadButtonNameGenerator.GenerateButtonName(I18NStringKey.Get((uint)I18NStrings.WhereProgrammedButton), KeypadButton), VisualIdManager.GetManager().GetString((I18NStringKey)I18NStrings.BelridorListeningDevicePico3BRaiseBtnLab));
            }
            else if (this.PhysicalButtonType == PhysicalButtonType.ListSeTouchLower || this.PhysicalButtonType == PhysicalButtonType.PicoLowerOnly || this.PhysicalButtonType == PhysicalButtonType.HWIPicoIRButtonLower)
            {
                // Lower types add the localized lower label in the same format.
                displayString = string.Format("{0} - {1}", KeypadButtonNameGenerator.GenerateButtonName(I18NStringKey.Get((uint)I18NStrings.WhereProgrammedButton), KeypadButton), VisualIdManager.GetManager().GetString((I18NStringKey)I18NStrings.BelridorListeningDevicePico3BLowerBtnLab));
            }
            else if (string.IsNullOrEmpty(this.CompleteUserEngravedText))
            {
                // With no engraved text the generated name stands alone and no trailing dash is
                // left.
                displayString = KeypadButtonNameGenerator.GenerateButtonName(I18NStringKey.Get((uint)I18NStrings.WhereProgrammedButton), this.KeypadButton);
            }
            else
            {
                // Otherwise the name and all engraved lines are joined; if the generated name were
                // Button 2 and the text Dinner, the result would be Button 2 - Dinner.
                displayString = string.Format("{0} - {1}", KeypadButtonNameGenerator.GenerateButtonName(I18NStringKey.Get((uint)I18NStrings.WhereProgrammedButton), this.KeypadButton), this.CompleteUserEngravedText);
            }

            return displayString;
        }
    }
}
