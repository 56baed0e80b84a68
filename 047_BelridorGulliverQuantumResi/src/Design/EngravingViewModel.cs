/*
 * Drives the engraving panel. It tracks the selected control station, device, keypad button and
 * faceplate slot, and exposes the engraving text, icon, fonts, alignment, icon and content
 * positions, engraving type and suggestion for whichever target is active. Selections arrive as
 * messenger events, and each handler sets SelectedControlStation, then SelectedDevice, then
 * SelectedKeypadButton in that order, because each later setter and getter reads the earlier ones.
 * A non-null keypad button puts the view model in button mode and reads the button's first
 * engraving position; a null button means faceplate mode, which reads the control station's
 * FaceplateEngravingsData entry for the selected slot. Property-change listeners on the device,
 * the control station and the active engraving position keep the derived values in step, and
 * yes/no dialogs guard any change that would override or clear engravings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.MicroWebControls;
using Belridor.Gulliver.DomainObjects.Icons;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Engraving;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Practices.Composite.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// View model for the engraving panel. It overrides the event subscription, command setup,
    /// Initialize and dispose hooks of ViewModelBase. Most getters compute their value from the
    /// current selection on every read; only the icon type values and icon positions are cached.
    /// </summary>
    [BelridorLogging]
    public class EngravingViewModel : ViewModelBase
    {
        #region Private fields

        /// <summary>
        /// Lazily filled cache behind EngravingIconTypeValues. SelectedDevice sets it back to null
        /// whenever a control station device is selected, so the next read recomputes it for that
        /// device.
        /// </summary>
        private ICollection<EngravingIconTypes> _engravingIconTypeValues;

        /// <summary>
        /// Text alignment choices for the selected button or for the below-button faceplate slot.
        /// The TextAligmentList setter compares by sequence, so a new list with the same contents
        /// raises no notification.
        /// </summary>
        private IEnumerable<EngravingJustifications> textAligmentList;

        /// <summary>
        /// Font size shown in the UI. When DeviceHasMultipleFontSizeSupported is true, the
        /// SelectedFontSize setter also writes it through to the device's EngravingStyleModelView
        /// before storing it here.
        /// </summary>
        private int selectedFontSize;

        /// <summary>
        /// Font sizes allowed at the selected button's first engraving position, or at the
        /// below-button faceplate slot. SetKeypadButtonEngraving uses this list to pick
        /// SelectedFontSize.
        /// </summary>
        private IList<int> allowableFontSizeList;

        private IList<EngravingFont> allowableFontStyle;

        /// <summary>
        /// Faceplate counterparts of the button lists, filled by SetFaceplateEngraving from the
        /// control station's first engraving position. Their setters compare by reference only.
        /// </summary>
        private IEnumerable<EngravingJustifications> faceplateTextAligmentList;

        private IList<int> faceplateAllowableFontSizeList;

        private IList<EngravingFont> faceplateAllowableFontStyle;

        /// <summary>
        /// Button whose engraving is being edited. Null means a faceplate slot is being edited
        /// instead, and the setter switches SelectedEngravingMode accordingly.
        /// </summary>
        private KeypadButtonModelView currentKeypadButton;

        /// <summary>
        /// Current mode type. It is derived from SelectedEngravingType, the Pico4ButtonEngraving
        /// type or the device; changing it re-picks the keypad button and broadcasts whether custom
        /// engraving is active.
        /// </summary>
        private SelectedEngravingModeType selectedEngravingModeType;

        /// <summary>
        /// Handlers that only mirror the device's stored suggestion write this field directly. This
        /// skips the SelectedModelEngravingSuggestion setter, which would clear the device's button
        /// engravings and apply the suggestion again.
        /// </summary>
        private ModelEngravingSuggestionInfo selectedModelEngravingSuggestion;

        private ControlStationModelView selectedControlStation;

        private DomainObjectModelViewBase selectedDevice;

        /// <summary>
        /// Property names compared in EngravingViewModel_PropertyChanged to tell icon edits from
        /// text edits on the watched engraving position.
        /// </summary>
        private readonly string iconCharacterPropertyName = "IconCharacter";

        private readonly string engravingTextPropertyName = "Text";

        private readonly string secondEngravingTextPropertyName = "Text2";

        public const char DefaultIconCharacter = (char)11; // Vertical tab (VT) code.

        /// <summary>
        /// Icon on the selected button, with null meaning no icon. It is copied from the button's
        /// first engraving position and pushed back to it by ChangeSelectedIcon.
        /// </summary>
        private char? iconCharacter;

        /// <summary>
        /// Icon tab shown in the picker. SetSelectedTab moves it to the tab that holds the current
        /// icon, and EngravingTabLoaded falls back to Lights while it is unset.
        /// </summary>
        private EngravingIconTypes selectedTab;

        /// <summary>
        /// Key into the control station's FaceplateEngravingsData. SelectedDevice zeroes it
        /// directly before choosing the device's first slot, so the property setter always sees a
        /// change.
        /// </summary>
        private uint selectedEngravingSlotNumber;

        /// <summary>
        /// Starts in faceplate mode. It becomes ButtonEngraving whenever a non-null keypad button
        /// is selected and returns to FaceplateEngraving when the button is cleared.
        /// </summary>
        private EngravingMode selectedEngravingMode = EngravingMode.FaceplateEngraving;

        private EngravingType selectedEngravingType;

        /// <summary>
        /// Chooses between the two texts of a button: 2 (secondTextSlotNumber) selects Text2 and
        /// any other value selects Text. OnDeviceSelected resets it to 1 when it picks a new
        /// button.
        /// </summary>
        private uint selectedButtonEngravingSlotNumber = 1;

        private readonly int secondTextSlotNumber = 2;

        /// <summary>
        /// Created per device in OnDeviceSelected for device classes that support PStore engraving.
        /// Both this provider and the helper below are disposed before they are replaced and when
        /// the view model is disposed.
        /// </summary>
        private IMicroWebControlDataProvider engravingInputDataProvider;

        private EngravingHelper engravingHelper;

        /// <summary>
        /// Built on first read of AllIconPositions and reused afterwards, since it does not depend
        /// on the selection.
        /// </summary>
        private IEnumerable<EngravingIconPosition> allIconPositions;

        /// <summary>
        /// Always SelectedDevice cast to ControlStationDeviceModelView. It is null when the
        /// selected device is of another type, such as a sensor view, which the device subscription
        /// also accepts.
        /// </summary>
        private ControlStationDeviceModelView selectedControlStationDevice;
        /// <summary>
        /// Set once the data-loss error has been shown. Nothing in this class clears it, so each
        /// instance shows that popup at most once.
        /// </summary>
        private bool hasShownEngravingErrorPopup;

        private static ILogger<EngravingViewModel> Log => BelridorLogging<EngravingViewModel>.Log;

        /// <summary>
        /// True only when the selected device is a ControlStationDeviceModelView with
        /// IsPalladiomKeypad set and IsStandardEngravingPalladiomKeypad clear. It is false for a
        /// null or non-keypad selection.
        /// </summary>
        public bool ShowEngravingWarning
        {
            get
            {
                var result = false;

                if (SelectedDevice is ControlStationDeviceModelView selectedDevice)
                {
                    if (selectedDevice.IsPalladiomKeypad)
                    {
                        result = !selectedDevice.IsStandardEngravingPalladiomKeypad;
                    }
                }
                return result;
            }
        }

        public uint SelectedEngravingSlotNumber
        {
            get
            {
                return selectedEngravingSlotNumber;
            }

            set
            {
                // On a real change, the listener leaves the old slot's FaceplateEngravingsData
                // entry, and is detached and then attached again on the new slot's entry. This
                // keeps a single subscription on that entry, so edits to its Text reach
                // EngravingViewModel_PropertyChanged.
                if (selectedEngravingSlotNumber != value)
                {
                    if (SelectedControlStation != null && SelectedControlStation.FaceplateEngravingsData.ContainsKey(selectedEngravingSlotNumber))
                    {
                        RemovePropertyChangeListener(SelectedControlStation.FaceplateEngravingsData[selectedEngravingSlotNumber],
                            EngravingViewModel_PropertyChanged);
                    }
                    selectedEngravingSlotNumber = value;
                    if (SelectedControlStation != null && SelectedControlStation.FaceplateEngravingsData.Count > 0)
                    {
                        RemovePropertyChangeListener(SelectedControlStation.FaceplateEngravingsData[selectedEngravingSlotNumber],
                            EngravingViewModel_PropertyChanged);
                        AddPropertyChangeListener(SelectedControlStation.FaceplateEngravingsData[selectedEngravingSlotNumber],
                            EngravingViewModel_PropertyChanged);
                    }

                    RaisePropertyChangedEvent("SelectedEngravingSlotNumber");
                    // EngravingText reads the slot number in faceplate mode, so the bound text box
                    // must re-read it.
                    RaisePropertyChangedEvent("EngravingText");
                }
            }
        }

        public uint SelectedButtonEngravingSlotNumber
        {
            get
            {
                return selectedButtonEngravingSlotNumber;
            }

            set
            {
                if (selectedButtonEngravingSlotNumber != value)
                {
                    selectedButtonEngravingSlotNumber = value;
                    RaisePropertyChangedEvent("SelectedButtonEngravingSlotNumber");
                    // EngravingText chooses Text or Text2 from this number, so it is refreshed
                    // here too.
                    RaisePropertyChangedEvent("EngravingText");
                }
            }
        }

        /// <summary>
        /// Visible only when both engraving types are allowed and the selected button's parent
        /// device has at least one suggestion. The checks below then hide the suggestions for
        /// specific device kinds.
        /// </summary>
        public bool IsEngravingSuggestionsVisible
        {
            get
            {
                var result = IsAllowBothTypeEngraving && EngravingSuggestionsList != null && EngravingSuggestionsList.Count > 0;

                // Hidden when the device's first family category is ShadeController or
                // DimmerController, or when the station supports faceplate engraving but the
                // selected device does not support engraving.
                if (((SelectedDevice as ControlStationDeviceModelView)?.ModelInfo.FamilyCategoryInfoList.Count > 0 && result && ((SelectedDevice as ControlStationDeviceModelView).ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.ShadeController || (SelectedDevice as ControlStationDeviceModelView).ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.DimmerController)) || (IsFaceplateEngravingSupported && selectedControlStationDevice is not null && !selectedControlStationDevice.IsEngravingSupported))
                {
                    result = false;
                }
                if (SelectedKeypadButton != null)
                {
                    // With a button selected, suggestions are also hidden when the parent device
                    // is a Pico4ButtonWithRemoveButton, a standard-engraving Palladiom keypad or a
                    // 4-button Pico. Otherwise they are hidden for a custom QS keypad.
                    if ((SelectedKeypadButton.ParentModelView is ControlStationDeviceModelView controlStationDevice) &&
                        (controlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Pico4ButtonWithRemoveButton
                        || controlStationDevice.IsStandardEngravingPalladiomKeypad || controlStationDevice.ControlStationDeviceInfo.ModelInfo.Is4ButtonPico))
                    {
                        result = false;
                    }
                    else if (selectedControlStationDevice != null && selectedControlStationDevice.IsCustomQSKeypad)
                    {
                        result = false;
                    }
                }

                // Side effect of reading this getter: whenever suggestions are hidden on a device
                // that is not a 4-button Pico, the engraving type is forced to Custom. That
                // assignment also updates SelectedEngravingModeType through the
                // SelectedEngravingType setter.
                if (!result && selectedControlStationDevice?.ModelInfo.Is4ButtonPico != true)
                {
                    SelectedEngravingType = EngravingType.Custom;
                }

                return result;
            }
        }

        public Array EngravingTypeList
        {
            get
            {
                // Every EngravingType value, unfiltered. It is rebuilt on each read.
                return Enum.GetValues(typeof(EngravingType));
            }
        }

        public EngravingType SelectedEngravingType
        {
            get
            {
                return selectedEngravingType;
            }

            // SelectedEngravingModeType is recomputed even when the type is unchanged. Assigning
            // the same type therefore still re-syncs the mode, which has its own change check.
            set
            {
                if (selectedEngravingType != value)
                {
                    selectedEngravingType = value;
                    OnPropertyChanged("SelectedEngravingType");
                }
                SelectedEngravingModeType = value.GetEngravingModeType();
            }
        }

        public IEnumerable<Pico4ButtonEngravingType> Pico4ButtonEngravingTypeList
        {
            get
            {
                // Standard is never offered, and for QuantumResi or RadioRa3 products Advanced is
                // removed too. The result is a deferred query over the enum values, evaluated
                // fresh each time the list is read.
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    // Remove Standard option for other Projects
                    return Enum.GetValues(typeof(Pico4ButtonEngravingType)).Cast<Pico4ButtonEngravingType>().Where(style => style != Pico4ButtonEngravingType.Standard);
                }
                else
                {
                    // Remove Standard and Advanced option for Quantum/RA3 Projects
                    return Enum.GetValues(typeof(Pico4ButtonEngravingType)).Cast<Pico4ButtonEngravingType>().Where(style => style != Pico4ButtonEngravingType.Standard && style != Pico4ButtonEngravingType.Advanced);
                }
            }
        }

        public Pico4ButtonEngravingType Pico4ButtonEngravingType
        {
            get
            {
                // Assumes the selected device is a ControlStationDeviceModelView; the getter is
                // only meaningful for 4-button Pico devices.
                return (SelectedDevice as ControlStationDeviceModelView).PropertiesModelView.Pico4ButtonEngraving;
            }
            set
            {
                ControlStationDeviceModelView controlStation = SelectedDevice as ControlStationDeviceModelView;
                if (controlStation != null && controlStation.PropertiesModelView.Pico4ButtonEngraving != value)
                {
                    // A confirmed change writes the device property and derives the new mode type
                    // from it. A PreValidationException leaves the old type in place and shows its
                    // message; either way the device re-announces IsEngravingSupported and
                    // SelectedEngravingType.
                    if (AskUserToChangePico4ButtonEngravingType(value))
                    {
                        try
                        {
                            controlStation.PropertiesModelView.Pico4ButtonEngraving = value;
                            SelectedEngravingModeType = value.GetEngravingModeType();
                        }
                        catch (PreValidationException ex)
                        {
                            MessageDialogService.ShowError(ex.Message);
                        }
                        SelectedDevice.OnPropertyChanged("IsEngravingSupported");
                        SelectedDevice.OnPropertyChanged("SelectedEngravingType");
                    }
                    else
                    {
                        SelectedDevice.OnPropertyChanged("SelectedEngravingType");
                    }
                    // Queued at Render priority instead of raised inline, so the bound selector
                    // re-reads the value after its own update finishes. It therefore shows the old
                    // type again when the user declined or validation rejected the change.
                    RaisePropertyChangedEventAsync("Pico4ButtonEngravingType", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Custom is never offered. Standard is offered only when a compatible standard-engraving
        /// model exists for the device's appearance, and RearBasedStandard is removed for
        /// IsMyRoomPalladiomKeypad models.
        /// </summary>
        public IEnumerable<EngravingOrderStyle> PalladiomEngravingOrderStyleList
        {
            get
            {
                IEnumerable<EngravingOrderStyle> engravingOrderStyle;

                var controlStation = SelectedDevice as ControlStationDeviceModelView;
                PalladiomFilterInfo selectedPalladiomFilterInfo = controlStation.PropertiesModelView.SelectedModel as PalladiomFilterInfo;
                var modelInfo = controlStation.ModelInfo;

                // Standard is possible only if the device's ModelCollection holds a
                // standard-engraving model with the same NumberOfButtons and the same raise/lower
                // columns as the selected model. For example, a 4-button model with no raise/lower
                // columns needs a 4-button standard-engraving model with none either.
                if (selectedPalladiomFilterInfo != null
                    && controlStation.PropertiesModelView.ModelCollection.Cast<PalladiomFilterInfo>().Any(palladiomFilterInfo =>
                                palladiomFilterInfo.NumberOfButtons == selectedPalladiomFilterInfo.NumberOfButtons &&
                                palladiomFilterInfo.HasFirstColumnRaiseLower == selectedPalladiomFilterInfo.HasFirstColumnRaiseLower &&
                                palladiomFilterInfo.HasSecondColumnRaiseLower == selectedPalladiomFilterInfo.HasSecondColumnRaiseLower &&
                                palladiomFilterInfo.ModelInfo.IsStandardEngravingPalladiomKeypad))
                {
                    // Even with such a model, Standard stays only for PalladiomKits appearances,
                    // or for PalladiomInternationalKits appearances that report
                    // HasCompatibleStandardPalladiomKeypad. All other cases remove it along with
                    // Custom.
                    if (modelInfo.ModelAppearance is ModelAppearanceType.PalladiomKits || (modelInfo.ModelAppearance is ModelAppearanceType.PalladiomInternationalKits &&
                        ((ModelAppearanceType.PalladiomInternationalKits)modelInfo.ModelAppearance).HasCompatibleStandardPalladiomKeypad()))
                    {
                        engravingOrderStyle = Enum.GetValues(typeof(EngravingOrderStyle)).Cast<EngravingOrderStyle>().Where(style => style != EngravingOrderStyle.Custom);
                    }
                    else
                    {
                        engravingOrderStyle = Enum.GetValues(typeof(EngravingOrderStyle)).Cast<EngravingOrderStyle>().Where(style => style != EngravingOrderStyle.Custom && style != EngravingOrderStyle.Standard);
                    }
                }
                else
                {
                    engravingOrderStyle = Enum.GetValues(typeof(EngravingOrderStyle)).Cast<EngravingOrderStyle>().Where(style => style != EngravingOrderStyle.Custom && style != EngravingOrderStyle.Standard);
                }

                if (modelInfo.IsMyRoomPalladiomKeypad())
                {
                    engravingOrderStyle = engravingOrderStyle.Where(style => style != EngravingOrderStyle.RearBasedStandard);
                }

                return engravingOrderStyle;
            }
        }

        public EngravingOrderStyle PalladiomEngravingOrderStyle
        {
            get
            {
                // Assumes the selected device is a ControlStationDeviceModelView.
                return (SelectedDevice as ControlStationDeviceModelView).PropertiesModelView.PalladiomEngravingOrderStyle;
            }
            set
            {
                ControlStationDeviceModelView controlStation = SelectedDevice as ControlStationDeviceModelView;
                if (controlStation != null && controlStation.PropertiesModelView.PalladiomEngravingOrderStyle != value)
                {
                    // On confirmation the keypad button is picked again, because
                    // SetSelectedKeyPadButton takes the first button under Standard but searches
                    // for an eligible one under other styles. On refusal the value is re-raised at
                    // Render priority so the selector reverts.
                    if (AskUserToChangePalladiomButtonEngravingType(value, controlStation))
                    {
                        controlStation.PropertiesModelView.PalladiomEngravingOrderStyle = value;
                        OnPropertyChanged("PalladiomEngravingOrderStyle");
                        SelectedDevice.OnPropertyChanged("IsEngravingSupported");
                        SelectedDevice.OnPropertyChanged("SelectedEngravingType");
                        SetSelectedKeyPadButton();
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("PalladiomEngravingOrderStyle", System.Windows.Threading.DispatcherPriority.Render);
                        SelectedDevice.OnPropertyChanged("SelectedEngravingType");
                    }
                    // Suggestion visibility and the warning both depend on the order style of the
                    // device, so they are refreshed whether or not the change went through.
                    OnPropertyChanged("IsEngravingSuggestionsVisible");
                    OnPropertyChanged("ShowEngravingWarning");
                }
            }

        }

        public ButtonEngravingOption SelectedButtonEngravingOption
        {
            get
            {
                // Assumes a keypad button is selected.
                return SelectedKeypadButton.ButtonEngravingOption;
            }
            set
            {
                if (SelectedButtonEngravingOption != value)
                {
                    try
                    {
                        SelectedKeypadButton.ButtonEngravingOption = value;
                        // Content and icon positions are refreshed only when advanced options are
                        // enabled, because only then does the UI show them. SetSelectedTab then
                        // moves the icon picker to the tab of the current icon.
                        if (selectedControlStationDevice.IsAdvancedEngravingOptionsEnabled())
                        {
                            OnPropertyChanged("ContentPositionList");
                            OnPropertyChanged("SelectedContentPosition");
                            OnPropertyChanged("SelectedIconPosition");
                        }

                        OnPropertyChanged("HideTextAlignmentOption");

                        SetSelectedTab();
                    }
                    catch (PreValidationException ex)
                    {
                        MessageDialogService.ShowError(ex.Message);
                    }
                    // Raised even after a PreValidationException so the selector re-reads the
                    // button's unchanged option.
                    RaisePropertyChangedEventAsync("SelectedButtonEngravingOption", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        public EngravingJustifications FontAlignment
        {
            get
            {
                // Falls back to the enum default when there is no selected control station device
                // or it has no EngravingStyleModelView.
                return selectedControlStationDevice?.EngravingStyleModelView?.FontAlignment ?? default(EngravingJustifications);
            }

            set
            {
                if (FontAlignment != value)
                {
                    try
                    {
                        // With no style view model the write is skipped silently, but the deferred
                        // notification below still makes the UI re-read the default.
                        if (selectedControlStationDevice?.EngravingStyleModelView != null)
                        {
                            selectedControlStationDevice.EngravingStyleModelView.FontAlignment = value;
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        MessageDialogService.ShowError(ex.Message);
                    }
                    RaisePropertyChangedEventAsync("FontAlignment", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        public IEnumerable<EngravingJustifications> TextAligmentList
        {
            get
            {
                return textAligmentList;
            }

            private set
            {
                // Notifies on the first non-null list, and afterwards only when the new list
                // differs element by element from the current one.
                if ((textAligmentList == null && value != null)
                    || !textAligmentList.SequenceEqual(value))
                {
                    textAligmentList = value;
                    OnPropertyChanged("TextAligmentList");
                }
            }
        }

        public bool DeviceHasMultipleFontSizeSupported
        {
            get
            {
                // True for device types that are Palladiom keypads with advanced engraving, or
                // Dart keypads. Only these devices store SelectedFontSize on the device.
                return selectedControlStationDevice != null 
                       && selectedControlStationDevice.ControlStationDeviceInfo != null 
                       && selectedControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType != null
                       && (selectedControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType.IsPalladiomKeypadWithAdvancedEngraving() 
                           || selectedControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType.IsDartkeypad());
            }
        }
        
        public int SelectedFontSize
        {
            get
            {
                return selectedFontSize;
            }

            set
            {
                // For multi-size devices the device is updated first. On PreValidationException
                // the failure is logged, the device is set back to the old size and the exception
                // is rethrown, so the field and the UI keep the old value; for example, a rejected
                // change from 10 to 14 leaves both at 10.
                if (selectedFontSize != value)
                {
                    if (DeviceHasMultipleFontSizeSupported)
                    {
                        try
                        {
                            selectedControlStationDevice.EngravingStyleModelView.FontSize = value;
                        }
                        catch (PreValidationException ex)
                        {
                            Log.LogError(ex, "Error changing font size for device {DeviceFullPath}", selectedControlStationDevice.FullPathWithoutRootArea);
                            selectedControlStationDevice.EngravingStyleModelView.FontSize = selectedFontSize;
                            throw;
                        }
                    }
                    selectedFontSize = value;
                    OnPropertyChanged("SelectedFontSize");
                }
            }
        }

        public IList<Int32> AllowableFontSizeList
        {
            get
            {
                return allowableFontSizeList;
            }

            private set
            {
                // Null-aware comparison: null to list, list to null, and a list with different
                // elements all count as changes, while null to null does not.
                if ((allowableFontSizeList == null && value != null)
                    || (allowableFontSizeList != null && (value == null || !allowableFontSizeList.SequenceEqual(value))))
                {
                    allowableFontSizeList = value;
                    OnPropertyChanged("AllowableFontSizeList");
                }
            }
        }

        public IList<EngravingFont> AllowableFontStyle
        {
            get
            {
                return allowableFontStyle;
            }

            private set
            {
                // Same sequence comparison as TextAligmentList, so rebuilding an equal font list
                // does not notify.
                if ((allowableFontStyle == null && value != null)
                    || !allowableFontStyle.SequenceEqual(value))
                {
                    allowableFontStyle = value;
                    OnPropertyChanged("AllowableFontStyle");
                }
            }
        }

        public IEnumerable<EngravingJustifications> FaceplateEngravingTextAligmentList
        {
            get
            {
                return faceplateTextAligmentList;
            }

            private set
            {
                // Compared by reference, so each newly built list from SetFaceplateEngraving
                // notifies even if its contents match.
                if (this.faceplateTextAligmentList != value)
                {
                    faceplateTextAligmentList = value;
                    OnPropertyChanged("FaceplateEngravingTextAligmentList");
                }
            }
        }

        public IList<Int32> FaceplateEngravingAllowableFontSizeList
        {
            get
            {
                return faceplateAllowableFontSizeList;
            }

            private set
            {
                if (this.faceplateAllowableFontSizeList != value)
                {
                    faceplateAllowableFontSizeList = value;
                    OnPropertyChanged("FaceplateEngravingAllowableFontSizeList");
                }
            }
        }

        public IList<EngravingFont> FaceplateEngravingAllowableFontStyle
        {
            get
            {
                return faceplateAllowableFontStyle;
            }

            private set
            {
                if (this.faceplateAllowableFontStyle != value)
                {
                    faceplateAllowableFontStyle = value;
                    OnPropertyChanged("FaceplateEngravingAllowableFontStyle");
                }
            }
        }

        public KeypadButtonModelView SelectedKeypadButton
        {
            get
            {
                return currentKeypadButton;
            }

            set
            {
                // Order matters here. The icon is copied from the button's first engraving
                // position before SetSelectedTab, so the tab matches the icon. The listener on
                // that position is re-attached, and SetKeypadButtonEngraving fills the font lists
                // before the mode switches to button engraving.
                if (currentKeypadButton != value)
                {
                    if (currentKeypadButton != null && currentKeypadButton.FirstEngravingPositionModelView != null)
                    {
                        RemovePropertyChangeListener(currentKeypadButton.FirstEngravingPositionModelView, EngravingViewModel_PropertyChanged);
                    }
                    currentKeypadButton = value;
                    if (SelectedKeypadButton != null)
                    {
                        if (SelectedKeypadButton.EngravingPositionModelViewCollection != null &&
                            SelectedKeypadButton.EngravingPositionModelViewCollection.Count > 0)
                        {
                            IconCharacter = SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter;

                            RemovePropertyChangeListener(SelectedKeypadButton.FirstEngravingPositionModelView, EngravingViewModel_PropertyChanged);
                            AddPropertyChangeListener(SelectedKeypadButton.FirstEngravingPositionModelView, EngravingViewModel_PropertyChanged);
                            SetKeypadButtonEngraving();
                        }
                        else
                        {
                            // A button with no engraving positions has no icon and no listener,
                            // and the font lists are left as they were.
                            IconCharacter = null;
                        }
                        SetSelectedTab();

                        SelectedEngravingMode = EngravingMode.ButtonEngraving;
                    }
                    else
                    {
                        SelectedEngravingMode = EngravingMode.FaceplateEngraving;
                    }

                    // Every property derived from the button is refreshed; content and icon
                    // positions are refreshed only when advanced options are enabled for the
                    // device.
                    OnPropertyChanged("SelectedKeypadButton");
                    OnPropertyChanged("EngravingText");
                    OnPropertyChanged("SelectedEngravingData");
                    OnPropertyChanged("SelectedButtonEngravingOption");
                    OnPropertyChanged("FontAlignment");
                    OnPropertyChanged("EngravingIconTypeValues");
                    if (selectedControlStationDevice.IsAdvancedEngravingOptionsEnabled())
                    {
                        OnPropertyChanged("ContentPositionList");
                        OnPropertyChanged("SelectedIconPosition");
                        OnPropertyChanged("SelectedContentPosition");
                    }
                    OnPropertyChanged("HideTextAlignmentOption");
                    // The button, or null when returning to faceplate mode, is published as the
                    // selected object in this UI context so other views follow the engraving
                    // panel's selection.
                    UIEventArgs eventArgsforKeypadButton = new UIEventArgs(UIContext, SelectedKeypadButton);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgsforKeypadButton);
                }
            }
        }

        public string EngravingText
        {
            get
            {
                // In button mode, slot 2 reads Text2 and any other slot reads Text of the first
                // engraving position. In faceplate mode, the selected slot's Text is read only
                // when faceplate engraving is supported and the slot key exists; otherwise the
                // result is empty.
                if (SelectedKeypadButton != null)
                {
                    if (SelectedButtonEngravingSlotNumber == secondTextSlotNumber)
                    {
                        return SelectedKeypadButton.FirstEngravingPositionModelView.Text2;
                    }

                    return SelectedKeypadButton.FirstEngravingPositionModelView.Text;
                }
                else if (IsFaceplateEngravingSupported && SelectedControlStation.FaceplateEngravingsData.ContainsKey(SelectedEngravingSlotNumber))
                {
                    return SelectedControlStation.FaceplateEngravingsData[SelectedEngravingSlotNumber].Text;
                }

                return string.Empty;
            }

            set
            {
                // Writes mirror the getter's routing. When neither a button nor faceplate
                // engraving applies, the value is dropped but the change is still raised so the
                // box shows the empty text again.
                if (SelectedKeypadButton != null)
                {
                    if (SelectedButtonEngravingSlotNumber == secondTextSlotNumber)
                    {
                        SelectedKeypadButton.FirstEngravingPositionModelView.Text2 = value;
                    }
                    else
                    {
                        SelectedKeypadButton.FirstEngravingPositionModelView.Text = value;
                    }
                }
                else if (IsFaceplateEngravingSupported)
                {
                    SelectedControlStation.FaceplateEngravingsData[SelectedEngravingSlotNumber].Text = value;
                }

                RaisePropertyChangedEvent("EngravingText");
            }
        }

        public IMicroWebControlDataProvider EngravingInputDataProvider
        {
            get
            {
                return engravingInputDataProvider;
            }

            // Replaced only after DisposePreviousEngravingInputProviderAndHelper has disposed the
            // previous instance.
            private set
            {
                engravingInputDataProvider = value;
                RaisePropertyChangedEvent("EngravingInputDataProvider");
            }
        }

        public EngravingHelper EngravingHelper
        {
            get
            {
                return engravingHelper;
            }

            private set
            {
                engravingHelper = value;
                RaisePropertyChangedEvent("EngravingHelper");
            }
        }

        public EngravingData SelectedEngravingData
        {
            get
            {
                // Same routing as EngravingText: the button's EngravingData in button mode, the
                // slot's entry in faceplate mode, and otherwise null.
                EngravingData engravingData = null;

                if (SelectedKeypadButton != null)
                {
                    engravingData = SelectedKeypadButton.EngravingData;
                }
                else if (IsFaceplateEngravingSupported && SelectedControlStation.FaceplateEngravingsData.ContainsKey(SelectedEngravingSlotNumber))
                {
                    engravingData = SelectedControlStation.FaceplateEngravingsData[SelectedEngravingSlotNumber];
                }

                return engravingData;
            }
        }

        private void EngravingViewModel_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Keeps IconCharacter in step when the watched engraving position's icon changes from
            // elsewhere.
            if (e.Value.PropertyName == iconCharacterPropertyName)
            {
                if (SelectedKeypadButton != null && SelectedKeypadButton.FirstEngravingPositionModelView != null)
                {
                    IconCharacter = SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter ?? null;
                }
            }
            else if (e.Value.PropertyName == engravingTextPropertyName || e.Value.PropertyName == secondEngravingTextPropertyName)
            {
                RaisePropertyChangedEvent("EngravingText");
                OnPropertyChanged("ContentPositionList");
                OnPropertyChanged("SelectedContentPosition");
            }
        }

        public bool IsAllowBothTypeEngraving
        {
            get
            {
                // QuantumResi and RadioRa3 products never allow both types. For a custom QS
                // keypad, reading this getter also forces the engraving type to Custom.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    return false;
                }

                if (selectedControlStationDevice is ControlStationDeviceModelView csdevice && csdevice.IsCustomQSKeypad)
                {
                    SelectedEngravingType = EngravingType.Custom;
                    return false;
                }
                return true;
            }
        }

        public IList<ModelEngravingSuggestionInfo> EngravingSuggestionsList
        {
            get
            {
                // Suggestions come from the model info of the selected button's parent device. In
                // faceplate mode the result is null, which IsEngravingSuggestionsVisible treats as
                // hidden.
                if (SelectedKeypadButton is not null)
                {
                    return (SelectedKeypadButton.ParentModelView as DeviceModelViewBase).ModelInfo.GetModelEngravingSuggestionInfos();
                }
                return null;
            }
        }

        public SelectedEngravingModeType SelectedEngravingModeType
        {
            get
            {
                return selectedEngravingModeType;
            }

            set
            {
                // On change, SetSelectedKeyPadButton picks the button again for the new mode. A UI
                // communication event then carries true when the new mode is Custom and false
                // otherwise.
                if (selectedEngravingModeType != value)
                {
                    selectedEngravingModeType = value;
                    OnPropertyChanged("SelectedEngravingModeType");
                    SetSelectedKeyPadButton();

                    var arg = new UICommunicationEventArgs(QuantumResiUICommunicationType.CustomEngravingSelected, selectedEngravingModeType == SelectedEngravingModeType.Custom);
                    EventMessenger.PublishUICommunicationEvent(arg);
                }
            }
        }

        public EngravingMode SelectedEngravingMode
        {
            get
            {
                return selectedEngravingMode;
            }

            set
            {
                // Changes only when SelectedKeypadButton switches between null and non-null.
                if (selectedEngravingMode != value)
                {
                    selectedEngravingMode = value;
                    RaisePropertyChangedEvent("SelectedEngravingMode");
                }
            }
        }

        public ModelEngravingSuggestionInfo SelectedModelEngravingSuggestion
        {
            get
            {
                return selectedModelEngravingSuggestion;
            }

            set
            {
                if (selectedModelEngravingSuggestion != value)
                {
                    selectedModelEngravingSuggestion = value;

                    // A non-null suggestion first clears all button engravings on the selected
                    // button's parent device and then applies the suggestion, so it replaces the
                    // existing engravings instead of merging with them. This path needs a selected
                    // button. Null only stores the value and notifies, which is how ClearEngraving
                    // resets it.
                    if (selectedModelEngravingSuggestion != null)
                    {
                        var keypadButton = (SelectedKeypadButton.ParentModelView as ControlStationDeviceModelView);
                        keypadButton.ClearButtonEngraving();
                        keypadButton.ApplyEngravingSuggestion(value);
                    }

                    RaisePropertyChangedEvent("SelectedModelEngravingSuggestion");
                }
            }
        }

        public ControlStationModelView SelectedControlStation
        {
            get
            {
                return selectedControlStation;
            }

            private set
            {
                // The listener moves from the old station to the new one, so only the selected
                // station's IsArchitecturalGlassColorChanged updates reach this view model.
                if (value != selectedControlStation)
                {
                    if (selectedControlStation != null)
                    {
                        RemovePropertyChangeListener(selectedControlStation, SelectedControlStation_PropertyChanged);
                    }

                    selectedControlStation = value;

                    if (selectedControlStation != null)
                    {
                        AddPropertyChangeListener(selectedControlStation, SelectedControlStation_PropertyChanged);
                    }

                    RaisePropertyChangedEvent("SelectedControlStation");
                    RaisePropertyChangedEvent("IsFaceplateEngravingSupported");

                    OnPropertyChanged("IsAdvancedEngravingOptionsEnabled");
                    OnPropertyChanged("HideTextAlignmentOption");
                }
            }
        }

        public DomainObjectModelViewBase SelectedDevice
        {
            get
            {
                return selectedDevice;
            }

            private set
            {
                // The control station device field is updated together with SelectedDevice, so
                // every getter that reads it sees the new device immediately.
                if (value != selectedDevice)
                {
                    if (selectedDevice != null)
                    {
                        RemovePropertyChangeListener(selectedDevice, selectedDevice_PropertyChanged);
                    }
                    selectedDevice = value;
                    selectedControlStationDevice = value as ControlStationDeviceModelView;

                    AddPropertyChangeListener(selectedDevice, selectedDevice_PropertyChanged);

                    // Afterwards the slot field is zeroed without notification. The
                    // SelectedEngravingSlotNumber assignment below then always passes its change
                    // check and re-attaches the slot listener, even when the new device's first
                    // slot has the same number as the old one.
                    RaisePropertyChangedEvent("SelectedDevice");

                    //Update faceplate on device selection change
                    selectedEngravingSlotNumber = 0;

                    if (selectedControlStationDevice != null)
                    {
                        //Select Slot#1
                        if (selectedControlStationDevice.FaceplateEngravingsData.Count > 0)
                        {
                            SelectedEngravingSlotNumber = uint.Parse(selectedControlStationDevice.FaceplateEngravingsData[0].EngravingSlotNumber);
                        }

                        // The mode type source depends on the device. A 4-button Pico uses its
                        // Pico4ButtonEngraving type, and a Palladiom keypad only refreshes its
                        // order style list and value, leaving the mode untouched. Any other device
                        // derives the mode from SelectedEngravingType.
                        if (selectedControlStationDevice.ModelInfo.Is4ButtonPico)
                        {
                            RaisePropertyChangedEvent("Pico4ButtonEngravingType");
                            SelectedEngravingModeType = selectedControlStationDevice.PropertiesModelView.Pico4ButtonEngraving.GetEngravingModeType();
                        }
                        else if (selectedControlStationDevice.IsPalladiomKeypad)
                        {
                            RaisePropertyChangedEvent("PalladiomEngravingOrderStyleList");
                            RaisePropertyChangedEvent(("PalladiomEngravingOrderStyle"));
                        }
                        else
                        {
                            SelectedEngravingModeType = SelectedEngravingType.GetEngravingModeType();
                        }

                        // The cached icon types belong to the previous device and are dropped so
                        // the next read recomputes them.
                        _engravingIconTypeValues = null;
                        OnPropertyChanged("EngravingIconTypeValues");
                    }

                    // These getters all depend on the device, so they are refreshed for any new
                    // selection, including a null device or one that is not a control station
                    // device.
                    RaisePropertyChangedEvent("IsAllowBothTypeEngraving");
                    OnPropertyChanged("ShowEngravingWarning");
                    OnPropertyChanged("DeviceHasMultipleFontSizeSupported");
                    OnPropertyChanged("IsAdvancedEngravingOptionsEnabled");
                }
            }
        }

        private void selectedDevice_PropertyChanged(PropertyChangeEventArgs e)
        {
            // A new appearance can change the buttons and the allowed order styles, so the keypad
            // button is picked again and the engraving support and order style are refreshed.
            if (e.Value.PropertyName == "ModelAppearance")
            {
                SetSelectedKeyPadButton();

                if (selectedControlStationDevice != null)
                {
                    selectedControlStationDevice.OnPropertyChanged("IsEngravingSupported");
                    if (selectedControlStationDevice.ModelInfo.Is4ButtonPico)
                    {
                        RaisePropertyChangedEvent("Pico4ButtonEngravingType");
                    }

                    RaisePropertyChangedEvent(("PalladiomEngravingOrderStyle"));
                }

                RaisePropertyChangedEvent("IsEngravingSupported");
            }
            else if (e.Value.PropertyName == "KeypadButtonModelViewCollection" && selectedControlStationDevice != null && selectedControlStationDevice.IsCustomQSKeypad)
            {
                //Select first available Qs custom engraving keypad button
                if (selectedControlStationDevice.KeypadButtonModelViewCollection.Any(b => !IsRaiseLowerOrIRButton(b)))
                {
                    //first non raise-lower button
                    uint minComponentNumber = selectedControlStationDevice.KeypadButtonModelViewCollection.Where(b => !IsRaiseLowerOrIRButton(b)).Min(b => b.ComponentNumber);
                    // Picks the button with the lowest ComponentNumber among those that are
                    // neither raise/lower nor IR. For example, with component 2 as IR, 3 as raise
                    // and buttons 5 and 7, button 5 is selected.
                    var firstKeypadButton = selectedControlStationDevice.KeypadButtonModelViewCollection.FirstOrDefault(
                                                b => b.ComponentNumber == minComponentNumber);
                    if (firstKeypadButton != null)
                    {
                        SelectedKeypadButton = firstKeypadButton;
                    }
                }

                //Select 'Slot# 1' when faceplate engraving is supported
                if (IsFaceplateEngravingSupported)
                {
                    // When the station supports faceplate engraving, the button chosen above is
                    // dropped again and the device's first faceplate slot is selected instead.
                    SelectedKeypadButton = null;
                    SelectedEngravingSlotNumber = uint.Parse(selectedControlStationDevice.FaceplateEngravingsData[0].EngravingSlotNumber);
                }
            }
            else if (e.Value.PropertyName == "ModelInfo")
            {
                RaisePropertyChangedEvent("ShowEngravingWarning");
            }
            else if (e.Value.PropertyName == "PalladiomEngravingOrderStyle")
            {
                RaisePropertyChangedEvent(("PalladiomEngravingOrderStyle"));
            }
            else if (e.Value.PropertyName == "EngravingSuggestionInfo")
            {
                // The suggestion is re-derived from the device's stored EngravingSuggestionInfo
                // and written to the field, not the property, so mirroring the device does not
                // clear and reapply engravings.
                var selectedModelEngravingSuggestion = (selectedControlStationDevice as DeviceModelViewBase)?.ModelInfo.GetModelEngravingSuggestionInfo(selectedControlStationDevice.EngravingSuggestionInfo);
                if (this.selectedModelEngravingSuggestion != selectedModelEngravingSuggestion)
                {
                    this.selectedModelEngravingSuggestion = selectedModelEngravingSuggestion;
                    RaisePropertyChangedEvent("SelectedModelEngravingSuggestion");
                }
            }
        }

        private void SelectedControlStation_PropertyChanged(PropertyChangeEventArgs e)
        {
            // A glass color change can change whether the faceplate can be engraved, so both
            // support flags are refreshed.
            if (e.Value.PropertyName == "IsArchitecturalGlassColorChanged")
            {
                RaisePropertyChangedEvent("IsFaceplateEngravingSupported");
                RaisePropertyChangedEvent("IsEngravingSupported");
            }
        }

        public bool IsEngravingSupported
        {
            get
            {
                // True when the selected device supports button engraving, or when its control
                // station supports faceplate engraving.
                return (SelectedDevice is ControlStationDeviceModelView csdMV &&
                        csdMV.IsEngravingSupported) || IsFaceplateEngravingSupported;
            }
        }

        public bool IsFaceplateEngravingSupported
        {
            get
            {
                return SelectedControlStation != null && SelectedControlStation.IsFaceplateEngravingSupported;
            }
        }

        public char? IconCharacter
        {
            get
            {
                return iconCharacter;
            }
            set
            {
                if (iconCharacter != value)
                {
                    iconCharacter = value;
                    OnPropertyChanged("IconCharacter");
                }
            }
        }

        public IEnumerable<EngravingIconPosition> AllIconPositions
        {
            get
            {
                // Computed on first read and then reused for the life of the view model.
                if (allIconPositions is null)
                {
                    allIconPositions = EngravingViewExtensions.GetAllIconPositions();
                }
                return allIconPositions;
            }
        }

        public EngravingIconPosition SelectedIconPosition
        {
            get
            {
                // Returns 0 when no button or engraving position is selected, and the setter
                // ignores values in that case.
                return SelectedKeypadButton?.FirstEngravingPositionModelView?.IconPosition ?? 0;
            }

            set
            {
                if (SelectedKeypadButton?.FirstEngravingPositionModelView?.IconPosition != null)
                {
                    SelectedKeypadButton.FirstEngravingPositionModelView.IconPosition = value;
                    OnPropertyChanged("SelectedIconPosition");
                }
            }
        }

        public IDictionary<EngravingContentPosition, string> ContentPositionList
        {
            get
            {
                // Passes null to GetContentPositions when no button is selected.
                return (SelectedKeypadButton?.FirstEngravingPositionModelView).GetContentPositions();
            }
        }

        public EngravingContentPosition SelectedContentPosition
        {
            get
            {
                // Assumes a selected button with a first engraving position; callers only bind
                // this while advanced options are enabled for a button.
                return SelectedKeypadButton.FirstEngravingPositionModelView.ContentPosition;
            }

            set
            {
                SelectedKeypadButton.FirstEngravingPositionModelView.ContentPosition = value;
                OnPropertyChanged("SelectedContentPosition");
            }
        }

        public bool IsAdvancedEngravingOptionsEnabled
        {
            get
            {
                // Reads the selected control station device even when it is null, through the
                // IsAdvancedEngravingOptionsEnabled extension.
                return selectedControlStationDevice.IsAdvancedEngravingOptionsEnabled();
            }
        }

        public bool HideTextAlignmentOption
        {
            get
            {
                // Reads the selected button even when it is null, through the
                // HideTextAlignmentOption extension.
                return SelectedKeypadButton.HideTextAlignmentOption();
            }
        }

        public ICommand ClearEngravingCommand { get; private set; }

        public ICommand ChangeSelectedIconCommand { get; private set; }

        public ICommand EngravingTabLoadedCommand { get; private set; }

        public ICommand OpenMyProjectUrlCommand { get; private set; }

        #endregion

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // One event carries either a keypad button or a faceplate slot number;
            // OnEngravingSlotSelectionChanged routes it by payload type.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEngravingSlotSelectionChanged,
                QuantumResiUICommunicationType.EngravingSlotSelectionChange);

            // Specifying Keypad Button communication case separately here because with Faceplate slot change case, 
            // the keypad button is getting deselected and shows the engraving window with stale data. This issue didnt come
            // with Device selection change where we dont deselect the keypad button.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnButtonEngravingSlotChanged,
                QuantumResiUICommunicationType.ButtonEngravingSlotSelectionChange,
                (args) => !(args.Data is KeypadButtonModelView));

            // Fallback mechanism to handle engraving data loss event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEngravingDataLost, UICommunicationType.EngravingDataLost);

            // Accepts selections only from this view model's UI context, and only of control
            // station devices or sensors. A sensor leaves selectedControlStationDevice null.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnDeviceSelected, (args) => (args.UIContext == UIContext) && ((args.Data is ControlStationDeviceModelView) || args.Data is SensorBaseModelView));

            SubscribeToUICommunicationEvent<UICommunicationEvent>(ApplyNonStandardEngravingOption, QuantumResiUICommunicationType.ApplyNonStandatrdEngravingOption);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Starting from Custom also derives SelectedEngravingModeType through the
            // SelectedEngravingType setter.
            SelectedEngravingType = EngravingType.Custom;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The string parameter of ClearEngravingCommand decides whether ClearEngraving asks
            // for confirmation first.
            ClearEngravingCommand = new DelegateCommand<string>(ClearEngraving);
            ChangeSelectedIconCommand = new DelegateCommand<object>(ChangeSelectedIcon);
            EngravingTabLoadedCommand = new DelegateCommand<object>(EngravingTabLoaded);
            OpenMyProjectUrlCommand = new DelegateCommand<object>(OpenMyProjectUrl);
        }

        private bool AskUserToChangePico4ButtonEngravingType(Pico4ButtonEngravingType value)
        {
            var goAhead = true;

            // Asks only when switching to Custom on a device that is already engraved. Any answer
            // other than No proceeds, and every other target type proceeds without asking.
            if (value == Pico4ButtonEngravingType.Custom)
            {
                if (selectedControlStationDevice.IsEngraved)
                {
                    var result = MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(VisualIdStrings.QresiCustomEngravingOveridesStdEngravingMsg),
                                                                CustomDialogIcons.Warning, null, true);
                    if (result == CustomDialogResults.No)
                    {
                        goAhead = false;
                    }
                }
            }

            return goAhead;
        }

        private void ClearEngraving(string parameter)
        {
            bool shouldAskWarning;
            // Only "Clear" asks for confirmation. "Suggestions", "Custom", null and any other
            // value clear at once.
            switch (parameter)
            {
                case "Suggestions":
                    shouldAskWarning = false;
                    break;
                case "Custom":
                    shouldAskWarning = false;
                    break;
                case "Clear":
                    shouldAskWarning = true;
                    break;
                default:
                    shouldAskWarning = false;
                    break;
            }

            if (shouldAskWarning)
            {
                var result =
                    MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(VisualIdStrings.QresiClearEngravingWarningMsg),
                                                   CustomDialogIcons.Warning, null, true);
                // Only an explicit Yes clears; any other dialog result leaves the engravings as
                // they are.
                if (result == CustomDialogResults.Yes)
                {
                    ClearEngraving();
                }
            }
            else
            {
                ClearEngraving();
            }
        }

        private void ClearEngraving()
        {
            // Clears every control station device on the selected station, not just the selected
            // device, and then resets the suggestion. The suggestion setter does nothing more than
            // store and notify when given null.
            foreach (var device in SelectedControlStation.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>())
            {
                device.ClearEngraving();
            }
            SelectedModelEngravingSuggestion = null;
        }

        private bool AskUserToChangePalladiomButtonEngravingType(EngravingOrderStyle value, ControlStationDeviceModelView device)
        {
            var goAhead = true;

            // RearBasedCustom asks unless the device's ColorInfo.Id is 39. RearBasedStandard
            // always asks, and other styles proceed without asking. Only an explicit No cancels.
            if (value == EngravingOrderStyle.RearBasedCustom)
            {
                if (device.ColorInfo.Id != 39)
                {
                    var result =
                        MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(VisualIdStrings.QsuRearBasedFinishedColorWarningMsg),
                                                   CustomDialogIcons.Warning, null, true);
                    if (result == CustomDialogResults.No)
                    {
                        goAhead = false;
                    }
                }
            }
            else if (value == EngravingOrderStyle.RearBasedStandard)
            {
                var result =
                        MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(VisualIdStrings.QsuChangePalladiomEngraveOrderToStdRearBasedWarningMsg),
                                                   CustomDialogIcons.Warning, null, true);
                if (result == CustomDialogResults.No)
                {
                    goAhead = false;
                }
            }

            return goAhead;
        }

        private void ChangeSelectedIcon(object parameter)
        {
            try
            {
                // Picking a different icon selects it. Picking the current icon again clears it
                // only when the button's engraving options are invalid; otherwise the icon stays,
                // so it is not a toggle.
                if((char?)parameter != IconCharacter)
                {
                    IconCharacter = (char?)parameter;
                }
                else if (!SelectedKeypadButton.IsButtonEngravingOptionsValid)
                {
                    IconCharacter = null;
                }

                // The chosen icon is written to the button's first engraving position. If
                // validation rejects it, the local icon is restored from that position and the
                // reason is shown.
                if (SelectedKeypadButton.FirstEngravingPositionModelView != null)
                {
                    SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter = IconCharacter;
                    OnPropertyChanged("IconCharacter");
                }
            }
            catch (PreValidationException ex)
            {
                IconCharacter = SelectedKeypadButton.FirstEngravingPositionModelView.IconCharacter;
                MessageDialogService.ShowError(ex.Message);
            }
        }

        public ICollection<EngravingIconTypes> EngravingIconTypeValues
        {
            get
            {
                if (_engravingIconTypeValues == null)
                {
                    // Computed from the selected control station device on first read after each
                    // device change, and returned from the cache until SelectedDevice resets it.
                    _engravingIconTypeValues = selectedControlStationDevice.ComputeEngravingIconTypeValues();
                }
                return _engravingIconTypeValues;
            }
        }

        private void EngravingTabLoaded(object parameter)
        {
            if (selectedControlStationDevice != null)
            {
                // IsEngravingSupported is true for non-faceplate engravable devices and button engraving supported faceplate engravable devices.
                // Faceplate engravable devices with no button engraving support, will have first button selection to null. 
                // MainWindowViewModel is already sending selected device to change the ParentModelView and to show Design tab for those devices.
                // MainwindowViewModel is not sending Keypad button. Due to this, engraving is showing stale data from previously selected device.
                // To avoid this, below condition sends Keypad button to MainWindowViewModel to change the ParentModelView and show Design tab.
                if (IsEngravingSupported && SelectedKeypadButton != null)
                {
                    UIEventArgs eventArgsforKeypadButton = new UIEventArgs(UIContext, SelectedKeypadButton);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgsforKeypadButton);
                }

                // For 4-button Pico devices the mode type is re-derived from the device's stored
                // type each time the tab loads.
                if (selectedControlStationDevice.Is4BPico)
                {
                    OnPropertyChanged("Pico4ButtonEngravingType");
                    SelectedEngravingModeType = Pico4ButtonEngravingType.GetEngravingModeType();
                }
            }

            // The Lights tab is the default when no tab has been chosen yet.
            if (selectedTab == null)
            {
                SelectedTab = EngravingIconTypes.Lights;
            }

            // The tab may load after the selection changed, so every bound value derived from the
            // selection is refreshed.
            OnPropertyChanged("SelectedButtonEngravingOption");
            OnPropertyChanged("FontAlignment");
            OnPropertyChanged("IsEngravingSuggestionsVisible");
            OnPropertyChanged("EngravingIconTypeValues");
            OnPropertyChanged("PalladiomEngravingOrderStyleList");
            OnPropertyChanged("PalladiomEngravingOrderStyle");
        }

        private void SetSelectedTab()
        {
            // Without an icon the tab stays where it is. With one, the tab switches to the
            // device's icon group for that character when the device returns one.
            if (IconCharacter != null)
            {
                var engravingIconTypes = selectedControlStationDevice.GetEngravingIconTypes(IconCharacter.Value);
                if (engravingIconTypes != null)
                {
                    SelectedTab = engravingIconTypes;
                }
            }
        }

        public EngravingIconTypes SelectedTab
        {
            get
            {
                return selectedTab;
            }
            set
            {
                // Always notifies, even for the same tab, and also refreshes IconCharacter so the
                // picker highlights the icon on the new tab.
                selectedTab = value;
                OnPropertyChanged("SelectedTab");
                OnPropertyChanged("IconCharacter");
            }
        }

        private void SetSelectedKeyPadButton()
        {
            // Starts in faceplate mode. Devices that support faceplate engraving below buttons
            // stay there, since they are edited through faceplate slots.
            SelectedKeypadButton = null;
            if (selectedControlStationDevice is not null && !selectedControlStationDevice.IsFaceplateEngravingBelowButtonSupported)
            {
                // Under the Standard order style the first button is taken as is.
                // PalladiomEngravingOrderStyle is read from the device for every device type, not
                // just Palladiom keypads.
                if (PalladiomEngravingOrderStyle == EngravingOrderStyle.Standard && selectedControlStationDevice.KeypadButtonModelViewCollection.Count > 0)
                {
                    SelectedKeypadButton = selectedControlStationDevice.KeypadButtonModelViewCollection[0];
                }
                else
                {
                    foreach (var button in selectedControlStationDevice.KeypadButtonModelViewCollection)
                    {
                        // Otherwise the first button is taken that has an engraving position, a
                        // ButtonInfoNumber of 0 and no alias text support.
                        if (button.FirstEngravingPositionModelView is not null && button.ButtonInfoNumber == 0 && !button.IsAliasTextSupported)
                        {
                            SelectedKeypadButton = button;
                            break;
                        }
                    }

                    // Falls back to the first button if it has an engraving position and no alias
                    // text support. If no button qualifies and the station supports faceplate
                    // engraving, the device's first faceplate slot is selected.
                    if (SelectedKeypadButton is null && selectedControlStationDevice.KeypadButtonModelViewCollection.Count > 0
                        && selectedControlStationDevice.KeypadButtonModelViewCollection[0].FirstEngravingPositionModelView is not null
                        && !selectedControlStationDevice.KeypadButtonModelViewCollection[0].IsAliasTextSupported)
                    {
                        SelectedKeypadButton = selectedControlStationDevice.KeypadButtonModelViewCollection[0];
                    }

                    if (SelectedKeypadButton is null && IsFaceplateEngravingSupported)
                    {
                        SelectedEngravingSlotNumber = uint.Parse(selectedControlStationDevice.FaceplateEngravingsData[0].EngravingSlotNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Opens my project Url in the default browser
        /// </summary>
        /// <param name="parameter"></param>
        private void OpenMyProjectUrl(object parameter)
        {
            // The command parameter is ignored; the address is fixed.
            QuantumResiUtilities.StartProcessWithURL("https://myproject.example/project");
        }

        // Discover keypad has raise lower buttons either as SeeTouchRaiseLower, Palladiom IR buttons. Even if it is removed
        // from device in Architect. Refer:US988333
        // For QS custom engraving keypads, engraving should be allowed only for non-raise-lower and non-IR buttons.
        private bool IsRaiseLowerOrIRButton(KeypadButtonModelView keypadButtonModelView)
        {
            // SeeTouch raise/lower buttons always count. Other buttons count only when IsIRButton
            // is set to true, and an unset IsIRButton counts as false.
            if (!keypadButtonModelView.IsSeeTouchRaiseLowerButton)
            {
                return keypadButtonModelView.IsIRButton.HasValue ? keypadButtonModelView.IsIRButton.Value : false;
            }
            return true;
        }

        #region Event Handling & Communication
        private void OnEngravingSlotSelectionChanged(UICommunicationEventArgs args)
        {
            // A keypad button payload selects that button; any other payload is treated as a
            // faceplate slot number.
            if (args.Data is KeypadButtonModelView)
            {
                OnKeyPadSelected(args);
            }
            else
            {
                OnEngravingSlotChanged(args);
            }
        }

        private void OnKeyPadSelected(UICommunicationEventArgs args)
        {
            // Assumes the button's parent is a control station device inside a control station.
            // The station, device and button are set in that order because each setter reads the
            // previous selection.
            KeypadButtonModelView newKeypadButton = (KeypadButtonModelView)args.Data;
            SelectedControlStation = newKeypadButton.ParentModelView.ParentModelView as ControlStationModelView;
            SelectedDevice = newKeypadButton.ParentModelView;
            SelectedKeypadButton = newKeypadButton;

            RaisePropertyChangedEvent("IsFaceplateEngravingSupported");
            RaisePropertyChangedEvent("IsEngravingSupported");
            // Mirrors the device's stored suggestion into the field without going through the
            // setter, so reselecting a button does not clear and reapply engravings.
            var cs = currentKeypadButton.ParentModelView as ControlStationDeviceModelView;
            selectedModelEngravingSuggestion = cs.ModelInfo.GetModelEngravingSuggestionInfo(cs.EngravingSuggestionInfo);
            RaisePropertyChangedEvent("SelectedModelEngravingSuggestion");
        }

        private void OnButtonEngravingSlotChanged(UICommunicationEventArgs args)
        {
            // The payload must be a uint slot number; the subscription filter keeps keypad button
            // payloads away from this handler.
            SelectedButtonEngravingSlotNumber = (uint)args.Data;
            OnPropertyChanged("EngravingText");
            OnPropertyChanged("SelectedEngravingData");
        }

        private void OnEngravingSlotChanged(UICommunicationEventArgs args)
        {
            // The slot is set first, and the station is then taken from the selected device's
            // parent. Clearing the button switches to faceplate mode before the faceplate font and
            // alignment lists are loaded.
            SelectedEngravingSlotNumber = (uint)args.Data;
            SelectedControlStation = SelectedDevice.ParentModelView as ControlStationModelView;
            SelectedKeypadButton = null;

            var csdModelView = SelectedDevice as ControlStationDeviceModelView;

            if (IsFaceplateEngravingSupported)
            {
                SetFaceplateEngraving();

                SetFaceplateEngravingTextAlignmentForSlotBelowButton(csdModelView);
            }

            OnPropertyChanged("EngravingText");
            OnPropertyChanged("SelectedEngravingData");
        }

        private void OnDeviceSelected(UIEventArgs args)
        {
            // True when the same device is selected again. In that case an existing button
            // selection is kept; otherwise a button is picked anew.
            var prevSelectedDevice = SelectedDevice == args.Data;
            var device = (DomainObjectModelViewBase)args.Data;
            SelectedControlStation = device.ParentModelView as ControlStationModelView;
            SelectedDevice = device;
            var csdModelView = SelectedDevice as ControlStationDeviceModelView;
            // The PStore input provider and helper are disposed and rebuilt on every selection,
            // including a repeat selection of the same device.
            DisposePreviousEngravingInputProviderAndHelper();
            if (csdModelView != null && csdModelView.DeviceClassType.IsPStoreEngravingSupported())
            {
                EngravingInputDataProvider = EngravingInputProviderContainer.GetPStoreEngravingInputDataProvider();
                EngravingHelper = new EngravingHelper(EngravingInputDataProvider, csdModelView);
            }

            RaisePropertyChangedEvent("IsFaceplateEngravingSupported");
            RaisePropertyChangedEvent("IsEngravingSupported");
            if (IsEngravingSupported)
            {
                // With faceplate engraving, the device's first slot is selected and the faceplate
                // lists are loaded. For below-button devices, the button-side font lists are also
                // loaded from the slot under the buttons.
                if (IsFaceplateEngravingSupported)
                {
                    var csdModelView1 = device as ControlStationDeviceModelView;

                    if (csdModelView1 != null && csdModelView1.FaceplateEngravingsData.Count > 0)
                    {
                        //Select Slot#1
                        SelectedEngravingSlotNumber = uint.Parse(csdModelView1.FaceplateEngravingsData[0].EngravingSlotNumber);
                    }

                    SetFaceplateEngraving();

                    SetFaceplateEngravingTextAlignmentForSlotBelowButton(csdModelView1);
                }

                if (!prevSelectedDevice || SelectedKeypadButton == null)
                {
                    // Picking a button resets to the first text of that button and reloads its
                    // font lists.
                    SetSelectedKeyPadButton();
                    SetKeypadButtonEngraving();
                    SelectedButtonEngravingSlotNumber = 1;
                }
            }
            else
            {
                // When engraving is not supported, this mainly clears the button selection so no
                // stale button engraving is shown.
                SetSelectedKeyPadButton();
            }
            OnPropertyChanged("IsEngravingSuggestionsVisible");
        }

        protected override void OnDispose()
        {
            // The provider and helper are released before the base class disposes the rest.
            DisposePreviousEngravingInputProviderAndHelper();
            base.OnDispose();
        }

        private void DisposePreviousEngravingInputProviderAndHelper()
        {
            // Each is disposed only if present, and its reference is then cleared.
            if (EngravingInputDataProvider != null)
            {
                EngravingInputDataProvider.Dispose();
                EngravingInputDataProvider = null;
            }

            if (EngravingHelper != null)
            {
                EngravingHelper.Dispose();
                EngravingHelper = null;
            }
        }

        #endregion

        #region Keypad Button Engraving Methods

        private void SetKeypadButtonEngraving()
        {
            // Runs only for a button whose first engraving position has PositionInfo; the
            // suggestion list is refreshed in all cases.
            if (SelectedKeypadButton != null &&
                SelectedKeypadButton.FirstEngravingPositionModelView != null &&
                SelectedKeypadButton.FirstEngravingPositionModelView.PositionInfo != null)
            {
                AllowableFontSizeList = SelectedKeypadButton.FirstEngravingPositionModelView.PositionInfo.AllowableFontSizeList;

                int fontSize =  SelectedKeypadButton.FirstEngravingPositionModelView.EngravingStyleModelView.FontSize;

                // A font size of 12 is forced on Vierti keypads when it is allowed. With no
                // allowed sizes the style's size is kept, and otherwise the style's size is kept
                // only if allowed; for example, allowed sizes 8 and 10 with a style size of 12
                // give 8.
                if (selectedControlStationDevice.IsViertiKeypad && (AllowableFontSizeList?.Contains(12) ?? false))
                {
                    SelectedFontSize = 12;
                }
                else if (AllowableFontSizeList == null || AllowableFontSizeList.Count == 0)
                {
                    SelectedFontSize = fontSize;
                }
                else
                {
                    SelectedFontSize = AllowableFontSizeList.Contains(fontSize) ? fontSize : AllowableFontSizeList[0];
                }

                AllowableFontStyle = SelectedKeypadButton.FirstEngravingPositionModelView.PositionInfo.AllowableFontsList;
                TextAligmentList = SelectedKeypadButton.FirstEngravingPositionModelView.GetSupportedTextAlignments();
            }

            RaisePropertyChangedEvent("EngravingSuggestionsList");
        }

        #endregion

        #region Faceplate Engraving Methods

        private void SetFaceplateEngraving()
        {
            // The font and alignment lists always come from the station's first engraving
            // position, whichever slot is selected.
            if (SelectedControlStation.EngravingPositionModelViewCollection.Count > 0)
            {
                var engravingPositionModelView = SelectedControlStation.EngravingPositionModelViewCollection[0];
                if (engravingPositionModelView?.PositionInfo != null)
                {
                    FaceplateEngravingAllowableFontSizeList = engravingPositionModelView.PositionInfo.AllowableFontSizeList;
                    FaceplateEngravingAllowableFontStyle = engravingPositionModelView.PositionInfo.AllowableFontsList;
                    FaceplateEngravingTextAligmentList = engravingPositionModelView.GetSupportedTextAlignments();
                }
            }

            RaisePropertyChangedEvent("EngravingSuggestionsList");
        }

        /// <summary>
        /// To set up text alignment for engraving slots below button
        /// </summary>
        /// <param name="csdModelView"></param>
        private void SetFaceplateEngravingTextAlignmentForSlotBelowButton(ControlStationDeviceModelView csdModelView)
        {
            // Only for devices with faceplate engraving below buttons. Their button-side font
            // size, sizes, fonts and alignments come from the engraving position whose slot number
            // is FaceplateEngravingSlotNumberAfterTopPositions, because such devices have no
            // selected button.
            if (csdModelView != null && csdModelView.IsFaceplateEngravingBelowButtonSupported)
            {
                var engravingPositionModelView = SelectedControlStation.EngravingPositionModelViewCollection.FirstOrDefault(engravingPosition =>
                                            engravingPosition.PositionInfo != null &&
                                            engravingPosition.PositionInfo.EngravingSlotNumber == DomainObjects.ControlStation.FaceplateEngravingSlotNumberAfterTopPositions);

                if (engravingPositionModelView != null)
                {
                    SelectedFontSize = engravingPositionModelView.EngravingStyleModelView.FontSize;
                    AllowableFontSizeList = engravingPositionModelView.PositionInfo.AllowableFontSizeList;
                    AllowableFontStyle = engravingPositionModelView.PositionInfo.AllowableFontsList;
                    TextAligmentList = engravingPositionModelView.GetSupportedTextAlignments();
                }
            }
        }

        private void UpdateEngravingForPalladiomKeypad()
        {
            // Only the alignment choices are refreshed, and only when a button with a positioned
            // first engraving position is selected.
            if (SelectedKeypadButton != null &&
                SelectedKeypadButton.FirstEngravingPositionModelView != null &&
                SelectedKeypadButton.FirstEngravingPositionModelView.PositionInfo != null)
            {
                TextAligmentList = SelectedKeypadButton.FirstEngravingPositionModelView.GetSupportedTextAlignments();
            }
        }

        private void ApplyNonStandardEngravingOption(UICommunicationEventArgs args)
        {
            // The event is ignored unless the selected device is a Palladiom keypad.
            if (selectedControlStationDevice != null && selectedControlStationDevice.IsPalladiomKeypad)
            {
                UpdateEngravingForPalladiomKeypad();
            }
        }

        #endregion

        private void OnEngravingDataLost(UICommunicationEventArgs args)
        {
            // Avoid multi times pop-up.
            if (!hasShownEngravingErrorPopup)
            {
                // The error is shown through the application dispatcher via RunOnUIThread. The
                // flag is set right after scheduling, so any further data-loss events are ignored
                // even before the dialog appears.
                UtilityFunctions.RunOnUIThread(System.Windows.Application.Current?.Dispatcher, () =>
                {
                    ServiceLocator.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(VisualIdStrings.EngraveingChangbeErrorPopUp));
                });

                hasShownEngravingErrorPopup= true;
            }
        }
    }
}
