/*
 * Presents an emitter controller. Design relationships (assigned emitter, parent lamp or device,
 * communications master, emergency test group) are mapped to cached model views. Live level and
 * status values are read straight from the controller's runtime object, which
 * RefreshBallastAndLampStatus activates before refreshing. Property-change events reaching
 * DomainObject_PropertyChanged are turned into notifications here and on related views: the parent
 * enclosure, device link nodes, the emitter's gain group and the switch leg.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews.Interfaces;
using static Belridor.Gulliver.ModelViews.ModelViewBase;
using System.ComponentModel;
using System.Threading;

namespace Belridor.Gulliver.ModelViews;

public class EmitterControllerModelView : RuntimeDomainObjectModelViewBase, IParentModelViewType<SmartLampModelView, SmartLamp>, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>, IZonableControllerModelView
{
    public EmitterController EmitterController => (EmitterController)this.DomainObject;
    public EmitterModelView AssignedEmitterModelView
    {
        get
        {
            if (this.EmitterController.AssignedEmitter != null)
            {
                return ModelViewCache.GetModelView<EmitterModelView>(this.EmitterController.AssignedEmitter);
            }
            return null;
        }
    }

    /// <summary>
    /// Both casts yield null when the parent is of another type.
    /// </summary>
    public SmartLampModelView SmartLampModelView => ParentModelView as SmartLampModelView;

    public DeviceModelViewBase DeviceModelView => ParentModelView as DeviceModelViewBase;


    /// <summary>
    /// Only enclosure devices and smart lamps map to a model view; any other master, including
    /// null, gives null.
    /// </summary>
    public DomainObjectModelViewBase CommunicationsMasterDevice => this.EmitterController.CommunicationsMasterDevice switch
    {
        EnclosureDevice enclosureDevice => ModelViewCache.GetModelView<EnclosureDeviceModelView>(enclosureDevice),
        SmartLamp smartLamp => ModelViewCache.GetModelView<SmartLampModelView>(smartLamp),
        _ => null,
    };

    /// <summary>
    /// The live values below are read from the runtime object on every access and nothing is cached
    /// here. The cast throws if the runtime object is of another type.
    /// </summary>
    internal EmitterControllerRuntimeDomainObject EmitterControllerRuntimeDomainObject => (EmitterControllerRuntimeDomainObject)this.EmitterController.RuntimeDomainObject;

    public ushort? CurrentLevel => this.EmitterControllerRuntimeDomainObject.CurrentLevel;

    public BallastStatusEnum BallastStatus => this.EmitterControllerRuntimeDomainObject.BallastStatus;

    public LampStatusEnum LampStatus => this.EmitterControllerRuntimeDomainObject.LampStatus;

    public ushort? LightLevel => this.EmitterControllerRuntimeDomainObject.LightLevel;

    public DaliEmergencyTestGroupModelView DaliEmergencyTestGroupAssignedTo
    {
        get
        {
            if (this.EmitterController.DaliEmergencyTestGroupAssignedTo != null)
            {
                return ModelViewCache.GetModelView<DaliEmergencyTestGroupModelView>(this.EmitterController.DaliEmergencyTestGroupAssignedTo);
            }
            return null;
        }
        // The assigned value is discarded; setting the property only raises a change notification
        // so bindings re-read the getter. Assignment goes through the two methods below.
        set
        {
            this.RaiseCallerPropertyChangedEvent("DaliEmergencyTestGroupAssignedTo");
        }
    }
    public void AssignControllerToDaliGroup(DaliEmergencyTestGroupModelView daliEmergencyTestGroupModelView)
    {
        daliEmergencyTestGroupModelView.DaliEmergencyTestGroup.AssignEmitterController(this.EmitterController);
    }
    /// <summary>
    /// Does nothing when the controller is in no test group.
    /// </summary>
    public void UnAssignControllerFromDaliGroup()
    {
        this.DaliEmergencyTestGroupAssignedTo?.DaliEmergencyTestGroup.UnassignEmitterController(this.EmitterController);
    }

    public void RefreshBallastAndLampStatus(CancellationToken cancellationToken)
    {
        // Activation precedes the refresh on every call, so callers need not activate beforehand.
        this.ActivateRuntime();
        this.EmitterControllerRuntimeDomainObject.RefreshBallastAndLampStatus(cancellationToken);
    }

    public void ActivateRuntimeDO() => this.ActivateRuntime();

    public void DeactivateRuntimeDO() => this.DeactivateRuntime();
    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.DomainObject_PropertyChanged(sender, e);
        switch (e.PropertyName)
        {
            case "EmergencyModeType":
                // A change of emergency mode re-announces these two dependent property names.
                this.RaisePropertyChangedEvent("IsEmergencyModeOn");
                this.RaisePropertyChangedEvent("EmergenyIntensityLevel");
                break;
            case "AssignedEmitterModelView":
                this.RefreshDeviceAssignedLinkAndLinkOwner();
                // Assignment counts are re-announced only when the controller's device sits
                // directly under an enclosure.
                var enclosureDeviceParent = this.DeviceModelView?.ParentModelView as EnclosureModelView;
                if (enclosureDeviceParent != null)
                {
                    enclosureDeviceParent.OnPropertyChanged("AssignedSwitchLegsCount");
                    enclosureDeviceParent.OnPropertyChanged("AssignedLoadsCount");
                    enclosureDeviceParent.OnPropertyChanged("AssignedLoadsCountOnThirdPartyPanel");
                }
                break;
            case "BallastStatus":
            case "LampStatus":
            case "LightLevel":
                this.UpdateBallastStatusForEnclosureDevice();
                break;
            case "CurrentLevel":
                // A new current level is copied to the assigned emitter's gain group when both
                // exist. The enclosure link nodes then refresh their ballast status.
                if (this.AssignedEmitterModelView != null && this.AssignedEmitterModelView.GainGroupAssignedTo != null)
                {
                    this.AssignedEmitterModelView.GainGroupAssignedTo.LightLevel = this.EmitterControllerRuntimeDomainObject.CurrentLevel;
                }
                this.UpdateBallastStatusForEnclosureDevice();
                break;
            case "DaliEmergencyTestGroupAssignedTo":
                this.OnPropertyChanged("DaliEmergencyTestGroupAssignedTo");
                // Zonable counts are refreshed through the assigned emitter. Without one, they go
                // through the switch leg view of the assigned zonable, when that zonable is a
                // zonable controller.
                if (this.AssignedEmitterModelView != null)
                {
                    this.AssignedEmitterModelView.UpdateDescendantDaliGroupAssignedZonableCountForAreaAndZone();
                }
                else
                {
                    ZonableControllerBase assignedZonableController = this.EmitterController.AssignedZonable as ZonableControllerBase;
                    if (assignedZonableController != null)
                    {
                        var switchLegModelView = ModelViewCache.GetModelView<SwitchLegModelView>(assignedZonableController);
                        if (switchLegModelView != null)
                        {
                            switchLegModelView.UpdateDescendantDaliGroupAssignedZonableCountForAreaAndZone();
                        }
                    }
                }
                break;
        }
    }
    private void UpdateBallastStatusForEnclosureDevice()
    {
        // Only enclosure devices push ballast status to their link nodes; other parents are left
        // alone.
        if (this.DeviceModelView is EnclosureDeviceModelView)
        {
            foreach (var item in this.DeviceModelView.LinkNodeModelViewCollection)
            {
                item.UpdateBallastStatus();
            }
        }
    }
    private void RefreshDeviceAssignedLinkAndLinkOwner()
    {
        // Only the first link node's link recalculates zones. A device with no link nodes, or
        // whose first node has no link, is skipped.
        if (this.DeviceModelView != null && this.DeviceModelView.LinkNodeModelViewCollection.Count > 0)
        {
            var linkModelView = this.DeviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo;
            if (linkModelView != null)
            {
                linkModelView.ReCalculateAssignedZones();
            }
        }
    }
}
