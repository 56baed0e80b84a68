/*
 * Represents one device on a link in the diagnostics list; the instances are built by
 * CreateLeapIdentifyDeviceDataCollection from a link node's device nodes. The load is found
 * through the node's activatable parent, taking the first match of three cases: a smart lamp is
 * its own load, an enclosure device uses its first assigned zonable, and any other device uses the
 * switch leg of its first switch leg controller. CCA_Repeater and RA3_BTPD class devices are
 * identified directly through IdentifyAddressedDevicesStrategy, with no load. All other devices go
 * through the base switch leg identify request using a nonzero controllable object ID.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

/// <summary>
/// A class containing data to indentify Leap Devices when Diagnostics window is loaded.
/// </summary>
public class LeapDeviceIdentifyData : BaseIdentifyLoad, ILeapDeviceIdentifyData
{
    /// <summary>
    /// Set only in the constructor; the parent and the load are derived from it again on every
    /// access.
    /// </summary>
    private LinkNodeModelView linkNodeModelView;

    /// <summary>
    /// Initializes a new instance of the <see cref="LeapDeviceIdentifyData"/> class.
    /// </summary>
    /// <param name="linkNodeModelView"> device link node.</param>
    public LeapDeviceIdentifyData(LinkNodeModelView linkNodeModelView)
    {
        this.linkNodeModelView = linkNodeModelView;
    }

    /// <inheritdoc/>
    public LinkNodeModelView LinkNode
    {
        get { return linkNodeModelView; }
    }

    /// <inheritdoc/>
    public override AssignableObjectModelViewBase Load
    {
        get
        {
            AssignableObjectModelViewBase load = null;
            // Cases are checked in order, so an object matching both the enclosure type and
            // DeviceModelViewBase takes the enclosure branch.
            if (this.ActivatableParent is SmartLampModelView fixtureModelView)
            {
                load = fixtureModelView;
            }
            else if (this.ActivatableParent is EnclosureDeviceModelView enclosureDeviceModelView)
            {
                // Null when the enclosure has no assigned zonables, or when the first one is not
                // an AssignableObjectModelViewBase.
                load = enclosureDeviceModelView.GetAssignedZonables().FirstOrDefault() as AssignableObjectModelViewBase;
            }
            else if (this.ActivatableParent is DeviceModelViewBase deviceModelView)
            {
                // Indexing with [0] throws when the device has no switch leg controllers.
                load = deviceModelView.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg;
            }

            return load;
        }
    }

    /// <inheritdoc/>
    public override uint ControllableObjectId
    {
        get
        {
            // The ID comes from the controller object rather than from the load itself; the
            // zonable path is checked before the smart lamp path.
            if (this.AssociatedZonableModelView != null)
            {
                return this.AssociatedZonableModelView.ZonableControllerModelView.Id;
            }
            else if (this.AssociatedSmartLamp != null)
            {
                return this.AssociatedSmartLamp.EmitterControllerModelView.Id;
            }

            // Any other load, including a null Load, throws here. StartIdentify and StopIdentify
            // reach this when they test ControllableObjectId > 0.
            throw new NotImplementedException("Unsupported load for pegasus identify data.");
        }
    }

    /// <summary>
    /// Gets a value indicating whether indicates that device supports identification without load.
    /// </summary>
    public bool DeviceSupportIdentificationWithoutLoad
    {
        get
        {
            // Because of the null-conditional access, a null parent makes both comparisons false.
            return this.ActivatableParent?.DeviceClassType == DeviceClass.CCA_Repeater ||
                this.ActivatableParent?.DeviceClassType == DeviceClass.RA3_BTPD;
        }
    }

    private IdentifyAddressedDevicesStrategy DeviceIdentifyStrategy
    {
        get
        {
            // A new strategy is built on every access, so start and stop each use their own
            // instance.
            return new(true, false);
        }
    }

    private DeviceModelViewBase NonControllableDevice
    {
        get
        {
            // Throws here instead of passing null to the strategy.
            return this.ActivatableParent as DeviceModelViewBase
                ?? throw new InvalidOperationException("ActivatableParent must be a DeviceModelViewBase for non-controllable device identification");
        }
    }

    /// <summary>
    /// Starts identify action.
    /// </summary>
    public override void StartIdentify()
    {
        // Load-less devices are handled first. Other devices need a nonzero ID, and an ID of 0
        // throws.
        if (DeviceSupportIdentificationWithoutLoad)
        {
            DeviceIdentifyStrategy.StartDeviceIdentify(new IdentifyRequestHandler(), NonControllableDevice, null);
            // The state is set only after the strategy call returns; if that call throws, the
            // state stays unchanged.
            IdentifyState = LoadIdentificationState.Flashing;
        }
        else if (this.ControllableObjectId > 0)
        {
            base.StartIdentify();
        }
        else
        {
            throw new NotImplementedException("Leap identify data has invalid controllable object.");
        }
    }

    /// <summary>
    /// Stops identify action.
    /// </summary>
    public override void StopIdentify()
    {
        if (DeviceSupportIdentificationWithoutLoad)
        {
            try
            {
                DeviceIdentifyStrategy.StopDeviceIdentify(NonControllableDevice, null);
            }
            finally
            {
                // The finally block always resets the state to Idle, while any exception from the
                // stop call still propagates.
                IdentifyState = LoadIdentificationState.Idle;
            }
        }
        else if (this.ControllableObjectId > 0)
        {
            base.StopIdentify();
        }
        else
        {
            throw new NotImplementedException("Leap identify data has invalid controllable object.");
        }
    }

    /// <summary>
    /// Gets the firmware upgradable parent object for the link node.
    /// </summary>
    public IFirmwareUpgradableObject ActivatableParent
    {
        get
        {
            // Null when the parent is not an IFirmwareUpgradableObject. Load is then null, and
            // DeviceSupportIdentificationWithoutLoad is false.
            return this.LinkNode.ActivatableParentModelView as IFirmwareUpgradableObject;
        }
    }

    /// <summary>
    /// Creates LeapDeviceIdentifyData from IEnumerable of LinkNodeModelView.
    /// </summary>
    /// <param name="linkNodeModelView">Device link node.</param>
    /// <returns>Collection of LeapDeviceIdentifyData.</returns>
    public static List<LeapDeviceIdentifyData> CreateLeapIdentifyDeviceDataCollection(LinkNodeModelView linkNodeModelView)
    {
        // Link owner nodes are left out, and the remaining nodes are sorted by their parent's full
        // path.
        return linkNodeModelView.DeviceNodesOnAssignedLinkFiltered
            .Where((LinkNodeModelView linkNode) => !linkNode.IsLinkOwner)
            .OrderBy((p) => p.ParentModelView.GetFullPath())
            .Select(CreateDataBasedOnParentFixture)
            .ToList();
    }

    private static LeapDeviceIdentifyData CreateDataBasedOnParentFixture(LinkNodeModelView linkNode)
    {
        var parentFixture = linkNode.ActivatableParentModelView as SmartLampModelView;
        // Only a smart lamp parent whose fixture type is KitKat gets
        // DiscoverableLinkDeviceIdentifyData; every other node, including non-lamps, gets this
        // class.
        if (parentFixture == null || parentFixture.AssignedFixtureModelView.FixtureProductType != SmartLampFixtureType.KitKat)
        {
            return new LeapDeviceIdentifyData(linkNode);
        }

        return new DiscoverableLinkDeviceIdentifyData(linkNode);
    }
}
