/*
 * Wraps one stored keypad button so that proposed changes to its name, backlight level, button
 * info and extended id can be recorded, checked, written back and reported, along with its
 * engraving position and programming-model children. The constructor copies the stored values into
 * unchanged properties. SetProperty records new values and AddChildInternal attaches children.
 * ValidateState and ValidateChildObjects decide IsValid, and ValidateChildObjects also removes
 * invalid programming models from the list that SyncChildObjectsState and PrepareDataForReports
 * later walk. Every read of UnderlyingDomainObject calls KeypadButton.Fetch with DomainObjectId,
 * so the stored button is looked up again each time rather than held in a field.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ProjectSyncManager.MockObjects;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// This class represents a Mock Object of Keypad Button
    /// </summary>
    [BelridorLogging]
    public class KeypadButtonMockObject: MockObject
    {
        #region Fields
        /// <summary>
        /// Backing list for ParentObjectTypeList; it is built on the first read and reused after
        /// that.
        /// </summary>
        private IList<ObjectType> parentObjectTypeList;
        /// <summary>
        /// Cast to I18NStringKey in GetFormattedButtonDisplayName to pick the localized text that
        /// wraps the button text in the report display name.
        /// </summary>
        private const int buttonNameStringId = 15411;
        
        /// <summary>
        /// When a Stanley button's group number equals this value, GetGroupNameForStichBird shows
        /// the KPDSTR_A text; any other group number is shown as digits.
        /// </summary>
        private const Int32 GroupNumberForAllButtonStichbird = 5;
        /// <summary>
        /// Backing list for ChildProgrammingModels, created on first access. Each entry's NewValue
        /// holds a programming-model MockObject, and the entry's TweakType tells
        /// SyncChildObjectsState whether to create, delete or just sync that child.
        /// </summary>
        private List<TweakedProperty> childProgrammingModels;
        /// <summary>
        /// Stays null until EngravingPosition is first read or AddChildInternal assigns an
        /// engraving child.
        /// </summary>
        private TweakedProperty engravingPosition; 
        #endregion
        #region Ctors
        /// <summary>
        /// Object Id, Object Type, Parent Id and Parent Object Type
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        /// <param name="parentId"></param>
        /// <param name="parentObjectType"></param>
        public KeypadButtonMockObject(uint objectId, ObjectType objectType, uint parentId,
            ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            // These stay null when Fetch finds no stored button for DomainObjectId, so every
            // property then starts with null values.
            string name = null;
            object backlightLevel = null;
            object buttonInfoId = null;
            object extendedObjectId = null;


            if (UnderlyingDomainObject != null)
            {
                name = UnderlyingDomainObject.Name;
                backlightLevel = UnderlyingDomainObject.BacklightLevel;
                buttonInfoId = UnderlyingDomainObject.ButtonInfoId;
                extendedObjectId = UnderlyingDomainObject.Xid;
            }
            // Each property starts as TweakType.None with the same value in both slots; only
            // SetProperty or direct assignment records a change.
            Name = new TweakedProperty(TweakType.None, name, name);
            BacklightLevel = new TweakedProperty(TweakType.None, backlightLevel, backlightLevel);
            // ButtonInfo.Fetch is handed to the property; ValidateState later relies on
            // ButtonInfoId.IsTweakedPropertyValid.
            ButtonInfoId = new ModelInfoObjectsTweakedProperty<ButtonInfo>(ButtonInfo.Fetch, TweakType.None, buttonInfoId, buttonInfoId);
            ExtendedObjectId = new TweakedProperty(TweakType.None, extendedObjectId, extendedObjectId);


        }
        #endregion
        #region Properties
        /// <summary>
        /// Mock Object associated with Engraved Object
        /// </summary>
        public TweakedProperty EngravingPosition
        {
            // On the first read, and only when AddChildInternal has not already set it, this wraps
            // the stored button's first engraving member as TweakType.None, or null when there is
            // none. The result is cached, so later reads never look at the stored button again.
            get
            {
                if (engravingPosition == null)
                {
                    EngravingPosition child = GetEngravingPosition();
                    engravingPosition = new TweakedProperty(TweakType.None, child, null);
                }
                return engravingPosition;
            }
            // Used only by AddChildInternal, which replaces any value that was cached from the
            // stored button.
            private set
            {
                engravingPosition = value;
            }
        }
        /// <summary>
        /// Mock Objects of Programming Models
        /// </summary>
        public List<TweakedProperty> ChildProgrammingModels
        {
            get
            {
                if (childProgrammingModels == null)
                {
                    childProgrammingModels = new List<TweakedProperty>();
                }
                return childProgrammingModels;
            }
        }
        /// <summary>
        /// Button name
        /// </summary>
        public TweakedProperty Name { get; set; }
        /// <summary>
        /// BacklightLevel to indicate keypad back light brightness. Uses <see cref="LevelValuesForKeypadBacklightBrightness"/>
        /// to read/write value 
        /// </summary>
        public TweakedProperty BacklightLevel { get; set; }
        /// <summary>
        /// Has ButtonInfo associated with it. This is TweakedProperty of <see cref="ButtonInfo"/> object <see cref="ModelInfoObjectsTweakedProperty{T}"/> 
        /// <seealso cref="ButtonInfo"/>
        /// </summary>
        public ModelInfoObjectsTweakedProperty<ButtonInfo> ButtonInfoId { get; set; }
        /// <summary>
        /// XID or ExtendedObjectId as used by XML designer.
        /// </summary>
        public TweakedProperty ExtendedObjectId { get; set; }
        /// <summary>
        /// Calls Fetch on every access, so each use may return a fresh lookup or null. The
        /// constructor and GetButtonDisplayName check for null.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.KeypadButton UnderlyingDomainObject
        {
            get
            {
                return DomainObjects.KeypadButton.Fetch(this.DomainObjectId);
            }
        }
        private static ILogger<KeypadButtonMockObject> Log
        {
            get
            {
                return BelridorLogging<KeypadButtonMockObject>.Log;
            }
        }
        /// <summary>
        /// A keypad button is treated as a root mock object for every tree type.
        /// </summary>
        internal override bool GetIsRootMockObject(MockObjectTreeType currentTreeType)
        {
            return true;
        }
        /// <summary>
        /// A button can sit under either a Device or a KeypadController.
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                if (parentObjectTypeList == null)
                {
                    parentObjectTypeList = new List<ObjectType>()
                    {
                        ObjectType.Device,
                        ObjectType.KeypadController
                    };
                }
                return parentObjectTypeList;
            }
        }
        /// <summary>
        /// The button is valid only when BacklightLevel's new value is a defined
        /// LevelValuesForKeypadBacklightBrightness member and ButtonInfoId passes its own check. If
        /// either check fails, the object id is logged and IsValid is set to false.
        /// </summary>
        internal override void ValidateState()
        {
            if (Enum.IsDefined(typeof(LevelValuesForKeypadBacklightBrightness), BacklightLevel.NewValue) && ButtonInfoId.IsTweakedPropertyValid())
            {
                IsValid = true;
            }
            else
            {
                Log.LogInformation("Found invalid enum value for LevelValuesForKeypadBacklightBrightness or found invalid button info id for Object Id = {ObjectId}", Id);
                IsValid = false;
            }
        }
        /// <summary>
        /// In this function, SDK will validate the mock object of child programming Model as per the rules defined at Mock object level.
        /// </summary>
        /// <param name="childObject"></param>
        internal void ValidateChildProgrammingModel(MockObject childObject)
        {
            // Applies the child's own rules. ValidateChildObjects passes this method as both the
            // first and the third callback.
            childObject.ValidateState();
        }
        /// <summary>
        /// In this function, SDK will validate the mock object of child programming Model DELETED as per the rules defined at Mock object level.
        /// </summary>
        /// <param name="childObject"></param>
        internal void ValidateDeleteChildProgrammingModel(MockObject childObject)
        {
            // Deleted children are accepted without checking their state.
            childObject.IsValid = true;
        }
        /// <summary>
        /// Sets IsValid from the children alone and replaces any earlier value. For example, if two
        /// of three programming models survive, the count is 2 and the button is valid even when
        /// there is no engraving position.
        /// </summary>
        internal override void ValidateChildObjects()
        {
            if (EngravingPosition.NewValue != null)
            {
                ((MockObject)EngravingPosition.NewValue).ValidateState();
            }
            
            // Each child is checked through the three callbacks, and the manager may reorder the
            // list while doing so.
            MockObjectValidationManager.ValidateAndRearrangeMockObjectTweaks(ChildProgrammingModels, ValidateChildProgrammingModel, ValidateDeleteChildProgrammingModel, ValidateChildProgrammingModel);
            // Every child also validates its own children, which can change the child's IsValid
            // before the removal below reads it.
            ChildProgrammingModels.ForEach(programmigModel => ((MockObject)programmigModel.NewValue).ValidateChildObjects());
            // Removal is permanent, so later sync and report passes never see these entries.
            ChildProgrammingModels.RemoveAll(programmigModel => ((MockObject)programmigModel.NewValue).IsValid == false);
            if (ChildProgrammingModels.Count > 0 || (EngravingPosition.NewValue != null && ((MockObject)EngravingPosition.NewValue).IsValid))
                IsValid = true;
            else
                IsValid = false;
        }
        /// <summary>
        /// Clears this button's flag and every child's flag, so a new validation pass starts from
        /// false.
        /// </summary>
        internal override void ResetValidationState()
        {
            IsValid = false;
            if (EngravingPosition.NewValue != null)
            {
                ((MockObject)EngravingPosition.NewValue).ResetValidationState();
            }
            ChildProgrammingModels.ForEach(mockObject => ((MockObject)mockObject.NewValue).ResetValidationState());

        }
        /// <summary>
        /// This function is called by SDK to add the mock object into tree structure at the required level. Object Type 
        /// to be added in the tee structure is passed as an argument at run time.
        /// </summary>
        /// <param name="currentTreeType"></param>
        /// <returns></returns>
        internal override bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {
            // When AddObjectToAreaTree returns false, the button becomes the root of a new tree of
            // this type and counts as valid; otherwise the method returns whatever IsValid already
            // holds.
            if (!AddObjectToAreaTree(currentTreeType))
            {
                MockObjectTrees.AddNewTreeToCurrentHierarchy(currentTreeType, this);
                CurrentTreeType = currentTreeType;
                IsValid = true;
            }
            return IsValid;
        }
        /// <summary>
        /// Update the DomainObject <see cref="DomainObject"/> of KeypadButton  
        /// </summary>
        internal override void SyncState()
        {
            // Sync mock object properties to domain object properties.
            base.SyncState();
        }
        /// <summary>
        /// This function updates child Domain Objects of Domain Objects 
        /// </summary>
        internal override void SyncChildObjectsState()
        {
            // The as cast means that only an EngravingPositionMockObject is synced; any other
            // value in NewValue is ignored.
            EngravingPositionMockObject positionMockObject = EngravingPosition.NewValue as EngravingPositionMockObject;
            if (positionMockObject != null)
            {
                positionMockObject.SyncState();
            }
            // For an added button, the stored button's first engraving member takes the mock's id
            // and extended id. This step is skipped when the stored button has no engraving
            // member.
            if (TweakType == TweakType.Added && positionMockObject != null)
            {
                GetEngravingPosition()?.UpdateDomainObject(positionMockObject.Id, positionMockObject.ExtendedObjectId.NewValue.ToString());
            }
            // Added creates the stored model and syncs it, Deleted removes the stored model, and
            // None, Updated and ForcedUpdate only sync; any other tweak type is ignored.
            ChildProgrammingModels.ForEach(
            mockObject =>
            {
                MockObject programmingModelMockObject = (MockObject)mockObject.NewValue;
                switch (mockObject.TweakType)
                {
                    case TweakType.Added:

                        // The stored model is created under the button for the child's object
                        // type, then given the id and extended id, and only then is the child mock
                        // synced.
                        Belridor.Gulliver.DomainObjects.ProgrammingModel PrModel = this.UnderlyingDomainObject.CreateProgrammingModel(programmingModelMockObject.ObjectType);
                        this.UpdateProgrammingModel(programmingModelMockObject, PrModel);
                        programmingModelMockObject.SyncState();
                        break;
                    case TweakType.Deleted:
                        // A deleted child that has no stored model is skipped.
                        if (programmingModelMockObject.GetUnderlyingDomainObject() != null)
                        {
                            programmingModelMockObject.GetUnderlyingDomainObject().Delete();

                        }
                        break;
                    case TweakType.None:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        programmingModelMockObject.SyncState();
                        break;
                    default:
                        break;
                }
            });

        }
        /// <summary>
        /// Advanced toggle and master raise/lower models receive the mock's id and extended id.
        /// Every other model type receives LightingControlType.Advanced and no id update.
        /// </summary>
        private void UpdateProgrammingModel(MockObject programmingModelMockObject, DomainObjects.ProgrammingModel programmingModel)
        {
            switch (programmingModelMockObject)
            {
                case AdvancedToggleProgrammingModelMockObject advancedToggleProgModel:
                    programmingModel.UpdateDomainObject(programmingModelMockObject.Id, advancedToggleProgModel.ExtendedObjectId.NewValue.ToString());
                    break; 
                case MasterRaiseLowerProgrammingModelMockObject masterRaiseLowerProgModel:
                    programmingModel.UpdateDomainObject(programmingModelMockObject.Id, masterRaiseLowerProgModel.ExtendedObjectId.NewValue.ToString()); 
                    break;
                default:
                    programmingModel.LightingControlType = LightingControlType.Advanced;
                    break;
            }

        }
        /// <summary>
        /// This function is called by the SDK to prepare the reporting data for the MockObject for all Child Objets and store into 
        /// <see cref="ReportInformation"/>
        /// </summary>
        /// <returns></returns>
        internal override ReportInformation PrepareDataForReports()
        {
            // For added or deleted buttons, ReportDetails is returned as it is, without a display
            // name, engraving detail or child reports.
            if (!IsTweakforAddedorDeletedDevice())
            {
                ReportDetails.DisplayName = GetFormattedButtonDisplayName();
                EngravingPositionMockObject mockEngravingPosition = EngravingPosition.NewValue as EngravingPositionMockObject;
                if (mockEngravingPosition != null && mockEngravingPosition.IsValid)
                {
                    // Only a valid engraving position contributes, and only its display name is
                    // added as a property detail.
                    ReportDetails.AddPropertyDetails(mockEngravingPosition.PrepareDataForReports().DisplayName);
                }
                ChildProgrammingModels.ForEach(mockObject =>
                    {
                        MockObject childProgrammingModelMockObject = mockObject.NewValue as MockObject;
                        // Each programming model's report is nested under its tweak type, so
                        // deleted children are reported as well.
                        ReportDetails.AddChildReportDetails(mockObject.TweakType, childProgrammingModelMockObject.PrepareDataForReports());
                    });
            }
            return ReportDetails;
        }
        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }
        /// <summary>
        /// A parent exists only for the Area tree: the ControlStationDevice fetched by the parent
        /// id's old value. Every other tree type gets null.
        /// </summary>
        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            DomainObjectBase parent = null;
            if (treeType == MockObjectTreeType.Area)
            {
                parent = ControlStationDevice.Fetch((uint)ParentId.OldValue);
            }
            return parent;
        }
        /// <summary>
        /// An engraving child replaces any earlier one, the listed programming-model types are
        /// appended, and all other child types are ignored.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
            switch (childType)
            {
                case ObjectType.EngravingPosition:
                    EngravingPosition = childValue;
                    break;
                case ObjectType.AdvanceModeProgrammingModel:
                case ObjectType.AdvancedToggleProgrammingModel:
                case ObjectType.MasterRaiseLowerProgrammingModel:
                case ObjectType.TachyonProgrammingModel:
                case ObjectType.ProgrammingModel:
                case ObjectType.FanSyncProgrammingModel:
                    ChildProgrammingModels.Add(childValue);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Matches this button first, then searches only the programming models; the engraving
        /// position is never searched.
        /// </summary>
        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            MockObject child = null;
            if (mockObjectId.Equals(this.Id))
            {
                child = this;
            }
            else
                child = FindChildMockObjectInList(ChildProgrammingModels, mockObjectId);
            return child;
        }
        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            switch (propertyNumber)
            {
                case KeypadButtonMOProperties.BacklightLevel:
                    // The value is converted to Int32 before it is recorded, so a string "3" or a
                    // long 3 both become the int 3, the form ValidateState checks against the
                    // enum.
                    SetPropertyInternal(BacklightLevel, Convert.ToInt32(propertyValue));
                    break;
                case KeypadButtonMOProperties.ExtendedObjectID:
                    // The extended id is assigned straight to NewValue as a string, bypassing
                    // SetPropertyInternal.
                    ExtendedObjectId.NewValue = Convert.ToString(propertyValue);
                    break;
                case KeypadButtonMOProperties.ButtonInfo:
                    SetPropertyInternal(ButtonInfoId, propertyValue);
                    break; 
                // Comment values are accepted but not stored, and unknown property numbers are
                // ignored.
                case KeypadButtonMOProperties.Comment:
                    break;
            }
        }
        #endregion
        #region Private Methods
        private bool IsTweakforAddedorDeletedDevice()
        {
            return (TweakType == TweakType.Added || TweakType == TweakType.Deleted);
        }
        /// <summary>
        /// Returns null when there is no stored button or when it has no engraving members.
        /// </summary>
        private EngravingPosition GetEngravingPosition()
        {
            return this.UnderlyingDomainObject?.EngravingMembers.Count > 0 ? UnderlyingDomainObject.EngravingMembers[0] : null;
        }
        private string GetFormattedButtonDisplayName()
        {
            string strButton = GetButtonDisplayName();
            // The button text is inserted into the localized string picked by buttonNameStringId.
            return BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)buttonNameStringId, strButton);
        }
        /// <summary>
        /// Starts from the engraving text or the name, then lets the parent type override it:
        /// Stanley devices use group text plus physical-button text, the listed Pico classes use
        /// physical-button text, and a touchscreen user interface uses a path tail. Returns an
        /// empty string when there is no stored button.
        /// </summary>
        private string GetButtonDisplayName()
        {
            string buttonText = string.Empty;
            if (UnderlyingDomainObject != null)
            {
                // Engraving text is used instead of the name only when the button is engraved and
                // that text is not the empty string.
                if (UnderlyingDomainObject.IsEngraved && UnderlyingDomainObject.EngravingMembers[0].Text != "")
                {
                    buttonText = UnderlyingDomainObject.EngravingMembers[0].Text;
                }
                else
                {
                    buttonText = UnderlyingDomainObject.Name;
                }
                // Parent type checks run last, so their text replaces the engraving text or the
                // name chosen above.
                if (this.UnderlyingDomainObject.BelridorParent is DomainObjects.ControlStationDevice parentDevice)
                {
                    switch (parentDevice.DeviceClassType)
                    {
                        case DeviceClass.Stanley:
                            buttonText = GetDisplayTextForStichbird(UnderlyingDomainObject);
                            break;
                        case DeviceClass.PJ2_2BRLDWH:
                        case DeviceClass.Pico_BTRT_2Button:
                        case DeviceClass.PJ2_2BRLWH:
                        case DeviceClass.Pico_BTRT_2Button_WLD:
                        case DeviceClass.Pico_BTRT_3Button_RRWithRemote:
                            buttonText = GetButtonTextForPico(UnderlyingDomainObject);
                            break;
                        default:
                            break;
                    }
                }
                else if (this.UnderlyingDomainObject.BelridorParent is TouchscreenKeypadUserInterface touchKeypad)
                {
                    buttonText = GetTouchKeypadDisplayText(touchKeypad);
                }
            }

            return buttonText;
        }
        /// <summary>
        /// Static helper that builds "group text, group label, button text" with a trailing space.
        /// For example, group 2 gives the Group text, then "2", then the Button text and a space;
        /// group 5 puts the KPDSTR_A text in place of the digits.
        /// </summary>
        private static string GetGroupNameForStichBird(KeypadButton keypadButton)
        {
            string ButtonName = string.Empty;
            if (keypadButton.ButtonGroupAssignedTo.ButtonGroupNumber == GroupNumberForAllButtonStichbird)
            {
                ButtonName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KPDSTR_A, (CultureInfo)null);
            }
            else
            {
                ButtonName = Convert.ToString(keypadButton.ButtonGroupAssignedTo.ButtonGroupNumber);
            }
            return string.Format("{0} {1} {2} ", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KPDSTR_Group, (CultureInfo)null), ButtonName, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KPDSTR_Button, (CultureInfo)null));
        }
        /// <summary>
        /// Starts from the button's name. Five physical button types replace it with a localized
        /// string, and any other type keeps the name.
        /// </summary>
        private static string GetButtonTextForPico(KeypadButton keypadButton)
        {
            string buttonText = keypadButton.Name;
            switch (keypadButton.PhysicalButtonType)
            {
                case PhysicalButtonType.PicoRaiseButton:
                    buttonText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KPDSTR_PicoRaiseButton, (CultureInfo)null);
                    break;
                case PhysicalButtonType.PICOseeTouchLower:
                    buttonText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KPDSTR_PicoLowerButton, (CultureInfo)null);
                    break;
                case PhysicalButtonType.PICOseeTouchFavorite:
                    buttonText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KPDSTR_FavoriteButton, (CultureInfo)null);
                    break;
                case PhysicalButtonType.PICOseeTouchOff:
                    buttonText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KPDSTR_PicoOffButton, (CultureInfo)null);
                    break;
                case PhysicalButtonType.PICOseeTouchOn:
                    buttonText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KPDSTR_PicoOnButton, (CultureInfo)null);
                    break;
                default:
                    break;
            }
            return buttonText;
        }

        /// <summary>
        /// Joins the group text and the physical-button text with a space. Because the group text
        /// already ends in a space, two spaces separate the two parts.
        /// </summary>
        private string GetDisplayTextForStichbird(KeypadButton keypadButton)
        {
            return string.Format("{0} {1}", GetGroupNameForStichBird(keypadButton), GetButtonTextForPico(keypadButton));
        }
        /// <summary>
        /// Returns the part of the path after the "TouchscreenDeviceUserInterface" segment,
        /// skipping one separator character. For a path
        /// "A&gt;TouchscreenDeviceUserInterface&gt;Page1&gt;Btn", the index lands just past the
        /// segment, skipping '&gt;' leaves "Page1&gt;Btn".
        /// </summary>
        private string GetTouchKeypadDisplayText(TouchscreenKeypadUserInterface touchKeypad)
        {
            string displayText = string.Empty;
            Int32 touchpanelIndex = touchKeypad.Path.FullPathWithoutRootAreaWithAngleSeparator.IndexOf("TouchscreenDeviceUserInterface") + "TouchscreenDeviceUserInterface".Length;
            return touchKeypad.Path.FullPathWithoutRootAreaWithAngleSeparator.Substring(touchpanelIndex + 1, touchKeypad.Path.FullPathWithoutRootAreaWithAngleSeparator.Length - (touchpanelIndex + 1));
        }

        /// <summary>
        /// Reads the number from the stored button, so a stored button must exist for
        /// DomainObjectId.
        /// </summary>
        public uint GetButtonNumber()
        {
            return UnderlyingDomainObject.ButtonNumber;
        }

        #endregion


    }
}
