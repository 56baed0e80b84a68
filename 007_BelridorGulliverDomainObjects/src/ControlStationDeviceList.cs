/*
 * Holds the devices of one control station and keeps the rest of the model in step as devices are
 * loaded, created, inserted, moved and removed. Loading fills the list from the cache or, for a
 * saved station, from the database while list-changed events are suppressed. That flag makes the
 * insert and add overrides skip validation, graphics and association work. The AddNew and
 * InsertNew overloads build the right device subclass from the model info, place it in the list
 * and usually pass it to an auto-link handler. InsertItem then moves area-dependent data such as
 * slider scenes, sensors, emergency and night-light modes, and reference notes from the old area
 * to the new one. AddItem, removal and UpdateName keep engraving data, associations and read-only
 * names in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// This class holds the list of Control Station Devices.
/// </summary>
internal class ControlStationDeviceList : DomainObjectListBase<ControlStationDevice, ControlStation>
{
    #region -----Constructors-----

    /// <summary>
    /// Initializes a new instance of the <see cref="ControlStationDeviceList"/> class.
    /// </summary>
    /// <param name="parent">Parent of the list. The control station for devices.</param>
    /// <param name="listName">Name of the list.</param>
    public ControlStationDeviceList(ControlStation parent, string listName) : base(parent, listName)
    {
        // The base name depends on the read-only-name feature flag. When names are read-only,
        // UpdateName later turns this base into numbered names that follow the sort order.
        DefaultItemBaseName = FeatureFlagValidatorForProductType.IsDeviceNameReadOnly() ? 
                                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Gui_Workspace_DomainObject_ControlStationDevice_DefaultDeviceName)
                                        : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Gui_Workspace_DomainObject_ControlStationDevice);
    }

    #endregion

    #region -----Public Methods-----

    /// <summary>
    /// Fetches the data from the DB and populates the list by creating the child objects in a recursive manner.
    /// </summary>
    public override void Fetch()
    {
        // The id is read before the owner is replaced, because both the static fetch and the list
        // fill need the same station id.
        var parentControlStationId = OwnerOfTheList.Id;

        // NOTE: Extensions call the static Fetch instead of the overridden one.
        // Therefore to refresh the Panel's children from DB it is necessary to 
        // call the static method ControlStation.Fetch(parentControlStationId).
        var controlStation = ControlStation.Fetch(parentControlStationId);

        // The list is filled while OwnerOfTheList still points at the current instance. The owner
        // is swapped for the fetched station only afterwards.
        FetchControlStationDeviceList(parentControlStationId);

        OwnerOfTheList = controlStation; // Take the instance from Cache
    }

    /// <summary>
    /// Fetches the control station devices in this list.
    /// </summary>
    /// <param name="parentControlStationId">The parent control station id for the devices.</param>
    private void FetchControlStationDeviceList(uint parentControlStationId)
    {
        // While this flag is set, InsertItem and AddItem skip area validation, graphical updates
        // and association creation for each loaded device. The flag is cleared at the end of the
        // method.
        OwnerOfTheList.SuppressListChangedEvent = true;
        // The cache is asked for every device kind in one call, so devices of any subclass are
        // gathered together.
        var getAllResult = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ControlStationDevice.AvailableControlStationDeviceTypes);
        // If the cache has already loaded these children, the list is built from memory. Otherwise
        // the database is queried, but only for a station that has been saved; a new station keeps
        // an empty list.
        if(getAllResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
        {
            CreateListFromMemory(getAllResult, ControlStationDevice.AvailableControlStationDeviceTypes.ToArray(), true);
        }
        else if(!OwnerOfTheList.IsNew)
        {
            // The stored procedure takes the parent station id and returns one row per device in
            // that station.
            using(var dbProvider = DataAccessManager.NewProjectProvider("sel_CsdsInControlStation"))
            {
                dbProvider.Add("@InpParentControlStationID", parentControlStationId);
                var reader = dbProvider.ExecuteReader();
                // The owner is refreshed from the static fetch before the rows are read, so the
                // devices added below attach to that instance.
                OwnerOfTheList = ControlStation.Fetch(parentControlStationId);
                while(reader.Read())
                {
                    // A device already in the cache is reused rather than built again from the
                    // row, so each stored device has a single instance.
                    var controlStationDevice = ControlStationDevice.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    Add(controlStationDevice);
                }
            }
        }
        // Events are turned back on only after every device has been added, so the per-item
        // handlers never run halfway through a load.
        OwnerOfTheList.SuppressListChangedEvent = false;
    }

    #endregion -----Public Methods-----

    #region -----Private Methods-----
    // Update name of contorl station items in the list based on device list's sort order if device name is read-only
    private void UpdateName()
    {
        // Names are rewritten only when the feature flag makes them read-only; otherwise
        // user-chosen names are left alone.
        if(FeatureFlagValidatorForProductType.IsDeviceNameReadOnly())
        {
            // Validations are suspended so that the temporary state while names change does not
            // fire business rules.
            using(BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                // Names come from the one-based sort order. For example, sort orders 0, 1 and 2
                // give the base name followed by 1, 2 and 3.
                Items.ForEach(item => item.Name = $"{DefaultItemBaseName} {item.SortOrder + 1}");
            }
        }
    }

    /// <summary>
    /// Adds a new Control Station Device to this list.
    /// </summary>
    /// <param name="modelInfo">The model info.</param>
    /// <returns>
    /// Control station device added.
    /// </returns>
    public ControlStationDevice AddNewAndNoAutoLinkAssignment(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
    {
        // Same as AddNew, but no auto-link handler runs, so the device stays unconnected.
        var item = CreateControlStationDevice(GetNextObjectName(), modelInfo);
        Add(item);
        return item;
    }

    /// <summary>
    /// Adds a new Control Station Device to this list.
    /// </summary>
    /// <param name="modelInfo">Model info of the device.</param>
    /// <returns>Control station device created.</returns>
    public ControlStationDevice AddNew(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
    {
        var item = CreateControlStationDevice(GetNextObjectName(), modelInfo);
        Add(item);
        // After the device is in the list, the auto-assignment handler for its type connects it to
        // the processor the project picks for the station's area. If no handler exists, nothing is
        // linked.
        AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(item.ObjectType,
            Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(OwnerOfTheList.BelridorParent as Area, item.ObjectType, modelInfo))
            ?.ConnectOnLink(item);
        return item;
    }

    /// <summary>
    /// Adds a new Control Station Device to this list with a custom name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="modelInfo">The model info.</param>
    /// <returns>
    /// Control station device added.
    /// </returns>
    public ControlStationDevice AddNew(string name, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
    {
        var item = CreateControlStationDevice(name, modelInfo);
        Add(item);
        // The processor already controlling a device in this list is preferred, so the new device
        // joins it. The project's area-based choice is used only when no device has a controlling
        // processor.
        var dimmerFirstOrDefault = this.FirstOrDefault(csd => csd.ControllingProcessor != null);
        AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(item.ObjectType,
            dimmerFirstOrDefault?.ControllingProcessor ?? Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(
                OwnerOfTheList.BelridorParent as Area, item.ObjectType, modelInfo))?.ConnectOnLink(item);
        return item;
    }

    /// <summary>
    /// Adds a new Control Station Device of Palladiom to this list with a custom name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="modelInfo">The model info.</param>
    /// <param name="controlType">Type of the control.</param>
    /// <returns>Control Station Device being added.</returns>
    public ControlStationDevice AddNew(string name, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, PalladiomThermostatControlType controlType)
    {
        // Palladiom devices with a thermostat control type are always built as the base device
        // type with that control type, bypassing the device-type switch.
        var item = ControlStationDevice.Create(name, modelInfo, OwnerOfTheList, controlType);
        Add(item);

        AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(item.ObjectType,
            Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(OwnerOfTheList.BelridorParent as Area, item.ObjectType,
                modelInfo))?.ConnectOnLink(item);

        return item;
    }

    /// <summary>
    /// Inserts a new Control Station Device to this list in the specified index.
    /// </summary>
    /// <param name="index">Index at which the device needs to be inserted.</param>
    /// <param name="modelInfo">Model info of the device.</param>
    /// <returns>Device added at the index.</returns>
    public ControlStationDevice InsertNew(int index, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
    {
        // The device is placed at the given index rather than at the end. It then prefers the
        // processor of an existing device in the list, as the named overload of AddNew does.
        var item = CreateControlStationDevice(GetNextObjectName(), modelInfo);
        Insert(index, item);
        var dimmerFirstOrDefault = this.FirstOrDefault(csd => csd.ControllingProcessor != null);

        AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(item.ObjectType,
            dimmerFirstOrDefault?.ControllingProcessor ?? Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(
                OwnerOfTheList.BelridorParent as Area, item.ObjectType, modelInfo))?.ConnectOnLink(item);
        return item;
    }

    /// <summary>
    /// Inserts a new Control Station Device with a custom name at a valid index in this list.
    /// </summary>
    /// <param name="index">Index at which the device is to be inserted</param>
    /// <param name="name">The name.</param>
    /// <param name="modelInfo">The model info.</param>
    /// <returns>Control station Device added at the given index.</returns>
    public ControlStationDevice InsertNew(int index, string name, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
    {
        // Unlike the unnamed InsertNew, this overload always uses the project's area-based
        // processor and never reuses one from another device in the list.
        var item = CreateControlStationDevice(name, modelInfo);
        Insert(index, item);
        AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(item.ObjectType,
            Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(OwnerOfTheList.BelridorParent as Area, item.ObjectType,
                modelInfo))?.ConnectOnLink(item);
        return item;
    }
    /// <summary>
    /// Creates the type of control station device created based on the provided model info.
    /// </summary>
    /// <param name="p">name of the control station device</param>
    /// <param name="modelInfo">model info to define the type of control station device</param>
    /// <returns>the created control station device</returns>
    private ControlStationDevice CreateControlStationDevice(string p, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
    {
        ControlStationDevice controlStationDevice;
        // The device type picks the subclass: both Phantom keypad kinds become PhantomKeypad, and
        // RadioPLink becomes a slider device.
        switch(modelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
        {
            case ControlStationDeviceType.PhantomKeypad:
            case ControlStationDeviceType.PhantomKeypadWithClock:
                controlStationDevice = PhantomKeypad.Create(p, modelInfo, OwnerOfTheList);
                break;
            case ControlStationDeviceType.DynamicKeypad:
                controlStationDevice = DynamicKeypad.Create(p, modelInfo, OwnerOfTheList);
                break;
            case ControlStationDeviceType.RadioPLink:
                controlStationDevice = SliderControlStationDevice.Create(p, modelInfo, OwnerOfTheList);
                break;
            case ControlStationDeviceType.DMXController:
                controlStationDevice = DMXControlStationDevice.Create(p, modelInfo, OwnerOfTheList);
                break;
            case ControlStationDeviceType.LoadController:
                controlStationDevice = LoadControlStationDevice.Create(p, modelInfo, OwnerOfTheList);
                break;
            case ControlStationDeviceType.VoiceCommandKeypad:
                controlStationDevice = VoiceCommandKeypad.Create(p, modelInfo, OwnerOfTheList);
                break;
            default:
                // Types without their own case are checked by model id; receptacle models get the
                // receptacle subclass, and everything else gets the base device.
                if(ControlStationDevice.IsReceptacleDevice(modelInfo.Id))
                {
                    controlStationDevice = ReceptacleControlStationDevice.Create(p, modelInfo, OwnerOfTheList);
                }
                else
                {
                    controlStationDevice = ControlStationDevice.Create(p, modelInfo, OwnerOfTheList);
                }
                break;
        }

        return controlStationDevice;
    }

    /// <summary>
    /// Determines whether this instance is a clone of the given control station device list based on the preferences.
    /// </summary>
    /// <param name="controlStationDeviceList">The control station devices list to be compared.</param>
    /// <returns>
    ///   <c>true</c> if the controlStationDeviceList object is cloned based on the user preferences; otherwise, <c>false</c>.
    /// </returns>
    public bool IsCloneOfBasedOnPreference(ControlStationDeviceList controlStationDeviceList)
    {
        // A null list is never a clone, which protects the index loop below.
        if(controlStationDeviceList == null || controlStationDeviceList.Count != Count)
        {
            return false;
        }

        // Devices are compared pairwise by position up to this list's count. If both lists are
        // empty, the result is true.
        for(var i = 0; i < Count; i++)
        {
            if(!this[i].IsCloneOfBasedOnPreference(controlStationDeviceList[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Inserts an item into the collection at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which item should be inserted.</param>
    /// <param name="item">The object to insert.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// index is not a valid index in the current collection.
    /// </exception>
    /// <exception cref="System.NotSupportedException">The collection is read-only.</exception>
    protected override void InsertItem(int index, ControlStationDevice item)
    {
        // Inserting null is silently ignored and leaves the list and the areas untouched.
        if(item == null)
        {
            return;
        }

        // The area is captured before the base insert, because the insert may move the device
        // under a different area.
        var oldArea = item.GetAncestorObject(ObjectType.Area) as Area;

        AreaItemType[] areaItemTypesToValidate = null;
        if(!OwnerOfTheList.SuppressListChangedEvent)
        {
            // Area items to revalidate are gathered from the old area before the move, since the
            // device still belongs there. This is skipped during suppressed loads.
            areaItemTypesToValidate = oldArea.GetAreaItemToValidateForControlStationDevice(item).Distinct().ToArray();
        }

        var oldControlStation = item.BelridorParent as ControlStation;

        // The device is detached from its old area before insertion and attached to the new one
        // after it.
        item.OnAreaUnAssociated(oldArea);

        Scene sliderScene = null;
        if(item.DeviceClassType == DeviceClassType.Slider)
        {
            // The slider scene is kept now, because once the device moves it must be removed from
            // the old area's scene controller.
            sliderScene = ((SliderControlStationDevice)item).SliderScene;
        }

        var connectedGraphicalObjectsList = new List<GraphicalDomainObjectBase>();
        GraphicalDomainObjectBase graphicalDomainObj = null;
        // The graphical objects linked to the device are collected now, so reference notes can be
        // refreshed after an area change. If the device has its own graphic, the graphic's
        // connections are used; otherwise the graphics of the device's connected objects and
        // connection owners are used.
        if(!OwnerOfTheList.SuppressListChangedEvent)
        {
            graphicalDomainObj = item.GetAssignedGraphicalObject();
            if(graphicalDomainObj != null)
            {
                connectedGraphicalObjectsList.AddRange(((GraphicalControlStation)graphicalDomainObj).GetAllConnectedGraphicalObjects());
            }
            else
            {
                connectedGraphicalObjectsList.AddRange(item.GetConnectedObjects().Select(connectable => connectable.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());
                connectedGraphicalObjectsList.AddRange(
                item.GetConnectables().SelectMany(connectable => connectable.ConnectedTo())
                .Select(connectedTo => connectedTo.ConnectionOwner)
                .OfType<IConnectionOwner>()
                .Select(
                    connectionOwner => connectionOwner.GetAssignedGraphicalObject())
                .OfType<GraphicalDomainObjectBase>());
            }
        }

        EmergencyMode emergencyMode = null;
        NightLightMode nightLightMode = null;

        // Emergency and night-light modes are captured only when a load controller comes from
        // another control station. When it is moved within the same station they stay null.
        if(item is LoadControlStationDevice && !ReferenceEquals(OwnerOfTheList, oldControlStation))
        {
            emergencyMode = oldArea.EmergencyMode;
            nightLightMode = oldArea.NightLightMode;
        }
        //Insert item to new controlstationoflist
        base.InsertItem(index, item);
        // The area is read again after the base insert. Comparing it with the old area's id
        // decides whether any cross-area work is needed.
        var newArea = item.GetAncestorObject(ObjectType.Area) as Area;

        if(oldArea.Id != newArea.Id)
        {
            if(graphicalDomainObj != null)
            {
                // Cross-sheet references and reference notes are refreshed only when the device
                // really changes area.
                graphicalDomainObj.UpdateAllCrossSheetReferences();
            }

            foreach(var connectedGraphicalObject in connectedGraphicalObjectsList)
            {
                connectedGraphicalObject.AddOrRemoveReferenceNote();
            }
            if(item is LoadControlStationDevice)
            {
                // Each switch leg receives the old area's emergency and night-light modes together
                // with the new area.
                foreach(var switchLeg in ((LoadControlStationDevice)item).GetDeviceSwitchLegs())
                {
                    ((DeviceSwitchLeg)switchLeg).UpdateEmergencyModeAndNightlightMode(emergencyMode, nightLightMode, newArea);
                }
            }
        }

        // Area association runs for every insert, including one within the same area, so the
        // device's area hooks always see the current area.
        item.OnAreaAssociated(newArea);
        item.OnAncestorAreaUpdated(oldArea, newArea);
        if(oldArea.Id != newArea.Id)
        {
            if(item.DeviceClassType == DeviceClassType.Slider)
            {
                // The slider scene moves from the old area's scene controller to the new one. Each
                // side is skipped if that area has no scene controller.
                if(oldArea.SceneController != null)
                {
                    oldArea.SceneController.RemoveSliderScene(sliderScene);
                }
                if(newArea.SceneController != null)
                {
                    newArea.SceneController.AddSliderScene(item);
                }
            }

            if(item.Sensor != null)
            {
                // The old area gives up the sensor types of the device's sensor. The second
                // argument is false here and true when the new area takes them on below.
                oldArea.UpdateAreaItemForSensor(item.Sensor.SensorTypes, false);
            }

            // The old area is revalidated only for the item types collected before the move.
            oldArea.ValidateAreaItems(false, areaItemTypesToValidate);
        }

        // The colour is set after insertion because InstantiateColorInfo reads the device's new
        // parent station.
        InstantiateColorInfo(item);
        // On pedestal Pico faceplate systems, a second device in the station switches on the Pico
        // pedestal.
        if(Count > 1)
        {
            if(((ControlStation)item.BelridorParent).FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PedestalPico
               || ((ControlStation)item.BelridorParent).FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PalladiomPedestalPico
               || ((ControlStation)item.BelridorParent).FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.HomeworksPedestalPico)
            {
                ((ControlStation)item.BelridorParent).UsePicoPedestal = true;
            }
        }

        var controlStation = item.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
        // A device joining a station that has other devices takes the font alignment of the first
        // other device, so all devices in the station share one alignment.
        if(controlStation.ObservableControlStationDevices.Count > 1)
        {
            item.EngravingStyle.FontAlignment = controlStation.ObservableControlStationDevices.First(csd => csd != item).
                                                    EngravingStyle.FontAlignment;
        }

        // Every engraving position and every button engraving member is pointed at the device's
        // single engraving style object, so one style change covers them all.
        foreach(var ep in item.ObservableEngravingPositions)
        {
            ep.EngravingStyle = item.EngravingStyle;
        }
        foreach(var keypadButton in item.ChildButtons)
        {
            foreach(var ep in keypadButton.EngravingMembers)
            {
                ep.EngravingStyle = item.EngravingStyle;
            }
        }

        if(!OwnerOfTheList.SuppressListChangedEvent)
        {
            // The area item types are recollected against the new area, because the set collected
            // earlier belonged to the old area.
            areaItemTypesToValidate = newArea.GetAreaItemToValidateForControlStationDevice(item).Distinct().ToArray();

            if(item.ObservableSensors.Count > 0)
            {
                foreach(var sensor in item.ObservableSensors)
                {
                    newArea.UpdateAreaItemForSensor(sensor.SensorTypes, true);
                }
            }

            // The new area is validated after its sensor types are updated, so the validation sees
            // the sensors this device brings.
            newArea.ValidateAreaItems(true, areaItemTypesToValidate);
            item.ValidateAreaFunctionForButtonGroups(true, item.ObservableButtonGroups);
        }
    }

    /// <summary>
    /// Adds an item to the collection.
    /// </summary>
    /// <param name="item">The object to add to the collection.</param>
    /// <param name="index">The index</param>
    /// <param name="movingWithinTheList">
    /// if set to <c>true</c> [moving within the list].
    /// </param>
    /// <exception cref="System.NotSupportedException">The collection is read-only.</exception>
    protected override void AddItem(ControlStationDevice item, int index, bool movingWithinTheList)
    {
        // The gang position is read before the base add may change it, because copying engraving
        // properties within the station needs both the old and the new position.
        var oldPosition = item.GangPosition;
        base.AddItem(item, index, movingWithinTheList);
        if(!OwnerOfTheList.SuppressListChangedEvent)
        {
            // Associations and the station's change notification are skipped during suppressed
            // loads.
            OnItemAdded(item);
            OwnerOfTheList.OnControlStationDeviceListChanged();
        }
        if(movingWithinTheList)
        {
            // A move within the list copies engraving properties from the old gang position to the
            // new index. A new device instead shifts the properties of the devices after its gang
            // position forward.
            OwnerOfTheList.CopyEngravingPropertiesWithInSameControlStation(item, oldPosition, index);
        }
        else
        {
            OwnerOfTheList.MoveForwardChildrenProperties(item, item.GangPosition + 1);
        }

        // Names are renumbered after every add, since sort orders may have shifted.
        UpdateName();
    }

    /// <summary>
    /// Called when [item added].
    /// </summary>
    /// <param name="controlStationDevice">The control station device.</param>
    private void OnItemAdded(ControlStationDevice controlStationDevice)
    {
        // Creates the PD group and PD indicator associations for the new device on the owning
        // station.
        OwnerOfTheList.CreatePDGroupPDIndicatorAssociationsForCSD(controlStationDevice);
    }

    /// <summary>
    /// Called when an item is removed from the list.
    /// </summary>
    /// <param name="controlStationDevice">The control station device.</param>
    /// <param name="suppressListchangedEvent">if set to <c>true</c> [is being deleted].</param>
    protected override void OnItemRemoved(ControlStationDevice controlStationDevice, bool suppressListchangedEvent)
    {
        if(!suppressListchangedEvent)
        {
            // The station is notified of the removal only when list-changed events are not
            // suppressed.
            OwnerOfTheList.OnChildControlStationDeviceRemoved(controlStationDevice);
        }
        // Removing a deleted Vive model clears the project's Vive-device flag on the license
        // manager, and a deleted wallbox device clears the wallbox flag. Devices that are merely
        // moved leave both flags as they are.
        if (controlStationDevice.IsDeleted)
        {
            if (controlStationDevice.ModelInfo.IsViveModel())
            {
                QuantumLicenseManager.Instance.IsProjectContainsViveDevices = false;
            }
            else if(controlStationDevice.ModelInfo.IsWallboxDevice())
            {
                QuantumLicenseManager.Instance.IsProjectContainsWallBoxDevices = false;
            }
        }
        // Names are renumbered after removal so the read-only numbering has no gaps.
        UpdateName();
    }
    /// <summary>
    /// This method checks whether the color Info attached to control station is valid in device's model
    /// </summary>
    /// <param name="child">The child.</param>
    private void InstantiateColorInfo(ControlStationDevice child)
    {
        ColorInfo colorInfo;
        var parent = (ControlStation)child.BelridorParent;

        // With no colour on the station, the colour saved in the user's preferences is fetched as
        // the starting point.
        if(parent.ColorInfo == null)
        {
            colorInfo = ColorInfo.Fetch(GetColorInfoFromUserPreferences());
        }
        else
        {
            colorInfo = parent.ColorInfo;
        }
        // An unsupported colour falls back to the faceplate system's default colour, but only if
        // the station supports that default. Otherwise the unsupported colour is kept for the next
        // step.
        if(!parent.DoesSupportColor(colorInfo))
        {
            var faceplateSystemInfo = child.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo;
            if(faceplateSystemInfo != null && parent.DoesSupportColor(faceplateSystemInfo.DefaultColor))
            {
                colorInfo = faceplateSystemInfo.DefaultColor;
            }
        }

        // The chosen colour is then adjusted to one that the device's model offers.
        colorInfo = DomainObjectUtilities.GetUpdatedColorInfoFromAvailableColors(colorInfo, child.ModelInfo);

        // The colour is also written when the station has no devices; otherwise only when its
        // first device has no associated template.
        if(parent.ObservableControlStationDevices.Count <= 0 || parent.ObservableControlStationDevices[0].AssociatedTemplate == null)
        {
            //Only set it when there is no template
            parent.ColorInfo = colorInfo;
        }
    }
    /// <summary>
    /// Gets the color information from user preferences.
    /// </summary>
    /// <returns></returns>
    private uint GetColorInfoFromUserPreferences()
    {
        // The Aesthetic DeviceColor preference is converted to an unsigned id, which
        // ColorInfo.Fetch uses to load the default colour.
        return Convert.ToUInt32(Singleton<Preferences.PreferenceManager>.Instance.GetPreferenceValue("Aesthetic", "DeviceColor"));
    }
    #endregion Private Methods
}
