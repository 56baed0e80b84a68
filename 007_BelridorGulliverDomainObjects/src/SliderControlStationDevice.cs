/*
 * Models a wall slider control station. The static constructor registers the business rules for
 * the type once. Creating a station through Create adds a slider scene to its area and sets every
 * button to dual action. Loading uses the internal constructor plus InitializeFromDatabase. The
 * master slider is stored as the Id of one child slider and exposed as a 1-based index that clones
 * carry over by position. The slider scene is found lazily by matching this device's Id in the
 * area's slider scenes, and deleting the station removes that scene first.
 * GetAllRemotelyAssignedObjects follows shared zones recursively to other slider stations.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Slider Control Station Device.
/// </summary>
/// <design_role>DomainObject</design_role>
[DesignTraceabilityIntent(DesignDocs.DomainObjects, "3.53")]
public class SliderControlStationDevice : ControlStationDevice {
    /// <summary>
    /// Created on first read of RuntimeDomainObject and reused afterwards.
    /// </summary>
    private ControlStationDeviceRuntimeDomainObject runtimeControlStationDevice;
    /// <summary>
    /// 0 means no master slider is selected; any other value is the Id of one of this station's
    /// sliders.
    /// </summary>
    private UInt32 masterSliderID = 0;
    /// <summary>
    /// Cached result of the SliderScene lookup, kept until the device's area no longer matches the
    /// scene's area.
    /// </summary>
    private Scene sliderScene;

    /// <summary>
    /// Rules are keyed either by property name (IntegrationId, Name) or by command type (adding a
    /// child, changing model info, paste and paste engraving). Each carries the message key shown
    /// when the rule rejects a change.
    /// </summary>
    static SliderControlStationDevice() {
        ValidateIntegrationId.Create(typeof(SliderControlStationDevice), "IntegrationId", I18NStringKey.ID_OverrideModeNotAllowedForIntegrationIDRule);
        UniqueName.Create(typeof(SliderControlStationDevice), typeof(AddNewChildCommand), I18NStringKey.ID_CanNotAdd);
        UniqueName.Create(typeof(SliderControlStationDevice), "Name", I18NStringKey.ID_CanNotChange);
        MaxNumOfGangsPerControlStation.Create(typeof(SliderControlStationDevice), typeof(ChangeModelInfoForDeviceCommand), I18NStringKey.ID_CanNotChange);
        PasteControlStationDeviceToControlStationDeviceRule.Create(typeof(PasteCommand), typeof(SliderControlStationDevice),
                                                                   I18NStringKey.ID_CanNotPasteSliderCSDToCSD);
        PasteControlStationDeviceToControlStationDeviceRule.Create(typeof(PasteEngravingCommand), typeof(SliderControlStationDevice),
                                                                   I18NStringKey.ID_CanNotPasteSliderCSDToCSD);
        MaxAssignedZoneCountOnLink.Create(typeof(SliderControlStationDevice), typeof(ChangeModelInfoForDeviceCommand), I18NStringKey.ID_ChangeModelInfoToSliderNotAllowedBecauseZonesAssignedToLink);
        CheckForUnpoweredDevices.Create(typeof(SliderControlStationDevice));
    }

    /// <summary>
    /// Gets and sets the master slider ID.
    /// This is the ID of the selected slider among the sliders of this Slider Control Station Device.
    /// </summary>
    /// <design_role>Internal</design_role>
    /// <value>The master slider ID.</value>
    [DesignTraceabilityIntent(DesignDocs.DomainObjects, "3.53.1")]
    public UInt32 MasterSliderID {
        // The field is written only in the MasterSliderID case of SetPropertyInternal, which
        // pre-validates the value, then raises the change and marks the object dirty.
        set => SetProperty(nameof(MasterSliderID), value);
        get => masterSliderID;
    }

    /// <summary>
    /// Gets and sets the master slider
    /// </summary>
    /// <design_role>Public</design_role>
    /// <value>The master slider</value>
    [DesignTraceabilityIntent(DesignDocs.DomainObjects, "3.53.1")]
    public UInt16 MasterSliderIndex {
        set {
            ReadOnlyCollection<ZoneControlUI> zoneControlUIs = GetZoneControlUIs();

            // The index is 1-based and 0 clears the master. For example, 2 stores
            // zoneControlUIs[1].Id, while a value above the slider count makes the collection
            // indexer throw ArgumentOutOfRangeException.
            MasterSliderID = (value < 1) ? 0 : zoneControlUIs[value - 1].Id;
        }

        get {
            UInt16 selectedIndex = 0;
            //index will be zero if MasterSliderID is 0(means integration is not done)
            //After doing integration, MasterSliderID will be non-zero.
            if (MasterSliderID > 0) {
                // IndexOf returns -1 for a slider not among the children, which yields 0. If the
                // master is the third child, 2 + 1 gives 3. Setting and reading back agree only
                // while GetZoneControlUIs and ChildZoneControlUIs list sliders in the same order.
                selectedIndex = (UInt16)(ChildZoneControlUIs.IndexOf(ZoneControlUI.Fetch(MasterSliderID)) + 1);
            }

            return selectedIndex;
        }
    }

    /// <summary>
    /// Gets the slider scene.
    /// </summary>
    /// <design_role>Public</design_role>
    /// <value>The slider scene</value>
    [DesignTraceabilityIntent(DesignDocs.DomainObjects, "3.53.1")]
    public Scene SliderScene {
        get {
            Area currentArea = (Area)GetAncestorObject(ObjectType.Area);

            //On what conditions sliderscene is getting created with comparing belridor ids
            if (currentArea != (sliderScene != null ? (Area)sliderScene.GetAncestorObject(ObjectType.Area) : null)) {
                // Each slider scene's first preset assignment holds a SliderBelridorID parameter
                // that names the owning device. The first scene whose value equals this Id is
                // cached. If none matches, the earlier cached value is returned unchanged.
                foreach (Scene scene in currentArea.SceneController.GetChildScenes().Where(p => p.IsSliderScene).ToList()) {
                    int assignedBelridorID =
                        scene.GetChildPresetAssignments()[0]
                             .GetAssignmentCommandParameter(AssignmentCommandParameterType.SliderBelridorID).ParameterValue;
                    if (Id != assignedBelridorID) {
                        continue;
                    }

                    sliderScene = scene;
                    break;
                }
            }

            return sliderScene;
        }
    }

    /// <summary>
    /// Gets the runtime belridor domain object.
    /// </summary>
    /// <design_role>internal</design_role>
    /// <value>The runtime belridor domain object.</value>
    [DesignTraceabilityIntent(DesignDocs.DomainObjects, "3.8.3")]
    public override IRuntimeDomainObject RuntimeDomainObject {
        get {
            return runtimeControlStationDevice ??= new ControlStationDeviceRuntimeDomainObject(this);
        }
    }

    /// <summary>
    /// Gets the number of gangs a Slider Control Station Device occupies.
    /// </summary>
    /// <design_role>ExternallyAvailable</design_role>
    /// <value>The number of gangs.</value>
    [DesignTraceabilityIntent(DesignDocs.DomainObjects, "3.53.1")]
    public override UInt32 NumberOfGangs {
        // Passes the model of a second ganged device, or null, so gang count depends on the whole
        // station.
        get { return SliderDeviceInfo.Instance.GetNumberOfGangs(ModelInfo, GetGangedModelInfo()); }
    }

    internal override string BelridorModelNumberBase {
        get { return SliderDeviceInfo.Instance.GetBelridorModelNumberBase(ModelInfo, GetGangedModelInfo()); }
    }

    public override string GetDeviceDescription(System.Globalization.CultureInfo culture = null) {
        return SliderDeviceInfo.Instance.GetDescription(ModelInfo, GetGangedModelInfo(), culture);
    }

    internal override bool IsWallControlDevice {
        get { return true; }
    }

    #region Private Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SliderControlStationDevice"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="modelInfo">The model info.</param>
    /// <param name="belridorParent">The belridor parent.</param>
    private SliderControlStationDevice(string name, ModelInfo modelInfo, ControlStation belridorParent)
        : base(name, modelInfo, belridorParent, ObjectType.SliderControlStationDevice) {
        // The parent control station's BelridorParent is taken as the area. The slider scene
        // registered here is what the SliderScene getter later finds by this device's Id.
        Area parentArea = (Area)((ControlStation)belridorParent).BelridorParent;
        parentArea.SceneController.AddSliderScene(this);

        // Runs after the base constructor, so ChildButtons is already populated.
        AddDefaultButtonProgramming();
    }

    /// <summary>
    /// Adds default button programming.
    /// </summary>
    private void AddDefaultButtonProgramming() {
        foreach (var button in ChildButtons) {
            //programming model for all the buttons should be always dual action
            button.ProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(button, ProgrammingModelType.DualActionProgrammingModel);
        }
    }

    #endregion

    #region Internal Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SliderControlStationDevice"/> class.
    /// </summary>
    /// <design_role>Internal</design_role>
    internal SliderControlStationDevice() {
        // Used when loading; no slider scene or button programming is added, since persisted data
        // supplies them.
        ObjectType = ObjectType.SliderControlStationDevice;
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Create Slider Control Station Device.
    /// </summary>
    /// <param name="name">The Name.</param>
    /// <param name="modelInfo">The Model Info.</param>
    /// <param name="belridorParent">The Belridor Parent.</param>
    /// <returns>A new Slider Control Station Device instance.</returns>
    /// <design_role>Internal</design_role>
    internal static SliderControlStationDevice Create(string name, ModelInfo modelInfo, ControlStation belridorParent) {
        return new SliderControlStationDevice(name, modelInfo, belridorParent);
    }

    #endregion

    /// <summary>
    /// Initializes from database.
    /// </summary>
    /// <param name="reader">The Reader.</param>
    /// <design_role>Internal</design_role>
    protected override void InitializeFromDatabase(IBelridorDataReader reader) {
        base.InitializeFromDatabase(reader);

        // The field is assigned directly, bypassing SetProperty and its validation. Events stay
        // suppressed until MarkOld has run.
        SuppressEvent = true;
        masterSliderID = reader.GetNotNullUInt32("MasterSliderID");

        MarkOld();
        SuppressEvent = false;
    }

    /// <summary>
    /// Writes the CSD specific properties to the database for csd.
    /// </summary>
    /// <param name="writer">The Database Writer.</param>
    /// <design_role>Internal</design_role>
    protected override void WriteCSDSpecificProperties(IWriter writer) {
        // Columns belonging to receptacle and phantom keypad stations are written through their
        // own WriteNullProperties helpers.
        writer.Write("MasterSliderID", MasterSliderID);

        // Set some irrelevant properties to null value.
        ReceptacleControlStationDevice.WriteNullProperties(writer);
        PhantomKeypad.WriteNullProperties(writer);
    }

    /// <summary>
    /// Writes NULL for CSD-specific properties to the database.
    /// </summary>
    /// <param name="writer">The Database Writer.</param>
    /// <design_role>Internal</design_role>
    internal static void WriteNullProperties(IWriter writer) {
        // Writes 0, the same value that means no master slider, rather than a database null.
        writer.Write("MasterSliderID", 0u);
    }

    /// <summary>
    /// Pre-validation runs for every property name before anything changes, so a rule can reject
    /// the set. The unboxing cast throws InvalidCastException unless the value is a boxed UInt32.
    /// The change event fires only when the value actually differs, and the old value is returned
    /// either way.
    /// </summary>
    public override object SetPropertyInternal(string propertyName, object propertyValue) {
        //Perform PreValidate only on properties which has business rules
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

        object oldValue;
        if (propertyName == "MasterSliderID") {
            oldValue = MasterSliderID;
            if (masterSliderID != (UInt32)propertyValue) {
                masterSliderID = (UInt32)propertyValue;
                RaisePropertyChangeAndMarkDirty("MasterSliderID");
            }
        }
        else {
            oldValue = base.SetPropertyInternal(propertyName, propertyValue);
        }
        return oldValue;
    }

    protected override DomainObjectBase CloneInternal(DomainObjectBase parent) {
        // The base clone must run first so the clone already has its own child sliders.
        DomainObjectBase clonedDomainObject = base.CloneInternal(parent);
        CopySliderSpecificProperties((SliderControlStationDevice)clonedDomainObject);
        return clonedDomainObject;
    }

    protected override void DeleteInternal() {
        // The scene is removed before base.DeleteInternal, while the device can still reach its
        // area.
        Area parentArea = (Area)GetAncestorObject(ObjectType.Area);
        parentArea.SceneController.RemoveSliderScene(SliderScene);
        base.DeleteInternal();
    }

    public override void CompileProcessorsToTransferTo() {
        // In RadioRa products only this object's Id is mapped; otherwise the base logic decides.
        if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct()) {
            ObjectToProcessorMap.Add(Id);
        }
        else {
            base.CompileProcessorsToTransferTo();
        }
    }

    /// <summary>
    /// Copies the Slider specific properties to the clone
    /// </summary>
    /// <param name="clonedDomainObject"></param>
    private void CopySliderSpecificProperties(SliderControlStationDevice clonedDomainObject) {
        // Carries the master over by position, so the clone points at its own slider. For example,
        // if the source master index is 2, the clone's ChildZoneControlUIs[1].Id is stored.
        if (masterSliderID > 0)
            clonedDomainObject.MasterSliderID = clonedDomainObject.ChildZoneControlUIs[MasterSliderIndex - 1].Id;
    }

    private ModelInfo GetGangedModelInfo() {
        ControlStation controlStation = (ControlStation)BelridorParent;
        // A station with zero or one device has no ganged partner. Otherwise the model of the
        // second device is used.
        if (controlStation.ObservableControlStationDevices.Count <= 1) {
            return null;
        }

        ModelInfo moduleInfo = controlStation.ObservableControlStationDevices[1].ModelInfo;
        return moduleInfo;
    }

    public ReadOnlyCollection<ProjectDomainObjectBase> GetAllRemotelyAssignedObjects() {
        List<ProjectDomainObjectBase> allAssignedRemoteObjects = new List<ProjectDomainObjectBase>();
        // The starting device is not added up front. It appears in the result only if a zone's
        // slider controls lead back to it.
        PopulateAllAssignedRemoteObjects(this, allAssignedRemoteObjects);
        return allAssignedRemoteObjects.AsReadOnly();
    }

    /// <summary>
    /// Depth-first walk: each assigned zone is added, then every station owning a slider control
    /// remotely assigned to that zone, then that station's own zones. The Contains checks visit
    /// each zone and station once, which stops cycles between stations sharing zones.
    /// </summary>
    private void PopulateAllAssignedRemoteObjects(SliderControlStationDevice device, IList<ProjectDomainObjectBase> allAssignedRemoteObjects) {
        IList<Zone> assignedZones = device.GetAssignedZones();
        foreach (Zone zone in assignedZones) {
            if (allAssignedRemoteObjects.Contains(zone))
                continue;

            allAssignedRemoteObjects.Add(zone);

            // Process Slider Zone Control UIs assigned to this zone
            foreach (SliderZoneControlUI assignedZoneCUIs in zone.GetRemotelyAssignedZoneControlUIs().Where(zCUI => zCUI is SliderZoneControlUI)) {
                // Only slider controls pass the filter, and their parent is cast to a slider
                // station.
                SliderControlStationDevice assignedCSD = (SliderControlStationDevice)((SliderZoneControlUI)assignedZoneCUIs).BelridorParent;
                if (allAssignedRemoteObjects.Contains(assignedCSD))
                    continue;

                allAssignedRemoteObjects.Add(assignedCSD);

                //process remotes assigned to this slider
                PopulateAllAssignedRemoteObjects(assignedCSD, allAssignedRemoteObjects);
            }
        }
    }

}
