/*
 * Models a touchscreen keypad. When created from a model it builds its button group, three named
 * default buttons and a touchscreen user interface whose default area page is the keypad's own
 * Area. The user interface lives in a lazily fetched single child, which cloning, clone comparison
 * and child loading all route through. The component count comes from
 * DynamicComponentNumberManager rather than from the model.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects;

public class DynamicKeypad : ControlStationDevice
{
    #region Static Initialization
    static DynamicKeypad()
    {
        // Runs once per type, registering the rule that limits pasting other keypads onto a
        // DynamicKeypad.
        PasteAnyKeypadToDynamicKeypadRule.Create(typeof(PasteCommand), typeof(DynamicKeypad), StringKeys.UnableToPasteKeypadToDynamicKeypadString);
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="DynamicKeypad"/> class.
    /// </summary>
    internal DynamicKeypad()
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DynamicKeypad"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="modelInfo">The model info.</param>
    /// <param name="belridorParent">The belridor parent.</param>
    private DynamicKeypad(string name, ModelInfo modelInfo, ControlStation belridorParent)
      : base(name, modelInfo, belridorParent)
    {
        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
            EngravingStyle.FontAlignment = EngravingJustifications.Center;
        }
    }
    #endregion

    #region Public Properties
    public TouchscreenDeviceInfo TouchscreenDeviceInfo
    {
        get { return ModelInfo.TouchscreenDeviceInfo; }
    }

    public override uint NumberOfComponents
    {
        // Counts the manager's rows for this keypad, so the value changes as dynamic components
        // are added or deleted.
        get { return DynamicComponentNumberManager.GetTotalComponents(this); }
    }

    #endregion

    #region Child Implementation
    private TouchscreenDeviceUserInterfaceSingleChild touchscreenDeviceUserInterfaceSingleChild;
    private TouchscreenDeviceUserInterfaceSingleChild TouchscreenDeviceUserInterfaceSingleChild
    {
        get
        {
            // The first access creates the holder and fetches the stored user interface, and later
            // accesses reuse it.
            if (touchscreenDeviceUserInterfaceSingleChild == null)
            {
                touchscreenDeviceUserInterfaceSingleChild = new TouchscreenDeviceUserInterfaceSingleChild(this, "TouchscreenDeviceUserInterface");
                touchscreenDeviceUserInterfaceSingleChild.Fetch();
            }
            return touchscreenDeviceUserInterfaceSingleChild;
        }
    }

    public TouchscreenDeviceUserInterface TouchscreenDeviceUserInterface
    {
        get
        {
            return TouchscreenDeviceUserInterfaceSingleChild.Value;
        }
    }
    #endregion

    protected override void CreateDescendants(ModelInfo modelInfo, bool isModelInfoChanged, ModelInfo sourceModelInfo)
    {
        base.CreateDescendants(modelInfo, isModelInfoChanged, sourceModelInfo);

        //Creates diy Button group
        TouchscreenButtonGroupInfo dtsButtonGroup = TouchscreenButtonGroupInfo.GetDeviceButtonGroupInfo(modelInfo.Id);
        // The group must exist before the buttons are added, and registering it claims its
        // component number with the manager.
        AddNewDynamicButtonGroup(dtsButtonGroup);

        //Creates diy Buttons
        TouchscreenButtonInfo dtsButtonInfo = null;
        IReadOnlyList<I18NStringKey> DynamicButtonNamesStringKeys = new I18NStringKey[]
        {
                StringKeys.OnDynamicButtonName,
                StringKeys.FavoriteDynamicButtonName,
                StringKeys.OffDynamicButtonName
        };
        // Button i takes the i-th name from the three-entry list, so the first three button infos
        // are named On, Favorite and Off in that order.
        for (int i = 0; i < dtsButtonGroup.TouchscreenButtonInfos.Count; i++)
        {
            dtsButtonInfo = dtsButtonGroup.TouchscreenButtonInfos.ElementAt(i);
            AddNewDynamicKeypadButton(DynamicButtonNamesStringKeys[i], dtsButtonInfo);
        }

        // When new the TouchscreenDeviceUserInterface should also be created.
        TouchscreenDeviceUserInterfaceSingleChild.SetNew();
        Area area = (Area)GetAncestorObject(ObjectType.Area);
        TouchscreenAreaUserInterface tsUI = TouchscreenDeviceUserInterface.AddNewTouchscreenAreaUserInterface(area);
        TouchscreenDeviceUserInterface.DefaultAreaPage = tsUI;
    }

    protected override void DeleteDescendants()
    {
        base.DeleteDescendants();
        // Clears the single child after the base descendants are deleted, so the touchscreen user
        // interface goes with the keypad.
        TouchscreenDeviceUserInterfaceSingleChild.Clear();
    }

    #region Factory

    internal static DynamicKeypad Create(string name, ModelInfo modelInfo, ControlStation belridorParent)
    {
        DynamicKeypad dynamicKeypad = new DynamicKeypad(name, modelInfo, belridorParent);
        return dynamicKeypad;
    }

    #endregion

    private DynamicKeypadButton AddNewDynamicKeypadButton(I18NStringKey stringKey, TouchscreenButtonInfo tsButtonInfo)
    {
        return ChildButtons.AddNewDynamicKeypadButton(BelridorI18NReader.GetReader().GetInstance().GetString(stringKey), tsButtonInfo);
    }

    private DynamicButtonGroup AddNewDynamicButtonGroup(TouchscreenButtonGroupInfo tsButtonGroupInfo)
    {
        return ChildButtonGroups.AddNewDynamicButtonGroup(tsButtonGroupInfo);
    }

    #region Clone

    protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
    {
        DynamicKeypad dynamicKeypad = null;

        // Under an Area or DeviceGroupUserInterface parent, the base clone is made and then falls
        // through to copy the touchscreen user interface. The cache maps the source interface to
        // its copy for CloneAssociations. With a ControlStationDevice parent, dynamicKeypad stays
        // null and null is returned. Any other parent throws NotImplementedException.
        switch (parent.ObjectType)
        {
            case ObjectType.Area:
            case ObjectType.DeviceGroupUserInterface:
                dynamicKeypad = (DynamicKeypad)base.CloneInternal(parent);
                goto case ObjectType.ControlStationDevice;

            case ObjectType.ControlStationDevice:
                if (dynamicKeypad != null)
                {
                    TouchscreenDeviceUserInterface.CopySingleChildProperty(dynamicKeypad.TouchscreenDeviceUserInterface);
                    ClipboardContext.Instance.Cache.Add(TouchscreenDeviceUserInterface, dynamicKeypad.TouchscreenDeviceUserInterface);
                }
                return dynamicKeypad;

            default:
                throw new System.NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
        }
    }

    internal override void CloneAssociations()
    {
        base.CloneAssociations();
        // Runs after the base associations so that the user interface resolves its own links
        // through the clipboard cache entries recorded during CloneInternal.
        TouchscreenDeviceUserInterface.CloneAssociations();
    }

    protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
    {
        DynamicKeypad dynamicKeypad = (DynamicKeypad)cloneDomainObject;
        // Only the touchscreen user interfaces are compared here, and a mismatch there is enough
        // to fail.
        if (!TouchscreenDeviceUserInterface.IsCloneOf(dynamicKeypad.TouchscreenDeviceUserInterface))
            return false;
        return true;
    }

    internal override void LoadChildInternal(DomainObjectBase child)
    {
        if (child.ObjectType == ObjectType.TouchscreenDeviceUserInterface)
        {
            // Reading the holder triggers its lazy Fetch first, and Set then puts the loaded child
            // in place. Every other child type goes to the base loader.
            TouchscreenDeviceUserInterfaceSingleChild.Set((TouchscreenDeviceUserInterface)child);
        }
        else
        {
            base.LoadChildInternal(child);
        }
    }

    #endregion
}
