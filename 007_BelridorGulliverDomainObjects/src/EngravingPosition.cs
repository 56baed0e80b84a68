/*
 * Models one engraving spot on a keypad button, device or faceplate: its two text lines, an
 * optional icon, icon and content placement, and a shared engraving style. Every property write
 * goes through SetPropertyInternal, which first runs the business rules registered in the static
 * constructor, then updates the field, notifies the parent device or control station and
 * recalculates the engraved state. A button engraving option (text, icon, both, large icon, none)
 * is either derived lazily from the content or chosen by the user, and choosing one rewrites the
 * content to match through the SetDefault and Clear helpers. Instances are loaded from the project
 * database through a cache, resolve their position info and parent lazily, and are written back
 * with both text lines joined by a newline. Copying one position onto another first snapshots the
 * target, then applies the source, and restores the snapshot if validation rejects any value.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Belridor.Gulliver.Engraving;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using System.Windows.Media;
    using System.Windows;
    using Microsoft.Extensions.Logging;

#pragma warning disable SA1600 // Elements should be documented
    /// <summary>
    /// Domain Object that defines EngravingPosition object.
    /// </summary>
    [BelridorLogging]
    public class EngravingPosition : ProjectDomainObjectBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Shared rendering constants for measuring or drawing engraving text and icons; all are
        /// read-only and shared by every instance.
        /// </summary>
        public const double IconWidth = 20;
        public static readonly FontStretch FontStretch = FontStretches.Normal;
        public static readonly FontWeight FontWeight = FontWeights.Regular;
        public static readonly FontStyle FontStyle = FontStyles.Normal;
        /// <summary>
        /// new FlowDirection() yields the enum's default value, so layout uses that default
        /// direction.
        /// </summary>
        public static readonly FlowDirection FlowDirection = new FlowDirection();
        public static readonly Brush Brush = Brushes.Black;

        /// <summary>
        /// Null means the option has not been derived yet; the ButtonEngravingOption getter fills
        /// it from the current text and icon on first read.
        /// </summary>
        private ButtonEngravingOption? buttonEngravingOption;
        /// <summary>
        /// Set directly by the constructor that receives it; after a database load it is resolved
        /// lazily from engravingPositionInfoID by the PositionInfo getter.
        /// </summary>
        private EngravingPositionInfo positionInfo = null;
        /// <summary>
        /// Database key kept until PositionInfo is first read, so loading a row does not also fetch
        /// its position info.
        /// </summary>
        private uint? engravingPositionInfoID;
        /// <summary>
        /// Null text fields read back as empty strings through Text and Text2, which also replace
        /// the null in the field.
        /// </summary>
        private string text = null;
        private string text2 = null;
        private char? iconCharacter;
        private string iconText = string.Empty;
        private EngravingIconPosition iconPosition;
        private EngravingStyle engravingStyle;
        /// <summary>
        /// While true, Text, Text2 and IconCharacter changes skip the parent device's
        /// UpdateAppliedEngraving call; ApplyEngravingSuggestion sets it around its batch of
        /// writes.
        /// </summary>
        private bool suppressEngravingUpdation;
        /// <summary>
        /// Separator between the two stored text lines; GetTextvalue and SetTextValue use the same
        /// newline character.
        /// </summary>
        internal const string NewLineSeparator = "\n";
        /// <summary>
        /// Default first line written by SetDefaultText; UserEngravedText treats it, trimmed and
        /// compared case-insensitively, as no user text.
        /// </summary>
        private readonly string AddTextString = "Add Text";

        private EngravingContentPosition contentPosition;

        /// <summary>
        /// Allowed character classes: word characters, punctuation, whitespace and symbols; public
        /// so other rules can build the same set.
        /// </summary>
        public const string PrintableCharsCommonPattern = "\\w\\p{P}\\s\\p{S}";
        /// <summary>
        /// Anchored to the whole string and using *, so an empty string passes, while a single
        /// character outside the classes, such as a control character, fails the whole value.
        /// </summary>
        private static string PrintableCharsPattern = string.Format("^[{0}]*$", PrintableCharsCommonPattern);
        /// <summary>
        /// Built once on first use by ValidContentPositionsList and shared by all instances.
        /// </summary>
        private static IDictionary<ButtonEngravingOption, IEnumerable<EngravingContentPosition>> EngravingOptionToContentPositionListMap;

        /// <summary>
        /// Registers rules keyed by this type and a property name string; the strings must match
        /// the names passed to SetPropertyInternal and PreValidate for the rules to apply.
        /// </summary>
        static EngravingPosition()
        {
            StringValidationRules.Create(
                typeof(EngravingPosition),
                "Text",
                I18NStringKey.BusRuleErrorEngravingTextInvalid,
                PrintableCharsPattern);
            // Length rules on Text, IconText and Text2; SetTextOfCorrectLength and
            // ResetEngravingAccordingToButtonEngravingOption react to TextTooLongError from
            // PreValidate by trimming or by falling back.
            EngravingTextLengthRule.Create(
                typeof(EngravingPosition),
                "Text",
                I18NStringKey.BusRuleErrorEngravingTextTooLong);
            EngravingTextLengthRule.Create(
                typeof(EngravingPosition),
                "IconText",
                I18NStringKey.BusRuleErrorEngravingTextTooLong);
            StringValidationRules.Create(
                typeof(EngravingPosition),
                "Text2",
                I18NStringKey.BusRuleErrorEngravingTextInvalid,
                PrintableCharsPattern);
            EngravingTextLengthRule.Create(
                typeof(EngravingPosition),
                "Text2",
                I18NStringKey.BusRuleErrorEngravingTextTooLong);
            // IconCharacter is checked by the length rule too, but reports the invalid-icon
            // message.
            EngravingTextLengthRule.Create(
                typeof(EngravingPosition),
                "IconCharacter",
                I18NStringKey.BusRuleErrorIconCharacterInvalid);
            // IconPosition must be one discrete flag value; FontSize, Font and FontAlignment must
            // be among their allowable values.
            FlagEnumHasDiscreteValueRule.Create(typeof(EngravingPosition), "IconPosition", I18NStringKey.BusRuleErrorValueFromDiscreteSetRequired, "IconPosition");
            AllowableValuesContainsValueRule.Create(typeof(EngravingPosition), "FontSize", I18NStringKey.BusRuleErrorValueNotContainedInAllowableValues);
            AllowableValuesContainsValueRule.Create(typeof(EngravingPosition), "Font", I18NStringKey.BusRuleErrorValueNotContainedInAllowableValues);
            AllowableValuesContainsValueRule.Create(typeof(EngravingPosition), "FontAlignment", I18NStringKey.BusRuleErrorValueNotContainedInAllowableValues);
            // Engraving Icon rule.
            EngravingIconEmptyRule.Create(typeof(EngravingPosition), "IconCharacter", I18NStringKey.BusRuleErrorForEmptyWhenTextIsEmpty);

            // Engraving text rule.
            EngravingTextEmptyRule.Create(typeof(EngravingPosition), "Text", I18NStringKey.BusRuleErrorForEmptyWhenTextIsEmpty);
            // The empty-when-text-is-empty rules on IconCharacter, Text and Text2 share one
            // message.
            EngravingTextEmptyRule.Create(typeof(EngravingPosition), "Text2", I18NStringKey.BusRuleErrorForEmptyWhenTextIsEmpty);

            // FontAlignment rule.
            AllowableCombinationOfFontAlignmentAndEngravingType.Create(typeof(EngravingPosition), "IconCharacter", I18NStringKey.LayoutErrorFontAlignmentNotSupportedOnIcon);
            // The alignment-combination rule is attached to every property that changes what is
            // engraved, so a change to text, icon or button option can each be rejected when the
            // current font alignment does not fit the result.
            AllowableCombinationOfFontAlignmentAndEngravingType.Create(typeof(EngravingPosition), "Text", I18NStringKey.LayoutErrorFontAlignmentNotSupportedOnIcon);
            AllowableCombinationOfFontAlignmentAndEngravingType.Create(typeof(EngravingPosition), "IconText", I18NStringKey.LayoutErrorFontAlignmentNotSupportedOnIcon);
            AllowableCombinationOfFontAlignmentAndEngravingType.Create(typeof(EngravingPosition), "Text2", I18NStringKey.LayoutErrorFontAlignmentNotSupportedOnIcon);
            AllowableCombinationOfFontAlignmentAndEngravingType.Create(typeof(EngravingPosition), "ButtonEngravingOption", I18NStringKey.LayoutErrorFontAlignmentNotSupportedOnIcon);
            // Uniqueness rule on Text only; Text2 has none.
            UniqueEngravingTextRule.Create(typeof(EngravingPosition), "Text", I18NStringKey.BusRuleErrorEngravingTextInNotUnique);
        }

        #region Constructors

        /// <summary>
        /// Used only by FetchInternal, which fills the object from a database row afterwards, so no
        /// parent, style or defaults are set here.
        /// </summary>
        private EngravingPosition()
        {
            this.ObjectType = ObjectType.EngravingPosition;
        }

        /// <summary>
        /// positionInfo must be stored before SetEngravingStyle, because the slot number and the
        /// default font size read it; the style must exist before SetDefaultEngraving writes text
        /// through the validated setters.
        /// </summary>
        private EngravingPosition(string name, EngravingPositionInfo positionInfo, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.EngravingPosition, name, belridorParent)
        {
            // A null position info is rejected; the other constructor covers positions without
            // layout info.
            if (positionInfo == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.BusRuleErrorEngravingPositionInfoEmpty);
            }

            this.positionInfo = positionInfo;
            SetEngravingStyle();
            SetDefaultEngraving();
        }

        /// <summary>
        /// Without layout info, PositionInfo is null, EngravingSlotNumber is 0 and
        /// IsDefaultEngravingSupported is true; the text comes from SetUniqueEngravingText instead
        /// of SetDefaultEngraving.
        /// </summary>
        private EngravingPosition(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.EngravingPosition, name, belridorParent)
        {
            SetEngravingStyle();
            SetUniqueEngravingText();
        }
        #endregion

        /// <summary>
        /// Swaps the layout info through the private setter, which marks the object dirty only when
        /// the reference changes.
        /// </summary>
        internal void ChangeEngravingPositionInfo(EngravingPositionInfo engravingPositionInfo)
        {
            this.PositionInfo = engravingPositionInfo;
        }

        #region Properties

        /// <summary>
        /// Reading never returns an unset value: a null field is first derived from the current
        /// text and icon.
        /// </summary>
        public ButtonEngravingOption ButtonEngravingOption
        {
            get
            {
                if (this.buttonEngravingOption == null)
                {
                   this.SetButtonEngravingOption();
                }

                return buttonEngravingOption.Value;
            }

            // Setting runs pre-validation and then rewrites text and icon to match the chosen
            // option through ChangeButtonEngravingOption.
            set
            {
                this.SetPropertyInternal(nameof(this.ButtonEngravingOption), value);
            }
        }
        
        /// <summary>
        /// True only for the three keypad families with selectable button engraving options (one of
        /// them also gated by the personalised-engraving feature flag) whose model is not a
        /// standard-engraving model; false when there is no parent device.
        /// </summary>
        public bool IsButtonEngravingOptionsValid
        {
            get
            {
                if (this.ParentControlStationDevice != null && (this.ParentControlStationDevice.IsPalladiomKeypad || 
                    this.ParentControlStationDevice.IsGrafikTHybridKeypad || 
                    (this.ParentControlStationDevice.IsSunnataOrViertiKeypads && FeatureFlagType.SunnataViertiPersonalisedEngraving.IsFeatureFlagEnabled())))
                {
                    return !this.ParentControlStationDevice.ModelInfo.IsStandardEngravingPalladiomKeypad();
                }

                return false;
            }
        }

        /// <summary>
        /// Nearest ancestor that is a ControlStationDevice, or null when there is none.
        /// </summary>
        private ControlStationDevice ParentControlStationDevice
        {
            get
            {
                return this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
            }
        }

        /// <summary>
        /// Nearest KeypadButton ancestor, or null when there is none.
        /// </summary>
        private KeypadButton KeypadButton
        {
            get
            {
                return GetAncestorObject(ObjectType.Button) as KeypadButton;
            }
        }

        /// <summary>
        /// Gets the engraving position info.
        /// </summary>
        public EngravingPositionInfo PositionInfo
        {
            // Lazy load happens only when no info is held and a database key exists. Faceplate
            // info is fetched when the style is a faceplate style or when the direct parent is a
            // control station that supports faceplate engraving below buttons; otherwise plain
            // button info is fetched.
            get
            {
                if (this.positionInfo == null && this.engravingPositionInfoID != null)
                {
                    // Only the direct parent is checked here, unlike SetEngravingStyle, which
                    // looks up the ancestor control station.
                    ControlStation parentControlStation = this.BelridorParent as ControlStation;
                    if (this.EngravingStyle != null &&
                        (this.EngravingStyle.EngravingStyleType == EngravingStyleType.FaceplateEngraving 
                            || (parentControlStation != null && parentControlStation.IsFaceplateEngravingBelowButtonSupported)))
                    {
                        this.positionInfo = FaceplateEngravingPositionInfo.Fetch((uint)engravingPositionInfoID);
                    }
                    else
                    {
                        this.positionInfo = EngravingPositionInfo.Fetch((uint)engravingPositionInfoID);
                    }
                }

                return this.positionInfo;
            }

            // Reference comparison; assigning the same info does nothing, so there is no dirty
            // mark and no notification.
            private set
            {
                if (this.positionInfo != value)
                {
                    this.positionInfo = value;
                    this.RaisePropertyChangeAndMarkDirty("PositionInfo");
                }
            }
        }

        /// <summary>
        /// Gets the EngravingPosition text value.
        /// </summary>
        public string Text
        {
            // Never returns null; the first read turns a null field into an empty string without
            // raising a change.
            get
            {
                if (this.text == null)
                {
                    this.text = string.Empty;
                }

                return this.text;
            }

            // Goes through SetPropertyInternal, so validation may throw PreValidationException
            // before anything changes; HasTextEngraving is announced again because it depends on
            // both lines.
            set
            {
                this.SetProperty(nameof(this.Text), value);
                this.OnPropertyChanged(nameof(this.HasTextEngraving));
            }
        }
        
        /// <summary>
        /// Text with the default line removed: on option-enabled keypads, "Add Text" in any case
        /// and with surrounding spaces counts as empty. Example: " add text " gives an empty
        /// string, while "Kitchen" is returned unchanged.
        /// </summary>
        public string UserEngravedText
        {
            get
            {
                if (this.IsButtonEngravingOptionsValid && this.AddTextString.Equals(this.Text.Trim(), StringComparison.CurrentCultureIgnoreCase))
                {
                    return string.Empty;
                }

                return this.Text;
            }
        }

        /// <summary>
        /// Gets the EngravingPosition second line text value.
        /// </summary>
        public string Text2
        {
            get
            {
                if (this.text2 == null)
                {
                    this.text2 = string.Empty;
                }

                return this.text2;
            }

            set
            {
                this.SetProperty(nameof(this.Text2), value);
                this.OnPropertyChanged(nameof(this.HasTextEngraving));
            }
        }

        /// <summary>
        /// Joins the user line and Text2 with one space and skips empty parts. Example: "Kitchen"
        /// and "Lights" give "Kitchen Lights"; default text with Text2 "On" gives "On"; both empty
        /// give an empty string.
        /// </summary>
        public string CompleteUserEngravedText
        {
            get
            {
                string text = string.Empty;

                if (string.IsNullOrEmpty(this.UserEngravedText) && !string.IsNullOrEmpty(this.Text2))
                {
                    text = string.Format("{0}", this.Text2);
                }
                else if (!string.IsNullOrEmpty(this.UserEngravedText) && string.IsNullOrEmpty(this.Text2))
                {
                    text = string.Format("{0}", this.UserEngravedText);
                }
                else if (!string.IsNullOrEmpty(this.UserEngravedText) && !string.IsNullOrEmpty(this.Text2))
                {
                    text = string.Format("{0} {1}", this.UserEngravedText, this.Text2);
                }

                return text;
            }
        }

        /// <summary>
        /// Null means no icon; HasIconEngraving and the option derivation both depend on that.
        /// </summary>
        public char? IconCharacter
        {
            get
            {
                return this.iconCharacter;
            }

            set
            {
                this.SetProperty(nameof(this.IconCharacter), value);
            }
        }

        /// <summary>
        /// Unlike Text, this can hold null: database loads and ClearIconEngraving both can set it
        /// to null.
        /// </summary>
        public string IconText
        {
            get
            {
                return this.iconText;
            }

            set
            {
                this.SetProperty(nameof(this.IconText), value);
            }
        }

        public EngravingIconPosition IconPosition
        {
            get
            {
                return this.iconPosition;
            }

            set
            {
                this.SetProperty(nameof(this.IconPosition), value);
            }
        }

        /// <summary>
        /// Usually the same instance as the parent device's or control station's style (see
        /// SetEngravingStyle), so writing its properties affects every position that uses it.
        /// </summary>
        public EngravingStyle EngravingStyle
        {
            get
            {
                return this.engravingStyle;
            }

            set
            {
                this.SetProperty(nameof(this.EngravingStyle), value);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Treats default text as not engraved, unlike IsEngraved.
        /// </summary>
        public bool IsUserEngraved
        {
            get
            {
                return this.HasUserEngravedText || this.HasIconEngraving;
            }
        }

        /// <summary>
        /// Like IsUserEngraved, but an icon only counts when it differs from the family default
        /// returned by GetDefaultIcon; a default icon alone gives false.
        /// </summary>
        public bool HasUserUpdateEngravings
        {
            get
            {
                return this.HasUserEngravedText || (this.IconCharacter != null && this.IconCharacter != this.GetDefaultIcon());
            }
        }

        public bool IsEngraved
        {
            get
            {
                return this.HasTextEngraving || this.HasIconEngraving;
            }
        }

        /// <summary>
        /// Uses the raw lines, default text included.
        /// </summary>
        public bool HasTextEngraving
        {
            get
            {
                return !string.IsNullOrEmpty(this.Text) || !string.IsNullOrEmpty(this.Text2);
            }
        }

        public bool HasUserEngravedText
        {
            get
            {
                // True for a first line that is not the default text, or for any second line.
                return !string.IsNullOrEmpty(this.UserEngravedText) || !string.IsNullOrEmpty(this.Text2);
            }
        }

        public bool HasIconEngraving
        {
            get
            {
                return this.IconCharacter != null;
            }
        }

        /// <summary>
        /// Without default-engraving support, any text or icon counts as a change. With it, only a
        /// Text that differs from the parent's name counts, compared case-sensitively, so icon
        /// changes are ignored. Example: parent "Button 1" with Text "button 1" counts as changed.
        /// </summary>
        public bool IsDefaultEngravingChanged
        {
            get
            {
                bool isTextEngraved = false;
                if (!this.IsDefaultEngravingSupported)
                {
                    isTextEngraved = this.IsEngraved;
                }
                else if (!this.Text.Equals(this.BelridorParent.Name))
                {
                    isTextEngraved = true;
                }

                return isTextEngraved;
             }
        }

        /// <summary>
        /// True when there is no position info at all; otherwise the parent device decides, and a
        /// missing device gives false.
        /// </summary>
        public bool IsDefaultEngravingSupported
        {
            get
            {
                bool isDefaultEngravingSupported = (this.PositionInfo == null);

                if (!isDefaultEngravingSupported)
                {
                    ControlStationDevice parentControlStationDevice = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                    isDefaultEngravingSupported = parentControlStationDevice != null && parentControlStationDevice.IsDefaultEngravingSupported;
                }

                return isDefaultEngravingSupported;
            }
        }

        /// <summary>
        /// Returns TRUE only if the current button in V4K is PICO Raise or Lower button.
        /// </summary>
        public bool IsPicoRaiseLowerButton
        {
            // Also true whenever PositionInfo is null, whatever the parent type.
            get
            {
                ////Note PositionInfo will be null for PICO engraving positions. Also the current button type can be validated from the belridorParent itself.
                return this.PositionInfo == null || ((this.BelridorParent is KeypadButton) && (((KeypadButton)this.BelridorParent).PhysicalButtonType == PhysicalButtonType.Raise || ((KeypadButton)this.BelridorParent).PhysicalButtonType == PhysicalButtonType.Lower));
            }
        }

        public bool IsRadioRA2MainRepeaterButton
        {
            get
            {
                // Delegates to the direct parent button; false for any other parent.
                return this.BelridorParent is KeypadButton keypadButton && keypadButton.IsRadioRA2MainRepeaterButton;
            }
        }

        /// <summary>
        /// Gets the index of the engraving position within the device, if there is a device parent or the control station otherwise.
        /// </summary>
        /// <remarks>
        /// A device is where we make the distinction between entities of a controlstation, 
        /// i.e., KeypadDevice or ContactClosureInputDevice.
        /// </remarks>
        public uint EngravingSlotNumber
        {
            // Slot numbers are unique per device. A ganged device offsets the slot by gang
            // position times its largest position slot; a hybrid-keypad grandparent then replaces
            // the whole value. Example: gang 2, largest slot 5 and own slot 3 give 2*5+3 = 13; for
            // a hybrid grandparent at gang 1 with 4 buttons and own slot 2, (1+1)*1000 + 4*100 + 2
            // = 2402. Returns 0 without position info.
            get
            {
                uint slotNumber = 0;

                if (this.PositionInfo != null)
                {
                    //// Keypad/Sensor button gang switch orders
                    ControlStationDevice controlStationDevice = this.BelridorParent as ControlStationDevice;
                    if (controlStationDevice != null && controlStationDevice.GangPosition > 0)
                    {
                        // Precondition: every engraving position of the device has position info,
                        // since Max reads each one.
                        slotNumber = controlStationDevice.GangPosition * controlStationDevice.ObservableEngravingPositions.Max(em => em.PositionInfo.EngravingSlotNumber);
                    }
                    

                    slotNumber += this.PositionInfo.EngravingSlotNumber;

                    // The hybrid check uses the grandparent, that is, positions on buttons, while
                    // the gang offset above uses the direct parent, that is, positions on devices.
                    controlStationDevice = this.BelridorParent.BelridorParent as ControlStationDevice;

                    if(controlStationDevice != null && controlStationDevice.IsGrafikTHybridKeypad)
                    {
                        slotNumber = (uint)((controlStationDevice.GangPosition + 1) * 1000
                                            + ((controlStationDevice.ChildButtons.Count() * 100)) + (this.PositionInfo.EngravingSlotNumber));
                    }
                }

                return slotNumber;
            }
        }

        /// <summary>
        /// Icons are offered only where the button does not use alias text.
        /// </summary>
        public bool IsIconEngravingSupported 
        { 
            get 
            { 
                return !this.IsAliasTextSupported; 
            } 
        }

        /// <summary>
        /// True only for positions on a keypad button that reports alias text support.
        /// </summary>
        internal bool IsAliasTextSupported
        {
            get
            {
                bool isAliasTextSupported = false;
                if (this.KeypadButton != null && this.KeypadButton.IsAliasTextSupported)
                {
                    isAliasTextSupported = true;
                }

                return isAliasTextSupported;
            }
        }

        /// <summary>
        /// Gets the Engraving Content Position.
        /// </summary>
        public EngravingContentPosition ContentPosition
        {
            get
            {
                return this.contentPosition;
            }

            set
            {
                this.SetProperty(nameof(this.ContentPosition), value);
            }
        }

        /// <summary>
        /// Gets the valid content positions list.
        /// </summary>
        public IEnumerable<EngravingContentPosition> ValidContentPositionsList
        {
            get
            {
                // Starts as a one-element array holding the enum's default value; every case
                // outside the mapped families and options gets this array.
                IEnumerable<EngravingContentPosition> validPositionList = new EngravingContentPosition[1];

                if (this.ParentControlStationDevice.IsPalladiomKeypadWithAdvancedEngraving())
                {
                    if (EngravingOptionToContentPositionListMap == null)
                    {
                        InitializeButtonEngravingOptionToEngravingContentPositionListMap();
                    }

                    // When Text2 is set together with TextAndIcon, Middle is not allowed, so the
                    // default one-element array is returned instead of the mapped list. Example:
                    // Icon maps to Below, Middle and Top.
                    if (EngravingOptionToContentPositionListMap.ContainsKey(this.ButtonEngravingOption) && !this.IsMiddlePositionInvalid())
                    {
                        validPositionList = EngravingOptionToContentPositionListMap[this.ButtonEngravingOption];
                    }
                }

                return validPositionList;
            }
        }

        /// <summary>
        /// Deleted ids return null. Cached instances are reused so that each id maps to one object.
        /// Otherwise a new object is loaded from the supplied reader row or, when there is no
        /// reader, by its own query.
        /// </summary>
        private static EngravingPosition FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Do not fetch the object if it is deleted
            if (DeleteManager.IsContained(ObjectType.EngravingPosition, id))
            {
                return null;
            }

            EngravingPosition engravingPosition = Cache.GetCache().Get(ObjectType.EngravingPosition, id) as EngravingPosition;

            if (engravingPosition == null)
            {
                engravingPosition = new EngravingPosition();
                if (reader == null)
                {
                    engravingPosition.DBFetch(id);
                }
                else
                {
                    engravingPosition.InitializeFromDatabase(reader);
                }
            }

            return DomainObjectBase.ValidateAndReturn(engravingPosition);
        }

        /// <summary>
        /// Picks which shared style this position uses. Positions directly under a control station
        /// use its main style when faceplate-below-button engraving is supported and the slot is at
        /// or past FaceplateEngravingSlotNumberAfterTopPositions, and the faceplate style
        /// otherwise. Positions below a device take the device's style and then its default font
        /// size and font.
        /// </summary>
        private void SetEngravingStyle()
        {
            ControlStation parentControlStation = this.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
            if (parentControlStation != null)
            {
                if(this.BelridorParent is ControlStation)
                {
                    // EngravingSlotNumber needs PositionInfo, which is why the constructor stores
                    // it first.
                    if (parentControlStation.IsFaceplateEngravingBelowButtonSupported && this.EngravingSlotNumber >= ControlStation.FaceplateEngravingSlotNumberAfterTopPositions)
                    {
                        this.EngravingStyle = parentControlStation.EngravingStyle;
                    }
                    else
                    {
                        this.EngravingStyle = parentControlStation.FaceplateEngravingStyle;
                    }
                }
                else
                {
                    // Precondition: a ControlStationDevice ancestor exists whenever the position
                    // is not directly under the control station.
                    ControlStationDevice parentControlStationDevice = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                    this.EngravingStyle = parentControlStationDevice.EngravingStyle;
                    this.SetDefaultFontSizeAndType();
                }
            }
        }

        /// <summary>
        /// Factory entry points, since the constructors are private.
        /// </summary>
        internal static EngravingPosition Create(string name, EngravingPositionInfo engravingInfo, ProjectDomainObjectBase belridorParent)
        {
            return new EngravingPosition(name, engravingInfo, belridorParent);
        }

        internal static EngravingPosition Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new EngravingPosition(name, belridorParent);
        }

        /// <summary>
        /// Used by bulk loads: the row is parsed into a new object only when the id is neither
        /// deleted nor already cached.
        /// </summary>
        internal static EngravingPosition CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return EngravingPosition.FetchInternal(GetEngravingPositionIDFromReader(reader), reader);
        }

        public static EngravingPosition Fetch(uint id)
        {
            return EngravingPosition.FetchInternal(id, null);
        }

        public static uint GetEngravingPositionIDFromReader(IBelridorDataReader reader)
        {
            // The column must be non-null; .Value throws on a null id.
            return reader.GetUInt32("EngravingPositionID").Value;
        }

        /// <summary>
        /// Applies engraving data received from the engraving service; with no alias lines nothing
        /// changes. The lines are written to the fields directly, so they skip pre-validation and
        /// the side effects in SetPropertyInternal, and only a change notification is raised; a
        /// third line and beyond are ignored.
        /// </summary>
        public void InitializeFromEngravingDownloadedData(EngravingDownloadedData engravingData)
        {
            int engravingLinesCount = engravingData.AliasText.Count();

            if(engravingLinesCount > 0)
            {
                this.text = engravingData.AliasText.ElementAt(0);
                this.OnPropertyChanged(nameof(this.Text));
                if (engravingLinesCount > 1)
                {
                    // With a single downloaded line, the existing Text2 is kept.
                    this.text2 = engravingData.AliasText.ElementAt(1);
                    this.OnPropertyChanged(nameof(this.Text2));
                }

                // A positive font size that differs from this position's style is pushed to every
                // engraving position on every button of the device, so the whole keypad uses one
                // size.
                if(this.ParentControlStationDevice != null && engravingData.FontSize > 0 && engravingData.FontSize != this.EngravingStyle.FontSize)
                {
                    try
                    {
                        foreach (EngravingPosition engravingPosition in this.ParentControlStationDevice.ObservableButtons.SelectMany(btn => btn.GetEngravingPositions()))
                        {
                            engravingPosition.EngravingStyle.FontSize = engravingData.FontSize;
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        // A rejected size stops the loop; positions already updated keep the new
                        // size, and the error is only logged.
                        Log.LogError(ex ,"Failed to set font size from engraving service.");
                    }
                }

                (EngravingContentPosition contentPosition, EngravingJustifications fontAlignment) = 
                    GetContentPositionFromString(engravingData.HorizontalAlignment, 
                    engravingData.VerticalAlignment);
                
                // The content position goes through the validated setter and can throw; the
                // alignment is written straight into the shared style.
                this.ContentPosition = contentPosition;
                EngravingStyle.FontAlignment = fontAlignment;
            }
        }
        #endregion

        #region Compile

        /// <summary>
        /// Runs the sel_EngravingPosition query for one id; if no row comes back, the object stays
        /// empty.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EngravingPosition"))
            {
                provider.Add("@InpEngravingPositionID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Fills every field from one row with SuppressEvent set, so no change events fire during
        /// the load. It then marks the object as not new, makes sure it has an Xid and adds it to
        /// the cache that FetchInternal checks.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;

            this.id = GetEngravingPositionIDFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);
            
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            // Only the key is kept; PositionInfo resolves it on first read.
            this.engravingPositionInfoID = reader.GetUInt32("EngravingPositionInfoID");

            string textValue = reader.GetString("Text");

            // Stored text holds both lines separated by a newline; see SetTextValue.
            SetTextValue(textValue);

            this.sortOrder = reader.GetNotNullInt32("SortOrder");
      
            // A null column gives a null icon, that is, no icon engraving.
            this.iconCharacter = (char?)reader.GetUInt32("IconCharacter");
            this.iconText = reader.GetString("IconText");
            this.iconPosition =  (EngravingIconPosition)reader.GetUInt32("IconPosition");

            //// Contentposition
            this.contentPosition = (EngravingContentPosition)reader.GetUInt16("ContentPosition");

            //// Parent
            ObjectType parentType = (ObjectType)reader.GetUInt16("ParentDeviceType");
            // The parent must be set before the option check below, because
            // IsButtonEngravingOptionsValid walks the ancestors.
            this.SetParent(parentType, reader.GetUInt32("ParentDeviceID"));

            // Precondition: a style id is always stored; Value throws on null.
            this.engravingStyle = EngravingStyle.Fetch(reader.GetUInt32("EngravingStyleId").Value);

            this.buttonEngravingOption = (ButtonEngravingOption)reader.GetByte("ButtonEngravingOption");

            // On option-enabled keypads a stored Null becomes the unset state, so the getter
            // derives the option from the loaded text and icon on first read.
            if (this.IsButtonEngravingOptionsValid && this.buttonEngravingOption == ButtonEngravingOption.Null)
            {
                this.buttonEngravingOption = null;
            }

            this.MarkOld();

            this.xid = reader.GetString("Xid");
            // Rows without an Xid get one generated here.
            if (this.xid == null)
            {
                this.generateXID(true);
            }    

            // Cached before events are enabled again, so later fetches of this id return this
            // instance.
            Cache.GetCache().Add(this);

            this.SuppressEvent = false;
        }

        /// <summary>
        /// Deleting a position removes no other objects.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Implementation of Copy for EngravingPosition. Copies values from this object to target.
        /// </summary>
        /// <param name="target">EngravingPosition where values are to be copied into</param>
        /// <returns>Nothing</returns>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            EngravingPosition targetEngravingPosition = (EngravingPosition)target;

            ControlStationDevice controlStationDevice = targetEngravingPosition.KeypadButton?.BelridorParent as ControlStationDevice;
            // Targets whose device class reports IsPStoreEngravingSupported are skipped entirely,
            // and the target is left untouched.
            if (controlStationDevice != null && controlStationDevice.DeviceClassType.IsPStoreEngravingSupported())
            {
                return;
            }
            // Snapshot of the target, restored in the catch block if any validated write fails, so
            // the copy of these fields is all or nothing.
            string copyText = targetEngravingPosition.Text;
            string copyText2 = targetEngravingPosition.Text2;
            char? copyIconCharacter = targetEngravingPosition.IconCharacter;
            string copyIconText = targetEngravingPosition.IconText;
            ButtonEngravingOption copyButtonEngravingOption = targetEngravingPosition.ButtonEngravingOption;
            EngravingIconPosition copyIconPosition = targetEngravingPosition.IconPosition;

            try
            {
                // Set to Null first so that the old option's constraints do not reject the
                // incoming text or icon; the final option is set at the end.
                targetEngravingPosition.ButtonEngravingOption = ButtonEngravingOption.Null;

                // Alias-text targets keep their text lines until the source text is applied below.
                if (!targetEngravingPosition.IsAliasTextSupported)
                {
                    targetEngravingPosition.Text = string.Empty;
                    targetEngravingPosition.Text2 = string.Empty;
                }

                ControlStationDevice parentDevice = targetEngravingPosition.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                
                // Icons are copied only to non-dynamic buttons that allow icons; other targets
                // keep their own icon.
                if (!(targetEngravingPosition.BelridorParent is DynamicKeypadButton) && targetEngravingPosition.IsIconEngravingSupported)
                {
                    //// clears value prior. So that MVVM actually takes it in a dictionary.
                    targetEngravingPosition.IconCharacter = null;
                    targetEngravingPosition.IconCharacter = this.IconCharacter;
                    targetEngravingPosition.IconText = null;
                    targetEngravingPosition.IconText = this.IconText;
                    targetEngravingPosition.IconPosition = this.IconPosition;
                }

                targetEngravingPosition.Text = this.Text;

                // The second line is copied only when the target's device supports multiline
                // engraving; otherwise Text2 stays as cleared above, or unchanged for alias-text
                // targets.
                if (parentDevice != null && parentDevice.IsMultilineEngravingSupported)
                {
                    targetEngravingPosition.Text2 = this.Text2;
                }

                // A large icon is copied only when the target supports it; in every other case the
                // option is derived from the target's new content.
                if (targetEngravingPosition.IsButtonEngravingOptionsValid)
                {
                    if (this.ButtonEngravingOption == ButtonEngravingOption.LargeIcon && this.DoesSupportLargeIconEngraving(targetEngravingPosition))
                    {
                        targetEngravingPosition.ButtonEngravingOption = this.ButtonEngravingOption;
                    }
                    else
                    {
                        targetEngravingPosition.SetButtonEngravingOption();
                    }
                }

                if (parentDevice?.IsPalladiomKeypad == true)
                {
                    // The content position is copied only within that keypad family.
                    targetEngravingPosition.ContentPosition = this.ContentPosition;
                }
            }
            catch (PreValidationException)
            {
                // The restore writes also run through validation; the caught exception is then
                // rethrown.
                targetEngravingPosition.Text = copyText;
                targetEngravingPosition.Text2 = copyText2;
                targetEngravingPosition.IconCharacter = copyIconCharacter;
                targetEngravingPosition.IconText = copyIconText;
                targetEngravingPosition.IconPosition = copyIconPosition;
                targetEngravingPosition.ButtonEngravingOption = copyButtonEngravingOption;
                throw;
            }

            // Runs only after a successful copy, and pushes the target button's first-line text to
            // the matching faceplate position.
            CopyButtonEngravingToFaceplate(targetEngravingPosition);
        }

        private bool DoesSupportLargeIconEngraving(EngravingPosition targetEngravingPosition)
        {
            // Large icons are refused only when the target's grandparent device is a hybrid
            // keypad; the target must sit two levels below a ControlStationDevice.
            return !((targetEngravingPosition.BelridorParent.BelridorParent as ControlStationDevice).IsGrafikTHybridKeypad);
        }

        /// <summary>
        /// Implementation of IsCloneOfInternal for EngravingPosition.
        /// </summary>
        /// <returns>True if clone</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // Compares the icon, icon text, icon position, both text lines and the style; the
            // button option and content position are not compared.
            EngravingPosition cloneEngravingPosition = (EngravingPosition)cloneDomainObject;

            if (cloneEngravingPosition.IconCharacter != this.IconCharacter ||
                cloneEngravingPosition.IconText != this.IconText ||
                cloneEngravingPosition.IconPosition != this.IconPosition ||
                cloneEngravingPosition.Text != this.Text ||
                cloneEngravingPosition.Text2 != this.Text2 ||
                !this.EngravingStyle.IsCloneOf(cloneEngravingPosition.EngravingStyle))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        ///  Perform any pre-validation actions and then set Engraving Position's property value
        /// </summary>
        /// <param name="propertyName">identifier for property that value is being set on</param>
        /// <param name="propertyValue">New value to be set</param>
        /// <returns>Value of property before new value was set</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Runs all rules for this property first; a PreValidationException leaves every field
            // untouched, which the callers' rollback and trimming loops depend on.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            
            switch (propertyName)
            {
                case "Text":
                {
                    // Returned whether or not the value changes, so the caller always gets the
                    // previous text.
                    object oldValue = this.Text;
                    
                    if (this.Text != (string)propertyValue)
                    {
                        // The field is written before others are notified, so handlers that read
                        // Text see the new value.
                        this.text = (string)propertyValue;
                        var parentControlStation = this.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
                        // Unless suppressed, faceplate-style positions refresh the control
                        // station's custom faceplate model number, and all others refresh the
                        // parent device's applied engraving.
                        if (!this.suppressEngravingUpdation)
                        {
                            if(this.EngravingStyle != null && this.EngravingStyle.EngravingStyleType == EngravingStyleType.FaceplateEngraving)
                            {
                                if (parentControlStation != null)
                                {
                                    parentControlStation.RaisePropertyChangeAndMarkDirty("CustomFaceplateModelNumber");
                                }
                            }
                            else
                            {
                                ControlStationDevice parentDevice = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                                if (parentDevice != null)
                                {
                                    parentDevice.UpdateAppliedEngraving();
                                }
                            }
                        }
                        // Mirrors faceplate text to the matching keypad button; this only acts
                        // when the direct parent is a control station.
                        CopyFaceplateEngravingToKeypadButton();
                        RaisePropertyChangeAndMarkDirty("Text");
                        // Faceplate-style positions, and any position under a control station that
                        // holds a hybrid keypad, recalculate the faceplate engraved state; all
                        // others recalculate the device engraved state.
                        if ((this.EngravingStyle != null && this.EngravingStyle.EngravingStyleType == EngravingStyleType.FaceplateEngraving) ||
                            (parentControlStation != null && parentControlStation.ObservableControlStationDevices.Any(device => device.IsGrafikTHybridKeypad)))
                        {
                            this.UpdateEngravingStatusForParentCSIfFaceplateEngravingIsComplete();
                        }
                        else
                        {
                            this.UpdateEngravingStatusForParentCSIfEngravingIsComplete();
                        }
                    }

                    // CompleteText is announced even when the value is unchanged.
                    this.OnPropertyChanged("CompleteText");

                    return oldValue;
                }

                case "Text2":
                {
                    object oldValue = this.Text2;

                    if (this.Text2 != (string)propertyValue)
                    {
                        this.text2 = (string)propertyValue;
                        // Text2 notifies the device, but never the control station's faceplate
                        // model number, unlike Text.
                        if (!this.suppressEngravingUpdation && this.ParentControlStationDevice != null)
                        {
                            this.ParentControlStationDevice.UpdateAppliedEngraving();
                        }

                        this.RaisePropertyChangeAndMarkDirty("Text2");
                        if(this.ParentControlStationDevice?.IsGrafikTHybridKeypad == true)
                        {
                            UpdateEngravingStatusForParentCSIfFaceplateEngravingIsComplete();
                        }
                        else
                        {
                            // A second line is not allowed with TextAndIcon at Middle, so the
                            // content position moves to FillContainer; in that branch the engraved
                            // state is not recalculated.
                            if (this.ParentControlStationDevice?.IsPalladiomKeypadWithAdvancedEngraving() == true &&
                                this.IsMiddlePositionInvalid() && this.ContentPosition == EngravingContentPosition.Middle)
                            {
                                this.ContentPosition = EngravingContentPosition.FillContainer;
                            }
                            else
                            {
                                this.UpdateEngravingStatusForParentCSIfEngravingIsComplete();
                            }
                        }
                    }

                    this.OnPropertyChanged("CompleteText");

                    return oldValue;
                }

                case "IconCharacter":
                {
                    object oldValue = this.IconCharacter;

                    // Nullable comparison: null and a character differ, so clearing an icon counts
                    // as a change.
                    if (this.IconCharacter != (char?)propertyValue)
                    {
                        this.iconCharacter = (char?)propertyValue;
                        var parentDevice = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

                        if (!this.suppressEngravingUpdation && parentDevice != null)
                        {
                            parentDevice.UpdateAppliedEngraving();
                        }

                        this.RaisePropertyChangeAndMarkDirty("IconCharacter");
                        if(parentDevice != null && parentDevice.IsGrafikTHybridKeypad)
                        {
                            UpdateEngravingStatusForParentCSIfFaceplateEngravingIsComplete();
                        }
                        else
                        {
                            this.UpdateEngravingStatusForParentCSIfEngravingIsComplete();
                        }
                    }

                    return oldValue;
                }

                case "IconText":
                {
                    object oldValue = this.IconText;

                    if (this.IconText != (string)propertyValue)
                    {
                        this.iconText = (string)propertyValue;

                        this.RaisePropertyChangeAndMarkDirty("IconText");
                    }

                    return oldValue;
                }

                case "IconPosition":
                {
                    object oldValue = this.IconPosition;

                    if (this.IconPosition != (EngravingIconPosition)propertyValue)
                    {
                        this.iconPosition = (EngravingIconPosition)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("IconPosition");
                    }

                    return oldValue;
                }

                case "EngravingStyle":
                {
                    object oldValue = this.EngravingStyle;

                    // Reference comparison of style objects.
                    if (this.EngravingStyle != (EngravingStyle)propertyValue)
                    {
                        this.engravingStyle = (EngravingStyle)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("EngravingStyle");
                    }

                    return oldValue;
                }

                case "ButtonEngravingOption":
                {
                    // Reading the property here can trigger lazy derivation, so oldValue is the
                    // derived option when the field was unset.
                    object oldValue = this.ButtonEngravingOption;
                    ButtonEngravingOption newValue = (ButtonEngravingOption)propertyValue;
                    if (this.ButtonEngravingOption != newValue)
                    {
                        // The field is set before ChangeButtonEngravingOption, so its helpers, and
                        // the option checks they call, see the new option.
                        this.buttonEngravingOption = newValue;
                        this.ChangeButtonEngravingOption(newValue);
                        this.RaisePropertyChangeAndMarkDirty(nameof(this.ButtonEngravingOption));
                    }

                    return oldValue;
                }

                case "ContentPosition":
                {
                    object oldContentPosition = this.ContentPosition;
                    EngravingContentPosition newContentPosition = (EngravingContentPosition)propertyValue;
                    if (this.ContentPosition != newContentPosition)
                    {
                        this.contentPosition = newContentPosition;
                        this.RaisePropertyChangeAndMarkDirty(nameof(this.ContentPosition));
                    }

                    return oldContentPosition;
                }

                default:
                {
                    // Other names, such as FontSize, are passed to the base class after the same
                    // pre-validation above.
                    return base.SetPropertyInternal(propertyName, propertyValue);
                }
            }
        }

        /// <summary>
        /// Acts only for positions directly under a control station: for each device that supports
        /// faceplate engraving below buttons, the first engraving of the button whose faceplate
        /// slot equals this slot takes this text. Setting that button's Text does not come back
        /// here, because the button's position does not have a control station as its parent.
        /// </summary>
        internal void CopyFaceplateEngravingToKeypadButton()
        {
            var parentControlStation = this.BelridorParent as ControlStation;
            if(parentControlStation != null)
            {
                foreach(ControlStationDevice parentDevice in parentControlStation.GetControlStationDevices())
                {
                    ////check for Faceplate engraving option in the keypads (PICO 3-button option)
                    if (parentDevice.IsFaceplateEngravingBelowButtonSupported)
                    {
                        foreach (KeypadButton keypadButton in parentDevice.ChildButtons)
                        {   ////if your not checking for the engraving length, After clearing first faceplare line text user could see a unhandled exception
                            if (keypadButton.EngravingMembers.Count > (int)EngravingSlot.Zero &&
                                (KeypadButton.GetFaceplateEngravingSlotNumber(keypadButton) == this.EngravingSlotNumber))
                            {
                                // Writes through the button's validated Text setter, so a text
                                // that is too long for the button can throw here.
                                keypadButton.EngravingMembers[(int)EngravingSlot.Zero].Text = this.text;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The opposite direction of CopyFaceplateEngravingToKeypadButton: a button's first
        /// engraving line is copied to the faceplate position that has the button's faceplate slot
        /// number. Does nothing unless the position is on a button under a control station that
        /// supports this and has faceplate positions.
        /// </summary>
        internal static void CopyButtonEngravingToFaceplate(EngravingPosition copiedEngravingPosition)
        {
            KeypadButton parentButton = copiedEngravingPosition.BelridorParent as KeypadButton;
            ControlStation parentControlStation = copiedEngravingPosition.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
             if(parentControlStation != null && parentButton != null && parentControlStation.IsFaceplateEngravingBelowButtonSupported && parentControlStation.ObservableEngravingPositions.Count > 0)
                { 
                    EngravingPosition faceplateEngraving = parentControlStation.ObservableEngravingPositions.FirstOrDefault(engrMember => engrMember.EngravingSlotNumber == KeypadButton.GetFaceplateEngravingSlotNumber(parentButton));

                    if (faceplateEngraving != null)
                    {
                        // Setting the faceplate Text then mirrors back to the buttons, which
                        // already hold the same text, so those writes change nothing.
                        faceplateEngraving.Text = parentButton.EngravingMembers[(int)EngravingSlot.Zero].Text;
                    }
                }
        }
        
        private static bool CanCopyFaceplateEngraving(ControlStationDevice csd)
        {
            bool canCopyEngraving = false;

            // True only for the three listed family types; only the model's first family category
            // is checked.
            switch (csd.ModelInfo.FamilyCategoryInfoList[0].FamilyType)
            {
                case FamilyType.QsWirelessPremierKeypad:
                case FamilyType.QsPhantomWeaveIIKeypad:
                case FamilyType.QsWirelessKeypad:
                    canCopyEngraving = true;
                    break;
            }
            return canCopyEngraving;
        }

        private void UpdateEngravingStatusForParentCSIfEngravingIsComplete()
        {
            ControlStation parentControlStation = this.GetAncestorObject(ObjectType.ControlStation) as ControlStation;

            // Voice command control stations are skipped for the device engraved-state
            // recalculation.
            if (parentControlStation != null && !parentControlStation.IsVoiceCommandKeypad)
            {
                parentControlStation.ReCalculateChildDevicesEngravedState();
            }
        }

        private void UpdateEngravingStatusForParentCSIfFaceplateEngravingIsComplete()
        {
            ControlStation parentControlStation = this.GetAncestorObject(ObjectType.ControlStation) as ControlStation;

            if (parentControlStation != null)
            {
                parentControlStation.ReCalculateChildDevicesFaceplateEngravedState();
            }
        }
        #endregion

        #region TransferProcessors

        /// <summary>
        /// Determines object to processor map processors to transfer data to the
        /// runtime database with.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Positions directly under a sensor connection, device or control station register
            // their own id for transfer; all others, such as button positions, use the base
            // behaviour.
            if (this.BelridorParent is ContactClosureInputSensorConnection
                || this.BelridorParent is ControlStationDevice
                || this.BelridorParent is ControlStation)
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }
        #endregion

        /// <summary>
        /// True if a user is allowed to delete the object.
        /// </summary>
        /// <returns>True if value can be deleted.</returns>
        public override bool CanBeDeletedExternally()
        {
            return true;
        }

        /// <summary>
        /// Sets default engraving for this engraving position.
        /// </summary>
        private void SetDefaultEngraving()
        {
            // Takes the first default that applies, in this order: option-enabled keypads, the
            // parent name, alias text, then raise and lower labels. A position that matches none
            // of them keeps empty text.
            if (this.IsButtonEngravingOptionsValid)
            {
                this.SetDefaultEngravingForPalladiomAndGrafikTHybridKeypad();
            }
            else if (this.IsDefaultEngravingSupported)
            {
                this.Text = this.BelridorParent.Name;
            }
            else if(this.IsAliasTextSupported)
            {
                this.Text = this.KeypadButton.AliasText;
            }
            else if (IsPicoRaiseLowerButton)
            {
                // Reached only with PositionInfo set, because a null PositionInfo makes
                // IsDefaultEngravingSupported true above; so this branch always means a Raise or
                // Lower keypad button.
                if (((KeypadButton)(this.BelridorParent)).PhysicalButtonType == PhysicalButtonType.Raise)
                {
                    this.Text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoDeviceButtonTemplateRailsRaiseButtonEngravingText);
                }
                else
                {
                    this.Text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PicoDeviceButtonTemplateRailsLowerButtonEngravingText);
                }
            }
        }

        /// <summary>
        /// Rewrites the content for the chosen option; Null matches no case and leaves the content
        /// alone. If a helper throws, the option is derived again from whatever content is left,
        /// and the exception is rethrown.
        /// </summary>
        private void ChangeButtonEngravingOption(ButtonEngravingOption buttonEngravingOption)
        {
            try
            {
                switch (buttonEngravingOption)
                {
                    case ButtonEngravingOption.None:
                        this.ClearEngraving();
                        break;

                    case ButtonEngravingOption.TextOnly:
                        this.SetDefaultEngravingTextAndClearIconEngraving();
                        break;

                    case ButtonEngravingOption.IconOnly:
                        this.SetDefaultEngravingIconAndClearTextEngraving();
                        break;

                    case ButtonEngravingOption.TextAndIcon:
                        this.SetDefaultEngravingTextAndIcon();
                        break;

                    case ButtonEngravingOption.LargeIcon:
                        this.SetDefaultEngravingLargeIconAndClearTextEngraving();
                        break;
                }
            }
            catch (Exception)
            {
                this.SetButtonEngravingOption();
                throw;
            }
        }

        /// <summary>
        /// Applies the defaults for the current option again, filling in missing text or icon.
        /// </summary>
        public void SetDefaultEngravingAccordingToButtonEngravingOption()
        {
            this.ChangeButtonEngravingOption(this.ButtonEngravingOption);
        }

        /// <summary>
        /// Writes the field directly, with no notification; the ButtonEngravingOption setter raises
        /// it after this returns. An existing icon is kept, and only a missing one gets the
        /// default.
        /// </summary>
        internal void SetDefaultEngravingLargeIconAndClearTextEngraving()
        {
            this.buttonEngravingOption = ButtonEngravingOption.LargeIcon;
            this.IconPosition = EngravingIconPosition.Default;
            this.ClearTextEngraving();

            if (!this.HasIconEngraving)
            {
                this.SetDefaultIcon();
            }
        }

        /// <summary>
        /// Derives the option from the content: text and icon give TextAndIcon, only text gives
        /// Text, only an icon gives Icon, and neither gives None. Outside option-enabled keypads it
        /// stays Null and no change is raised. Default text counts as text here.
        /// </summary>
        public void SetButtonEngravingOption()
        {
            this.buttonEngravingOption = ButtonEngravingOption.Null;
            if (this.IsButtonEngravingOptionsValid)
            {
                if (this.HasTextEngraving && this.HasIconEngraving)
                {
                    this.buttonEngravingOption = ButtonEngravingOption.TextAndIcon;
                }
                else if (this.HasTextEngraving)
                {
                    this.buttonEngravingOption = ButtonEngravingOption.TextOnly;
                }
                else if (this.HasIconEngraving)
                {
                    this.buttonEngravingOption = ButtonEngravingOption.IconOnly;
                }
                else
                {
                    this.buttonEngravingOption = ButtonEngravingOption.None;
                }

                this.OnPropertyChanged(nameof(this.ButtonEngravingOption));
            }
        }
        
        /// <summary>
        /// For a new button: when it is the only button without an option, every other button
        /// shares the first button's option, and that option is set, the new button takes it;
        /// otherwise it gets default text. Example: buttons with Text, Text and a new Null button
        /// give the new one Text. If the new button is itself the first button, its Null option
        /// fails the last check.
        /// </summary>
        private void SetDefaultEngravingForPalladiomAndGrafikTHybridKeypad()
        {
            ControlStationDevice controlStationDevice = this.KeypadButton.BelridorParent as ControlStationDevice;
            if(controlStationDevice != null)
            {
                // Precondition: the device has at least one button.
                ButtonEngravingOption firstButtonEngravingOption = controlStationDevice.ChildButtons.First().ButtonEngravingOption;

                //// If its the first engraving on an empty device, then apply the first button engraving to the new button.
                if (controlStationDevice.ChildButtons.Count(b => b.ButtonEngravingOption == ButtonEngravingOption.Null) == 1 &&
                    controlStationDevice.ChildButtons.Where(b => b != this.KeypadButton).All(b => b.ButtonEngravingOption == firstButtonEngravingOption) &&
                    firstButtonEngravingOption != ButtonEngravingOption.Null)
                {
                    this.ButtonEngravingOption = firstButtonEngravingOption;
                }
                else
                {
                    this.SetDefaultEngravingText();
                }
            }

            // Always lets the button update its selected option afterwards, even when no device
            // parent was found.
            this.KeypadButton.SetSelectedButtonEngravingOption();
        }

        /// <summary>
        /// Fills in default text and/or icon for the current option without changing the option;
        /// None and Null do nothing.
        /// </summary>
        private void ResetEngravingAccordingToButtonEngravingOption()
        {
            if (this.KeypadButton != null)
            {
                try
                {
                    switch (this.ButtonEngravingOption)
                    {
                        case ButtonEngravingOption.TextOnly:
                            this.SetDefaultText();
                            break;

                        case ButtonEngravingOption.IconOnly:
                            this.SetDefaultIcon();
                            break;

                        case ButtonEngravingOption.TextAndIcon:
                            this.SetDefaultText();
                            this.SetDefaultIcon();
                            break;

                        case ButtonEngravingOption.LargeIcon:
                            this.SetDefaultIcon();
                            break;
                    }
                }
                catch (PreValidationException e)
                {
                    // When the default text is too long for this layout, falls back to the
                    // first-engraving logic, which may copy a sibling's option instead.
                    if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.TextTooLongError)
                    {
                        this.SetDefaultEngravingForPalladiomAndGrafikTHybridKeypad();
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps existing text and icon and fills in only what is missing; an icon at Default moves
        /// to Left.
        /// </summary>
        internal void SetDefaultEngravingTextAndIcon()
        {
            this.buttonEngravingOption = ButtonEngravingOption.TextAndIcon;

            if (string.IsNullOrEmpty(this.GetTextvalue()))
            {
                this.SetDefaultText();
            }

            if (this.IconCharacter == null)
            {
                this.SetDefaultIcon();
            }

            if (this.iconPosition == EngravingIconPosition.Default)
            {
                this.IconPosition = EngravingIconPosition.Left;
            }
        }

        /// <summary>
        /// The Text option keeps any icon already present; compare
        /// SetDefaultEngravingTextAndClearIconEngraving.
        /// </summary>
        internal void SetDefaultEngravingText()
        {
            this.buttonEngravingOption = ButtonEngravingOption.TextOnly;

            if (string.IsNullOrEmpty(this.GetTextvalue()))
            {
                this.SetDefaultText();
            }
        }
        
        /// <summary>
        /// Sets the default first line and clears the second. Skipped for the family gated by the
        /// personalised-engraving flag when that flag is off.
        /// </summary>
        private void SetDefaultText()
        {
            if (this.ParentControlStationDevice.IsSunnataOrViertiKeypads &&
                !FeatureFlagType.SunnataViertiPersonalisedEngraving.IsFeatureFlagEnabled())
            {
                return;
            }

            this.Text = this.AddTextString;
            this.Text2 = string.Empty;
        }

        private void SetDefaultIcon()
        {
            this.IconCharacter = this.GetDefaultIcon();
        }
        
        /// <summary>
        /// The default icon character depends on the parent device family; with no parent device
        /// the first default is returned.
        /// </summary>
        private char? GetDefaultIcon()
        {
            char? iconCharacter = '\u0064';  // 'd'

            if (this.ParentControlStationDevice?.IsGrafikTHybridKeypad == true)
            {
                iconCharacter = '\u00C8'; // 'È'
            }
            else if (this.ParentControlStationDevice?.IsSunnataOrViertiKeypads == true)
            {
                iconCharacter = '\u0149'; // 'ŉ'
            }

            return iconCharacter;
        }

        /// <summary>
        /// Clears the icon first so that the text-only option is not left with an icon; existing
        /// text is kept.
        /// </summary>
        internal void SetDefaultEngravingTextAndClearIconEngraving()
        {
            this.buttonEngravingOption = ButtonEngravingOption.TextOnly;
            this.IconPosition = EngravingIconPosition.Default;
            this.ClearIconEngraving();

            if (string.IsNullOrEmpty(this.GetTextvalue()))
            {
                this.SetDefaultText();
            }
        }

        /// <summary>
        /// Clears both lines, then adds a default icon only if there is none.
        /// </summary>
        internal void SetDefaultEngravingIconAndClearTextEngraving()
        {
            this.buttonEngravingOption = ButtonEngravingOption.IconOnly;
            this.IconPosition = EngravingIconPosition.Default;
            this.ClearTextEngraving();

            if (!this.HasIconEngraving)
            {
                this.SetDefaultIcon();
            }
        }

        private void ClearTextEngraving()
        {
            this.Text = string.Empty;
            this.Text2 = string.Empty;
        }

        /// <summary>
        /// Each clear runs through validation and notification.
        /// </summary>
        private void ClearIconEngraving()
        {
            this.IconCharacter = null;
            this.IconText = null;
            this.IconPosition = EngravingIconPosition.Default;
        }

        internal void ClearEngraving()
        {
            // The option is set to None only on option-enabled keypads; elsewhere the field is
            // left unchanged.
            if (this.IsButtonEngravingOptionsValid)
            {
                this.buttonEngravingOption = ButtonEngravingOption.None;
            }

            this.ClearTextEngraving();
            this.ClearIconEngraving();     
        }

        /// <summary>
        /// Restores defaults in priority order: option-enabled keypads refill by their option,
        /// alias-text buttons get the alias and an empty second line, positions without
        /// default-engraving support are cleared, and the rest get the parent's name and no icon
        /// only when their text differs from that name.
        /// </summary>
        internal void ResetEngraving()
        {
            if (this.IsButtonEngravingOptionsValid)
            {
                this.ResetEngravingAccordingToButtonEngravingOption();
            }
            else if(this.IsAliasTextSupported)
            {
                this.Text = this.KeypadButton.AliasText;
                this.Text2 = string.Empty;
            }
            else if(!this.IsDefaultEngravingSupported)
            {
                this.ClearEngraving();
            }
            else if (this.IsDefaultEngravingChanged)
            {
                this.Text = this.BelridorParent.Name;
                this.IconCharacter = null;
                this.IconText = null;
            }
        }

        internal void ApplyEngravingSuggestion(ButtonEngravingSuggestionInfo buttonEngravingSuggessionInfo)
        {
            // Batch update: suppression stops the device refresh on each write. The option is set
            // to Null and text and icon are cleared first, so the rules of the previous
            // combination do not reject the suggestion; afterwards the option is derived from the
            // new content.
            this.suppressEngravingUpdation = true;

            try
            {
                if (this.IsButtonEngravingOptionsValid)
                {
                    this.ButtonEngravingOption = ButtonEngravingOption.Null;
                }
            
                //// Text should be cleared first to remove any validation
                this.Text = string.Empty;
                this.IconCharacter = null;

                //// Set the icon and text based on the suggestion.
                this.Text = buttonEngravingSuggessionInfo.EngravingText;
                this.IconCharacter = buttonEngravingSuggessionInfo.EngravingIconId;

                if (this.IsButtonEngravingOptionsValid)
                {
                    this.SetButtonEngravingOption();
                }
            }
            finally
            {
                this.suppressEngravingUpdation = false;
            }
        }

        /// <summary>
        /// Dry run of Text validation; changes nothing.
        /// </summary>
        public bool CanSetText(string text)
        {
            bool canSetText = true;

            try
            {
                BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, "Text", text);
            }
            catch (PreValidationException)
            {
                canSetText = false;
            }

            return canSetText;
        }

        /// <summary>
        /// Validates against another layout by swapping the field, not the property, for the check;
        /// finally restores the previous info even when a rule throws.
        /// </summary>
        public bool CanSetText(string text, EngravingPositionInfo newPositionInfo)
        {
            bool canSetText = true;

            EngravingPositionInfo oldPositionInfo = this.positionInfo;

            try
            {
                this.positionInfo = newPositionInfo;
                BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, "Text", text);
            }
            catch (PreValidationException)
            {
                canSetText = false;
            }
            finally
            {
                this.positionInfo = oldPositionInfo;
            }

            return canSetText;
        }

        /// <summary>
        /// Tries to set the engraving text to the input string.  Trims text down until it fits the maximum 
        /// number of characters allowed.
        /// </summary>
        /// <param name="text">the new engraving text</param>
        public void SetTextOfCorrectLength(string text, bool isSetText2 = false)
        {
            // Removes one trailing character per failed attempt. Example: with an 8-character
            // limit, "Living Room" is tried as "Living Roo" and "Living Ro", then "Living R"
            // succeeds.
            bool isSuccessful = false;

            while (!isSuccessful)
            {
                try
                {
                    if (!isSetText2)
                    {
                        this.Text = text;
                    }
                    else
                    {
                        this.Text2 = text;
                    }

                    isSuccessful = true;
                }
                catch (PreValidationException ex)
                {
                    ////ErrorCodeEnum -0 > Refers exceeding character length validation.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.TextTooLongError)
                    {
                        //// Trim text to fit updates
                        text = text.Substring(0, text.Length - 1);
                    }
                    else
                    {
                        throw;
                    }
                }
            } 
        }

        /// <summary>
        /// Positions that are not on voice command buttons take the parent's name. Voice command
        /// buttons get the default engraving text plus a lowercased toBase26 suffix for 1, 2 and so
        /// on, incremented until it matches no other keypad position whose text starts with that
        /// prefix.
        /// </summary>
        private void SetUniqueEngravingText()
        {
            string engravingText = string.Empty;
            string newText = this.BelridorParent.Name;
            if (this.BelridorParent is VoiceCommandButton)
            {
                engravingText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultEngravingText);
                ////GFC-16949 - Apply the unique engraving text changes to voice command button
                int index = 1;
                // Only sibling positions whose text starts with the prefix, ignoring case, need
                // checking.
                IEnumerable<EngravingPosition> allVoiceCommandEngravings = ((VoiceCommandKeypad)((VoiceCommandButton)this.BelridorParent).BelridorParent).ChildButtons
                            .SelectMany(button => button.GetEngravingPositions()
                                    .Where(engravingPosition => engravingPosition != this && engravingPosition.Text.ToUpper().StartsWith(engravingText.ToUpper())))
                            .OrderBy(engravingPosition => engravingPosition.Text);

                do
                {
                    newText = string.Format("{0} {1}", engravingText, DomainObjectListBase<EngravingPosition, ProjectDomainObjectBase>.toBase26(index).ToLowerInvariant());
                    index++;
                }
                while (!this.IsEngravingTextUnique(newText, allVoiceCommandEngravings));
            }

            this.Text = newText;
        }

        public bool IsEngravingTextUnique(string newEngravingText)
        {
            // Outside a voice command keypad every text counts as unique.
            bool isUnique = true;

            VoiceCommandKeypad parentVoiceCommandkeypad = this.GetAncestorObject(ObjectType.ControlStationDevice) as VoiceCommandKeypad;
            if (parentVoiceCommandkeypad != null)
            {
                IEnumerable<EngravingPosition> allVoiceCommandEngravings = parentVoiceCommandkeypad.ObservableButtons
                        .SelectMany(button => button.GetEngravingPositions()
                                .Where(engravingPosition => this != engravingPosition));

                isUnique = this.IsEngravingTextUnique(newEngravingText, allVoiceCommandEngravings);
            }

            return isUnique;
        }

        public bool IsEngravingTextUnique(string newEngravingText, IEnumerable<EngravingPosition> existingEngravingPositions)
        {
            bool isUnique = true;

            if (this.GetAncestorObject(ObjectType.ControlStationDevice) is VoiceCommandKeypad)
            {
                // The comparison ignores case, and whatever RemoveWhiteSpaces strips, on both
                // sides.
                isUnique = !existingEngravingPositions.Any(engravingPosition => string.Compare(engravingPosition.Text.RemoveWhiteSpaces(), newEngravingText.RemoveWhiteSpaces(), true) == 0);
            }

            return isUnique;
        }

        #region IOwnerOfXmlPersistableContent
        /// <summary>
        /// Deleted positions write only their id; live ones write every column that
        /// InitializeFromDatabase reads back, with the text lines joined by a newline.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());

                // Template ids are refreshed from the parent before they are written.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("ObjectType", (UInt16)this.ObjectType);
                writer.Write("ParentDeviceID", this.BelridorParent.Id);
                writer.Write("ParentDeviceType", (UInt16)this.BelridorParent.ObjectType);

                const UInt16 onlyDesignerInstanceDesignRev = 1;
                writer.Write("DesignRevision", onlyDesignerInstanceDesignRev);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);
                if (this.PositionInfo != null)
                {
                    writer.Write("EngravingPositionInfoID", this.PositionInfo.Id);
                }
                else
                {
                    // Missing layout info is written as null, and a missing style as 0.
                    writer.Write("EngravingPositionInfoID", (int?)null);
                }

                if (this.EngravingStyle != null)
                {
                    writer.Write("EngravingStyleID", this.EngravingStyle.Id);
                }
                else
                {
                    writer.Write("EngravingStyleID", 0u);
                }

                writer.Write("EngravingText", this.GetTextvalue());

                // The icon is written as its 16-bit code, or null when there is no icon.
                writer.Write("IconCharacter", (ushort?)this.IconCharacter);
                writer.Write("IconText", this.IconText);
                writer.Write("IconPosition", (int)this.IconPosition);
                writer.Write("ButtonEngravingOption", (byte)this.ButtonEngravingOption);
                writer.Write("ContentPosition", (byte)this.ContentPosition);

                writer.Write("Xid", this.Xid);
            }
        }

        /// <summary>
        /// Combined stored text: Text, then a newline and Text2 when Text2 has non-whitespace
        /// characters. Example: "Kitchen" and "Lights" give Kitchen, a newline, then Lights; a
        /// Text2 of only spaces is dropped.
        /// </summary>
        internal string GetTextvalue()
        {
            string text = this.Text;

            if (!(string.IsNullOrWhiteSpace(this.Text2)))
            {
                text += "\n" + this.Text2;
            }

            return text;
        }

        /// <summary>
        /// Same join, but using the text without the default line; when the result is empty and an
        /// icon with icon text exists, the icon text is returned instead.
        /// </summary>
        internal string GetUserEngravedTextvalue()
        {
            string text = this.UserEngravedText;

            if (!(string.IsNullOrWhiteSpace(this.Text2)))
            {
                text += "\n" + this.Text2;
            }

            if (string.IsNullOrEmpty(text))
            {
                if (this.IconCharacter != null && !string.IsNullOrEmpty(this.IconText))
                {
                    text = this.IconText;
                }
            }

            return text;
        }

        /// <summary>
        /// Splits the stored text at newlines: the first part becomes Text and the second becomes
        /// Text2. Any further parts are dropped, and null leaves both fields as they were.
        /// </summary>
        private void SetTextValue(string textValue)
        {
            if (!(textValue is null))
            {
                string[] lines = textValue.Split('\n');
                this.text = lines[0];

                if (lines.Count() >= 2)
                {
                    this.text2 = lines[1];
                }
            }
        }

        #endregion

        /// <summary>
        /// Walks every row of every result set; each row becomes a cached position unless its id is
        /// deleted or already cached.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentNull, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    EngravingPosition.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Parent types map to lazy loaders, and several device kinds all load through
        /// ControlStationDevice.Fetch. Types not listed here throw.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.VoiceCommandKeypad:
                case ObjectType.ControlStationDevice:
                case ObjectType.ContactClosureInputDevice:
                case ObjectType.TimeClockKeypad:
                {
                    this.SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                               ControlStationDevice.Fetch));
                    return;
                }

                case ObjectType.Button:
                {
                    this.SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                               KeypadButton.Fetch));
                    return;
                }

                case ObjectType.SensorConnection:
                {
                    this.SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                               SensorConnection.Fetch));
                    return;
                }

                case ObjectType.ControlStation:
                {
                    this.SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                               ControlStation.Fetch));
                    return;
                }

                default:
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentUnsupportedObjectTypeForAssociationTypeOfObject, parentObjectType, ObjectType);
                }
            }
        }

        /// <summary>
        /// For the listed device families, copies into this style the default font size and the
        /// first allowable font of the parent button's first engraving position. Precondition: the
        /// direct parent is a KeypadButton with at least one position that has position info.
        /// </summary>
        internal void SetFontSizeAndType()
        {
            var csd = this.BelridorParent.BelridorParent as ControlStationDevice;
            var keypadButton = this.BelridorParent as KeypadButton;

            if (csd != null && (csd.ModelInfo.Is4ButtonEngravable || csd.ModelInfo.IsPico() || csd.IsPalladiomKeypad || csd.IsGrafikTHybridKeypad))
            {
                this.EngravingStyle.FontSize = keypadButton.ObservableEngravingPositions[0].DefaultFontSize;
                this.EngravingStyle.FontType = keypadButton.ObservableEngravingPositions[0].PositionInfo.AllowableFontsList[0];
            }
        }

        /// <summary>
        /// Applies the device default size and the first allowable font through the style's Set
        /// methods; skipped when there is no device ancestor or no position info.
        /// </summary>
        private void SetDefaultFontSizeAndType()
        {
            var csd = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
            if (csd != null && this.PositionInfo != null)
            {
                this.EngravingStyle.SetFontSize(this.DefaultFontSize);
                this.EngravingStyle.SetFontType(this.PositionInfo.AllowableFontsList[0]);
            }
        }

        /// <summary>
        /// Gets the default font size for the control station device button.
        /// </summary>
        internal int DefaultFontSize
        {
            // The grandparent device's default wins; only without such a device does the first
            // allowable size from PositionInfo apply.
            get
            {
                ControlStationDevice controlStationDevice = this.BelridorParent.BelridorParent as ControlStationDevice;
                
                return controlStationDevice?.GetDefaultFontSize() ?? this.PositionInfo.AllowableFontSizeList[0];
            }
        }

        /// <summary>
        /// Middle is disallowed when a second line is combined with TextAndIcon.
        /// </summary>
        private bool IsMiddlePositionInvalid()
        {
            return !string.IsNullOrEmpty(this.Text2) && this.ButtonEngravingOption == ButtonEngravingOption.TextAndIcon;
        }

        /// <summary>
        /// Initialize Button engraving option to Engraving content position list.
        /// </summary>
        private static void InitializeButtonEngravingOptionToEngravingContentPositionListMap()
        {
            // None and LargeIcon allow only Middle; Text and TextAndIcon allow FillContainer or
            // Middle; Icon allows Below, Middle or Top. Null has no entry.
            EngravingOptionToContentPositionListMap = new Dictionary<ButtonEngravingOption, IEnumerable<EngravingContentPosition>>()
            {
                { ButtonEngravingOption.None, new List<EngravingContentPosition>() { EngravingContentPosition.Middle } },
                { ButtonEngravingOption.TextOnly, new List<EngravingContentPosition>() { EngravingContentPosition.FillContainer, EngravingContentPosition.Middle } },
                { ButtonEngravingOption.TextAndIcon, new List<EngravingContentPosition>() { EngravingContentPosition.FillContainer, EngravingContentPosition.Middle } },
                { ButtonEngravingOption.IconOnly, new List<EngravingContentPosition>() { EngravingContentPosition.Below, EngravingContentPosition.Middle, EngravingContentPosition.Top} },
                { ButtonEngravingOption.LargeIcon, new List<EngravingContentPosition>() { EngravingContentPosition.Middle } },
            };
        }

        /// <summary>
        /// Gets the content position from the string.
        /// </summary>
        /// <param name="horizontalAlignment">Text Horizontal Alignment</param>
        /// <param name="verticalAlignment">Text Vertical Alignment</param>
        /// <returns>Returns the Valid content position based on the selection.</returns>
        private static (EngravingContentPosition, EngravingJustifications) GetContentPositionFromString(string horizontalAlignment, string verticalAlignment)
        {
            //// Default case - set to left.
            EngravingJustifications fontAlignment = EngravingJustifications.Left;

            // Only an exact, case-sensitive "Center" or "Right" changes the alignment; anything
            // else, null included, stays Left. A vertical "Center" gives Middle, and anything else
            // gives FillContainer. Example: ("Right", "Center") gives Middle and Right; ("right",
            // "Top") gives FillContainer and Left.
            switch (horizontalAlignment)
            {
                case "Center":
                    fontAlignment = EngravingJustifications.Center;
                    break;

                case "Right":
                    fontAlignment = EngravingJustifications.Right;
                    break;
            }

            EngravingContentPosition contentPosition = EngravingContentPosition.FillContainer;

            if(verticalAlignment == "Center")
            {
                contentPosition = EngravingContentPosition.Middle;
            }

            return (contentPosition, fontAlignment);
        }

    }
}
#pragma warning restore SA1600 // Elements should be documented
