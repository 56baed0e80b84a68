/*
 * Models a programmable button on a touchscreen keypad. It is built either from a touchscreen
 * button model entry or from a slot position in a template. Both building constructors go through
 * InitializeDynamicKeypad, which registers the button with DynamicComponentNumberManager to get
 * its number, adds a default engraving where one applies, and creates the single
 * TouchscreenButtonUserInterface child. A button under an audio keypad user interface keeps its
 * own LED link and template position, and reads and writes them to the database. Other buttons
 * take LED presence, position and button group from the model entry, found through the ancestor
 * ControlStationDevice.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Implements IDynamicComponent; its StartingComponentNumber and MaximumNumberOfComponents come
    /// from the ancestor DynamicKeypad's device info.
    /// </summary>
    public class DynamicKeypadButton : KeypadButton, IDynamicComponent
    {
        private TouchscreenButtonUserInterfaceList childTouchscreenButtonUserInterfaces;
        /// <summary>
        /// Cached model entry. The TouchscreenButtonInfo property fills it lazily from
        /// buttonInfoId, and ChangeTouchscreenButtonInfo sets it directly.
        /// </summary>
        private TouchscreenButtonInfo touchscreenButtonInfo;
        /// <summary>
        /// Template slot used when the button has no model entry. For audio buttons it is also
        /// reloaded from the ComponentNumber column.
        /// </summary>
        private uint positionInTemplate;
        /// <summary>
        /// LED linked to this button. Only audio buttons consult it directly, and for them it alone
        /// decides HasLed.
        /// </summary>
        private DynamicLed correspondingLed;

        /// <summary>
        /// Skips InitializeDynamicKeypad, so no component number is registered and no default
        /// children are created here.
        /// </summary>
        internal DynamicKeypadButton()
        {

        }
        private DynamicKeypadButton(string name, ProjectDomainObjectBase belridorParent, TouchscreenButtonInfo touchButtonInfo)
            :base(name, belridorParent)
        {
            // Must be set before the TouchscreenButtonInfo property is read below, because that
            // property resolves the model entry from this id through the ancestor
            // ControlStationDevice.
            buttonInfoId = touchButtonInfo.Id;
            // Motorized lower and raise buttons get master lower or master raise programming
            // models. Every other button type keeps whatever the base constructor set.
            if(TouchscreenButtonInfo.TouchButtonType == TouchscreenButtonType.Motorize_Lower)
            {
                this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(
                this, ProgrammingModelType.MasterLowerProgrammingModel);

            }
            else if(TouchscreenButtonInfo.TouchButtonType == TouchscreenButtonType.Motorize_Raise)
            {
                this.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(
                this, ProgrammingModelType.MasterRaiseProgrammingModel);

            }
            InitializeDynamicKeypad();
        }

        private DynamicKeypadButton(string name, ProjectDomainObjectBase belridorParent, uint positionInTemplate)
            : base(name, belridorParent)
        {
            // Stored before initialization. A button built this way has no buttonInfoId, so
            // PositionInTemplate returns this value.
            this.positionInTemplate = positionInTemplate;
            InitializeDynamicKeypad();
        }

        /// <summary>
        /// Shared by both building constructors. The number must be registered with the manager
        /// before buttonNumber is copied from ComponentNumber, because ComponentNumber asks the
        /// manager for it.
        /// </summary>
        private void InitializeDynamicKeypad()
        {
            buttonType = ButtonType.DynamicKeypadButton;
            DynamicComponentNumberManager.AddComponent(this);
            buttonNumber = ComponentNumber;
            // Reads the cached touchscreenButtonInfo field. The model-entry constructor has
            // already filled that field by reading the property, while a template-position button
            // leaves it null.
            CreateDefaultEngraving();
            //Add new TouchscreenButtonUserinterface as the button is allocated to either by Button group or by User interface.
            ChildTouchscreenButtonUserInterfaces.AddNew();
        }

        /// <summary>
        /// Returns the model entry's position when buttonInfoId has a value, and the stored slot
        /// otherwise.
        /// </summary>
        public uint PositionInTemplate
        {
            get
            {
                if(buttonInfoId.HasValue)
                {
                    return TouchscreenButtonInfo.PositionInTemplate;
                }
                else
                {
                    return positionInTemplate;
                }                
            }
        }

        /// <summary>
        /// True only when the direct parent is a TouchscreenAudioKeypadUserInterface. This switches
        /// LED handling, engraving defaults, the button-group lookup and persistence to locally
        /// stored values.
        /// </summary>
        private bool IsAudioButton
        {
            get
            {
                if (BelridorParent is TouchscreenAudioKeypadUserInterface)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// Returns the first child of the list. InitializeDynamicKeypad adds one, so a newly built
        /// button has it.
        /// </summary>
        public TouchscreenButtonUserInterface TouchscreenButtonUserInterafce
        {
            get { return ChildTouchscreenButtonUserInterfaces[0]; }
        }
        public override uint? ButtonInfoId
        {
            get
            {
                return buttonInfoId;
            }
        }
        /// <summary>
        /// Resolves the model entry once through the ancestor ControlStationDevice's ModelInfo and
        /// caches it. It stays null when buttonInfoId has no value.
        /// </summary>
        internal TouchscreenButtonInfo TouchscreenButtonInfo
        {
            get
            {
                if (touchscreenButtonInfo == null && buttonInfoId.HasValue)
                {
                    ControlStationDevice csDevice = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);
                    touchscreenButtonInfo = csDevice.ModelInfo.GetTouchscreenButtonInfo(buttonInfoId.Value);
                }
                return touchscreenButtonInfo;
            }
        }

        /// <summary>
        /// Created and fetched from the database on first access under the name ChildButtonGroups.
        /// Later reads reuse the same list.
        /// </summary>
        private TouchscreenButtonUserInterfaceList ChildTouchscreenButtonUserInterfaces
        {
            get
            {
                if (childTouchscreenButtonUserInterfaces == null)
                {
                    childTouchscreenButtonUserInterfaces = new TouchscreenButtonUserInterfaceList(this, "ChildButtonGroups");
                    childTouchscreenButtonUserInterfaces.Fetch();
                }
                return childTouchscreenButtonUserInterfaces;
            }
        }
        /// <summary>
        /// An audio button has an LED exactly when correspondingLed is set. Other buttons take the
        /// flag from the model entry. The result is never null even though the type allows it.
        /// </summary>
        public override bool? HasLed
        {
            get
            {
                bool hasLed = false;
                if(IsAudioButton)
                {
                    hasLed = correspondingLed != null;
                }
                else
                {
                    hasLed = TouchscreenButtonInfo.HasLed;
                }
                return hasLed;
            }
        }

        /// <summary>
        /// Picks candidate groups by parent: dynamic groups for a non-audio
        /// TouchscreenKeypadUserInterface, button groups for a ControlStationDevice, and none
        /// otherwise. Returns the first group whose ButtonGroupInfoId equals the id of the group
        /// the model entry assigns this button to, or null when nothing matches.
        /// </summary>
        public override ButtonGroup ButtonGroupAssignedTo
        {
            get
            {
                ReadOnlyCollection<ButtonGroup> assignedcontryolstationbuttongroup = null;
                if (BelridorParent is TouchscreenKeypadUserInterface && !IsAudioButton)
                {
                    assignedcontryolstationbuttongroup = ((TouchscreenKeypadUserInterface)BelridorParent).GetChildDynamicButtonGroups();
                }
                else if (BelridorParent is ControlStationDevice)
                {
                    assignedcontryolstationbuttongroup = ((ControlStationDevice)BelridorParent).GetChildButtonGroups();
                }

                if (assignedcontryolstationbuttongroup != null)
                {
                    foreach (ButtonGroup buttonGroup in assignedcontryolstationbuttongroup)
                    {

                        if (buttonGroup.ButtonGroupInfoId == TouchscreenButtonInfo.TouchscreenButtonGroupInfoAssignedTo.Id)
                            return buttonGroup;
                    }
                }

                return null;
            }
        }
        /// <summary>
        /// The setter goes through SetProperty so SetPropertyInternal runs business-rule
        /// prevalidation and the change is marked dirty.
        /// </summary>
        internal DynamicLed CorrespondingLed
        {
            get
            {
                return correspondingLed;
            }
            set
            {
                SetProperty("CorrespondingLed", value);
            }
        }        
        /// <summary>
        /// Looked up from DynamicComponentNumberManager on every read rather than stored on the
        /// button.
        /// </summary>
        public override ushort ComponentNumber
        {
            get { return DynamicComponentNumberManager.GetComponentNumber(this); }
        }
        /// <summary>
        /// First dynamic-button component number from the ancestor DynamicKeypad.
        /// DynamicLed.ComponentNumber subtracts it to get the button's offset.
        /// </summary>
        public ushort StartingComponentNumber
        {
            get 
            {
                DynamicKeypad csDevice =
                    (DynamicKeypad)GetAncestorObject(ObjectType.DynamicKeypad);
                return (ushort)csDevice.TouchscreenDeviceInfo.FirstDynamicButtonComponentNumber;
            }
        }

        /// <summary>
        /// Taken from the maximum number of touchscreen button user interfaces in the ancestor
        /// DynamicKeypad's device info.
        /// </summary>
        public ushort MaximumNumberOfComponents
        {
            get 
            {
                

                DynamicKeypad csDevice =
                    (DynamicKeypad)GetAncestorObject(ObjectType.DynamicKeypad);
                return (ushort)csDevice.TouchscreenDeviceInfo.MaxNumberOfTouchscreenButtonUserInterfaces;
            }
        }

        /// <summary>
        /// Communication for the button goes through its ancestor DynamicKeypad.
        /// </summary>
        public override DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                return (DomainDeviceBase)GetAncestorObject(ObjectType.DynamicKeypad);
            }
        }
        internal static DynamicKeypadButton Create(string name, ProjectDomainObjectBase belridorParent,TouchscreenButtonInfo touchscreenButtonInfo)
        {
            return new DynamicKeypadButton(name, belridorParent,touchscreenButtonInfo);
        }
        internal static DynamicKeypadButton Create(string name, ProjectDomainObjectBase belridorParent, uint positionInTemplate)
        {
            return new DynamicKeypadButton(name, belridorParent, positionInTemplate);
        }

        /// <summary>
        /// Adds exactly one engraving, and only when none exist. It adds one for an audio button or
        /// a square button, so a template-position button that is not audio gets none.
        /// </summary>
        private void CreateDefaultEngraving()
        {
            if (EngravingMembers.Count == 0)
            {                
                if(IsAudioButton || (touchscreenButtonInfo!=null && touchscreenButtonInfo.TouchButtonType == TouchscreenButtonType.Square))
                {
                    engravingMembers.AddNew();
                }
            }
        }
        /// <summary>
        /// Replaces the model entry and its id together so the cached field and buttonInfoId stay
        /// consistent. It then raises a change and marks the object dirty.
        /// </summary>
        internal void ChangeTouchscreenButtonInfo(TouchscreenButtonInfo info)
        {
            touchscreenButtonInfo = info;
            buttonInfoId = info.Id;
            RaisePropertyChangeAndMarkDirty("TouchscreenButtonInfo");
        }
        /// <summary>
        /// Removes the touchscreen button user interface children after the base has removed its
        /// descendants.
        /// </summary>
        protected override void DeleteDescendants()
        {
            base.DeleteDescendants();
            ChildTouchscreenButtonUserInterfaces.DeleteAll();
        }

        /// <summary>
        /// Motorized raise and lower buttons never copy engravings. Nor do buttons without
        /// engravings or buttons whose direct parent is a DynamicKeypad.
        /// </summary>
        protected override bool CanCopyEngravings()
        {
            if(TouchscreenButtonInfo!=null && (TouchscreenButtonInfo.TouchButtonType == TouchscreenButtonType.Motorize_Lower || 
                TouchscreenButtonInfo.TouchButtonType == TouchscreenButtonType.Motorize_Raise))
            {
                return false;
            }
            if(EngravingMembers == null || EngravingMembers.Count <= 0 || BelridorParent is DynamicKeypad)

            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// After the base copy, a copy between two audio buttons makes the target's LED presence
        /// match the source. It adds an LED to the target when only the source has one, and deletes
        /// the target's LED when only the target has one. The user interface child is copied only
        /// when the target can take engravings and sits under an audio keypad user interface.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            
            base.CopySingleChildPropertyInternal(target);

            if (target is DynamicKeypadButton)
            {
                DynamicKeypadButton targetButton = (DynamicKeypadButton)target;

                if (IsAudioButton && targetButton.IsAudioButton)
                {

                    TouchscreenAudioKeypadUserInterface targetUI = targetButton.GetAncestorObject(ObjectType.TouchscreenKeypadUserInterface) as 
                        TouchscreenAudioKeypadUserInterface;
                    if (targetUI != null)
                    {
                        if (HasLed.Value)
                        {
                            if (!targetButton.HasLed.Value)
                            {
                                targetUI.AddNewDynamicLed(targetButton);//add
                            }
                        }
                        else
                        {
                            if (targetButton.HasLed.Value)//delete
                            {
                                targetUI.DeleteDynamicLed(targetButton);
                            }
                        }
                    }
                }
                if (targetButton.CanCopyEngravings() && targetButton.BelridorParent is TouchscreenAudioKeypadUserInterface)
                {
                    TouchscreenButtonUserInterafce.CopySingleChildProperty(targetButton.TouchscreenButtonUserInterafce);
                }                          
            }
        }

        /// <summary>
        /// For two dynamic buttons, the base comparison must hold. The user interface children must
        /// also match, except when the target is one that CopySingleChildPropertyInternal would not
        /// copy them to, which keeps the clone check in line with the copy rules.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            if (cloneDomainObject is DynamicKeypadButton)
            {
                DynamicKeypadButton targetButton = (DynamicKeypadButton)cloneDomainObject;
                if (base.IsCloneOfInternal(cloneDomainObject))
                {
                    if (!targetButton.CanCopyEngravings() ||
                        !(targetButton.BelridorParent is TouchscreenAudioKeypadUserInterface) ||
                        TouchscreenButtonUserInterafce.IsCloneOf((DomainObjectBase)targetButton.TouchscreenButtonUserInterafce))
                    {
                        return true;
                    }
                }
                return false;
            }
            return base.IsCloneOfInternal(cloneDomainObject);
        }

        /// <summary>
        /// Frees the component number in the manager before the base deletion runs.
        /// </summary>
        protected override void DeleteInternal()
        {
            DynamicComponentNumberManager.RemoveComponent(this);
            base.DeleteInternal();
        }

        /// <summary>
        /// Records the parent's processors for this button only when the parent lists at least one
        /// and has a master processor. Otherwise nothing is added to the map.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            ReadOnlyCollection<uint> procIds =
                  ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
            uint? masterID = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;
            if (procIds.Count > 0 && masterID != null)
                ObjectToProcessorMap.Add(this, procIds, masterID);
        }
        

        /// <summary>
        /// Prevalidation runs before any change. CorrespondingLed is handled here: the field
        /// changes and the object is marked dirty only when the new LED differs from the current
        /// one. All other properties go to the base. Returns the previous value.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager busManager = BusinessRuleManager.GetInstance();
            busManager.PreValidate(GetType(), this as IDomainObject, propertyName, propertyValue);

            object oldValue;
            switch (propertyName)
            {
                // If the change is a class-level member variable in this class.
                case "CorrespondingLed":
                    oldValue = correspondingLed;
                    DynamicLed led = (DynamicLed)propertyValue;

                    if (correspondingLed != led)
                    {
                        correspondingLed = led;

                        RaisePropertyChangeAndMarkDirty("CorrespondingLed");
                    }
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
        /// <summary>
        /// Returns null when HasLed is false. Audio buttons return their stored link. Other buttons
        /// search the parent's dynamic LEDs for the one whose LedInfoId equals the model entry's
        /// LED info id, and return null when their parent is not a TouchscreenKeypadUserInterface.
        /// </summary>
        public override Led GetCorrespondingLed()
        {
            if (HasLed != null && !HasLed.Value)
            {
                return null;
            }

            if (IsAudioButton)
            {
                return correspondingLed;
            }
            TouchscreenKeypadUserInterface tsParent = BelridorParent as TouchscreenKeypadUserInterface;
            if (tsParent == null)
            {
                return null;
            }
            foreach (DynamicLed tsLed in tsParent
                                    .GetChildDynamicLeds())
            {
                if (tsLed.LedInfoId.Value == TouchscreenButtonInfo.TouchLedInfo.Id)
                {
                    return tsLed;
                }
            }

            return null;
        }

        /// <summary>
        /// Deletes the LED and clears the link through the property so the change is recorded. Does
        /// nothing when no LED is found.
        /// </summary>
        internal void DeleteCorrespondingLed()
        {
            Led led = GetCorrespondingLed();
            if (led != null)
            {
                led.Delete(false);
                CorrespondingLed = null;
            }
        }

        /// <summary>
        /// Only touchscreen button user interfaces can be added. Any other child type throws
        /// NotSupportedException with a localized message naming both types.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            switch (childObjectType)
            {
                case ObjectType.TouchscreenButtonUserInterface:
                    return ChildTouchscreenButtonUserInterfaces.AddNew();
                default:
                    throw (new NotSupportedException(stringManager.GetExceptionString(
                        I18NStringKey.E_EX_8437_AddingChildTypeXIsNotSupportedByParentTypeY,
                        new object[] { childObjectType.ToString(), ObjectType.ToString() })));
            }
        }
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.TouchscreenButtonUserInterface:
                    return ChildTouchscreenButtonUserInterfaces.AddNew(name);
                default:
                    throw (new NotSupportedException(
                        stringManager.GetExceptionString(I18NStringKey.E_EX_8437_AddingChildTypeXIsNotSupportedByParentTypeY, 
                        new object[] { childObjectType.ToString(), ObjectType.ToString() })));
            }
        }

        /// <summary>
        /// Engravings go to the base loader and user interface children go into the lazily created
        /// list. Any other child type throws NotSupportedException.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.EngravingPosition:
                    base.LoadChildInternal(child);
                    return;
                case ObjectType.TouchscreenButtonUserInterface:
                    ChildTouchscreenButtonUserInterfaces.LoadItem((TouchscreenButtonUserInterface)child);
                    return;
                default:
                    throw (new NotSupportedException(
                        stringManager.GetExceptionString(I18NStringKey.E_EX_8437_AddingChildTypeXIsNotSupportedByParentTypeY,
                        new object[] { child.ObjectType.ToString(), ObjectType.ToString() })));
            }
        }

        /// <summary>
        /// Only audio buttons read the extra columns, and their ComponentNumber column holds the
        /// template position. Events stay suppressed while the position and the LED link are
        /// restored. The LED is assigned to the field directly rather than through the property, so
        /// loading raises no change and marks nothing dirty.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {                        
            base.InitializeFromDatabase(reader);
            if (IsAudioButton)
            {
                // Prevent any events from being raised during initialization.
                SuppressEvent = true;

                if (reader.GetUInt32("ComponentNumber") != null)
                {
                    positionInTemplate = reader.GetNotNullUInt16("ComponentNumber");
                }
                if (reader.GetUInt32("CorrespondingLedId") != null)
                {
                    uint correspondingLedId = (uint)reader.GetUInt32("CorrespondingLedId");
                    correspondingLed = (DynamicLed)Led.Fetch((uint)correspondingLedId);
                }
                SuppressEvent = false;
            }
        }
        /// <summary>
        /// Audio buttons store their template position in ComponentNumber, and other buttons write
        /// null there. The LED id comes from the stored link, else from a GetCorrespondingLed
        /// search, else null. PositionInTemplate is written as a byte, so only values from 0 to 255
        /// are kept unchanged.
        /// </summary>
        protected override void WritePropertiesInternal(IWriter writer)
        {
            if (IsAudioButton)
                writer.Write("ComponentNumber", (ushort)PositionInTemplate);
            else
                writer.Write("ComponentNumber", (ushort?)null);
            if (correspondingLed != null)
                writer.Write("CorrespondingLedId", correspondingLed.Id);
            else if (GetCorrespondingLed() != null)
                    writer.Write("CorrespondingLedId", (int)GetCorrespondingLed().Id);
                else
                    writer.Write("CorrespondingLedId", (uint?)null);
            
            writer.Write("PositionInTemplate", (byte)PositionInTemplate);

        }

        /// <summary>
        /// Writes null for ComponentNumber and zero for PositionInTemplate without needing an
        /// instance.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("ComponentNumber", (ushort?)null);
            writer.Write("PositionInTemplate",(byte)0);
        }
    }
}
