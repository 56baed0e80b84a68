/*
 * Wraps an Emitter domain object for binding. Most properties read straight through to the
 * Emitter, and setters write back only when the value differs. Derived values such as activation
 * and ballast address walk the parent chain: smart lamp, area, and the controller's device.
 * Notifications flow two ways. DomainObject_PropertyChanged turns domain property names into this
 * view-model's names, and the handler hooked in InitializeMyself pushes count and flag updates up
 * to the parent area and associated zone. Related view-models are looked up in ModelViewCache on
 * every access; only the fixture assignment collection is built once and kept.
 */
namespace Belridor.Gulliver.ModelViews;

using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews.Interfaces;
using Belridor.Gulliver.UIFramework.WpfCore;

/// <summary>
/// The two IParentModelViewType declarations let an emitter sit either under a smart lamp or
/// directly under an area, and ParentAreaModelView resolves both cases.
/// </summary>
public class EmitterModelView : AssignableObjectModelViewBase, IZonableModelView, IDomainObjectModelView, INotifyPropertyChanged, IContextAware,
IDaylightableModelView,
IParentModelViewType<SmartLampModelView, SmartLamp>,
IParentModelViewType<AreaModelView, Area>
{
    /// <summary>
    /// Backing field for the lazily created FixtureAssignmentModelViewCollection; it stays null
    /// until that property is first read.
    /// </summary>
    private FixtureAssignmentModelViewCollection fixtureAssignmentModelViewCollection;

    internal Emitter Emitter => (Emitter)this.DomainObject;

    public IZonable Zonable => this.Emitter;

    /// <summary>
    /// Null when the Emitter has no assigned controller; otherwise the cache lookup runs on each
    /// read, so the result follows reassignment without any stored state.
    /// </summary>
    public EmitterControllerModelView EmitterControllerModelView =>
        this.Emitter.ZonableControllerAssignedTo == null
            ? null
            : ModelViewCache.GetModelView<EmitterControllerModelView>(this.Emitter.ZonableControllerAssignedTo);

    /// <summary>
    /// Walks from the controller view-model to its parent, which must be an
    /// EnclosureDeviceModelView; any other parent, or no controller, yields null.
    /// </summary>
    public uint? BallastAddressOnLink
    {
        get
        {
            EnclosureDeviceModelView enclosureDevice = this.EmitterControllerModelView?.ParentModelView as EnclosureDeviceModelView;
            if (enclosureDevice == null)
            {
                return null;
            }

            // An address is returned only for a ballast whose link node is ballast-addressed, or
            // whose serial number state is Undefined. A missing link node counts as not addressed,
            // because null != true.
            if (!enclosureDevice.IsBallast ||
                (enclosureDevice.LinkNodeToCommunicationsMasterDevice?.IsBallastAddressed != true && enclosureDevice.SerialNumberState != SerialNumberState.Undefined))
            {
                return null;
            }

            // Uses the first link node's AddressOnLink, and gives null when the device has no link
            // nodes.
            return enclosureDevice.LinkNodeModelViewCollection.FirstOrDefault()?.AddressOnLink;
        }
    }

    public PowerOnState EmergencyPowerOnState => this.Emitter.EmergencyPowerOnState;

    public bool IsChromaZoneControlType => this.ControlType.IsChromaZoneControlType();

    public bool IsCustomized => this.Emitter.IsCustomized;

    /// <summary>
    /// Reads and writes through EmergencyPowerOnState. The getter gives null when there is no
    /// state, and the setter does nothing then, nor when the intensity is unchanged.
    /// </summary>
    public uint? EmergenyIntensityLevel
    {
        get => this.EmergencyPowerOnState?.Intensity;
        set
        {
            if (this.EmergencyPowerOnState is not null &&
                value.HasValue &&
                this.EmergencyPowerOnState.Intensity != value)
            {
                this.EmergencyPowerOnState.Intensity = value.Value;
                this.RaisePropertyChangedEvent(nameof(this.EmergenyIntensityLevel));
            }
        }
    }

    /// <summary>
    /// The setter raises no event itself; when the Emitter reports the change,
    /// DomainObject_PropertyChanged refreshes IsCustomized and the parent area's
    /// HasCustomizedLoads.
    /// </summary>
    public ushort HighEnd
    {
        get => this.Emitter.HighEnd;
        set
        {
            if (this.Emitter.HighEnd != value)
            {
                this.Emitter.HighEnd = value;
            }
        }
    }

    public ushort PhysicalHighEnd
    {
        get => this.Emitter.PhysicalHighEnd;
        set
        {
            if (this.Emitter.PhysicalHighEnd != value)
            {
                this.Emitter.PhysicalHighEnd = value;
            }
        }
    }

    public ushort LowEnd
    {
        // For the Leviton_CL load type the value comes from the Emitter; otherwise it comes from
        // the smart lamp's assigned fixture, while the setter always writes the Emitter.
        get => this.LoadType == LoadType.Leviton_CL ?
        this.Emitter.LowEnd :
        this.SmartLampModelView.AssignedFixtureModelView.LowEnd;
        set
        {
            if (this.Emitter.LowEnd != value)
            {
                this.Emitter.LowEnd = value;
            }
        }
    }

    public DaylightingDesignType DaylightingDesignType
    {
        get => this.Emitter.DaylightingDesignType;
        set
        {
            if (this.Emitter.DaylightingDesignType != value)
            {
                this.Emitter.DaylightingDesignType = value;
            }
        }
    }

    public ushort PhysicalLowEnd
    {
        get => this.Emitter.PhysicalLowEnd;
        set
        {
            if (this.Emitter.PhysicalLowEnd != value)
            {
                this.Emitter.PhysicalLowEnd = value;
            }
        }
    }

    public uint TotalWattage => this.Emitter.GetTotalWattage();

    /// <summary>
    /// Each count is widened to long before summing and the total is cast back to uint; for
    /// example, assignments of 3 and 4 fixtures give 7.
    /// </summary>
    public uint TotalFixtureQuantity => (uint)this.FixtureAssignmentModelViewCollection.Sum(fa => (long)fa.NumberOfFixtures);

    /// <summary>
    /// Builds a new list on every read from the default parameters for ControlType.WhiteTuneSmartLamp with
    /// GoToLoadState. It then removes the first entry whose display value equals
    /// OffLevel, if there is one.
    /// </summary>
    public static ICollection IntensityLevelValueCollection
    {
        get
        {
            const ushort OffLevel = 0xFF00;
            List<ParameterValueDisplayObject> list = [.. ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.WhiteTuneSmartLamp, AssignmentCommandType.GoToLoadState)];

            ParameterValueDisplayObject offParam = list.FirstOrDefault(p => p.DisplayValue == OffLevel);
            if (offParam is not null)
            {
                list.Remove(offParam);
            }

            return list;
        }
    }

    /// <summary>
    /// Subscribing to its own PropertyChanged lets EmitterModelView_PropertyChanged react to names
    /// raised by this view-model, including those translated in DomainObject_PropertyChanged.
    /// </summary>
    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
        base.InitializeMyself(domainObject);
        this.PropertyChanged += this.EmitterModelView_PropertyChanged;
    }

    /// <summary>
    /// The zone is fetched from the cache as a ChromaZoneModelView, and is null when the Emitter
    /// has no associated zone.
    /// </summary>
    public ZoneModelView AssociatedZone =>
        this.Emitter.AssociatedZone == null
            ? null
            : ModelViewCache.GetModelView<ChromaZoneModelView>(this.Emitter.AssociatedZone);

    public bool IsDaliCCTOnly => this.ControlType == ControlType.DALI_CCT;

    public bool IsWarmDimSupported => this.ControlType.IsWarmDimSupported();

    public bool IsLumarisWhiteTune
    {
        get
        {
            return this.ControlType == ControlType.LumarisWhiteTune;
        }
    }

    /// <summary>
    /// Null when the parent is not a smart lamp; ParentName and the non-Leviton_CL LowEnd path both
    /// read through it.
    /// </summary>
    public SmartLampModelView SmartLampModelView => this.ParentModelView as SmartLampModelView;

    public string ParentName => this.SmartLampModelView.Name;

    /// <summary>
    /// The setter ignores its value and only raises a change, which makes
    /// EmitterModelView_PropertyChanged refresh the sensor-assigned daylightable counts.
    /// </summary>
    public GainGroupModelView GainGroupAssignedTo
    {
        get => this.Emitter.GainGroupAssignedTo != null ? ModelViewCache.GetModelView<GainGroupModelView>(this.Emitter.GainGroupAssignedTo) : null;
        set
        {
            this.OnPropertyChanged(nameof(this.GainGroupAssignedTo));
        }
    }

    public byte AbsoluteMinimumLevel
    {
        get => this.Emitter.AbsoluteMinimumLevel;
        // Written through SetProperty by name with no equality check here, unlike the range
        // setters above.
        set => this.Emitter.SetProperty(nameof(this.AbsoluteMinimumLevel), value);
    }

    public bool IsNightLight
    {
        get => this.Emitter.IsNightLight;
        set => this.Emitter.SetProperty(nameof(this.IsNightLight), value);

    }

    public IDaylightable Daylightable => this.Emitter;

    /// <summary>
    /// The area is the smart lamp's parent when there is a smart lamp, otherwise this view-model's
    /// own parent; it is null if neither is an AreaModelView.
    /// </summary>
    public AreaModelView ParentAreaModelView =>
        this.SmartLampModelView == null
            ? this.ParentModelView as AreaModelView
            : this.SmartLampModelView.ParentModelView as AreaModelView;

    /// <summary>
    /// Created on first access over the Emitter's ObservableFixtureAssignments, with this
    /// view-model as owner; later reads return the same instance.
    /// </summary>
    public FixtureAssignmentModelViewCollection FixtureAssignmentModelViewCollection =>

        this.fixtureAssignmentModelViewCollection ??= new FixtureAssignmentModelViewCollection(this.Emitter.ObservableFixtureAssignments, this);


    /// <summary>
    /// First associated fixture, or null when there is none; LoadType dereferences it.
    /// </summary>
    public FixtureModelView AssignedFixtureModelView => this.GetAssociatedFixtureModelViews().FirstOrDefault();

    public LoadType LoadType => this.AssignedFixtureModelView.LoadType;

    /// <summary>
    /// Example: a zone path "Z" and the name "N" give "Z (N)".
    /// </summary>
    public override string FullPathWithoutAreaWithAngleSeparator => string.Format(
        CultureInfo.CurrentCulture,
        "{0} ({1})",
        this.AssociatedZone?.FullPathWithoutAreaWithAngleSeparator,
        this.Name);

    /// <summary>
    /// A smart lamp parent decides activation on its own. Otherwise the controller's parent device
    /// counts as activated only when its link node responsible for link assignment exists and is
    /// ballast-addressed; every other case is false.
    /// </summary>
    public bool IsActivated
    {
        get
        {
            var isActivated = false;
            if (this.SmartLampModelView != null)
            {
                isActivated = this.SmartLampModelView.IsActivated;
            }
            else if (this.EmitterControllerModelView != null)
            {
                var controllerDeviceBase = this.EmitterControllerModelView.ParentModelView as DeviceModelViewBase;
                if (controllerDeviceBase != null)
                {
                    isActivated = controllerDeviceBase.LinkNodeResponsibleForLinkAssignment != null && controllerDeviceBase.LinkNodeResponsibleForLinkAssignment.IsBallastAddressed;
                }
            }

            return isActivated;
        }
    }

    public LinkModelView AssociatedBallastLink => this.Emitter.AssociatedBallastLink == null ? null : LinkModelView.GetModelView(this.Emitter.AssociatedBallastLink);

    /// <summary>
    /// Branches are tried in order: smart lamp, then ballast link, then controller device. Once a
    /// ballast link exists, its owner device's state is returned even when false, and the
    /// controller branch is not consulted.
    /// </summary>
    public bool IsControllingDeviceActivated
    {
        get
        {
            var isControllingDeviceActivated = false;
            if (this.SmartLampModelView != null)
            {
                isControllingDeviceActivated = this.SmartLampModelView.IsActivated;
            }
            else if (this.AssociatedBallastLink != null)
            {
                // Assumes the owner link node's device implements IActivatableObjectModelView; the
                // cast throws otherwise.
                isControllingDeviceActivated = ((IActivatableObjectModelView)this.AssociatedBallastLink.OwnerLinkNode.DeviceModelView).IsActivated;
            }
            else if (this.ZonableControllerModelView?.DeviceModelView?.IsActivated is true)
            {
                isControllingDeviceActivated = true;
            }

            return isControllingDeviceActivated;
        }
    }

    /// <summary>
    /// True only for EmergencyActive; the setter delegates to SetEmergencyMode, and the resulting
    /// EmergencyModeType change is relayed in DomainObject_PropertyChanged.
    /// </summary>
    public bool IsEmergencyModeOn
    {
        get => this.Emitter.EmergencyModeType == EmergencyModeType.Emergency;
        set => this.Emitter.SetEmergencyMode(value);
    }

    public IZonableControllerModelView ZonableControllerModelView => this.EmitterControllerModelView;

    /// <summary>
    /// Requires both a controller and a load type that supports DALI emergency tests; the setter
    /// ignores its value and only raises a notification.
    /// </summary>
    public bool SupportsDaliEmergencyTest
    {
        get
        {
            return this.EmitterControllerModelView != null && this.LoadType.IsLoadTypeSupportDaliEmergencyTest();
        }

        set
        {
            this.RaiseCallerPropertyChangedEvent(nameof(this.SupportsDaliEmergencyTest));
        }
    }

    public bool IsLoadAssignedToAnyDAliGroup
    {
        get
        {
            // Short-circuiting on SupportsDaliEmergencyTest guarantees EmitterControllerModelView
            // is non-null before its DALI group is read.
            return this.SupportsDaliEmergencyTest &&
                   this.EmitterControllerModelView.DaliEmergencyTestGroupAssignedTo != null;
        }
    }

    public IEnumerable<FixtureModelView> GetAssociatedFixtureModelViews()
    {
        // Non-Fixture items from GetAssociatedFixtures are dropped before mapping through the
        // cache.
        return this.Emitter.GetAssociatedFixtures().OfType<Fixture>().Select(f => ModelViewCache.GetModelView<FixtureModelView>(f));
    }

    public string GetAssociatedLoadName() => this.Emitter.ZonableName;

    public void ResetSelectedRowIndexForAreaAndZone()
    {
        this.ParentAreaModelView.UpdateSelectedRowIndexForAllAreas();
        this.AssociatedZone?.UpdateSelectedRowIndexForZone();
    }

    /// <summary>
    /// Gain group changes refresh the sensor-assigned daylightable counts on area and zone.
    /// Controller changes refresh the DALI group counts. Daylighting type changes notify the area
    /// and the zone's HasDaylightingLoadAssignedToIFS.
    /// </summary>
    private void EmitterModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(this.GainGroupAssignedTo):
                this.ParentAreaModelView.UpdateDescendantSensorAssignedDaylightableCountProperty(this);
                if (this.AssociatedZone != null)
                {
                    this.AssociatedZone.UpdateDescendantSensorAssignedDaylightableCountProperty();
                }

                break;
            case nameof(this.EmitterControllerModelView):
                this.UpdateDescendantDaliGroupAssignedZonableCountForAreaAndZone();
                break;
            case nameof(this.DaylightingDesignType):
                this.ParentAreaModelView.OnPropertyChanged(nameof(this.DaylightingDesignType));
                this.ParentAreaModelView.UpdateDescendantInFixtureDaylightingProgrammedZonableCountProperty();
                if (this.AssociatedZone is not null)
                {
                    this.AssociatedZone.OnPropertyChanged(nameof(this.AssociatedZone.HasDaylightingLoadAssignedToIFS));
                }
                break;
        }
    }

    /// <summary>
    /// Domain names are translated into view-model names before base handling, which runs last for
    /// every name.
    /// </summary>
    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(this.Emitter.EmitterController):
                // Relays the controller change under the view-model name, so the matching case in
                // EmitterModelView_PropertyChanged can refresh the DALI group counts.
                this.OnPropertyChanged(nameof(this.EmitterControllerModelView));
                break;
            case nameof(this.Emitter.EmergencyModeType):
                this.RaisePropertyChangedEvent(nameof(this.IsEmergencyModeOn));
                this.RaisePropertyChangedEvent(nameof(this.EmergenyIntensityLevel));
                break;
            // These view-model names match the Emitter's property names, so any range edit marks
            // the load and its area as possibly customized.
            case nameof(this.LowEnd):
            case nameof(this.HighEnd):
            case nameof(this.PhysicalHighEnd):
            case nameof(this.PhysicalLowEnd):
                this.RaisePropertyChangedEvent(nameof(this.IsCustomized));
                this.ParentAreaModelView.RaisePropertyChangedEvent(nameof(this.ParentAreaModelView.HasCustomizedLoads));
                break;
            case nameof(this.EmergencyPowerOnState):
                this.RaisePropertyChangedEvent(nameof(this.EmergenyIntensityLevel));
                break;
        }

        base.DomainObject_PropertyChanged(sender, e);
    }

    public bool SupportsDaylighting()
    {
        return this.Emitter.SupportsDaylighting();
    }

    public bool IsAssignedOnController()
    {
        // True whenever GetLinksAssignedTo returns any non-null result, including an empty one.
        return this.Emitter.GetLinksAssignedTo() is not null;
    }

    public void UpdateDescendantSensorAssignedDaylightableCountForAreaAndZone()
    {
        this.ParentAreaModelView.UpdateDescendantSensorAssignedDaylightableCountProperty(this);
        if (this.AssociatedZone != null)
        {
            this.AssociatedZone.UpdateDescendantSensorAssignedDaylightableCountProperty();
        }
    }

    /// <summary>
    /// Raises SupportsDaliEmergencyTest first, so the area and zone recounts that follow read its
    /// current value.
    /// </summary>
    public void UpdateDescendantDaliGroupAssignedZonableCountForAreaAndZone()
    {
        this.OnPropertyChanged(nameof(this.SupportsDaliEmergencyTest));
        if (this.AssociatedZone is not null)
        {
            this.AssociatedZone.AreaModelView.UpdateDescendentLoadProperties();
        }
        this.ParentAreaModelView.UpdateDescendantDaliGroupAssignedZonableCountProperty(this);
        if (this.AssociatedZone != null)
        {
            this.AssociatedZone.UpdateDescendantDaliGroupAssignedZonableCountProperty();
        }
    }

    /// <summary>
    /// The cast throws InvalidCastException if the runtime object does not implement
    /// IGotoLoadRuntimeDomainObject; nullable arguments are passed on unchanged.
    /// </summary>
    public void GoToLoadState(ushort? level, ushort fadeTime, ushort delay, double? chromaticityX, double? chromaticityY, byte? vibrancy, int? warmDimCurveId, ushort? cct)
    {
        ((IGotoLoadRuntimeDomainObject)this.Emitter.RuntimeDomainObject).GoToLoadState(level, fadeTime, delay, chromaticityX, chromaticityY, vibrancy, warmDimCurveId, cct);
    }

    public void AssignToLink(LinkModelView linkModelView)
    {
        this.Emitter.AssignToLink(linkModelView.Link);
    }
    public void UnassignFromLink()
    {
        this.Emitter.UnassignFromLink();
    }

    /// <summary>
    /// Same "{0} ({1})" shape as FullPathWithoutAreaWithAngleSeparator, but built from the zone's
    /// full path.
    /// </summary>
    public override string GetFullPath()
    {
        return string.Format(
            CultureInfo.CurrentCulture,
            "{0} ({1})",
            this.AssociatedZone?.GetFullPath(),
            this.Name);
    }
}
