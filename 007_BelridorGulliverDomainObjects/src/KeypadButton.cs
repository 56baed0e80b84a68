using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [TrackObjectProperties("ButtonNumber", GetFileNameSuffixMethod = "GetButtonNumberSuffix")]
    [UndoableProperties("ProgrammingModelContainer")]
    public partial class KeypadButton : ConditionDomainObjectBase, IProgrammableItem, IEngravableItem
    {
        /// <summary>
        /// Hardware description of this button; it may be null after a database load, in which case
        /// the ButtonInfo property resolves it on first use from the parent's model info by
        /// buttonNumber and caches it here.
        /// </summary>
        private ButtonInfo buttonInfo;
        /// <summary>
        /// Position of the button in its device, kept equal to ButtonInfo.Number whenever a
        /// ButtonInfo is given or changed, and used as the key for the lazy ButtonInfo lookup. Zero
        /// marks the first button, which hybrid local-load keypads treat specially.
        /// </summary>
        protected uint buttonNumber;
        /// <summary>
        /// Template description that drives the programming model; it is not serialized and not
        /// written by WriteProperties, so it only takes a value through the TemplateButtonInfo
        /// setter.
        /// </summary>
        [NonSerialized]
        private TemplateButtonInfo templateButtonInfo;
        /// <summary>
        /// Fixed kind of button; FetchInternal reads it back to choose which subclass to construct,
        /// and it is stored as a byte column.
        /// </summary>
        protected ButtonType buttonType = ButtonType.PhysicalButton;
        /// <summary>
        /// A new button starts at the top of the byte range, 255, and any value from 0 to 255 is
        /// accepted.
        /// </summary>
        private byte backlightLevel = 255;
        private ContactClosureNormalStateType contactClosureInputNormalState;
        /// <summary>
        /// Created lazily either by EngravingMembers, which also fetches stored positions, or by
        /// LoadChildInternal, which does not fetch and only receives the items it is handed.
        /// </summary>
        protected EngravingPositionList engravingMembers;
        private ProgrammingModelContainer programmingModelContainer;
        private const int i18nComponentNumberDisplay = 8881;
        public const int raiseLowerButtonNumberFactor = 12;
        internal const int ResidentialThermostatCalenderButtonNumber = 2;
        /// <summary>
        /// Button info id exactly as read from the database; WriteProperties writes this field back
        /// rather than the id of the current ButtonInfo, so it stays null for a button created in
        /// memory.
        /// </summary>
        protected uint? buttonInfoId;
        private const int engravingSlotNumberForArchitraveRaiseButton = 109;
        private const int engravingSlotNumberForArchitraveLowerButton = 110;
        /// <summary>
        /// True only while InitializeFromDatabase runs; during that window
        /// ShouldAddLocalZonePresetAssignment adds local zone assignments only when the
        /// area-and-zone preset rule reports no problem.
        /// </summary>
        private bool isInitializing;
        public const string LEVEL_PROPERTYNAME = "Level";
        public const string DELAY_PROPERTYNAME = "Delay";
        public const string FADE_PROPERTYNAME = "Fade";
        /// <summary>
        /// Both flags are meant to be changed through their properties, whose setters also
        /// subscribe to the parent's first zone control UI; writing the fields directly would skip
        /// that subscription.
        /// </summary>
        private bool isDimmerOrGrafikTSliderButton;
        private bool isFirstHybridButton;
        /// <summary>
        /// Zone control UIs whose PropertyChanged events this button handles; the handlers and
        /// preset helpers read their AssignedZone, SaveAlways and control type, so the dimmer one
        /// must be set before any dimmer helper runs.
        /// </summary>
        private ZoneControlUI dimmerZoneControlUI;
        private ZoneControlUI hybridZoneControlUI;

        static KeypadButton()
        {
            // Registers the paste business rule for KeypadButton once per type, before any
            // instance exists, so it is active for every paste onto a button.
            PasteAnyKeyPadButtonOnPicoButtonRule.Create(typeof(PasteCommand), typeof(KeypadButton), I18NStringKey.AreaStringsPaste_PasteObjectMultipleLocation);
        }

        protected KeypadButton()
        {
            // Parameterless path used by FetchInternal; every field is filled afterwards by
            // InitializeFromDatabase.
            ObjectType = ObjectType.Button;
        }

        protected KeypadButton(string name, ButtonInfo buttonInfo, DomainDeviceBase belridorParent)
            : base(ObjectType.Button, name, belridorParent)
        {
            // A new button cannot be built without its hardware description, because the number,
            // default programming and IR engraving below all come from it.
            if (buttonInfo == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ObjectStrings_ButtonInfoNull);
            }

            // The number is copied from the info so that later lazy lookups and the
            // first-hybrid-button test use the same value as the info.
            this.buttonInfo = buttonInfo;
            buttonNumber = this.buttonInfo.Number;

            // Default programming is chosen before the IR engraving default is applied; both read
            // BelridorParent, which is passed to the base constructor.
            SetDefaultProgrammingModel();
            SetDefaultEngravingTextForIR();
            InitializeDefaultValuesFromPreference();
        }

        [Browsable(false)]
        public bool IsRadioRA2MainRepeaterButton
        {
            get
            {
                // True only when the direct parent is a Processor of the RA2 main repeater device
                // class; any other parent gives false.
                bool returnValue = false;
                var processor = BelridorParent as Processor;
                if (processor != null && processor.DeviceClassType == DeviceClassType.DeviceClassTypeRA2MainRepeater)
                {
                    returnValue = true;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// This path leaves ButtonInfo, default programming and IR engraving unset; a later lazy
        /// ButtonInfo lookup uses buttonNumber, which stays 0 unless set.
        /// </summary>
        protected KeypadButton(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.Button, name, belridorParent)
        {
        }


        [Browsable(false)]
        public bool IsAliasTextSupported
        {
            get
            {
                // Without a ButtonInfo this reports false, whereas AliasText and
                // CanHaveEmptyAliasText below dereference ButtonInfo with no null check and throw
                // in that case.
                var isIRButtonAliasSupported = false;
                if (this.ButtonInfo != null)
                {
                    isIRButtonAliasSupported = this.ButtonInfo.IsAliasTextSupported;
                }

                return isIRButtonAliasSupported;
            }
        }

        [Browsable(false)]
        public string AliasText
        {
            get
            {
                return this.ButtonInfo.AliasText;
            }
        }

        [Browsable(false)]
        public bool CanHaveEmptyAliasText
        {
            get
            {
                return this.ButtonInfo.CanHaveBlankAliasText;
            }
        }

        [Browsable(false)]
        public bool IsKeySwitch
        {
            get
            {
                // Decided solely by the first position's physical type being the 26 mm wide
                // rectangle; PhysicalButtonType gives None when there are no positions, so such
                // buttons are never key switches.
                return PhysicalButtonType == PhysicalButtonType.KeypadButtonWideRectangle26mm;
            }
        }

        [Browsable(false)]
        public bool IsSinglePresetKeypadButton
        {
            get
            {
                var isSinglePresetKeypadButton = false;
                // Any of four conditions makes the button single-preset; IsIRButton is nullable
                // and compared with true, so an unknown IR state counts as not IR.
                if (this.IsIRButton == true || this.PhysicalButtonType == PhysicalButtonType.AcaIlluminatedIcon2Button || this.IsKeySwitch || this.IsHomeownerKeypadButton)
                {
                    isSinglePresetKeypadButton = true;
                }

                return isSinglePresetKeypadButton;
            }
        }

        [Browsable(false)]
        public bool IsButtonEngravingOptionsValid
        {
            get
            {
                // True when at least one engraving position allows button-level engraving options;
                // an empty position list gives false.
                return this.EngravingMembers.Any(pos => pos.IsButtonEngravingOptionsValid);
            }
        }

        [TrackProperty(ProgrammingLogger.ButtonType | ProgrammingLogger.EngravingOptions, true)]
        [Browsable(false)]
        public ButtonEngravingOption ButtonEngravingOption
        {
            get 
            {
                // The option is read from the first engraving position only; SetPropertyInternal
                // writes the same value to every position, so they normally agree. With no
                // positions the getter reports Text.
                if (EngravingMembers.Count > 0)
                {
                    return EngravingMembers[0].ButtonEngravingOption;
                }
                return ButtonEngravingOption.TextOnly; 
            }

            set 
            {
                // Routed through SetPropertyInternal so business-rule prevalidation runs and the
                // value spreads to every engraving position and to sibling buttons.
                SetPropertyInternal("ButtonEngravingOption", value);
            }
        }

        [Browsable(false)]
        public bool IsDeviceGrafikT
        {
            get 
            {
                ControlStationDevice controlStationDevice = this.BelridorParent as ControlStationDevice;

                // GrafikT covers both the dimmer-and-switch control station types and the hybrid
                // keypad type; a parent that is not a ControlStationDevice gives false.
                return controlStationDevice != null && (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGrafikTDimmerAndSwitch() ||
                    controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTHybridKeypad);
            }
        }

        internal virtual EngravingPositionList EngravingMembers
        {
            get
            {
                // The first access creates the list and fetches stored positions for this button;
                // later accesses return the same list, so a list already built by
                // LoadChildInternal is not fetched again here.
                if (engravingMembers == null)
                {
                    engravingMembers = new EngravingPositionList(this, "ChildEngravingPositions");
                    engravingMembers.Fetch();
                }
                return engravingMembers;
            }
        }

        [TrackProperty(ProgrammingLogger.BackLight, true)]
        public byte BacklightLevel
        {
            get
            {
                return backlightLevel;
            }

            set
            {
                // Only a real change raises PropertyChanged and marks the object dirty. This
                // setter skips the business-rule prevalidation that the BacklightLevel case of
                // SetPropertyInternal runs.
                if (backlightLevel != value)
                {
                    backlightLevel = value;
                    RaisePropertyChangeAndMarkDirty("BacklightLevel");
                }
            }
        }

        [Browsable(false)]
        public bool IsButtonProgrammed
        {
            get
            {
                var isButtonProgrammed = false;
                // A button counts as programmed when its own model is programmed or, for a simple
                // conditional model, when the model of any conditional state is; no model at all
                // gives false.
                if (ProgrammingModel != null)
                {
                    var simpleConditionalModel = ProgrammingModel as SimpleConditionalProgrammingModel;
                    if (ProgrammingModel.IsProgrammed())
                    {
                        isButtonProgrammed = true;
                    }
                    else if (simpleConditionalModel != null && simpleConditionalModel.ObservableConditionalStates.Any(conditionalState => conditionalState.ProgrammingModel.IsProgrammed()))
                    {
                        isButtonProgrammed = true;
                    }
                }

                return isButtonProgrammed;
            }
        }

        [DoNotTrackProperty]
        [Browsable(false)]
        public virtual ButtonGroup ButtonGroupAssignedTo
        {
            get
            {
                // Without ButtonInfo no group can match. Otherwise the parent is cast to
                // DomainDeviceBase and the first of its button groups whose ButtonInfoIds contains
                // this ButtonInfo id is returned, or null when none does.
                if (this.ButtonInfo == null)
                {
                    return null;
                }

                var bg = ((DomainDeviceBase)BelridorParent).GetChildButtonGroups().FirstOrDefault(
                    delegate(ButtonGroup buttonGroup)
                    {
                        return buttonGroup.ButtonInfoIds.Contains(this.ButtonInfo.Id);
                    });

                return bg;
            }
        }

        [DoNotTrackProperty]
        [Browsable(false)]
        public bool IsEngraved
        {
            get
            {
                // True as soon as one position is engraved; a button with no positions gives
                // false.
                foreach (var entry in EngravingMembers)
                {
                    if (entry.IsEngraved)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        [DoNotTrackProperty]
        [Browsable(false)]
        public bool HasTextEngraving
        {
            get
            {
                return EngravingMembers.Any(ep => ep.HasTextEngraving);
            }
        }

        [DoNotTrackProperty]
        [Browsable(false)]
        public bool HasIconEngraving
        {
            get
            {
                return EngravingMembers.Any(ep => ep.HasIconEngraving);
            }
        }

        [DoNotTrackProperty]
        [Browsable(false)]
        public bool IsEngravedCompletely
        {
            get
            {
                // Counts engraved positions and compares the count with the total: 2 of 3 engraved
                // gives false, 3 of 3 gives true, and a button with no positions also gives true
                // because 0 equals 0.
                bool returnValue = false;
                int engraveCount = 0;

                foreach (EngravingPosition indexEngravingPosition in EngravingMembers)
                {
                    if (indexEngravingPosition.IsEngraved)
                    {
                        engraveCount++;
                    }
                }

                if (engraveCount == EngravingMembers.Count)
                {
                    returnValue = true;
                }

                return returnValue;
            }
        }

        [DoNotTrackProperty]
        [Browsable(false)]
        public bool IsDefaultEngravingChanged
        {
            get
            {
                var isDefaultChanged = false;
                // IR buttons compare their first position text with the IR code name; all others
                // ask each position and stop at the first one reporting a changed default.
                if (this.IsIRButton == true)
                {
                    isDefaultChanged = this.IsDefaultEngravingTextChangedForIR;
                }
                else
                {
                    foreach (var engravingMember in this.EngravingMembers)
                    {
                        if (engravingMember.IsDefaultEngravingChanged)
                        {
                            isDefaultChanged = true;
                            break;
                        }
                    }
                }

                return isDefaultChanged;
            }
        }

        [DoNotTrackProperty]
        [Browsable(false)]
        public bool IsUserEngraved
        {
            get
            {
                // True when any position holds user-updated engraving; SetPropertyInternal relies
                // on this to keep user-engraved sibling buttons from taking a new engraving
                // option.
                bool returnValue = false;
                foreach (EngravingPosition entry in EngravingMembers)
                {
                    if (entry.HasUserUpdateEngravings)
                    {
                        returnValue = true;
                        break;
                    }
                }
                return returnValue;
            }
        }

        [Browsable(false)]
        public TemplateButtonInfo TemplateButtonInfo
        {
            get
            {
                return templateButtonInfo;
            }

            set
            {
                // Three cases: a null template clears both the template and the model; a template
                // whose model type or direction differs from the current model, or a button with
                // no model, gets a rebuilt model; a matching template keeps the model and
                // reconciles its preset assignments instead.
                if (value == null)
                {
                    templateButtonInfo = value;
                    ProgrammingModel = null;
                }
                else if (this.ProgrammingModel == null || !DoesCurrentProgrammingModelMatchTemplateProgrammingModel(ProgrammingModel, value))
                {
                    // The field is set before ResetProgrammingModel because that method reads it
                    // to choose the model type, LED logic and direction. ButtonGroupAssignedTo
                    // must be non-null here, since its template is read without a check.
                    templateButtonInfo = value;
                    ResetProgrammingModel();

                    if (this.ButtonGroupAssignedTo.ButtonGroupTemplate != null)
                    {
                        foreach (var assignableObject in this.ButtonGroupAssignedTo.ButtonGroupTemplate.AssignableObjects)
                        {
                            this.ProgrammingModel.AddNewPresetAssignmentsForTemplateValues(assignableObject, templateButtonInfo.TemplateProgrammingModelInfo);
                        }
                    }
                }
                else
                {
                    templateButtonInfo = value;

                    // A copy of the currently assigned objects serves as a worklist: each object
                    // also in the group template is updated and struck off, each template object
                    // not yet assigned is added, and whatever remains afterwards has all its
                    // assignments removed. Assigned {A, B} with template {B, C}: B is updated, C
                    // added, A removed.
                    List<IAssignableObject> assignableObjectsList = new List<IAssignableObject>(this.ProgrammingModel.GetAssignableObjectsAssigned());

                    if (this.ButtonGroupAssignedTo.ButtonGroupTemplate != null)
                    {
                        foreach (IAssignableObject assignableObject in this.ButtonGroupAssignedTo.ButtonGroupTemplate.AssignableObjects)
                        {
                            if (!assignableObjectsList.Contains(assignableObject))
                            {
                                this.ProgrammingModel.AddNewPresetAssignmentsForTemplateValues(assignableObject, templateButtonInfo.TemplateProgrammingModelInfo);
                            }
                            else
                            {
                                this.ProgrammingModel.UpdatePresetAssignmentsForTemplateValues(assignableObject, templateButtonInfo.TemplateProgrammingModelInfo);
                                assignableObjectsList.Remove(assignableObject);
                            }
                        }
                    }

                    foreach (IAssignableObject assignableObject in assignableObjectsList)
                    {
                        this.ProgrammingModel.RemoveAllPresetAssignmentsForAssignableObject(assignableObject);
                    }
                }
            }
        }

        private bool DoesCurrentProgrammingModelMatchTemplateProgrammingModel(ProgrammingModel programmingModel, TemplateButtonInfo templateButtonInfo)
        {
            // The template is first mapped to a model type. For raise/lower types the type alone
            // is not enough, so the model's Direction must also match the raise or lower variant.
            // Every other template matches on type only, so a TemplateButton template, mapped to
            // Unknown, matches only a model whose type is Unknown.
            var pm = GetObjectTypeForTemplateProgrammingModelInfo(templateButtonInfo);

            switch (pm)
            {
                case ObjectType.MasterRaiseLowerProgrammingModel:
                    if (programmingModel.ObjectType != ObjectType.MasterRaiseLowerProgrammingModel)
                    {
                        return false;
                    }

                    switch (templateButtonInfo.TemplateProgrammingModelInfo.ProgrammingModelInfoType)
                    {
                        case TemplateProgramingModelInfoType.MasterRaise:
                            return (programmingModel as MasterRaiseLowerProgrammingModel).Direction == RaiseLowerDirection.Raise;
                        case TemplateProgramingModelInfoType.MasterLower:
                            return (programmingModel as MasterRaiseLowerProgrammingModel).Direction == RaiseLowerDirection.Lower;
                        default:
                            return false;
                    }

                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    if (programmingModel.ObjectType != ObjectType.SingleSceneRaiseLowerProgrammingModel)
                    {
                        return false;
                    }

                    switch (templateButtonInfo.TemplateProgrammingModelInfo.ProgrammingModelInfoType)
                    {
                        case TemplateProgramingModelInfoType.SingleSceneLower:
                            return (programmingModel as SingleSceneRaiseLowerProgrammingModel).Direction == RaiseLowerDirection.Lower;
                        case TemplateProgramingModelInfoType.SingleSceneRaise:
                            return (programmingModel as SingleSceneRaiseLowerProgrammingModel).Direction == RaiseLowerDirection.Raise;
                        default:
                            return false;
                    }
            }

            return programmingModel.ObjectType == pm;
        }

        public void TruncateButtonEngravingText()
        {
            // Each of the two text lines is passed back through SetTextOfCorrectLength, with the
            // boolean marking the second line; null lines are skipped.
            foreach (var engravingPosition in this.EngravingMembers)
            {
                if (engravingPosition.Text != null)
                {
                    engravingPosition.SetTextOfCorrectLength(engravingPosition.Text, false);
                }

                if (engravingPosition.Text2 != null)
                {
                    engravingPosition.SetTextOfCorrectLength(engravingPosition.Text2, true);
                }
            }
        }

        private SizeF CalculateEngravingTextSize(Graphics graphics, EngravingStyle engravingStyle, System.Windows.Media.FontFamily fontFamily, string engravingText)
        {
            // The string is measured once and then its trailing spaces are added one space width
            // at a time, because MeasureString's default format leaves trailing spaces out.
            // Walking back from the last character, "ON  " adds two space widths, while an empty
            // or space-free string adds none.
            int counter = 1;
            var widthOfEngravingText = graphics.MeasureString(engravingText, new Font(fontFamily.FamilyNames.ToString(), engravingStyle.FontSize, FontStyle.Regular));
            while (engravingText.Length >= counter && engravingText[engravingText.Length - counter].Equals(' '))
            {
                widthOfEngravingText.Width += GetWidthOfSpace(fontFamily, engravingStyle.FontSize);
                counter++;
            }

            return widthOfEngravingText;
        }

        private float GetWidthOfSpace(System.Windows.Media.FontFamily fontFamily, int engravingFontSize)
        {
            // The width of one space is taken as the difference between "| |" and "||" in the same
            // font; the bars bound the space so it is fully counted. Sizes are in inches because
            // PageUnit is set before measuring, on a 1 by 1 bitmap used only as a drawing surface.
            SizeF sizeOfBarString;
            SizeF sizeOfSpacePlusBarString;
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics objGraphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(fontFamily.FamilyNames.ToString(), engravingFontSize, FontStyle.Regular))
            {
                objGraphics.PageUnit = GraphicsUnit.Inch;
                sizeOfBarString = objGraphics.MeasureString("||", font, engravingFontSize);
                sizeOfSpacePlusBarString = objGraphics.MeasureString("| |", font, engravingFontSize);
            }

            return sizeOfSpacePlusBarString.Width - sizeOfBarString.Width;
        }

        private ObjectType GetObjectTypeForTemplateProgrammingModelInfo(TemplateButtonInfo templateButtonInfo)
        {
            // TemplateButton, any unlisted type, and a null template or template info all yield
            // Unknown. Each raise/lower pair collapses to one model type whose direction
            // ResetProgrammingModel sets afterwards.
            var pm = ObjectType.Unknown;
            if (templateButtonInfo != null && templateButtonInfo.TemplateProgrammingModelInfo != null)
            {
                switch (templateButtonInfo.TemplateProgrammingModelInfo.ProgrammingModelInfoType)
                {
                    case TemplateProgramingModelInfoType.TemplateButton:
                        pm = ObjectType.Unknown;
                        break;
                    case TemplateProgramingModelInfoType.DefaultToggle:
                        pm = ObjectType.ToggleProgrammingModel;
                        break;
                    case TemplateProgramingModelInfoType.MasterRaise:
                    case TemplateProgramingModelInfoType.MasterLower:
                        pm = ObjectType.MasterRaiseLowerProgrammingModel;
                        break;
                    case TemplateProgramingModelInfoType.SingleAction:
                        pm = ObjectType.SingleActionProgrammingModel;
                        break;
                    case TemplateProgramingModelInfoType.SingleSceneLower:
                    case TemplateProgramingModelInfoType.SingleSceneRaise:
                        pm = ObjectType.SingleSceneRaiseLowerProgrammingModel;
                        break;
                    case TemplateProgramingModelInfoType.DefaultAdvanceToggle:
                        pm = ObjectType.AdvancedToggleProgrammingModel;
                        break;
                }
            }

            return pm;
        }

        /// <summary>
        /// Resets the programming model for the button.
        /// </summary>
        private void ResetProgrammingModel()
        {
            // The old model is cleared before the new one is made, and an Unknown template type
            // leaves the button without a model. Creation goes through CreateProgrammingModel, so
            // it runs as a command.
            var pmType = GetObjectTypeForTemplateProgrammingModelInfo(this.templateButtonInfo);
            var oldProgrammingId = this.ProgrammingModel != null ? (uint?)this.ProgrammingModel.Id : null;
            ProgrammingModel = null;
            if (pmType != ObjectType.Unknown)
            {
                this.CreateProgrammingModel(pmType);
            }
            
            ProgrammingCorruptionsHelper.Log.LogDebug("Tracking programming changes \r\nProgramming model Reset for KeypadButton: \r\n Button ID : {ButtonId} \r\n Old Programming model Id : {OldProgrammingModelId}\r\n New ProgrammingModel Id : {NewProgrammingModelId} \r\n", this.Id, oldProgrammingId, this.ProgrammingModel?.Id);

            // After creation the template's LED logic is copied and, for raise/lower templates,
            // the direction is set, since the mapped model type alone does not carry it.
            if (this.templateButtonInfo != null && this.ProgrammingModel != null)
            {
                this.ProgrammingModel.LedLogic = this.templateButtonInfo.TemplateProgrammingModelInfo.LedLogic;

                switch (this.templateButtonInfo.TemplateProgrammingModelInfo.ProgrammingModelInfoType)
                {
                    case TemplateProgramingModelInfoType.MasterRaise:
                        ((MasterRaiseLowerProgrammingModel)this.ProgrammingModel).Direction = RaiseLowerDirection.Raise;
                        break;
                    case TemplateProgramingModelInfoType.MasterLower:
                        ((MasterRaiseLowerProgrammingModel)this.ProgrammingModel).Direction = RaiseLowerDirection.Lower;
                        break;
                    case TemplateProgramingModelInfoType.SingleSceneLower:
                        ((SingleSceneRaiseLowerProgrammingModel)this.ProgrammingModel).Direction = RaiseLowerDirection.Lower;
                        break;
                    case TemplateProgramingModelInfoType.SingleSceneRaise:
                        ((SingleSceneRaiseLowerProgrammingModel)this.ProgrammingModel).Direction = RaiseLowerDirection.Raise;
                        break;
                }
            }
        }

        #region Button Info methods
        [Browsable(false)]
        private ButtonInfo ButtonInfo
        {
            get
            {
                // Resolved lazily from the parent device's model info by buttonNumber and cached;
                // if the parent is not a DomainDeviceBase the result stays null and every nullable
                // getter in this region reports null.
                if ((buttonInfo == null) && BelridorParent is DomainDeviceBase)
                {
                    buttonInfo = ((DomainDeviceBase)BelridorParent).ModelInfo.GetButtonInfo(buttonNumber);
                }
                return buttonInfo;
            }
        }

        internal void ChangeButtonInfo(ButtonInfo info)
        {
            // Swaps the hardware description, renumbers and renames the button from the localised
            // button string, then re-hooks the dimmer or hybrid handlers to the parent's current
            // first zone control UI; the dirty mark comes last so listeners see the finished
            // state.
            buttonInfo = info;
            buttonNumber = info.Number;
            Name = KeypadButtonNameGenerator.GenerateButtonName(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringList_Button),
                                                                buttonInfo,
                                                                (DomainDeviceBase)BelridorParent);
            
            var control = BelridorParent as ControlStationDevice;

            // The dimmer case is tested first, so a button flagged as both is re-hooked only as a
            // dimmer button here.
            if (IsDimmerOrGrafikTSliderButton)
            {
                AddSupportForDimmerProgramming(control);
            }
            else if (IsFirstHybridButton)
            {
                AddSupportForHybridButtonProgramming(control);
            }

            RaisePropertyChangeAndMarkDirty("ButtonInfo");
        }

        internal bool IsCorrespondingLedValidForProgramming()
        {
            // A button with no matching LED is invalid for LED programming; a first position of
            // the vertical 30 mm gang adapter type is also invalid even when an LED exists.
            var retValue = true;
            if (GetCorrespondingLed() == null)
            {
                retValue = false;
                return retValue;
            }

            if (this.buttonInfo != null && this.buttonInfo.ButtonPositionInfoList.Count > 0 && this.buttonInfo.ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.AcaGangAdapterVertical30mm)
            {
                retValue = false;
            }

            return retValue;
        }

        internal void ResetEngravingMembers()
        {
            // Acts only when the list was already created: stored positions are deleted, fetched
            // again and given their font size and type. An unloaded list is left alone, since the
            // next EngravingMembers access fetches it anyway.
            if (engravingMembers != null)
            {
                engravingMembers.DeleteAll();
                engravingMembers.Fetch();
                engravingMembers.SetFontSizeAndFontType();
            }
        }

        [Browsable(false)]
        public double? EngravableWidth
        {
            get
            {
                double? engravableWidth = null;

                if (ButtonInfo != null)
                {
                    engravableWidth = ButtonInfo.EngravableWidth;
                }

                return engravableWidth;
            }
        }

        [Browsable(false)]
        public uint? ButtonNumberOneBased
        {
            get
            {
                uint? ButtonNumberOneBased = null;

                if (ButtonInfo != null)
                {
                    ButtonNumberOneBased = ButtonInfo.ButtonNumberOneBased;
                }
                return ButtonNumberOneBased;
            }
        }

        [Browsable(false)]
        public bool? IsPhantomButton
        {
            get
            {
                bool? isPhantomButton = null;
                if(ButtonInfo != null)
                {
                    isPhantomButton = ButtonInfo.IsPhantomButton;
                }

                return isPhantomButton;
            }
        }
        [Browsable(false)]
        public bool? HasAssociatedSwitchLegControllerOutput
        {
            get
            {
                if (ButtonInfo == null)
                {
                    return null;
                }

                // Null when ButtonInfo is unknown; otherwise true exactly when ButtonInfo names an
                // output number on an associated switch leg controller.
                return ButtonInfo.OutputNumberOfAssociatedSwitchLegController.HasValue;
            }
        }

        [Browsable(false)]
        public uint? ButtonInfoNumber
        {
            get
            {
                uint? buttonNumber = null;

                if (ButtonInfo != null)
                {
                    buttonNumber = ButtonInfo.Number;
                }

                return buttonNumber;
            }
        }

        [Browsable(false)]
        public bool? IsIRButton
        {
            get
            {
                bool? isIRButton = null;
                if (ButtonInfo != null)
                {
                    isIRButton = ButtonInfo.IsIRButton;
                }

                return isIRButton;
            }
        }

        [Browsable(false)]
        public PhysicalButtonType PhysicalButtonType
        {
            get
            {
                // Only the first button position decides the type; no ButtonInfo or no positions
                // gives None.
                if (ButtonPositionInfoList != null && ButtonPositionInfoList.Count > 0)
                {
                    return ButtonPositionInfoList[0].PhysicalButtonType;
                }

                return PhysicalButtonType.None;
            }
        }

        [Browsable(false)]
        public bool IsSeeTouchRaiseLowerButton
        {
            get
            {
                return this.PhysicalButtonType == PhysicalButtonType.CircularLedLower40mm || this.PhysicalButtonType == PhysicalButtonType.CircularLedRaise40mm;
            }
        }

        [Browsable(false)]
        public bool? CanBacklightBrightnessBeChanged
        {
            get
            {
                // Raise/lower buttons, IR buttons and buttons in an invalid group are ruled out
                // first; otherwise ButtonInfo decides, and a missing ButtonInfo gives null, which
                // CanPasteBacklightToButton treats as false.
                if (IsSeeTouchRaiseLowerButton ||
                    (IsIRButton.HasValue && IsIRButton.Value) ||
                    (this.ButtonGroupAssignedTo != null && !this.ButtonGroupAssignedTo.IsValid))
                {
                    return false;
                }

                return ButtonInfo != null ? ButtonInfo.CanBacklightBrightnessBeChanged : null;
            }
        }

        [Browsable(false)]
        public LedInfo LedInfo
        {
            get
            {
                if (ButtonInfo == null || ButtonInfo.LedInfo == null)
                {
                    return null;
                }
                else
                {
                    return ButtonInfo.LedInfo;
                }
            }
        }

        [Browsable(false)]
        public virtual uint? ButtonInfoId
        {
            get
            {
                uint? returnValue = null;
                if (ButtonInfo != null)
                {
                    returnValue = ButtonInfo.Id;
                }
                return returnValue;
            }
        }

        [Browsable(false)]
        public ReadOnlyCollection<ButtonPositionInfo> ButtonPositionInfoList
        {
            get 
            {
                if (ButtonInfo != null)
                {
                    return ButtonInfo.ButtonPositionInfoList; 
                }
                return null;
            }
        }

        [Browsable(false)]
        public virtual bool? HasLed
        {
            get
            {
                bool? hasLed =null;
                if (ButtonInfo != null)
                {
                    hasLed = ButtonInfo.HasLed;
                }
                return hasLed;
            }
        }
        #endregion

        [Browsable(false)]
        public virtual uint ButtonNumber
        {
            get
            {
                return buttonNumber;
            }

            private set
            {
                buttonNumber = value;
            }
        }

        [TrackProperty(ProgrammingLogger.ButtonType, true)]
        public ButtonType ButtonType
        {
            get
            {
                return buttonType;
            }

            // In this class buttonType is set only by its initialiser and by
            // InitializeFromDatabase, so the subclass picked at load and the stored type agree.
            private set
            {
                buttonType = value;
            }
        }

        [TrackProperty]
        public ContactClosureNormalStateType ContactClosureInputNormalState
        {
            get
            {
                return contactClosureInputNormalState;
            }

            internal set
            {
                // Only a real change marks dirty; the internal setter lets SetPropertyInternal and
                // paste change the state.
                if (contactClosureInputNormalState != value)
                {
                    contactClosureInputNormalState = value;
                    RaisePropertyChangeAndMarkDirty("ContactClosureInputNormalState");
                }
            }
        }

        [Browsable(false)]
        internal ProgrammingModelContainer ProgrammingModelContainer
        {
            get
            {
                // Created on first use and owned by this button; ProgrammingModel reads through
                // it, so even reading ProgrammingModel creates the container when no model exists.
                if (programmingModelContainer == null)
                {
                    programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
                }
                return programmingModelContainer;
            }
        }

        [Browsable(false)]
        public ProgrammingModel ProgrammingModel
        {
            get
            {
                return ProgrammingModelContainer.ProgrammingModel;
            }

            set
            {
                SetProperty("ProgrammingModel", value);
            }
        }

        [DoNotTrackProperty]
        [Browsable(false)]
        public virtual DomainDeviceBase CommunicationsMasterDevice
        {
            get 
            {
                // When the parent control station is wired through a sensor connection, the device
                // owning that connection is the master; otherwise the parent device's own master
                // is used. CalculateComponentNumberInCommunicationsMaster tests the same
                // condition.
                var control = BelridorParent as ControlStationDevice;
                if (control != null && control.Sensor != null && control.Sensor.SensorConnectionAssignedTo != null && control.Sensor.SensorConnectionAssignedTo.ObjectType == ObjectType.SensorConnection)
                {
                    return ((DomainDeviceBase)control.Sensor.SensorConnectionAssignedTo.BelridorParent);        
                }

                return ((DomainDeviceBase)BelridorParent).CommunicationsMasterDevice;
            }
        }

        [TrackProperty(ProgrammingLogger.ButtonNumber, true)]
        public virtual ushort ComponentNumber
        {
            get 
            {
                // Taken from ButtonInfo and narrowed to ushort, so a resolved ButtonInfo is
                // required. The setter always throws, so the number can only change through
                // ButtonInfo.
                return (ushort)ButtonInfo.ComponentNumber;
            }
            set
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.ObjectStrings_ComponentNumber));
            }
        }

        [DoNotTrackProperty]
        [Browsable(false)]
        public virtual uint LEAPButtonNumber
        {
            get
            {
                // Zero when no ButtonInfo is known.
                var LEAPButtonNumber = 0u;

                if (this.ButtonInfo != null)
                {
                    LEAPButtonNumber = this.ButtonInfo.LEAPButtonNumber;
                }

                return LEAPButtonNumber;
            }
        }

        [Browsable(false)]
        internal string DisplayNameWithComponentNumber
        {
            get
            {
                // Formats the component number through a localised string whose key is held as a
                // plain integer constant.
                return BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)i18nComponentNumberDisplay, ComponentNumber);
            }
        }

        #region Engraving

        [Browsable(false)]
        private bool IsIRButtonEngravable
        {
            get
            {
                // All four checks must pass before the first engraving position may be filled from
                // the IR code name; they guard the index and null accesses in
                // SetDefaultEngravingTextForIR and IsDefaultEngravingTextChangedForIR.
                return this.IsIRButton == true && 
                       this.buttonInfo.ButtonPositionInfoList.Count > 0 && 
                       this.buttonInfo.ButtonPositionInfoList[0].IRCodeInfo != null && this.ObservableEngravingPositions.Count > 0;
            }
        }

        [Browsable(false)]
        private bool IsDefaultEngravingTextChangedForIR
        {
            get
            {
                bool isChanged = false;
                // Changed means the first position's text differs from the IR code name; a
                // non-engravable IR button always counts as unchanged.
                if (IsIRButtonEngravable && !this.ObservableEngravingPositions[0].Text.Equals(this.buttonInfo.ButtonPositionInfoList[0].IRCodeInfo.Name))
                {
                    isChanged = true;
                }

                return isChanged;
            }
        }

        public bool IsValidForEngraving()
        {
            // Only buttons in a valid group can be engraved, and then only when they are not IR
            // buttons; an unknown IR state counts as engravable.
            if (this.ButtonGroupAssignedTo != null && this.ButtonGroupAssignedTo.IsValid)
            {
                return this.IsIRButton.HasValue ? !IsIRButton.Value : true;
            }

            return false;
        }

        [Browsable(false)]
        public bool IsHomeownerKeypadButton
        {
            get
            {
                var controlStationDevice = this.BelridorParent as ControlStationDevice;
                return controlStationDevice != null && controlStationDevice.IsHomeownerKeypad;
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the keypad button is sunnata button.
        /// </summary>
        [Browsable(false)]
        public bool IsSunnataLoadControllerButton
        {
            get
            {
                return this.PhysicalButtonType.IsSunnataLoadControllerButtonType();
            }
        }

        [Browsable(false)]
        public bool IsVoiceCommandKeypadButton
        {
            get
            {
                // A type test; CreateSimpleConditionalProgrammingModelInternal uses it to give
                // voice command buttons dual-action conditional states.
                return this is VoiceCommandButton;
            }
        }

        public bool IsDefaultEngravingSupported
        {
            get
            {
                // Only buttons on homeowner keypads support default engraving.
                return this.IsHomeownerKeypadButton;
            }
        }

        #endregion

        /// <summary>
        /// Gets keypad button's fetch implementation
        /// </summary>
        /// <param name="id"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static KeypadButton FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A button pending deletion is never returned, even while it is still cached.
            if (DeleteManager.IsContained(ObjectType.Button, id))
            {
                return null;
            }

            // The cache is checked before the database so each id maps to one instance. On a miss
            // the row is read through the sel_Button procedure, and the reader argument is
            // replaced by that query's reader, so a caller's reader contributes only the id taken
            // from it.
            var keypadButton = Cache.GetCache().Get(ObjectType.Button, id) as KeypadButton;
            if (keypadButton == null)
            {
                using (IDBProvider dbprov = DataAccessManager.NewProjectProvider("sel_Button"))
                {
                    dbprov.Add("@InpButtonID", id);
                    reader = dbprov.ExecuteReader();
                    if (reader.Read())
                    {
                        // The stored ButtonType picks the subclass to construct; a stored phantom
                        // type yields a PhantomKeypadButton. Any other value throws
                        // NotSupportedException rather than loading a plain button.
                        var type = (ButtonType)reader.GetByte("ButtonType");
                        switch (type)
                        {
                            case ButtonType.PhysicalButton:
                                keypadButton = new KeypadButton();
                                break;
                            case ButtonType.PhantomButton:
                                keypadButton = new PhantomKeypadButton();
                                break;
                            case ButtonType.DynamicKeypadButton:
                                keypadButton = new DynamicKeypadButton();
                                break;
                            case ButtonType.VoiceCommandButton:
                                keypadButton = new VoiceCommandButton();
                                break;
                            default:
                                throw new NotSupportedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ExceptionStrings_ObjectOfUnknownTypeFound, type.ToString()));
                        }

                        // InitializeFromDatabase adds the new instance to the cache, so a later
                        // fetch of the same id returns it.
                        keypadButton.InitializeFromDatabase(reader);
                    }
                }
            }

            return DomainObjectBase.ValidateAndReturn(keypadButton);
        }

        #region Factory Create methods
        internal new static KeypadButton Create(string name, ButtonInfo buttonInfo, DomainDeviceBase belridorParent)
        {
            return new KeypadButton(name, buttonInfo, belridorParent);
        }
        #endregion
        #region Factory Load methods
        internal new static KeypadButton CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads ButtonID from the current row and fetches by that id, so a button already
            // cached is returned unchanged and the row's values are not reapplied to it.
            return (KeypadButton.FetchInternal(GetButtonIdFromReader(reader), reader));
        }
        #endregion
        #region Factory Fetch methods
        /// <summary>
        /// Retreives a instance of KeypaddButton. 
        /// If a KeypadButton object already exists in the cache with the passed in ID, the cached version is returned.
        /// </summary>
        /// <returns></returns>
        public static new KeypadButton Fetch(uint id)
        {
            return KeypadButton.FetchInternal(id, null);
        }

        public static uint GetButtonIdFromReader(IBelridorDataReader reader)
        {
            // The column must hold a value; a null ButtonID makes the cast from the nullable
            // result throw.
            return (uint)reader.GetUInt32("ButtonID");
        }
        
        protected void DBFetch(uint id)
        {
            // Reloads this instance's fields from the row for id; unlike FetchInternal it checks
            // neither the cache nor the delete manager.
            using (IDBProvider dbprov = DataAccessManager.NewProjectProvider("sel_Button"))
            {
                dbprov.Add("@InpButtonID", id);
                IBelridorDataReader reader = dbprov.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes a KeypadButton from the database.
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed and isInitializing is set for the whole load, so field writes
            // and handler hookups raise no change notifications and local zone assignments are
            // added only when the preset rule allows; both flags are cleared at the end.
            this.SuppressEvent = true;
            isInitializing = true;
            id = GetButtonIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            backlightLevel = reader.GetByte("BacklightLevel");
            buttonNumber = reader.GetNotNullUInt32("ButtonNumber");
            // ButtonInfoId is nullable in the row; when the column is null the field keeps null.
            if (reader.GetUInt32("ButtonInfoId") != null)
            {
                buttonInfoId = reader.GetUInt32("ButtonInfoId");
            }
            buttonType = (ButtonType)reader.GetByte("ButtonType");
            contactClosureInputNormalState = (ContactClosureNormalStateType)reader.GetByte("ContactClosureInputNormalState");
            ObjectType parentObjectType = (ObjectType)reader.GetUInt16("ParentDeviceType");

            // The parent is attached as a lazy reference before the object is marked old and
            // cached; the dimmer and hybrid checks below go through the parent and its zone
            // control UIs.
            SetParent(parentObjectType, reader.GetUInt32("ParentDeviceID"));
            MarkOld();
            xid = reader.GetString("Xid");
            // Rows without an Xid get a newly generated one.
            if (xid == null)
            {
                generateXID(true);
            }
            // The object is cached before the parent-dependent checks and the programming model
            // fetch, so any lookup of this id made during those steps finds this instance instead
            // of loading another.
            Cache.GetCache().Add(this);

            // Dimmer and slider status is recomputed from the first position's physical type on
            // every load, and setting it subscribes to the parent's first zone control UI.
            if (ButtonPositionInfoList != null && ButtonPositionInfoList.Count > 0 && IsDimmerOrSliderMaestroLargeButton(ButtonPositionInfoList[0].PhysicalButtonType))
            {
                this.IsDimmerOrGrafikTSliderButton = true;
            }

            // Button 0 on a hybrid local-load keypad is the first hybrid button; the cast assumes
            // the parent is a DomainDeviceBase.
            if (buttonNumber == 0 && ((DomainDeviceBase)BelridorParent).DeviceClassType == DeviceClassType.DeviceClassTypeHybridLocalLoadKeypad)
            {
                this.IsFirstHybridButton = true;
            }

            uint? programmingModelId = reader.GetUInt32("ProgrammingModelID");
            if (programmingModelId != null)
            {
                // The model is fetched after the dimmer flag is known so
                // AddDimmerProgrammingSupportForProgrammingModel can seed local-load assignments
                // and register handlers; for a non-dimmer button that call returns at once.
                this.ProgrammingModelContainer.FetchProgrammingModel((uint)programmingModelId);
                AddDimmerProgrammingSupportForProgrammingModel(this.ProgrammingModel);
            }

            this.SuppressEvent = false;
            isInitializing = false;
        }

        protected override void DeleteDescendants()
        {
            // Handlers on the zone control UIs are removed first so a deleted button stops
            // reacting to zone changes; then the programming model container and every engraving
            // position are cleared.
            if (IsDimmerOrGrafikTSliderButton)
            {
                dimmerZoneControlUI.PropertyChanged -= ZoneControlUI_PropertyChanged;
            }

            if (this.isFirstHybridButton)
            {
                this.hybridZoneControlUI.PropertyChanged -= this.HybridZoneControlUI_PropertyChanged;
            }

            ProgrammingModelContainer.Clear();
            EngravingMembers.DeleteAll();
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            DomainObjectBase copy = null;
            // Here parent is the paste target, filled in place: cloning onto itself does nothing,
            // a physical, phantom or dynamic keypad button or an integration command argument
            // receives this button's properties, and any other target type throws
            // NotImplementedException.
            if (parent == this)
            {
                return this;
            }

            switch (parent.ObjectType)
            {
                case ObjectType.Button:
                    var buttonParent = (KeypadButton)parent;
                    switch (buttonParent.ButtonType)
                    {
                        case ButtonType.PhysicalButton:
                        case ButtonType.PhantomButton:
                        case ButtonType.DynamicKeypadButton:
                            copy = buttonParent;
                            break;
                    }
                    break;
                case ObjectType.IntegrationCommandArgument:
                    copy = parent;
                    break;
                default:
                    throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }
            CopySingleChildPropertyInternal(copy);
            return copy;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Each property is copied only when both ends allow it. Backlight needs both buttons
            // to pass CanPasteBacklightToButton; the contact-closure state is copied to any keypad
            // button target; engravings need the target to accept them and this button to give
            // them.
            var buttonTarget = target as KeypadButton;
            if (buttonTarget != null)
            {
                if (CanPasteBacklightToButton() && buttonTarget.CanPasteBacklightToButton())
                {
                    buttonTarget.BacklightLevel = BacklightLevel;
                }

                buttonTarget.ContactClosureInputNormalState = ContactClosureInputNormalState;
                if (buttonTarget.CanCopyEngravings() && EngravingMembers != null && CanCopyEngravingsFromButton())
                {
                    // An engraving text too long for the target is swallowed so the remaining
                    // properties still paste; any other prevalidation failure propagates and stops
                    // the paste.
                    try
                    {
                        this.engravingMembers.CopyChildrenProperties(buttonTarget.GetEngravingPositions());
                    }
                    catch (PreValidationException e)
                    {
                        if (e.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.PasteErrorTextTooLong)
                        {
                            throw;
                        }
                    }
                }

                // Runs after the regular engraving copy, so for architrave keypad raise and lower
                // buttons the faceplate text then overwrites the target's first engraving
                // position.
                CopyFaceplateEngravingFromArhitraveKeypadRaiseLowerButtons(buttonTarget);
            }

            // Programming moves only when the clipboard options allow it and the target can take
            // this button's model type. A local model replaces the target's: the target container
            // is cleared first so PasteIn starts from an empty target. With no model or a global
            // one, the target keeps its model but loses every preset assignment.
            if (CanCopyProgramming())
            {
                var target2 = target as IProgrammableItem;
                if (IsCopyPasteValidForTheButton(target))
                {
                    if (ProgrammingModel != null && !ProgrammingModel.IsGlobal)
                    {
                        if (target.ObjectType == ObjectType.Button)
                        {
                            buttonTarget.ProgrammingModelContainer.Clear();
                        }
                        else if (target.ObjectType == ObjectType.IntegrationCommandArgument)
                        {
                            ((IntegrationCommandArgument)target).ProgrammingModelContainer.Clear();
                        }

                        ProgrammingModel.PasteIn(target);
                    }
                    else if (target2.ProgrammingModel != null)
                    {
                        foreach (Preset preset in target2.ProgrammingModel.ObservablePresets)
                        {
                            preset.RemoveAllPresetAssignments();
                        }
                    }
                }
            }

            // The name travels only from VingCard buttons and from buttons on SeeTouch or Esi
            // family keypads.
            if (buttonTarget != null && CanCopyButtonName())
            {
                buttonTarget.Name = this.Name;
            }

            // Between two Palladiom keypad buttons the LED nightlight intensity is copied when
            // both buttons have a corresponding LED.
            if (CanCopyIgnoreActiveIntensityValues(this, buttonTarget))
            {
                var targetLed = buttonTarget.GetCorrespondingLed();
                var sourceLed = this.GetCorrespondingLed();

                if (targetLed != null && sourceLed != null)
                {
                    targetLed.NightlightIntensity = sourceLed.NightlightIntensity;
                }
            }
        }

        private bool CanCopyButtonName()
        {
            var canCopyButtonName = false;
            var keypad = BelridorParent as ControlStationDevice;
            // Only the first family category of the keypad model is looked at; a keypad model
            // without family categories gives false.
            if (this.IsVingCardButton)
            {
                canCopyButtonName = true;
            }
            else if (keypad != null && keypad.ModelInfo.FamilyCategoryInfoList.Count > 0)
            {
                var familyType = keypad.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
                if (familyType == FamilyType.SeeTouchKeypad || familyType == FamilyType.Esi)
                {
                    canCopyButtonName = true;
                }
            }

            return canCopyButtonName;
        }

        private bool CanCopyIgnoreActiveIntensityValues(KeypadButton sourceButton, KeypadButton targetButton)
        {
            // Both buttons must sit directly on Palladiom control station devices; a null button
            // or any other parent type gives false.
            var status = false;
            if (sourceButton != null && targetButton != null)
            {
                var targetKeypad = targetButton.BelridorParent as ControlStationDevice;
                var sourceKeypad = sourceButton.BelridorParent as ControlStationDevice;
                if (targetKeypad != null && sourceKeypad != null && targetKeypad.IsPalladiomKeypad && sourceKeypad.IsPalladiomKeypad)
                {
                    status = true;
                }
            }

            return status;
        }

        /// <summary>
        /// To the business logic to restrict the copy of particular button can be added here.
        /// </summary>
        [Browsable(false)]
        public bool CanCopy
        {
            get
            {
                // Circuit breaker buttons are excluded, which also blocks their engravings and
                // programming in the copy checks below.
                return (PhysicalButtonType != PhysicalButtonType.CircuitBreaker);
            }
        }

        private bool CanCopyEngravingsFromButton()
        {
            // Source-side check: copyable buttons on large architrave keypads still give no
            // engravings.
            var canCopy = this.CanCopy;

            if (canCopy)
            {
                var keypadDevice = BelridorParent as ControlStationDevice;
                if (keypadDevice != null && keypadDevice.IsLargeAchitraveKeypad)
                {
                    canCopy = false;
                }
            }

            return canCopy;
        }

        private bool CanPasteBacklightToButton()
        {
            // Needs a changeable backlight, where an unknown answer counts as no, and a parent
            // device that allows backlight changes per button; a parent that is not a
            // DomainDeviceBase gives false.
            var canPasteBacklightToButton = this.CanBacklightBrightnessBeChanged.GetValueOrDefault(false);
            if (canPasteBacklightToButton)
            {
                var parentDevice = BelridorParent as DomainDeviceBase;

                if (parentDevice != null)
                {
                    canPasteBacklightToButton = parentDevice.CanChangeBacklightAtButtonLevel;
                }
                else
                {
                    canPasteBacklightToButton = false;
                }
            }

            return canPasteBacklightToButton;
        }

        private void CopyFaceplateEngravingFromArhitraveKeypadRaiseLowerButtons(KeypadButton targetButton)
        {
            // Applies only when the target accepts engravings and this button sits on an
            // architrave keypad. Raise and lower buttons take their text from the keypad's
            // faceplate engraving list at slots 109 and 110, copied into the target's first
            // engraving position; other buttons find no slot and copy nothing.
            var sourceKeypad = BelridorParent as ControlStationDevice;
            if (targetButton.CanCopyEngravings() && sourceKeypad != null && sourceKeypad.IsArchitraveKeypad)
            {
                EngravingPosition sourceEngravingPosition = null;
                if (this.ButtonInfo.ButtonPositionInfoList.Count > 0 && this.ButtonInfo.ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.CircularLedRaise40mm)
                {
                    sourceEngravingPosition = sourceKeypad.EngravingPositionList.FirstOrDefault(em => em.EngravingSlotNumber == engravingSlotNumberForArchitraveRaiseButton);
                }
                else if (this.ButtonInfo.ButtonPositionInfoList.Count > 0 && this.ButtonInfo.ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.CircularLedLower40mm)
                {
                    sourceEngravingPosition = sourceKeypad.EngravingPositionList.FirstOrDefault(em => em.EngravingSlotNumber == engravingSlotNumberForArchitraveLowerButton);
                }

                if (sourceEngravingPosition != null)
                {
                    sourceEngravingPosition.CopySingleChildProperty(targetButton.EngravingMembers[0]);
                }
            }
        }

        private bool IsCopyPasteValidForTheButton(DomainObjectBase target)
        {
            // Decides from this button's model type whether the target may receive it; targets
            // that are neither copyable keypad buttons nor integration command arguments give
            // false.
            var isValidForCopy = false;

            var targetButton = target as KeypadButton;
            if (this.CanCopy && targetButton != null && targetButton.CanCopy)
            {
                // Dimmer and slider targets take only advanced toggle programming: an advanced
                // toggle model, or a simple conditional model whose states are all advanced
                // toggle, where no states also passes because the count of others is zero. A
                // button with no model passes too; any other model type leaves false.
                if (targetButton.IsDimmerOrGrafikTSliderButton)
                {
                    switch (this.ProgrammingModel?.ObjectType)
                    {
                        case null:
                            isValidForCopy = true;
                            break;
                        case ObjectType.AdvancedToggleProgrammingModel:
                            isValidForCopy = true;
                            break;
                        case ObjectType.SimpleConditionalProgrammingModel:
                            isValidForCopy = (this.ProgrammingModel as SimpleConditionalProgrammingModel).ObservableConditionalStates.Count(i => i.ProgrammingModel.ObjectType != ObjectType.AdvancedToggleProgrammingModel) == 0;
                            break;
                    }
                }
                else 
                {
                    // Pico targets refuse dual-action programming, alone or inside any conditional
                    // state; all other keypad button targets accept any model.
                    if (targetButton.IsRFPicoButton && this.ProgrammingModel != null)
                    {
                        switch (this.ProgrammingModel.ObjectType)
                        {
                            case ObjectType.DualActionProgrammingModel:
                                isValidForCopy = false;
                                break;
                            case ObjectType.SimpleConditionalProgrammingModel:
                                isValidForCopy = !((this.ProgrammingModel as SimpleConditionalProgrammingModel).ObservableConditionalStates.Any(i => i.ProgrammingModel.ObjectType == ObjectType.DualActionProgrammingModel));
                                break;
                            default:
                                isValidForCopy = true;
                                break;
                        }
                    }
                    else
                    {
                        isValidForCopy = true;
                    }
                }
            }
            else if (target.ObjectType == ObjectType.IntegrationCommandArgument)
            {
                // Integration command arguments take single action and scene models directly, and
                // simple conditional models only when every state is single action; other types
                // give false.
                switch (this.ProgrammingModel.ObjectType)
                {
                    case ObjectType.SingleActionProgrammingModel:
                    case ObjectType.SimpleConditionalProgrammingModel:
                    case ObjectType.ScenePtProgrammingModel:
                        if (this.ProgrammingModel.ObjectType == ObjectType.SimpleConditionalProgrammingModel)
                        {
                            isValidForCopy = (this.ProgrammingModel as SimpleConditionalProgrammingModel).ObservableConditionalStates.Count(i => i.ProgrammingModel.ObjectType != ObjectType.SingleActionProgrammingModel) == 0;
                        }
                        else
                        {
                            isValidForCopy = true;
                        }
                        break;
                }
            }

            return isValidForCopy;
        }

        private bool CanCopyProgramming()
        {
            var canProgrammingBeCopied = true;
            // Programming is copied by default. An explicit CopyProgramming clipboard option
            // overrides that, and a paste-special set of more than one option in which the
            // input/output-assigned option exists but is unselected turns copying off.
            var dict = ClipboardContext.Instance.Options;
            if (dict.ContainsKey("CopyProgramming"))
            {
                canProgrammingBeCopied = (bool)ClipboardContext.Instance.Options["CopyProgramming"];
            }

            if (canProgrammingBeCopied && dict.Count > 1 && dict.ContainsKey(PasteSpecialAreaOptionType.InputOutputAssigned) && !((PasteSpecialOption)dict[PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected) 
            {
                canProgrammingBeCopied = false;
            }

            return canProgrammingBeCopied;
        }

        protected virtual bool CanCopyEngravings()
        {
            // Target-side check: physical circular raise and lower buttons and buttons on large
            // architrave keypads are refused, as are buttons in enclosures and buttons without
            // engraving positions.
            var canCopy = this.CanCopy;

            if (canCopy)
            {
                if (this.buttonType == ButtonType.PhysicalButton && this.ButtonInfo.ButtonPositionInfoList.Count > 0)
                {
                    if (this.ButtonInfo.ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.CircularLedLower40mm || this.ButtonInfo.ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.CircularLedRaise40mm)
                    {
                        canCopy = false;
                    }
                }

                var keypadDevice = BelridorParent as ControlStationDevice;
                if (keypadDevice != null && keypadDevice.IsLargeAchitraveKeypad)
                {
                    canCopy = false;
                }
            }

            return canCopy && !(BelridorParent is EnclosureDevice) && EngravingMembers != null && EngravingMembers.Count > 0;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // Delegates to the overload below with both advanced options set to true.
            KeypadButton keypadButtonToCompare = (KeypadButton)cloneDomainObject;

            const bool EXCLUDE_BUTTON_NUMBER_CHECK = true;
            const bool EXCLUDE_BUTTON_TYPE_CHECK = true;
            if (!IsCloneOfInternal(cloneDomainObject, EXCLUDE_BUTTON_NUMBER_CHECK, EXCLUDE_BUTTON_TYPE_CHECK))
            {
                return false;
            }

            return true;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject, params object[] advanceOptions)
        {
            KeypadButton keypadButtonToCompare = (KeypadButton)cloneDomainObject;

            // Backlight, contact-closure state, engravings and the programming model must all
            // agree; engravings are compared only when the other button can hold engravings and
            // this one has positions, and a missing model on this side skips the model comparison.
            if (
                (keypadButtonToCompare.BacklightLevel != this.BacklightLevel) ||
                (keypadButtonToCompare.ContactClosureInputNormalState != this.ContactClosureInputNormalState) ||
                (
                    keypadButtonToCompare.CanCopyEngravings() && this.EngravingMembers != null && this.EngravingMembers.Count > 0 && 
                    !this.EngravingMembers.IsCloneOf(keypadButtonToCompare.engravingMembers)) || 
                (this.ProgrammingModel != null && !this.ProgrammingModel.IsCloneOf(keypadButtonToCompare.ProgrammingModel)))
            {
                return false;
            }

            // advanceOptions must carry at least two booleans, read by position; the overload
            // above always passes two. When the first is true the buttons must share the same
            // ButtonInfo instance, and when the second is true their button types must be equal.
            bool excludeButtonNumberFromCheck = (bool)advanceOptions[0];
            bool excludeButtonTypeFromCheck = (bool)advanceOptions[1];

            if (excludeButtonNumberFromCheck && this.ButtonInfo != keypadButtonToCompare.ButtonInfo)
            {
                return false;
            }
            if (excludeButtonTypeFromCheck && this.ButtonType != keypadButtonToCompare.ButtonType)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clones asssociations.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Only the programming model carries associations to clone; a button without a model
            // does nothing.
            if (ProgrammingModel != null)
            {
                ProgrammingModel.CloneAssociations();
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are checked before any case runs, so a rejected value throws without
            // changing anything. Each case returns the previous value, and unknown property names
            // fall through to the base class.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object oldValue;

            switch (propertyName)
            {
                case "BacklightLevel":
                    oldValue = BacklightLevel;
                    if (backlightLevel != Convert.ToByte(propertyValue))
                    {
                        backlightLevel = Convert.ToByte(propertyValue);
                        RaisePropertyChangeAndMarkDirty("BacklightLevel");
                    }
                    break;
                case "ContactClosureInputNormalState":
                    oldValue = ContactClosureInputNormalState;
                    ContactClosureInputNormalState = (ContactClosureNormalStateType)propertyValue;
                    break;
                case "ProgrammingModel":
                    oldValue = ProgrammingModel;

                    bool isManuallyProgrammed = false;
                    // For a button on a touchscreen keypad user interface the manual-programming
                    // flag comes from the enclosing control station device; otherwise the direct
                    // parent must be a DomainDeviceBase.
                    if (BelridorParent.ObjectType == ObjectType.TouchscreenKeypadUserInterface)
                    {
                        ControlStationDevice tpkeypad = (ControlStationDevice)BelridorParent.GetAncestorObject(ObjectType.ControlStationDevice);
                        isManuallyProgrammed = tpkeypad.IsManuallyProgrammed;
                    }
                    else
                    {
                        isManuallyProgrammed = ((DomainDeviceBase) BelridorParent).IsManuallyProgrammed;
                    }


                    // On a manually programmed device a model can be removed by assigning null but
                    // never assigned.
                    if (isManuallyProgrammed && propertyValue != null)
                    {
                        throw new BelridorException(I18NStringKey.ExceptionStrings_ProgrammingModelsCanNotBeAssignedForManuallyProgrammedDevice);
                    }

                    if (this.ProgrammingModelContainer.ProgrammingModel != (ProgrammingModel)propertyValue)
                    {
                        this.ProgrammingModelContainer.ProgrammingModel = (ProgrammingModel)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ProgrammingModel");
                    }

                    break;
                case "ButtonEngravingOption":
                    oldValue = ButtonEngravingOption;
                    ButtonEngravingOption engravingOption = (ButtonEngravingOption)propertyValue;
                    // A changed option is written to every engraving position and then offered to
                    // every button on the same control station, this one included. Each sibling is
                    // set through its own property, which runs this case again on the sibling; the
                    // unchanged-option guard ends the recursion once all agree. User-engraved
                    // buttons keep their option.
                    if (ButtonEngravingOption != engravingOption)
                    {
                        foreach (EngravingPosition engravingPosition in this.EngravingMembers)
                        {
                            engravingPosition.ButtonEngravingOption = engravingOption;
                        }

                        OnPropertyChanged("ButtonEngravingOption");

                        ControlStationDevice parentDevice = this.BelridorParent as ControlStationDevice;
                        if (parentDevice != null)
                        {
                            foreach (KeypadButton childButton in parentDevice.ChildButtons)
                            {
                                if (this.IsButtonEngravingOptionsValid && !childButton.IsUserEngraved && childButton.ButtonEngravingOption != engravingOption)
                                {
                                    childButton.ButtonEngravingOption = engravingOption;
                                }

                                // For Palladiom keypads with advanced engraving, the first
                                // position's content position is reset to the first valid one
                                // whenever it is not in the valid list; that list must then be
                                // non-empty.
                                if (parentDevice.IsPalladiomKeypadWithAdvancedEngraving())
                                {
                                    EngravingPosition firstEngravingPosition = childButton.EngravingMembers?.FirstOrDefault();
                                    if (firstEngravingPosition != null && !firstEngravingPosition.ValidContentPositionsList.Contains(firstEngravingPosition.ContentPosition))
                                    {
                                        firstEngravingPosition.ContentPosition = firstEngravingPosition.ValidContentPositionsList.First();
                                    }
                                }
                            }
                        }
                    }

                    break;
                case "ButtonNumber":
                    oldValue = ButtonNumber;
                    // Convert.ToUInt32 accepts any numeric or convertible value and throws on
                    // values outside the uint range.
                    if (buttonNumber != Convert.ToUInt32(propertyValue))
                    {
                        buttonNumber = Convert.ToUInt32(propertyValue);
                        RaisePropertyChangeAndMarkDirty("ButtonNumber");
                    }
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// Compiles list of processors this object will transfer to and puts the info in the compiler's static structures.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Adding only the id records that the button has no processor to go to; that happens
            // for buttons on GUI-only controls, circuit breakers, parents with no processors or no
            // master processor, and buttons outside a valid group.
            ControlStationDevice belridorParentControl = this.BelridorParent as ControlStationDevice;

            if ((belridorParentControl != null && belridorParentControl.ChildComponentForGUIOnly) || this.PhysicalButtonType == PhysicalButtonType.CircuitBreaker)
            {
                //mark this objectstotransferto as no valid processor links to go to.
                //these are kpad buttons that are a child of controls that only exist in gui not on the processor.
                ObjectToProcessorMap.Add(this.Id);
                return;
            }

            var processorIds = ((ProjectDomainObjectBase)this.BelridorParent).ProcessorsToTransferToIds;
            uint? masterProcessorId = ((ProjectDomainObjectBase)this.BelridorParent).MasterProcessorId;
            if (processorIds.Count > 0 && masterProcessorId != null)
            {
                if (this.ButtonGroupAssignedTo != null && this.ButtonGroupAssignedTo.IsValid)
                {
                    ObjectToProcessorMap.Add(this, processorIds, masterProcessorId);
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
            else
            {
                //mark this objectstotransferto as no valid processor links to go to
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        public List<object> GetConsolidatedEngravingReportParameters()
        {
            // Flattens five entries per engraving position in a fixed order: user text, icon
            // character (null when absent), font alignment, font size and font type. Two positions
            // therefore give ten entries.
            var engravingDataList = new List<object>();
            foreach (var engravingPosition in this.ObservableEngravingPositions)
            {
                engravingDataList.Add(engravingPosition.CompleteUserEngravedText);
                engravingDataList.Add(engravingPosition.IconCharacter?.ToString());
                engravingDataList.Add(engravingPosition.EngravingStyle.FontAlignment.ToString());
                engravingDataList.Add(engravingPosition.EngravingStyle.FontSize.ToString());
                engravingDataList.Add(engravingPosition.EngravingStyle.FontType.ToString());
            }

            return engravingDataList;
        }

        /// <summary>
        /// Sets the selected button engraving option for the given button
        /// </summary>
        internal void SetSelectedButtonEngravingOption()
        {
            foreach (EngravingPosition entry in EngravingMembers)
            {
                entry.SetButtonEngravingOption();
            }
        }

        /// <summary>
        /// Sets the default engraving for the IR button type.
        /// </summary>
        private void SetDefaultEngravingTextForIR()
        {
            // The first engraving position is given the IR code name. If prevalidation rejects it,
            // the error is logged and the name is trimmed to the position's left/right-justified
            // width in inches for its font family and size, then assigned again.
            if (this.IsIRButtonEngravable)
            {
                string engravingName = this.buttonInfo.ButtonPositionInfoList[0].IRCodeInfo.Name;
                try
                {
                    this.ObservableEngravingPositions[0].Text = engravingName;
                }
                catch (PreValidationException exception)
                {
                    var engravingPosition = ObservableEngravingPositions[0];
                    var engravingWidth = engravingPosition.PositionInfo.WidthLeftRightJustified;
                    var fontFamily = new System.Windows.Media.FontFamily(engravingPosition.EngravingStyle.FontType.ToString());
                    var fontSize = engravingPosition.EngravingStyle.FontSize;
                    ExceptionProcessor.ProcessException("Unable to add long string: " + engravingName, exception, ExceptionSeverity.Error);
                    ObservableEngravingPositions[0].Text = StringFormattingUtilities.GetTextTrimmedInInches(engravingName, engravingWidth, fontFamily, fontSize);
                }
            }
        }

        /// <summary>
        /// Gives a virtual function for calculating button number per communications master. The derived classes will be overriding this to give their own versions.
        /// </summary>
        /// <returns>Button number per communications master.</returns>
        public virtual ushort CalculateComponentNumberInCommunicationsMaster()
        {
            // Behind a sensor connection the number is the connection's button base plus the group
            // and info offsets plus the component number, minus one, narrowed to ushort: base 100,
            // offsets 0 and 4, component 3 give 106. ButtonGroupAssignedTo must be non-null there.
            // Otherwise the plain component number is used.
            var control = BelridorParent as ControlStationDevice;
            if (control != null && control.Sensor != null && control.Sensor.SensorConnectionAssignedTo != null && control.Sensor.SensorConnectionAssignedTo.ObjectType == ObjectType.SensorConnection)
            {
                return ((ushort)
                        (
                            // sensorconnection button
                            control.Sensor.SensorConnectionAssignedTo.SensorConnectionDetailInfo.ButtonComponentNumberBase + 

                            // buttongroupassignedto
                            ButtonGroupAssignedTo.CommMasterDeviceOffset + 

                            // buttoninfo
                            ButtonInfo.CommMasterDeviceOffset + 

                            // buttoninfo
                            ButtonInfo.ComponentNumber -
                            1));
            }

            return this.ComponentNumber;

        }

        /// <summary>
        /// Functions to create programming model
        /// </summary>
        /// <param name="objectType"></param>
        public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
        {
            // Runs as a CreateProgrammingModelCommand and returns the model of the button the
            // command returns; the result is cast to KeypadButton, so the command must return one.
            var command = new CreateProgrammingModelCommand(this, objectType);
            var keypadButton = (KeypadButton)command.Execute();

            return keypadButton.ProgrammingModel;
        }

        public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable variableObject)
        {
            var command = new CreateSimpleConditionalProgrammingModelCommand(this, variableObject);
            var keypadButton = (KeypadButton)command.Execute();
            return keypadButton.ProgrammingModel;
        }

        internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
        {
            // A model of the requested type is kept as it is; otherwise a new local model replaces
            // it, dimmer local-load defaults and handlers are added, slider buttons get their
            // scene recall assignment, and the change is marked dirty.
            if (ProgrammingModel == null || ProgrammingModel.ObjectType != objectType)
            {
                ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
                AddDimmerProgrammingSupportForProgrammingModel(ProgrammingModel);
                AddDefaultPresetAssignmentsForSliders(this.ProgrammingModel);
                RaisePropertyChangeAndMarkDirty("ProgrammingModel");
            }

            return this.ProgrammingModel;
        }

        internal ProgrammingModel CreateSimpleConditionalProgrammingModelInternal(Variable variableObject)
        {
            if (this.GetAncestorObject(ObjectType.SliderControlStationDevice) != null)
            {
                ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject, ObjectType.DualActionProgrammingModel);
                this.ProgrammingModel.LedLogic = LedLogicType.ButtonTap;
            }

            // Voice command buttons get conditional states built on dual-action models; other
            // buttons use the container's default state model.
            else if (this.IsVoiceCommandKeypadButton)
            {
                this.ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject, ObjectType.DualActionProgrammingModel);
            }
            else
            {
                this.ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject);
            }

            AddDimmerProgrammingSupportForProgrammingModel(this.ProgrammingModel);
            RaisePropertyChangeAndMarkDirty("ProgrammingModel");
            return this.ProgrammingModel;
        }

        /// <summary>
        /// Gets the LED instance that corresponds to this button
        /// </summary>
        /// <returns>LED instance that corresponds to this button</returns>
        public virtual Led GetCorrespondingLed()
        {
            // A ButtonInfo that reports no LED ends the search; otherwise the parent's child LEDs
            // are scanned for the number in the button's LED info, and null is returned when none
            // matches.
            if (HasLed.HasValue)
            {
                if (!HasLed.Value)
                {
                    return null;
                }
            }

            foreach (var led in ((DomainDeviceBase)this.BelridorParent).GetChildLeds())
            {
                if (led.LedNumber == ButtonInfo.LedInfo.Number)
                {
                    return led;
                }
            }

            return null;
        }

        public SwitchLegController GetCorrespondingSwitchLegController()
        {
            // Matches the parent's switch leg controllers by output number; ButtonInfo must be
            // resolved.
            if (!ButtonInfo.HasAssociatedSwitchLegControllerOutput)
            {
                return null;
            }

            foreach (var output in ((DomainDeviceBase)BelridorParent).GetSwitchLegControllers())
            {
                if (output.OutputNumber == ButtonInfo.OutputNumberOfAssociatedSwitchLegController.Value)
                {
                    return output;
                }
            }

            return null;
        }

        internal ButtonActionTypes CalculateButtonActionsForProcessor()
        {
            var retValue = ButtonActionTypes.None;

            // No model reports both pressed and released. A programmed model reports the union of
            // the actions it needs, so a model needing only Pressed reports Pressed. An
            // unprogrammed model reports pressed and released, except on Sunnata load controller
            // buttons, which report None.
            if (ProgrammingModel == null)
            {
                retValue = (ButtonActionTypes.Press | ButtonActionTypes.Release);
            }
            else if (this.ProgrammingModel.IsProgrammed()) 
            {
                foreach (var buttonAction in ProgrammingModel.ButtonActionsNeeded())
                {
                    retValue |= buttonAction;
                }
            }
            else if (!this.IsSunnataLoadControllerButton) // To have all capablities on buttons event the default programming is assigned.
            {
                retValue = (ButtonActionTypes.Press | ButtonActionTypes.Release);
            }

            return retValue;
        }

        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        internal void ApplyEngravingSuggestion(ModelEngravingSuggestionInfo modelEngravingSuggestionInfo)
        {
            // Only the position with sort order 0 receives the suggestion and all others are
            // cleared, so a suggestion replaces the whole button engraving. A null model
            // suggestion or no entry for this ButtonInfo leaves the engraving as it is.
            if (modelEngravingSuggestionInfo != null)
            {
                ButtonEngravingSuggestionInfo buttonEngravingSuggestionInfo = modelEngravingSuggestionInfo.GetButtonEngravingSuggestionInfo(ButtonInfo);
                if (buttonEngravingSuggestionInfo != null)
                {
                    foreach (EngravingPosition ep in EngravingMembers)
                    {
                        if (ep.SortOrder == 0)
                        {
                            ep.ApplyEngravingSuggestion(buttonEngravingSuggestionInfo);
                        }
                        else
                        {
                            ep.ClearEngraving();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Clears the engraving data for this button.
        /// </summary>
        public void ClearEngraving()
        {
            foreach (EngravingPosition ep in EngravingMembers)
            {
                ep.ClearEngraving();
            }
        }

        /// <summary>
        /// Resets the engraving data for this button.
        /// </summary>
        public void ResetEngraving()
        {
            // IR buttons return to the IR code name; other buttons let each position restore its
            // own default.
            if (this.IsIRButton == true)
            {
                SetDefaultEngravingTextForIR();
            }
            else
            {
                foreach (EngravingPosition ep in EngravingMembers)
                {
                    ep.ResetEngraving();
                }
            }
        }

        public static uint GetFaceplateEngravingSlotNumber(KeypadButton keypadButton)
        {
            // Encodes the keypad's gang position in the hundreds: (GangPosition + 1) × 100 plus
            // the first engraving position's slot number. Gang 0 with slot 5 gives 105, gang 2
            // with slot 3 gives 303. A button with no positions gives 0; the parent must be a
            // ControlStationDevice.
            uint engravingSlotNumber = 0;
            if (keypadButton.EngravingMembers.Count > 0)
            { 
               engravingSlotNumber = (uint)((((ControlStationDevice)keypadButton.BelridorParent).GangPosition + 1) * 100 + keypadButton.EngravingMembers[0].EngravingSlotNumber);
            }

            return engravingSlotNumber;
        }

        private void SetDefaultProgrammingModel()
        {
            // Defaults apply only to buttons with positions on devices that are not manually
            // programmed, using the first position's physical type. Homeowner, Sunnata and toggle
            // types get single action; button 0 on local-load keypads becomes the first hybrid
            // button with advanced toggle; button 2 on a Palladiom thermostat gets a tap-only
            // advanced toggle; the rest follow the project preference.
            if (buttonInfo.ButtonPositionInfoList.Count > 0 && !((DomainDeviceBase)this.BelridorParent).IsManuallyProgrammed)
            {
                var buttonType = buttonInfo.ButtonPositionInfoList[0].PhysicalButtonType;
                var keypad = this.BelridorParent as ControlStationDevice;
                
                
                if (keypad != null && buttonType.IsDefaultProgrammingRequiredForButtonType() && GulliverConfiguration.Instance.ProductType.IsDefaultProgrammingOnButtonsSupported())
                {
                    if (this.IsHomeownerKeypadButton || this.IsSunnataLoadControllerButton || buttonType.IsGreatHOrnedOwlToggleButtonType())
                    {
                        this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.SingleActionProgrammingModel);
                        if (IsSunnataLoadControllerButton)
                        {
                            this.ProgrammingModel.LedLogic = LedLogicType.AdvancedToggle;
                        }
                    }
                    else if (buttonNumber == 0 && keypad.DeviceClassType.IsDefaultProgrammingOfLocalLoadSupported())
                    {
                        this.IsFirstHybridButton = true;
                        this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.AdvancedToggleProgrammingModel);

                        this.ProgrammingModel.AllowHold = true;
                        this.ProgrammingModel.LedLogic = LedLogicType.DefinedByLocalLoad;
                    }
                    else if (buttonNumber == ResidentialThermostatCalenderButtonNumber && keypad.IsHWQSPalladiomThermostat)
                    {
                        this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.AdvancedToggleProgrammingModel);
                        this.ProgrammingModel.LedLogic = LedLogicType.ButtonTap;
                        this.ProgrammingModel.AllowDoubleTap = false;
                        this.ProgrammingModel.HeldButtonAction = HeldButtonActionType.ButtonTap;
                    }
                    else
                    {
                        // Without a stored preference a single action model is used; the LED logic
                        // follows the default for the chosen model type.
                        PreferenceDomainObjectBase pref = GetProjectPreference(PreferenceInfoType.Programming_DefaultProgrammingModel);
                        var value = ProgrammingModelType.SingleActionProgrammingModel;

                        if (pref != null)
                        {
                            value = (ProgrammingModelType)pref.PreferenceValue;
                        }
                        this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, value);
                        this.ProgrammingModel.LedLogic = ProgrammingModelFactory.GetDefaultLedLogicTypeForProgrammingModelType(value);
                    }
                }
                else if (buttonType.IsPicoDefaultProgrammingRequiredForButtonType())
                {
                    // Pico default types get single action with button-tap LED logic.
                    this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.SingleActionProgrammingModel);
                    this.ProgrammingModel.LedLogic = LedLogicType.ButtonTap;
                }
                else if (buttonType == PhysicalButtonType.KeypadButtonRaifurMainRepeaterScene1 || buttonType == PhysicalButtonType.RC3Scene1)
                {
                    // Scene 1 and scene 2 buttons of these repeaters become single scene raise and
                    // lower, and the 40 mm circular raise and lower buttons become master raise
                    // and lower below.
                    this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.SingleSceneRaiseProgrammingModel);
                }
                else if (buttonType == PhysicalButtonType.KeypadButtonRaifurMainRepeaterScene2 || buttonType == PhysicalButtonType.RC3Scene2)
                {
                    this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.SingleSceneLowerProgrammingModel);    
                }
                else if (buttonType == PhysicalButtonType.CircularLedLower40mm)
                {
                    this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.MasterLowerProgrammingModel);
                }
                else if (buttonType == PhysicalButtonType.CircularLedRaise40mm)
                {
                    this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.MasterRaiseProgrammingModel);
                }
                else if (IsDimmerOrSliderMaestroLargeButton(buttonType))
                {
                    // The flag is set first, which hooks the zone control UI, and then an advanced
                    // toggle model that allows hold is created; double tap is allowed except on
                    // GrafikT devices.
                    this.IsDimmerOrGrafikTSliderButton = true;
                    
                    ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.AdvancedToggleProgrammingModel);
                    ProgrammingModel.AllowHold = true;
                    ProgrammingModel.LedLogic = LedLogicType.AdvancedToggle;
                    if (!IsDeviceGrafikT)
                    {
                        ProgrammingModel.AllowDoubleTap = true;
                    }
                }
                else if (buttonType.Equals(PhysicalButtonType.AcaIlluminatedIcon2Button))
                {
                    ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.SingleActionProgrammingModel);
                    // The name is one of seven localised icon labels indexed by the button number,
                    // so Number must be 0 to 6; Number 2 names the button after the fan-on icon.
                    name = stringManager.GetString(
                        new I18NStringKey[] 
                        {
                        I18NStringKey.StringList_Icons_On, I18NStringKey.StringList_Icons_Off, I18NStringKey.StringList_Icons_Fan_on, I18NStringKey.StringList_Icons_Fan_off,
                        I18NStringKey.StringList_Icons_Light_on, I18NStringKey.StringList_Icons_Light_dim, I18NStringKey.StringList_Icons_Light_off
                        }[buttonInfo.Number]);                    
                }
            }

            // Buttons on a slider station with a scene always end with a dual-action model,
            // replacing any default chosen above, and this runs even on manually programmed
            // devices.
            var slider = BelridorParent as SliderControlStationDevice;
            if (slider != null && slider.SliderScene != null)
            {
                this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.DualActionProgrammingModel);
            }
        }

        /// <summary>
        /// Returns Observable Engraving poisitions of the current instance.
        /// </summary>
        public ReadOnlyCollection<EngravingPosition> GetEngravingPositions()
        {
            return EngravingMembers.GetContents();
        }

        public BelridorObservableReadOnlyCollection<EngravingPosition> ObservableEngravingPositions
        {
            get
            {
                return EngravingMembers.GetObservableContents();
            }
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template ids are set before the base call runs for this button.
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        internal sealed override void WriteProperties(IWriter writer)
        {
            // A deleted button writes only its Id. Otherwise template ids are refreshed from the
            // parent before being written, and several columns are derived at write time: both
            // component numbers, the communications master id, the button group id, the
            // programming model id and the processor button actions. Missing references are
            // written as typed nulls.
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentDeviceID", BelridorParent.Id);
                writer.Write("ParentDeviceType", (ushort)BelridorParent.ObjectType);
                // The design revision column is always written as 1.
                ushort designRev = 1;
                writer.Write("DesignRevision", designRev);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("ComponentNumberForProcessor", ComponentNumber);
                writer.Write("ComponentNumberInCommunicationsMaster", CalculateComponentNumberInCommunicationsMaster());
                if (CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", ((DomainDeviceBase)CommunicationsMasterDevice).Id);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", default(int?));
                }

                writer.Write("Name", Name);
                writer.Write("BacklightLevel", BacklightLevel);
                writer.Write("ButtonNumber", ButtonNumber);
                writer.Write("ButtonInfoId", buttonInfoId);
                writer.Write("ButtonType", (byte)buttonType);
                writer.Write("ContactClosureInputNormalState", (byte)ContactClosureInputNormalState);
                writer.Write("Xid", Xid);

                if (ButtonGroupAssignedTo != null)
                {
                    writer.Write("ButtonGroupID", ButtonGroupAssignedTo.Id);
                }
                else
                {
                    writer.Write("ButtonGroupID", default(uint?));
                }

                if (this.ProgrammingModel != null)
                {
                    writer.Write("ProgrammingModelID", this.ProgrammingModel.Id);
                }
                else
                {
                    writer.Write("ProgrammingModelID", default(uint?));
                }

                writer.Write("ButtonActions", (ushort)this.CalculateButtonActionsForProcessor());
                // Subclasses add their columns after the common ones.
                WritePropertiesInternal(writer);

            }
        }

        protected virtual void WritePropertiesInternal(IWriter writer)
        {
            // Only dimmer or slider buttons with an LED write the component number, the LED id and
            // template position 0; all others write the null set from VirtualButton.
            if (this.IsLedPresent())
            {
                writer.Write("ComponentNumber", ComponentNumber);
                writer.Write("CorrespondingLedId", GetCorrespondingLed().Id);
                writer.Write("PositionInTemplate", (byte)0);
            }
            else
            {
                VirtualButton.WriteNullProperties(writer);
            }
        }

        internal bool IsLedPresent()
        {
            // False for every button that is not a dimmer or slider button, and for dimmer buttons
            // whose LED state is unknown.
            if (IsDimmerOrGrafikTSliderButton)
            {
                if (HasLed.HasValue)
                {
                    return HasLed.Value;
                }
            }

            return false;
        }

        public static new void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every row of every result set, fetching each id through the cache, so rows for
            // buttons already loaded are skipped.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ObjectStrings_DbspSelect_nullreader, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    KeypadButton.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Each parent type is bound lazily to the fetch method for that type; architrave
            // keypads and layered faceplates load through ControlStationDevice.Fetch. Any other
            // parent type throws, so a row with an unknown ParentDeviceType fails the load.
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.SliderControlStationDevice:
                case ObjectType.ArchitraveKeypad:
                case ObjectType.KeypadLayeredFaceplate:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;
                case ObjectType.EnclosureDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                case ObjectType.Processor:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    break;
                case ObjectType.TouchscreenKeypadUserInterface:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TouchscreenKeypadUserInterface.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionStrings_ObjectWasLoadedIntoInvalidParent, parentObjectType, ObjectType);
            }
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Engraving positions go into a list created without fetching, so the loaded items
            // become its contents; a dual-action model becomes the button's model directly. Other
            // child types throw.
            switch (child.ObjectType)
            {
                case ObjectType.EngravingPosition:
                    if (engravingMembers == null)
                    {
                        engravingMembers = new EngravingPositionList(this, "ChildEngravingPositions");
                    }
                    engravingMembers.LoadItem((EngravingPosition)child);
                    break;
                case ObjectType.DualActionProgrammingModel:
                    this.ProgrammingModelContainer.ProgrammingModel = (ProgrammingModel)child;
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ObjectStrings_ServiceModeSetFailedForPropertyOnObject, typeof(Domain).ToString());
            }
        }
        #region Slider Control
        public bool IsDimmerOrGrafikTSliderButton
        {
            get
            {
                return isDimmerOrGrafikTSliderButton;
            }

            // Setting the flag, true or false, hooks the parent's first zone control UI, so the
            // parent must be a ControlStationDevice with at least one zone control UI.
            private set
            {
                isDimmerOrGrafikTSliderButton = value;
                AddSupportForDimmerProgramming((ControlStationDevice)this.BelridorParent);
            }
        }

        #region  Hybrid Keypad
        public bool IsFirstHybridButton
        {
            get
            {
                return isFirstHybridButton;
            }

            // Same hookup as the dimmer flag but on the hybrid field and handler, with the same
            // parent requirement.
            private set
            {
                isFirstHybridButton = value;
                AddSupportForHybridButtonProgramming((ControlStationDevice)this.BelridorParent);
            }
        }
        #endregion

        #region RF PICO
        public bool IsRFPicoButton
        {
            get
            {
                // Looks up the nearest ControlStationDevice ancestor rather than the direct
                // parent.
                var device = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

                return device != null && device.DeviceClassType.IsDeviceClassSupportedForPICO();
            }
        }

        public bool IsVingCardButton
        {
            get
            {
                // Recognised by the same first-position physical type as the illuminated icon
                // button; CanCopyButtonName uses it.
                return this.ButtonPositionInfoList != null && this.ButtonPositionInfoList.Count > 0 && this.ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.AcaIlluminatedIcon2Button;
            }
        }
        #endregion

        private bool IsDimmerOrSliderMaestroLargeButton(PhysicalButtonType buttonType)
        {
            // Qualifies buttons on a dimmer-family device that is neither an inline dimmer or
            // switch nor a European PID, or on a GrafikT hybrid keypad, except gang adapter and
            // slider track mount positions and Sunnata load controller buttons.
            ControlStationDevice parentDevice = this.BelridorParent as ControlStationDevice;
            if (parentDevice != null)
            {
                if (((parentDevice.DeviceFamilyType == DeviceFamily.Dimmer && !parentDevice.DeviceClassType.IsInlineDimmerOrSwitch()) &&
                    !parentDevice.DeviceClassType.IsEuropeanPID()) ||
                    parentDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTHybridKeypad)
                {
                    switch (buttonType)
                    {
                        case PhysicalButtonType.AcaGangAdapterVertical30mm:
                        case PhysicalButtonType.PalladiomSliderTrackMount:
                            break;
                        default:
                            {
                                return this.IsSunnataLoadControllerButton ? false : true;
                            }
                    }
                }
            }

            return false;
        }

        private void AddSupportForDimmerProgramming(ControlStationDevice dimmer)
        {
            // The previous handler is removed first, so re-hooking after ChangeButtonInfo or a
            // second flag set leaves a single subscription; only the device's first zone control
            // UI is used, so it must exist.
            if (this.dimmerZoneControlUI != null)
            {
                dimmerZoneControlUI.PropertyChanged -= ZoneControlUI_PropertyChanged;
            }

            dimmerZoneControlUI = dimmer.ObservableZoneControlUIs[0];
            dimmerZoneControlUI.PropertyChanged += ZoneControlUI_PropertyChanged;
        }
        private void AddSupportForHybridButtonProgramming(ControlStationDevice keypad)
        {
            // Same pattern as the dimmer hook, on its own field and handler, so one button can
            // follow both.
            if (this.hybridZoneControlUI != null)
            {
                this.hybridZoneControlUI.PropertyChanged -= this.HybridZoneControlUI_PropertyChanged;
            }

            this.hybridZoneControlUI = keypad.ObservableZoneControlUIs[0];
            this.hybridZoneControlUI.PropertyChanged += this.HybridZoneControlUI_PropertyChanged;
        }

        private void HybridZoneControlUI_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignored while no zone is assigned; only an AssignedZone change seeds the default
            // hybrid programming.
            if (this.hybridZoneControlUI.AssignedZone == null)
            {
                return;
            }

            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "AssignedZone":
                    {
                        this.AddDefaultPresetAssignmentsForHybridKeypad();
                        break;
                    }
            }
        }

        private void ZoneControlUI_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // With a zone assigned, each zone control property maps to one action: a new zone
            // seeds default assignments; level, pre-fade delay and the on and off fade values make
            // the matching local-load assignments raise change notifications; SaveAlways rewrites
            // their command types.
            if (dimmerZoneControlUI.AssignedZone == null)
            {
                return;
            }

            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "AssignedZone":
                    {
                        AddDefaultPresetAssignmentsForDimmer();
                        break;
                    }

                case "LocalButtonPresetLevel":
                    {
                        RaisePropertyChangeOfLevelValueForDimmerLocalLoads();
                        break;
                    }

                case "LongFadeToOffPrefadeTime":
                    {
                        RaisePropertyChangeOfDelayValueForDimmerLocalLoads();
                        break;
                    }

                case "PressFadeOffTimeOrRateValue":
                    {
                        RaisePropertyChangeOfFadeValueForDimmerLocalLoad(false);
                        break;
                    }

                case "PressFadeOnTimeOrRateValue":
                    {
                        RaisePropertyChangeOfFadeValueForDimmerLocalLoad(true);
                        break;
                    }

                case "SaveAlways":
                    {
                        UpdatePresetAssignmentForSaveAlwaysUpdate();
                        break;
                    }
            }
        }

        private void UpdatePresetAssignmentForSaveAlwaysUpdate()
        {
            // Every advanced toggle model found must have a dimmer local-load assignment on its
            // on-level preset, since First throws otherwise. With SaveAlways set that assignment
            // uses the save-always command; cleared, it gets the command for the zone's control
            // type, and control types not listed keep their current command.
            var advancedProgrammingModels = GetAllAdvancedProgrammingModels();
            if (dimmerZoneControlUI.SaveAlways)
            {
                foreach (AdvancedToggleProgrammingModel advancedProgrammingModel in advancedProgrammingModels)
                {
                    //Update Save Always on PA.
                    advancedProgrammingModel.OnLevelPreset.ObservablePresetAssignments.First(i => i.IsDimmerLocalLoad).AssignmentCommandType = AssignmentCommandType.SaveAlways;  
                }
            }
            else
            {
                foreach (AdvancedToggleProgrammingModel advancedProgrammingModel in advancedProgrammingModels)
                {
                    //Update Save Always on PA.
                    PresetAssignment presetAssignment = (advancedProgrammingModel.OnLevelPreset.ObservablePresetAssignments.First(i => i.IsDimmerLocalLoad));
                    switch (dimmerZoneControlUI.AssignedZone.ControlType)
                    {
                        case ControlType.ForwardPhaseDimmer:
                            presetAssignment.AssignmentCommandType = AssignmentCommandType.CnlLevel;
                            break;
                        case ControlType.StepSwitching:
                        case ControlType.StepSwitchingWithPresets:
                            presetAssignment.AssignmentCommandType = AssignmentCommandType.CnlOnOff;
                            break;
                        case ControlType.ZeroCrossFanSpeed:
                            presetAssignment.AssignmentCommandType = AssignmentCommandType.CnlChangeFanSpeedControlType;
                            break;
                    }
                }
            }
        }

        private void RaisePropertyChangeOfLevelValueForDimmerLocalLoads()
        {
            // Raises Level on the on-level preset's local-load assignment of each advanced toggle
            // model so bindings pick up the new zone value.
            foreach (AdvancedToggleProgrammingModel advancedProgrammingModel in GetAllAdvancedProgrammingModels())
            {
                PresetAssignment presetAssignment = advancedProgrammingModel.OnLevelPreset.ObservablePresetAssignments.First(i => i.IsDimmerLocalLoad);
                presetAssignment.RaisePropertyChangeAndMarkDirty(LEVEL_PROPERTYNAME);
            }
        }

        private void RaisePropertyChangeOfDelayValueForDimmerLocalLoads()
        {
            // The pre-fade delay belongs to the hold preset, so Delay is raised on that preset's
            // local-load assignment.
            foreach (AdvancedToggleProgrammingModel advancedProgrammingModel in GetAllAdvancedProgrammingModels())
            {
                PresetAssignment presetAssignment = advancedProgrammingModel.HoldPreset.ObservablePresetAssignments.First(i => i.IsDimmerLocalLoad);
                presetAssignment.RaisePropertyChangeAndMarkDirty(DELAY_PROPERTYNAME);
            }
        }

        private void RaisePropertyChangeOfFadeValueForDimmerLocalLoad(bool forONPreset)
        {
            // The flag picks the on-level preset for the fade-on value and the off-level preset
            // for the fade-off value.
            var advancedProgrammingModels = GetAllAdvancedProgrammingModels();
            if (forONPreset)
            {
                foreach (AdvancedToggleProgrammingModel advancedProgrammingModel in advancedProgrammingModels)
                {
                    PresetAssignment presetAssignment = advancedProgrammingModel.OnLevelPreset.ObservablePresetAssignments.First(i => i.IsDimmerLocalLoad);
                    presetAssignment.RaisePropertyChangeAndMarkDirty(FADE_PROPERTYNAME);
                }
            }
            else
            {
                foreach (AdvancedToggleProgrammingModel advancedProgrammingModel in advancedProgrammingModels)
                {
                    PresetAssignment presetAssignment = advancedProgrammingModel.OffLevelPreset.ObservablePresetAssignments.First(i => i.IsDimmerLocalLoad);
                    presetAssignment.RaisePropertyChangeAndMarkDirty(FADE_PROPERTYNAME);
                }
            }
        }

        private void AddDefaultPresetAssignmentsForDimmer()
        {
            // The handler is detached while assignments are added and attached again afterwards,
            // so changes raised by the zone control UI during the update do not re-enter it.
            // Collecting the models may also convert conditional states to advanced toggle.
            dimmerZoneControlUI.PropertyChanged -= ZoneControlUI_PropertyChanged;
            foreach (AdvancedToggleProgrammingModel advancedProgrammingModel in GetAllAdvancedProgrammingModels())
            {
                AddPresetAssignmentsToPresetOfProgrammingModel(advancedProgrammingModel, dimmerZoneControlUI);
            }

            dimmerZoneControlUI.PropertyChanged += ZoneControlUI_PropertyChanged;
        }

        private void AddDefaultPresetAssignmentsForHybridKeypad()
        {
            this.hybridZoneControlUI.PropertyChanged -= this.HybridZoneControlUI_PropertyChanged;
            // Skipped for a programmed button, a button without a model and a model held in the
            // clipboard cache, so a pasted model keeps its programming. A model that is neither
            // advanced toggle nor simple conditional is replaced by an advanced toggle with hold
            // and local LED logic before defaults are added.
            if (!this.IsButtonProgrammed && this.ProgrammingModel != null && !ClipboardContext.Instance.Cache.Values.Contains(this.ProgrammingModel))
            {
                if (this.ProgrammingModel.ProgrammingModelType != ProgrammingModelType.AdvancedToggleProgrammingModel && this.ProgrammingModel.ProgrammingModelType != ProgrammingModelType.SimpleConditionalProgrammingModel)
                {
                    this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.AdvancedToggleProgrammingModel);
                    this.ProgrammingModel.AllowHold = true;
                    this.ProgrammingModel.LedLogic = LedLogicType.DefinedByLocalLoad;
                }

                this.AssignDefaultProgrammingToHybridKeypad();
            }

            this.hybridZoneControlUI.PropertyChanged += this.HybridZoneControlUI_PropertyChanged;
        }

        internal void AssignDefaultProgrammingToHybridKeypad()
        {
            foreach (AdvancedToggleProgrammingModel advancedProgrammingModel in this.GetAllAdvancedProgrammingModels())
            {
                this.AddPresetAssignmentsToPresetOfProgrammingModel(advancedProgrammingModel, this.hybridZoneControlUI);
            }
        }

        private void AddPresetAssignmentsToPresetOfProgrammingModel(AdvancedToggleProgrammingModel programmingModel, ZoneControlUI zoneControlUI)
        {
            // When Area is not assigned no need to add the preset assignments
            if (zoneControlUI.AssignedZone == null)
            {
                return;
            }

            // On and off presets always get the zone; the hold preset only when hold is allowed,
            // and the double-tap preset only when the model has one.
            this.AddPresetAssignmentToOnPreset(programmingModel.OnLevelPreset, zoneControlUI);
            this.AddPresetAssignmentToPreset(programmingModel.OffLevelPreset, zoneControlUI);
            if (programmingModel.AllowHold.HasValue && programmingModel.AllowHold.Value)
            {
                this.AddPresetAssignmentToPreset(programmingModel.HoldPreset, zoneControlUI);
            }

            if (programmingModel.DoubleTapPreset != null)
            {
                this.AddPresetAssignmentToPreset(programmingModel.DoubleTapPreset, zoneControlUI);
            }
        }

        private void AddPresetAssignmentToPreset(Preset preset, ZoneControlUI zoneControlUI)
        {
            // An existing assignment for the zone is reset to the default command for the zone's
            // control type; a missing one is added only when ShouldAddLocalZonePresetAssignment
            // allows it.
            PresetAssignment presetAssignment = preset.ObservablePresetAssignments.FirstOrDefault(i => i.AssignableObject == zoneControlUI.AssignedZone);

            if (presetAssignment == null)
            {
                if (this.ShouldAddLocalZonePresetAssignment(preset, zoneControlUI.AssignedZone))
                {
                    presetAssignment = preset.AddNewPresetAssignment(zoneControlUI.AssignedZone);
                }
            }
            else
            {
                presetAssignment.AssignmentCommandType = DefaultAssignableObjectValues.Instance.GetDefaultCommandType(zoneControlUI.AssignedZone.ControlType);
            }
        }

        private void AddPresetAssignmentToOnPreset(Preset onPreset, ZoneControlUI zoneControlUI)
        {
            PresetAssignment presetAssignment =
                onPreset.ObservablePresetAssignments.FirstOrDefault(i => i.AssignableObject == zoneControlUI.AssignedZone);
            bool saveAlways = zoneControlUI.SaveAlways;

            if (presetAssignment == null)
            {
                // For the dimmer zone control UI with SaveAlways, forward-phase dimmer and
                // zero-cross fan zones get an unaffected assignment in the control type's command
                // group instead of a normal one, and the method ends there. Hybrid buttons and all
                // other cases add a normal assignment.
                if (saveAlways && zoneControlUI != this.hybridZoneControlUI)
                {
                    if (zoneControlUI.AssignedZone.ControlType == ControlType.ForwardPhaseDimmer || zoneControlUI.AssignedZone.ControlType == ControlType.ZeroCrossFanSpeed)
                    {
                        if (this.ShouldAddLocalZonePresetAssignment(onPreset, zoneControlUI.AssignedZone))
                        {
                            presetAssignment = onPreset.AddNewUnaffectedPresetAssignment(zoneControlUI.AssignedZone, DefaultAssignableObjectValues.Instance.GetDefaultControlToCommandGroupType(zoneControlUI.AssignedZone.ControlType));
                        }

                        return;
                    }
                }

                if (this.ShouldAddLocalZonePresetAssignment(onPreset, zoneControlUI.AssignedZone))
                {
                    presetAssignment = onPreset.AddNewPresetAssignment(zoneControlUI.AssignedZone);
                }
            }
            else
            {
                // An existing assignment becomes save-always when SaveAlways is set and the zone
                // is a forward-phase dimmer or zero-cross fan; otherwise it takes the default
                // command for the control type.
                presetAssignment.AssignmentCommandType = (saveAlways && (zoneControlUI.AssignedZone.ControlType == ControlType.ForwardPhaseDimmer || zoneControlUI.AssignedZone.ControlType == ControlType.ZeroCrossFanSpeed)) 
                    ? AssignmentCommandType.SaveAlways : DefaultAssignableObjectValues.Instance.GetDefaultCommandType(zoneControlUI.AssignedZone.ControlType);
            }
        }

        private bool ShouldAddLocalZonePresetAssignment(Preset preset, Zone assignedZone)
        {
            // Outside a database load assignments are always added; during one, only when the
            // area-and-zone rule for the preset returns no message.
            return !this.isInitializing || string.IsNullOrEmpty(CanProgramAreaAndZoneOnSamePreset.ValidateForPreset(preset, assignedZone, null));
        }

        private List<AdvancedToggleProgrammingModel> GetAllAdvancedProgrammingModels()
        {
            List<AdvancedToggleProgrammingModel> advancedProgrammingModels = new List<AdvancedToggleProgrammingModel>();
            // Only advanced toggle models are returned. For a simple conditional model each state
            // whose model is not advanced toggle gets a new one with hold and local LED logic, so
            // calling this changes the programming. Other model types give an empty list, and a
            // null model throws.
            switch (this.ProgrammingModel.ObjectType)
            {
                case ObjectType.AdvancedToggleProgrammingModel:
                    if (this.ProgrammingModel.ObjectType == ObjectType.AdvancedToggleProgrammingModel)
                    {
                        advancedProgrammingModels.Add(this.ProgrammingModel as AdvancedToggleProgrammingModel);
                    }

                    break;
                case ObjectType.SimpleConditionalProgrammingModel:
                    foreach (ConditionalState conditionalState in ((SimpleConditionalProgrammingModel)this.ProgrammingModel).ObservableConditionalStates)
                    {
                        if (conditionalState.ProgrammingModel.ProgrammingModelType != ProgrammingModelType.AdvancedToggleProgrammingModel)
                        {
                            //add advanced toggle programming model
                            conditionalState.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(conditionalState, ProgrammingModelType.AdvancedToggleProgrammingModel);
                            conditionalState.ProgrammingModel.AllowHold = true;
                            conditionalState.ProgrammingModel.LedLogic = LedLogicType.DefinedByLocalLoad;
                        }

                        advancedProgrammingModels.Add(conditionalState.ProgrammingModel as AdvancedToggleProgrammingModel);
                    }

                    if (advancedProgrammingModels.Count == 0)
                    {
                        ConditionalState conditionalState = ((SimpleConditionalProgrammingModel)this.ProgrammingModel).ObservableConditionalStates.FirstOrDefault();
                        if (conditionalState != null)
                        {
                            conditionalState.ProgrammingModel = null;
                            conditionalState.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(conditionalState, ProgrammingModelType.AdvancedToggleProgrammingModel);
                            conditionalState.ProgrammingModel.LedLogic = LedLogicType.DefinedByLocalLoad;
                            advancedProgrammingModels.Add(conditionalState.ProgrammingModel as AdvancedToggleProgrammingModel);
                        }
                    }

                    break;
            }

            return advancedProgrammingModels;
        }

        private void AddDimmerProgrammingSupportForProgrammingModel(ProgrammingModel programmingModel)
        {
            // Non-dimmer buttons are left alone. Dimmer buttons get defaults only when a zone is
            // assigned, but handlers are registered either way so a later zone assignment or model
            // change is followed.
            if (!IsDimmerOrGrafikTSliderButton)
            {
                return;
            }

            if (dimmerZoneControlUI.AssignedZone != null)
            {
                AddDefaultPresetAssignmentsForDimmer();
            }

            RegisterProgrammingModelPropertyChanged(programmingModel);
        }

        private void RegisterProgrammingModelPropertyChanged(ProgrammingModel programmingModel)
        {
            // Each handler is removed before it is added, so repeated registration leaves one
            // subscription. For simple conditional models the states, their models and the state
            // collection are watched; otherwise the model itself.
            var simpleConditionalProgrammingModel = programmingModel as SimpleConditionalProgrammingModel;
            if (simpleConditionalProgrammingModel != null)
            {
                foreach (var conditionState in simpleConditionalProgrammingModel.ObservableConditionalStates)
                {
                    conditionState.PropertyChanged -= ConditionState_PropertyChanged;
                    conditionState.PropertyChanged += ConditionState_PropertyChanged;
                    conditionState.ProgrammingModel.PropertyChanged -= ProgrammingModelPropertyChange;
                    conditionState.ProgrammingModel.PropertyChanged += ProgrammingModelPropertyChange;
                }

                simpleConditionalProgrammingModel.ObservableConditionalStates.CollectionChanged -= ConditionalStatesCollectionChanged;
                simpleConditionalProgrammingModel.ObservableConditionalStates.CollectionChanged += ConditionalStatesCollectionChanged;
            }
            else
            {
                programmingModel.PropertyChanged -= ProgrammingModelPropertyChange;
                programmingModel.PropertyChanged += ProgrammingModelPropertyChange;
            }
        }

        private void AddDefaultPresetAssignmentsForSliders(ProgrammingModel programmingModel)
        {
            // Only dual-action models on buttons under a slider station get a default: a
            // preset-recall assignment for the enclosing area on the press preset, with the
            // station's scene number as its scene parameter, so scene 3 recalls scene 3 of the
            // area.
            SliderControlStationDevice sliderStation = GetAncestorObject(ObjectType.SliderControlStationDevice) as SliderControlStationDevice;
            if (sliderStation == null)
            {
                return;
            }

            if (programmingModel.ObjectType == ObjectType.DualActionProgrammingModel)
            {
                var actionProgrammingModel = (DualActionProgrammingModel)programmingModel;
                var area = GetAncestorObject(ObjectType.Area) as Area;
                var preset = actionProgrammingModel.PressPreset;
                if (preset != null)
                {
                    var presetAssignment = preset.AddNewPresetAssignment(area, AssignmentCommandType.PrstRecall);
                    var sceneNumber = sliderStation.SliderScene.Number;
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.Scene, (int)sceneNumber);
                }
            }
        }

        private void ConditionState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When a state's model is replaced by an advanced toggle model, the new model is
            // hooked and given the dimmer's zone assignments.
            var conditionState = sender as ConditionalState;
            if (conditionState == null)
            {
                return;
            }

            if (e.PropertyName == "ProgrammingModel")
            {
                if (conditionState.ProgrammingModel is AdvancedToggleProgrammingModel)
                {
                    conditionState.ProgrammingModel.PropertyChanged -= ProgrammingModelPropertyChange;
                    conditionState.ProgrammingModel.PropertyChanged += ProgrammingModelPropertyChange;
                    AddPresetAssignmentsToPresetOfProgrammingModel(conditionState.ProgrammingModel as AdvancedToggleProgrammingModel, dimmerZoneControlUI);
                }
            }
        }

        private void ConditionalStatesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled, and only the first new item; its model is seeded when a
            // zone is assigned and its handlers are attached.
            if (e.Action==System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                var cs = e.NewItems[0] as ConditionalState;

                var newProgrammingModel = cs.ProgrammingModel as AdvancedToggleProgrammingModel;
                if (dimmerZoneControlUI.AssignedZone != null)
                {
                    AddPresetAssignmentsToPresetOfProgrammingModel(newProgrammingModel, dimmerZoneControlUI);
                }

                cs.PropertyChanged -= ConditionState_PropertyChanged;
                cs.PropertyChanged += ConditionState_PropertyChanged;
                newProgrammingModel.PropertyChanged -= ProgrammingModelPropertyChange;
                newProgrammingModel.PropertyChanged += ProgrammingModelPropertyChange;
            }
        }

        private void ProgrammingModelPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            // Ignores senders that are not advanced toggle models, and any change while no zone is
            // assigned or the model has no hold preset.
            AdvancedToggleProgrammingModel programmingModel = sender as AdvancedToggleProgrammingModel;
            if (programmingModel == null)
            {
                return;
            }

            if (dimmerZoneControlUI.AssignedZone == null || programmingModel.HoldPreset == null)
            {
                return;
            }

            string propertyName = e.PropertyName;
            if (propertyName != null)
            {
                switch (propertyName)
                {
                    // Turning hold on adds the zone to the hold preset; a deleted model drops this
                    // handler so the button stops following it.
                    case "AllowHold":
                        {
                            this.AddPresetAssignmentToPreset(programmingModel.HoldPreset, dimmerZoneControlUI);
                            break;
                        }

                    case "IsDeleted":
                        {
                            programmingModel.PropertyChanged -= ProgrammingModelPropertyChange;
                            break;
                        }
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes defaults for button settings
        /// </summary>
        internal void InitializeDefaultValuesFromPreference()
        {
        }
    }
}
