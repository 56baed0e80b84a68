/*
 * Models the one button group of a touchscreen keypad. It registers itself with
 * DynamicComponentNumberManager when constructed and unregisters when deleted. It reads its number
 * range from the ancestor DynamicKeypad's TouchscreenDeviceInfo and reports fixed values for the
 * metadata that normal keypad button groups take from ButtonGroupInfo. Its ComponentNumber is
 * looked up from the manager on every read rather than stored.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects;

internal class DynamicButtonGroup : ButtonGroup, IDynamicComponent
{
    #region Constructors
    internal DynamicButtonGroup() { }

    private DynamicButtonGroup(string name, ProjectDomainObjectBase belridorParent, TouchscreenButtonGroupInfo buttonGroupInfo)
      : base(name, belridorParent)
    {
        buttonGroupObjectType = ButtonGroupObjectType.DynamicKeypadButtonGroup;
        buttonGroupInfoID = buttonGroupInfo.Id;
        // Registration needs the ancestor ControlStationDevice, so belridorParent must already hang
        // under one. The button group's number is claimed here, at construction, from the range
        // given by StartingComponentNumber and MaximumNumberOfComponents.
        DynamicComponentNumberManager.AddComponent(this);
    }
    #endregion

    #region MetaData Implementation

    #region Protected Methods

    protected override ButtonGroupInfo ButtonGroupInfo
    {
        get { return null; }
    } 
    #endregion

    #region Public Properties

    public override bool IsShadeColumn
    {
        get { return false; }
    }

    /// <summary>
    /// Returns the TouchscreenButtonGroupInfo id captured at construction, not an allocated number.
    /// </summary>
    public override uint ButtonGroupNumber
    {
        get { return buttonGroupInfoID; }
    }

    public override LogicalButtonTypes LogicalButtonTypes
    {
        get { return LogicalButtonTypes.None; }
    }

    public override ButtonGroupType ButtonGroupType
    {
        get { return ButtonGroupType.DynamicKeypadButtonGroup; }
    }

    internal override LastButtonPressRaiseLowerType LastButtonPressRLType
    {
        get { return LastButtonPressRaiseLowerType.RaiseLowerButton; }
    }

    public override ushort ComponentNumber
    {
        get
        {
            return DynamicComponentNumberManager.GetComponentNumber(this);
        }
    }

    public ushort StartingComponentNumber
    {
        get
        {
            // Casts the ControlStationDevice ancestor to DynamicKeypad, so this throws
            // InvalidCastException for any other ancestor type.
            return (ushort)((DynamicKeypad)GetAncestorObject(ObjectType.ControlStationDevice)).TouchscreenDeviceInfo.FirstTouchscreenButtonGroupComponentNumber;
        }
    }

    public ushort MaximumNumberOfComponents
    {
        get
        {
            return (ushort)((DynamicKeypad)GetAncestorObject(ObjectType.ControlStationDevice)).TouchscreenDeviceInfo.MaxNumberOfTouchscreenButtonGroups;
        }
    }
    #endregion

    #endregion

    #region Factory

    internal static DynamicButtonGroup Create(string name, ProjectDomainObjectBase belridorParent, TouchscreenButtonGroupInfo buttonGroupInfo)
    {
        return new DynamicButtonGroup(name, belridorParent, buttonGroupInfo);
    }

    #endregion

    #region Public Properties
    public override DomainDeviceBase CommunicationsMasterDevice
    {
        get { return (DomainDeviceBase)GetAncestorObject(ObjectType.ControlStationDevice); }
    }
    #endregion

    #region Public Methods
    
    protected override void DeleteInternal()
    {
        // Deletes the manager's row before the base deletion runs. Once the row is deleted, Select
        // no longer sees it, so a later group on the same keypad can take this number again.
        DynamicComponentNumberManager.RemoveComponent(this);
        base.DeleteInternal();
    }
    #endregion

    #region Methods
    public override ButtonGroupInfoTemplateInfo ButtonGroupInfoTemplateInfo
    {
        get { return null; }
    }
    #endregion

    /// <summary>
    /// Collects the buttons whose assigned group has this group's ButtonGroupInfoId. It gives an
    /// empty list unless the parent is a TouchscreenKeypadUserInterface, and it skips buttons with
    /// no assigned group.
    /// </summary>
    protected override List<KeypadButton> GetAssignedKeypadButtons()
    {
        List<KeypadButton> dkButtons = new List<KeypadButton>();
        if (BelridorParent is TouchscreenKeypadUserInterface)
        {
            TouchscreenKeypadUserInterface touchscreenKeypadUserInterface = (TouchscreenKeypadUserInterface)BelridorParent;
            foreach (KeypadButton keypadButton in touchscreenKeypadUserInterface.GetChildDynamicKeypadButtons())
            {
                if (keypadButton.ButtonGroupAssignedTo != null && keypadButton.ButtonGroupAssignedTo.ButtonGroupInfoId == this.ButtonGroupInfoId)
                    dkButtons.Add(keypadButton);
            }
        }
        return dkButtons;
    }
}
