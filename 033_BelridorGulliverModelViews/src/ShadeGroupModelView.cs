/*
 * Wraps one ShadeGroup domain object for WPF binding. Most properties read from or write to
 * ShadeGroup directly, and linked objects such as the scene controller, facade, processor, window
 * type and daylight-optimizer show are looked up through ModelViewCache. The zone and sensor
 * collections are built on first read. Option lists (fabrics, drives, power and communication
 * types) are taken from the first zone's assigned shade fixture view. Domain property changes come
 * back through DomainObject_PropertyChanged, which raises change notifications and applies
 * dependent defaults: a ShadeType change resets DriveType and, for table groups, the top treatment
 * and side channels. Live level changes are passed on to UpdateLoadInRealTimeViaLeap.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Binds one shade group under an AreaModelView parent; the group's level and preset commands come
/// from the assignable-object base class.
/// </summary>
[BelridorLogging]
public class ShadeGroupModelView : AssignableObjectModelViewBase, IParentModelViewType<AreaModelView, Area>
{
    /// <summary>
    /// Created on first read of AssociatedZoneModelViewCollection and kept for the lifetime of this
    /// view.
    /// </summary>
    private ShadeZoneModelViewCollection zoneModelViewCollection;
    /// <summary>
    /// Backing field for CurrentTouchScreenZone; whether it is null also decides the format of
    /// TouchScreenZoneUserInterfaceDisplayName.
    /// </summary>
    private TouchScreenZoneUserInterfaceModelView currentTouchScreenZone;
    /// <summary>
    /// Local copy of the identify state. The setter also pushes the value to the runtime object,
    /// but the getter returns only this copy.
    /// </summary>
    private DeviceComponentIdentifyEnum identify;
    private ShadeGroupSensorAssociationModelViewCollection shadeGroupSensorAssociationModelViewCollection;
    /// <summary>
    /// Cached option list for SideChannelTypes. It is set back to null when ShadeType changes so
    /// that it is rebuilt for the new group type.
    /// </summary>
    private List<SideChannelTypes> sideChannelTypes;
    private const int OPENSHADELEVEL = 10000;
    public const string GodwitShadeAdded = "ShadeAdded";
    public const string GodwitPowerType = "PowerType";
    public const string GodwitCommunicationType = "ShadeCommunicationType";


    /// <summary>
    /// Hides the base member by casting the base DomainObject; the cast throws InvalidCastException
    /// if the wrapped object is not a ShadeGroup.
    /// </summary>
    new internal ShadeGroup ShadeGroup
    {
        get { return (ShadeGroup)DomainObject; }
    }

    public bool HasNLOProgramming
    {
        get
        {
            return ShadeGroup.HasNLOProgramming;
        }
    }

    /// <summary>
    /// Returns null when no show is linked. Otherwise the view is fetched from ModelViewCache
    /// rather than constructed here.
    /// </summary>
    public NaturalLightOptimizerShowModelView NaturalLightOptimizerShowMV
    {
        get
        {
            if (ShadeGroup.NaturalLightOptimizerShow == null)
            {
                return null;
            }
            return ModelViewCache.GetModelView<NaturalLightOptimizerShowModelView>(ShadeGroup.NaturalLightOptimizerShow);
        }
    }

    /// <summary>
    /// For each assigned zone, follows the first assigned shade switch leg to its controller's
    /// communications master device and checks that it has a power supply output. One device
    /// without an output makes the result false, and a group with no zones gives true.
    /// </summary>
    public bool AreAllShadesAssignedToPowerSupply
    {
        get
        {
            foreach (ShadeZone zone in ShadeGroup.ObservableAssignedZones)
            {
                var shadeSwitchLegControlledZoneAssignedTo = (ZonableControllerBase)zone.GetAssignedShadeSwitchLegs().FirstOrDefault()?.SwitchLegControllerAssignedTo;
                if (shadeSwitchLegControlledZoneAssignedTo?.CommunicationsMasterDevice.PowerSupplyOutputAssignedTo == null)
                {
                    return false;
                }
            }
            return true;
        }

    }

    /// <summary>
    /// Null when the group has no scene controller, so bindings show nothing instead of an empty
    /// view.
    /// </summary>
    public SceneControllerModelView SceneController
    {
        get
        {
            if (ShadeGroup.SceneController == null)
            {
                return null;
            }
            return ModelViewCache.GetModelView<SceneControllerModelView>(ShadeGroup.SceneController);
        }
    }

    public uint ShadeGroupNumber
    {
        get
        {
            return ShadeGroup.ShadeGroupNumber;
        }
        set
        {
            ShadeGroup.ShadeGroupNumber = value;
        }
    }

    public ShadeType ShadeType
    {
        get
        {
            return ShadeGroup.ShadeType;
        }

        // The steps run in order: write the domain value, apply soft-sheer tilt limits, announce
        // HasNLOProgramming, then UpdateNLOProgramming. That last step reads ShadeType back, so it
        // sees the value just written.
        set
        {
            ShadeGroup.ShadeType = value;
            // ShadeType reads back from ShadeGroup, so this checks the newly assigned type.
            if (ShadeType.IsSoftSheerShade())
            {
                UpdateMaxTiltForSoftSheer();
            }
            OnPropertyChanged(nameof(HasNLOProgramming));
            UpdateNLOProgramming();
        }
    }

    /// <summary>
    /// Applies soft-sheer tilt and level limits to every preset assignment of every scene under the
    /// scene controller; does nothing when there is no scene controller.
    /// </summary>
    private void UpdateMaxTiltForSoftSheer()
    {
        if (SceneController is not null)
        {
            foreach (var scene in SceneController.SceneModelViewCollection)
            {
                foreach (var presetAssignment in scene.PresetAssignmentModelViewCollection)
                {
                    presetAssignment.SetMaximumTiltAndProgrammingLevelsForSoftSheerShade();
                }
            }
        }
    }

    /// <summary>
    /// Either strips the group's daylight-optimizer programming when the current shade type cannot
    /// support it, or refreshes the show's command parameter levels for this group.
    /// </summary>
    private void UpdateNLOProgramming()
    {
        void RemoveNLOProgrammingForNotSupportedShades()
        {
            // Filled from the query below and only then deleted, so the deletions happen after the
            // query has been fully enumerated.
            List<PresetAssignment> pas = [];

            // PresetAssignments that are directly under Natural Light Optimizer Stage (not under the scene) are considered NLO Programming. This excludes the scene with associated NLO programming.
            pas.AddRange(ShadeGroup.GetAllAssociatedPresetAssignments().Where(pa => pa.BelridorParent.BelridorParent.BelridorParent is NaturalLightOptimizerStage));
            foreach (var pa in pas)
            {
                pa.Delete();
            }
            // After the assignments are gone, the group is also unlinked from its show.
            UnAssignShadeGroupFromNLOShow();

            // The notice is posted through the application dispatcher, and its localized text is
            // filled with the group name and the new shade type.
            UtilityFunctions.RunOnApplicationDispatcher(() =>
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NaturalLightOptimizer_RemoveNLO, [ShadeGroup.Name, ShadeType]), null, false));
        }

        // Removal happens only when programming exists and the type does not support it. The early
        // return skips the level refresh because there is no programming left to refresh.
        if (HasNLOProgramming && !ShadeType.IsNLOProgrammingSupported())
        {
            RemoveNLOProgrammingForNotSupportedShades();
            return;
        }

        // Without a linked show the null-conditional makes this a no-op.
        NaturalLightOptimizerShowMV?.UpdatePresetAssignmentsCommandParameterLevels(this);
    }

    public ShadeCommunicationType ShadeCommunicationType
    {
        get
        {
            return ShadeGroup.ShadeCommunicationType;
        }
        set
        {
            ShadeGroup.ShadeCommunicationType = value;
        }
    }

    /// <summary>
    /// Uses the connection owner of the first link assigned to the group; the result is null when
    /// there is no link or the owner is not a Processor.
    /// </summary>
    public ProcessorModelView ControllingProcessor
    {
        get
        {
            if (ShadeGroup.GetLinksAssignedTo().FirstOrDefault()?.ConnectionOwner is
                Processor processor)
            {
                return ModelViewCache.GetModelView<ProcessorModelView>(processor);
            }

            return null;
        }
    }

    public FacadeModelView FacadeAssignedTo
    {
        get
        {
            // Only the first zone's first switch leg is read. The setter writes the same facade to
            // the first leg of every zone, so after a set this value matches all zones.
            var facadeAssignedTo = ShadeGroup.ObservableAssignedZones[0].GetAssignedShadeSwitchLegs().FirstOrDefault()?.FacadeAssignedTo;
            FacadeModelView facadeModelView = null;
            if (facadeAssignedTo is not null)
            {
                facadeModelView = ModelViewCache.GetModelView<FacadeModelView>(facadeAssignedTo);
            }

            return facadeModelView;
        }
        // Logs and rethrows, so a binding or caller still receives the failure; HasNLOProgramming
        // is announced only when the assignment succeeds.
        set
        {
            try
            {
                AssignUnAssignFacadeToSwitchLeg(value);
                OnPropertyChanged(nameof(HasNLOProgramming));


            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while assigning or unassigning facade to switch leg");
                throw;
            }
        }

    }

    /// <summary>
    /// Gives the facade the first switch leg of each assigned zone. Zones without a leg are
    /// skipped, a null Facade assigns nothing, and a null view takes each leg from its facade.
    /// </summary>
    private void AssignUnAssignFacadeToSwitchLeg(FacadeModelView facadeModelView)
    {
        foreach (ShadeZone shadeZone in ShadeGroup.ObservableAssignedZones)
        {
            ShadeSwitchLeg shadeSwitchLeg = shadeZone.GetAssignedShadeSwitchLegs().FirstOrDefault();

            if (facadeModelView is null)
            {
                shadeSwitchLeg?.FacadeAssignedTo?.UnassignShadeSwitchLeg(shadeSwitchLeg);
            }
            else if (facadeModelView.Facade is not null && shadeSwitchLeg is not null)
            {
                facadeModelView.Facade.AssignShadeSwitchLeg(shadeSwitchLeg);
            }
        }
    }

    /// <summary>
    /// Null when no facade is assigned, because of the null-conditional on FacadeAssignedTo.
    /// </summary>
    public string FacadeDirection
    {
        get
        {
            return FacadeAssignedTo?.Description;
        }
    }

    /// <summary>
    /// Forwards to the shade fixture view returned by AssignedFixtureModelView, which is shared by
    /// the whole group.
    /// </summary>
    public ShadeDetailInfo ShadeDetailInfo
    {
        get
        {
            return (AssignedFixtureModelView as ShadeFixtureModelView).ShadeDetailInfo;
        }
        set
        {
            (AssignedFixtureModelView as ShadeFixtureModelView).ShadeDetailInfo = value;
        }
    }

    /// <summary>
    /// Computed from ShadeType on every read. The setter discards its value, so the group type
    /// changes only through ShadeType.
    /// </summary>
    public ShadeGroupType ShadeGroupType
    {
        get
        {
            return ShadeType.GetShadeGroupTypeForShadeType();
        }
        set { }
    }

    /// <summary>
    /// Built once over the domain's observable zone list with the parent area view, so later reads
    /// return the same collection that tracks the domain list.
    /// </summary>
    public ShadeZoneModelViewCollection AssociatedZoneModelViewCollection
    {
        get
        {
            if (zoneModelViewCollection is null)
            {
                zoneModelViewCollection = new ShadeZoneModelViewCollection(ShadeGroup.ObservableAssignedZones, (AreaModelView)ParentModelView);
            }
            return zoneModelViewCollection;
        }
    }

    /// <summary>
    /// Built once over the domain's observable sensor associations, with this view as owner; later
    /// reads reuse it.
    /// </summary>
    public ShadeGroupSensorAssociationModelViewCollection ShadeGroupSensorAssociationModelViewCollection
    {
        get
        {
            if (shadeGroupSensorAssociationModelViewCollection == null)
            {
                shadeGroupSensorAssociationModelViewCollection = new ShadeGroupSensorAssociationModelViewCollection(ShadeGroup.ObservableChildShadeGroupSensorAssociations, this);
            }

            return shadeGroupSensorAssociationModelViewCollection;
        }
    }


    public TouchScreenZoneUserInterfaceModelView CurrentTouchScreenZone
    {
        get { return currentTouchScreenZone; }
        // The reference comparison avoids duplicate notifications. The display name is raised too
        // because its format depends on this zone.
        set
        {
            if (!ReferenceEquals(currentTouchScreenZone, value))
            {
                currentTouchScreenZone = value;
                OnPropertyChanged(nameof(CurrentTouchScreenZone));
                OnPropertyChanged(nameof(TouchScreenZoneUserInterfaceDisplayName));
            }
        }
    }

    public string TouchScreenZoneUserInterfaceDisplayName
    {
        get
        {
            // For example, a group named "East" with zone "Z1" shows "East : Z1"; with no zone it
            // shows just "East".
            return CurrentTouchScreenZone is not null ? string.Format(CultureInfo.CurrentCulture, "{0} : {1}", ShadeGroup.Name, CurrentTouchScreenZone.DisplayZoneName) : ShadeGroup.Name;
        }
    }

    /// <summary>
    /// True as soon as any zone view is activated; false when none are, including when there are no
    /// zones.
    /// </summary>
    public bool IsActivated
    {
        get
        {
            foreach (ShadeZoneModelView zoneModelView in AssociatedZoneModelViewCollection)
            {
                if (zoneModelView.IsActivated)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Maps the runtime object's selected preset to a level option. For example, with scene number
    /// 3 selected, the first entry whose DisplayValue equals 3 is returned. The result is null when
    /// no preset is selected or no entry matches.
    /// </summary>
    public ParameterValueDisplayObject ShadeGroupScene
    {
        get
        {
            Scene selectedScene = (RuntimeDomainObject as ShadeGroupRuntimeDomainObject).SelectedPreset;
            ParameterValueDisplayObject parameterValue = null;
            if (selectedScene is not null)
            {
                var thisObjoundSelectedSceneParameterValues = LevelParameterValueCollection.Where(parameterValues => parameterValues.DisplayValue == selectedScene.Number);
                if (thisObjoundSelectedSceneParameterValues.Count() > 0)
                {
                    parameterValue = thisObjoundSelectedSceneParameterValues.ElementAt(0);
                }
            }
            return parameterValue;
        }
        // Sends the chosen entry's command and value as a live level change through the base
        // class.
        set
        {
            SetAssignableObjectLevel(value.DisplayObjectCommand, value.DisplayValue);
        }
    }

    public DeviceComponentIdentifyEnum Identify
    {
        get { return identify; }
        // Updates the field, the runtime object and the notification on every set, even when the
        // value is unchanged.
        set
        {
            identify = value;
            ((ShadeGroupRuntimeDomainObject)RuntimeDomainObject).Identify = value;
            OnPropertyChanged(nameof(Identify));
        }
    }

    public bool IsProcessorResponding
    {
        get
        {
            foreach (ShadeZoneModelView zoneModelView in AssociatedZoneModelViewCollection)
            {
                if (zoneModelView.IsProcessorResponding)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Each read wraps a fresh list from AssignableObject, so the collection reflects the current
    /// options but is a new object every time.
    /// </summary>
    public ReadOnlyCollection<ParameterValueDisplayObject> LevelParameterValueCollection
    {
        get
        {
            return new ReadOnlyCollection<ParameterValueDisplayObject>(AssignableObject.GetListOfDisplayParameterValues());
        }
    }

    public ReadOnlyCollection<ParameterValueDisplayObject> NLOParameterValueCollection
    {
        get
        {
            return ShadeGroup.GetListOfDisplayParameterValuesForNLO();
        }
    }

    /// <summary>
    /// Also counts as programmed when at least one touchscreen zone interface is assigned, even
    /// without base programming.
    /// </summary>
    public override bool IsProgrammed
    {
        get
        {
            return base.IsProgrammed || ShadeGroup.GetAssignedTouchscreenZoneUserInterface().Count > 0;
        }
    }

    public bool IsShadeGroupAffectedByHyperion
    {
        get
        {
            return ShadeGroup.IsAffectedbyHyperion;
        }
    }

    /// <summary>
    /// Null when the group has no window type.
    /// </summary>
    public WindowTypeModelView AssociatedWindowType
    {
        get
        {
            if (ShadeGroup.WindowType != null)
            {
                return ModelViewCache.GetModelView<WindowTypeModelView>(ShadeGroup.WindowType);
            }
            return null;
        }
    }

    public FabricType Fabric
    {
        get
        {
            return ShadeGroup.Fabric;
        }
        set
        {
            ShadeGroup.Fabric = value;
        }
    }

    public DriveType DriveType
    {
        get
        {
            return ShadeGroup.DriveType;
        }

        set
        {
            ShadeGroup.DriveType = value;
        }
    }

    public PowerType PowerType
    {
        get
        {
            return ShadeGroup.PowerType;
        }
        set
        {
            ShadeGroup.PowerType = value;
        }

    }

    public double? WindowHeight
    {
        get
        {
            return ShadeGroup.WindowHeight;
        }
        set
        {
            ShadeGroup.WindowHeight = value;
        }
    }

    public List<double?> WindowWidths
    {
        get
        {
            return ShadeGroup.WindowWidths;
        }
        set
        {
            ShadeGroup.WindowWidths = value;
        }

    }

    public double? WindowWidth
    {
        get
        {
            return ShadeGroup.WindowWidth;
        }
        set
        {
            ShadeGroup.WindowWidth = value;
        }
    }

    public TopTreatment TopTreatment
    {
        get
        {
            return ShadeGroup.TopTreatment;
        }
        set
        {
            ShadeGroup.TopTreatment = value;
        }
    }

    public SideChannelTypes SideChannels
    {
        get
        {
            return ShadeGroup.SideChannels;
        }
        set
        {
            ShadeGroup.SideChannels = value;
        }
    }

    public string MountType
    {
        get
        {
            return ShadeGroup.MountType;
        }
        set
        {
            ShadeGroup.MountType = value;
        }
    }

    public string OtherShadeDetails
    {
        get
        {
            return ShadeGroup.OtherShadeDetails;
        }
        set
        {
            ShadeGroup.OtherShadeDetails = value;
        }
    }

    /// <summary>
    /// This and the option lists below all come from the first zone's assigned fixture view.
    /// </summary>
    public ReadOnlyCollection<FabricType> FabricTypes
    {
        get
        {
            return ((ShadeFixtureModelView)AssociatedZoneModelViewCollection[0].AssignedFixtureModelView).FabricTypes;
        }
    }

    public ReadOnlyCollection<KeyValuePair<FabricType, string>> SortedFabricTypes
    {
        get
        {
            return ((ShadeFixtureModelView)AssociatedZoneModelViewCollection[0].AssignedFixtureModelView).SortedFabricTypes;
        }
    }

    public ReadOnlyCollection<TopTreatment> TopTreatments
    {
        get
        {
            return ((ShadeFixtureModelView)AssociatedZoneModelViewCollection[0].AssignedFixtureModelView).TopTreatments;
        }
    }

    /// <summary>
    /// Table groups offer only None; other groups offer Left, Right, None in that order. So
    /// SideChannelTypes.First() in DomainObject_PropertyChanged picks None for tables.
    /// </summary>
    public List<SideChannelTypes> SideChannelTypes
    {
        get
        {
            if (sideChannelTypes == null)
            {
                sideChannelTypes = [];
                if (ShadeGroupType != ShadeGroupType.Tables)
                {
                    sideChannelTypes.Add(Gulliver.DomainObjects.SideChannelTypes.Left);
                    sideChannelTypes.Add(Gulliver.DomainObjects.SideChannelTypes.Right);
                }
                sideChannelTypes.Add(Gulliver.DomainObjects.SideChannelTypes.None);
            }
            return sideChannelTypes;
        }
    }

    public ReadOnlyCollection<DriveType> DriveTypes
    {
        get
        {
            return ((ShadeFixtureModelView)AssociatedZoneModelViewCollection[0].AssignedFixtureModelView).DriveTypes;
        }
    }

    public ReadOnlyCollection<ShadeCommunicationType> ShadeCommunicationTypes
    {
        get
        {
            return ((ShadeFixtureModelView)AssociatedZoneModelViewCollection[0].AssignedFixtureModelView).ShadeCommunicationTypes;
        }
    }

    public ReadOnlyCollection<ShadeGroupType> ShadeGroupTypes
    {
        get
        {
            return ((ShadeFixtureModelView)AssociatedZoneModelViewCollection[0].AssignedFixtureModelView).ShadeGroupTypes;
        }
    }

    /// <summary>
    /// Get  <see cref="PowerType"/> of underlying assigned fixture if
    /// all the shade zones of the groups have same communication types.
    /// </summary>
    public ReadOnlyCollection<PowerType> PowerTypes
    {
        // Collects the distinct communication types of the zones' fixtures and starts from the
        // power types of the first. Only when the group's own ShadeCommunicationType is CentraLINQ
        // are the lists of the other types intersected in. For example, {P1, P2, P3} intersected
        // with {P2, P3} gives {P2, P3}.
        get
        {
            //find all the communication types of shade groups
            var communicationTypes = AssociatedZoneModelViewCollection
                .Select(x => ((ShadeFixtureModelView)x.AssignedFixtureModelView).ShadeCommunicationType).Distinct().ToList();

            //find the power types for first communication type (simplest case)
            var powerTypes = GetListOfPowerTypesForCommunicationType(communicationTypes[0]);

            //if the first communication type is MCP/QS,
            //then check for other communication types and find the common power types for all communication types
            //(i.e. SL for MCP and QS and other possiblities of individual communication types wont come into picture)
            if (ShadeCommunicationType == ShadeCommunicationType.CentraLINQ)
            {
                foreach (var cType in communicationTypes.Skip(1))
                {
                    powerTypes = powerTypes.Intersect(GetListOfPowerTypesForCommunicationType(cType)).ToList();
                }
            }

            return powerTypes.AsReadOnly();
        }
    }

    /// <summary>
    /// Uses the first zone whose fixture has the given communication type. When called from
    /// PowerTypes, that type came from these zones, so a match exists.
    /// </summary>
    private List<PowerType> GetListOfPowerTypesForCommunicationType(ShadeCommunicationType shadeCommunicationType)
    {
        return (AssociatedZoneModelViewCollection.First(
                    shadeZone => (shadeZone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == shadeCommunicationType).AssignedFixtureModelView as ShadeFixtureModelView).PowerTypes.ToList();
    }

    public FixtureModelView AssignedFixtureModelView
    {
        get
        {
            // Returns the first fixture's view only when all assigned fixtures are
            // non-user-defined, or all are user-defined and equal to the first. For example,
            // [standard X, standard Y] gives X, [user U, user U] gives U, and [user U, standard X]
            // gives null, as does an empty list.
            if (ShadeGroup.AssignedFixture.FirstOrDefault() is Fixture firstAssignedFixture && (ShadeGroup.AssignedFixture.All(fixture => fixture.IsUserDefined && fixture.Equals(firstAssignedFixture)) || ShadeGroup.AssignedFixture.All(fixture => !fixture.IsUserDefined)))
            {
                return ModelViewCache.GetModelView<ShadeFixtureModelView>(firstAssignedFixture);
            }

            return null;
        }
        set
        {
            // A null value writes a null fixture through SetProperty, which clears the assignment;
            // the nameof string selects the domain property.
            Fixture fixture = null;
            if (value != null)
            {
                fixture = value.Fixture;
            }

            ShadeGroup.SetProperty(nameof(Gulliver.DomainObjects.ShadeGroup.AssignedFixture), fixture);
        }
    }

    /// <summary>
    /// No-op when the group is not linked to a show.
    /// </summary>
    public void UnAssignShadeGroupFromNLOShow()
    {
        NaturalLightOptimizerShowMV?.NaturalLightOptimizerShow.UnassignShadeGroup(ShadeGroup);
    }

    /// <summary>
    /// A null show is ignored.
    /// </summary>
    public void AssignShadeGrouptoNLOShow(NaturalLightOptimizerShowModelView naturalLightOptimizerShowModelView)
    {
        if (naturalLightOptimizerShowModelView is not null)
        {
            naturalLightOptimizerShowModelView.NaturalLightOptimizerShow.AssignShadeGroup(ShadeGroup);
        }
    }


    public void UpdateShadeCount(uint newShadeCount)
    {
        ShadeGroup.UpdateShadeCount(newShadeCount);
    }

    /// <summary>
    /// ControllingProcessor is raised on both this group and the zone, so bindings on both read it
    /// again after the zone joins.
    /// </summary>
    public void AssignZone(ShadeZoneModelView zoneModelView)
    {
        ShadeGroup.AssignZone(zoneModelView.ShadeZone);
        OnPropertyChanged(nameof(ControllingProcessor));
        zoneModelView.OnPropertyChanged(nameof(ControllingProcessor));
    }

    public void AssignShadeGroupSensorAssociation(SensorBaseModelView sensorBaseModelView)
    {
        ShadeGroup.AssignSensor(sensorBaseModelView.SensorBase);
        // The area is told to recount its assigned shade group objects after the sensor change.
        AreaModelView.OnPropertyChanged("AssignedShadeGroupObjectCount");
    }

    public void UnassignShadeGroupSensorAssociation(SensorBaseModelView sensorBaseModelView)
    {
        ShadeGroup.UnassignSensor(sensorBaseModelView.SensorBase);
        AreaModelView.OnPropertyChanged("AssignedShadeGroupObjectCount");
    }

    /// <summary>
    /// The domain creates and assigns the new zone; its view comes from the zone collection, which
    /// is created first if needed.
    /// </summary>
    public ShadeZoneModelView AddNewShadeAndAssign()
    {
        return AssociatedZoneModelViewCollection.GetModelView(ShadeGroup.AddNewShadeAndAssign()) as ShadeZoneModelView;
    }

    public void AssignFacingDirection(FacingDirectionModelView facingDirectionModelView)
    {
        ShadeGroup.FacingDirection = facingDirectionModelView.FacingDirection;
    }

    /// <summary>
    /// Preset updates go only to the helper; the level overload below calls the base first.
    /// </summary>
    public override void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
    {
        UpdateLoadInRealTimeViaLeap.UpdateLevelInRealTimeForShadeGroupPreset(this, assignmentCommandType, presetAssignmentModelView);
    }

    /// <summary>
    /// Base handling runs first, then the helper sends the level for this group.
    /// </summary>
    protected override void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, int level)
    {
        base.UpdateLevelInRealTime(assignmentCommandType, level);
        UpdateLoadInRealTimeViaLeap.UpdateLevelInRealTimeForShadeGroupLevel(this, assignmentCommandType, level);
    }

    private void ShadeZoneModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Only Add and Remove are handled; Reset, Move and Replace change nothing here.
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                ((ShadeZoneModelView)e.NewItems[0]).HasIntegrationId = HasIntegrationId;
                ParentModelView.OnPropertyChanged(nameof(AreaModelView.ZoneModelViewCollection));
                RaisePropertyChangedEvent(nameof(SortedFabricTypes));
            }

            UpdateAreAllShadeAssignedToPowerSupply();
            PropertyChangeForShadeGroup();
        }
    }

    /// <summary>
    /// Only a change of the selected preset matters, because ShadeGroupScene is derived from it.
    /// </summary>
    private void RuntimeDomainObject_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ShadeGroupRuntimeDomainObject.SelectedPreset))
        {
            OnPropertyChanged(nameof(ShadeGroupScene));
        }
    }

    internal void UpdateAreAllShadeAssignedToPowerSupply()
    {
        OnPropertyChanged(nameof(AreAllShadesAssignedToPowerSupply));
    }

    private void PropertyChangeForShadeGroup()
    {
        OnPropertyChanged(nameof(DriveType));
        OnPropertyChanged(nameof(WindowHeight));
        OnPropertyChanged(nameof(WindowWidths));
        OnPropertyChanged(nameof(SideChannels));
        OnPropertyChanged(nameof(TopTreatment));
        OnPropertyChanged(nameof(MountType));
        OnPropertyChanged(nameof(OtherShadeDetails));
        OnPropertyChanged(nameof(AreaModelView.DescendantShadeGroupCount));
        OnPropertyChanged(nameof(ShadeCommunicationType));
        OnPropertyChanged(nameof(SortedFabricTypes));
        OnPropertyChanged(nameof(PowerType));
        OnPropertyChanged(nameof(ShadeGroupType));
    }

    protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // The base handler runs first, and the cases below then add the effects specific to shade
        // groups.
        base.DomainObject_PropertyChanged(sender, e);

        switch (e.PropertyName)
        {
            case nameof(HasIntegrationId):
                // Adds 1 or subtracts 1 from the area's count of shade groups with an integration
                // id, keyed by this group's Id.
                AreaModelView.UpdateIntegrationIDShadeGroupCount(HasIntegrationId ? 1 : -1, Id);
                break;
            case nameof(ShadeType):
                OnPropertyChanged(nameof(Fabric));
                OnPropertyChanged(nameof(DriveTypes));
                // DriveTypes is announced before this assignment, and the drive type is reset to
                // the first option of the new shade type.
                DriveType = DriveTypes[0];
                OnPropertyChanged(nameof(SortedFabricTypes));
                OnPropertyChanged(nameof(ShadeCommunicationType));
                OnPropertyChanged(nameof(TopTreatment));
                OnPropertyChanged(nameof(SideChannels));
                OnPropertyChanged(nameof(WindowHeight));
                OnPropertyChanged(nameof(WindowWidths));
                OnPropertyChanged(nameof(MountType));
                OnPropertyChanged(nameof(OtherShadeDetails));
                OnPropertyChanged(nameof(ShadeGroupType));
                OnPropertyChanged(nameof(ShadeDetailInfo));
                // The cache is cleared before the table check so that SideChannelTypes.First() is
                // read from a list rebuilt for the new type.
                sideChannelTypes = null;
                // Table groups get the first top treatment option and the only side channel
                // option, None.
                if (ShadeGroupType == ShadeGroupType.Tables)
                {
                    TopTreatment = TopTreatments.First();
                    SideChannels = SideChannelTypes.First();
                }
                OnPropertyChanged(nameof(TopTreatments));
                OnPropertyChanged(nameof(SideChannelTypes));
                break;
            case nameof(ShadeGroupRuntimeDomainObject.SelectedPreset):
                // A preset change reported by the device means the device answered, so the live
                // status is set to responding.
                CurrentRealTimeStatus = RealTimeStatus.Responding;
                break;
            case nameof(Name):
                OnPropertyChanged(nameof(TouchScreenZoneUserInterfaceDisplayName));
                break;
            case nameof(ShadeGroup.AssignedFixture):
                // All properties that depend on the fixture are raised again.
                RefreshShadeGroupOnFixtureChange();
                break;

            case nameof(ShadeGroup.IsAffectedbyHyperion):
                // Notifies under the view member's spelling as well.
                OnPropertyChanged(nameof(IsShadeGroupAffectedByHyperion));
                break;
        }
    }

    /// <summary>
    /// Raises every binding that depends on the shared fixture view.
    /// </summary>
    internal void RefreshShadeGroupOnFixtureChange()
    {
        OnPropertyChanged(nameof(AssignedFixtureModelView));
        OnPropertyChanged(nameof(Fabric));
        OnPropertyChanged(nameof(SortedFabricTypes));
        OnPropertyChanged(nameof(TopTreatment));
        OnPropertyChanged(nameof(WindowHeight));
        OnPropertyChanged(nameof(WindowWidths));
        OnPropertyChanged(nameof(MountType));
        OnPropertyChanged(nameof(ShadeCommunicationType));
        OnPropertyChanged(nameof(ShadeGroupType));
    }

    /// <summary>
    /// Raises ControllingProcessor on this group and asks each zone view in the zone collection
    /// field to refresh its own.
    /// </summary>
    public void RefreshControllingProcessor()
    {
        OnPropertyChanged(nameof(ControllingProcessor));
        zoneModelViewCollection.ForEach(shadezone =>
        {
            shadezone.RefreshControllingProcessor();
        });
    }

    /// <summary>
    /// Registers this group under every touchscreen zone interface it is assigned to, always with
    /// the Devices display type.
    /// </summary>
    public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
    {
        foreach (var touchscreenZoneUserInterface in ShadeGroup.GetAssignedTouchscreenZoneUserInterface().Select(zoneUserInterface => ModelViewCache.GetModelView<TouchScreenZoneUserInterfaceModelView>(zoneUserInterface)))
        {
            touchscreenZoneUserInterface.AddChildToList(this, WhereProgrammedDisplayObjectType.Devices);
        }
    }

    public override void ClearWhereProgrammedChildList()
    {
        // Clears the where-programmed list of every assigned touchscreen zone interface.
        foreach (var touchscreenZoneUserInterface in ShadeGroup.GetAssignedTouchscreenZoneUserInterface().Select(zoneUserInterface => ModelViewCache.GetModelView<TouchScreenZoneUserInterfaceModelView>(zoneUserInterface)))
        {
            touchscreenZoneUserInterface.ClearWhereProgrammedChildList();
        }
    }

    /// <summary>
    /// The identifier selects which window width the domain updates.
    /// </summary>
    public void UpdateWindowWidths(int windowWidthIdentifier, double windowWidthValue)
    {
        ShadeGroup.UpdateWindowWidths(windowWidthIdentifier, windowWidthValue);
    }

    /// <summary>
    /// Static accessor for the logger shared by all instances.
    /// </summary>
    private static ILogger<ShadeGroupModelView> Log
    {
        get
        {
            return BelridorLogging<ShadeGroupModelView>.Log;
        }
    }
}
