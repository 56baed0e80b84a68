/*
 * Maintains an area's ordered list of control stations and keeps the surrounding model consistent
 * as stations are created, loaded or moved into it. Fetch fills the list from the cache when that
 * area's stations are already cached, and otherwise from the project database for a saved area.
 * The AddNew and InsertNew overloads build a default name from the device model, create the
 * station, and then give it its first control station device from a template or from model
 * information. InsertItem handles insertions: it captures the station's old area before the base
 * insert. Afterwards it moves slider scenes, emergency and night-light modes, cross-sheet
 * references and validation to the new area, and then renames the station if needed.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// This class represents ControlStation list.
/// </summary>
internal class ControlStationList : DomainObjectListBase<ControlStation, Area>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ControlStationList"/> class.
    /// </summary>
    /// <param name="parent">The parent Area.</param>
    /// <param name="listName">The list name.</param>
    public ControlStationList(Area parent, string listName) : base(parent, listName)
    {
        // The base name for default station names depends on the configured product type and is
        // read here at construction.
        if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultNameSeeTouchRfControlStation);
        }
        else
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultNameControlStation);
        }
    }

    #endregion

    #region Private Methods

    private string GetDefaultNameBasedOnModelInfo(ModelInfo modelInfo)
    {
        // A model with no DefaultName falls back to the list's base name, so both cases feed the
        // same numbering in GetNextObjectName.
        return modelInfo.DefaultName ?? DefaultItemBaseName;
    }


    #endregion

    #region IBelridorDataProvider Members

    /// <summary>
    /// Fetches the objects of type ControlStation belonging to the given Area.
    /// </summary>
    public override void Fetch()
    {
        //Store owner id temporarily as items get added to list corresponding to that owner and 
        //hence causes this method to go into recursion.
        uint ownerId = OwnerOfTheList.Id;

        // Events stay suppressed while the list fills, so InsertItem skips both its old-area
        // validation snapshot and the new-area validation for fetched stations; they are switched
        // back on at the end.
        OwnerOfTheList.SuppressListChangedEvent = true;

        //check for cache status before querying Data Base
        CacheGetAllChildrenResult children = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.ControlStation);

        // Any cache status other than AllObjectsNotLoaded is treated as final, so the database is not
        // queried even when the cache holds no stations for this area.
        if (children.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
        {

            // the dependent objects are loaded from the cache if the cache is loaded 
            CreateListFromMemory(children, [ObjectType.ControlStation], true);
        }
        else if (!OwnerOfTheList.IsNew) // switching from new to old now queries DB
        {
            // the dependent objects are loaded from the database if the cache is not loaded 
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_ControlStationsInParent"))
            {
                // The query is keyed by the owner id saved above, not read again from
                // OwnerOfTheList while items are being added.
                dataProvider.Add("@ParentID", ownerId);

                IBelridorDataReader reader = dataProvider.ExecuteReader();
                while (reader.Read())
                {
                    // If the row's object is already cached, the cached instance is returned, so a
                    // station fetched twice is the same object.
                    ControlStation stationInstance = ControlStation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // Rows that produce no station, or whose station's parent is not this area,
                    // are skipped rather than added.
                    if (stationInstance != null
                        && stationInstance.BelridorParent.Equals(OwnerOfTheList))
                    {
                        //Add() will take care of caching
                        Add(stationInstance);
                    }
                }
            }
        }

        // Re-enable list changed events.
        OwnerOfTheList.SuppressListChangedEvent = false;
    }

    #endregion

    #region IDomainObjectListBase Members

    /// <summary>
    /// This method creates ControlStation of default type with default name.
    /// </summary>
    /// <returns>New ControlStation object with Default name.</returns>
    public override ControlStation AddNew()
    {
        // 3 is the name-number length used for the generic default name; the model-based overloads
        // take it from the device type through GetNameNumLength instead.
        return AddNew(GetNextObjectName(3));
    }

    /// <summary>
    /// This method inserts new control station, with the device type defined by modelInfo.
    /// </summary>
    /// <param name="template">The template.</param>
    /// <returns>The new ControlStation object.</returns>
    internal ControlStation AddNew(DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject = null)
    {
        ModelInfo modelInfo = template.GetProperty<ModelInfo>(Parameter.ModelInfo);
        // The name comes from the template's model information, falling back to the list's base
        // name, and the station's device is created from the same template once the station is
        // already in the list.
        ControlStation instance = AddNew(GetNextObjectName(GetDefaultNameBasedOnModelInfo(modelInfo), GetNameNumLength(modelInfo)));
        instance.AddNewChildInternal(ObjectType.ControlStationDevice, template,graphicalObject);
        return instance;
    }

    /// <summary>
    /// This method inserts new control station, with the device type defined by the template.
    /// </summary>
    /// <param name="name">Name of the control station</param>
    /// <param name="template">The template.</param>
    /// <returns>The new ControlStation object.</returns>
    internal ControlStation AddNew(string name, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject = null)
    {
        template.GetProperty<ModelInfo>(Parameter.ModelInfo);
        // The caller's name is used as given instead of a generated default name.
        ControlStation instance = AddNew(name);
        instance.AddNewChildInternal(ObjectType.ControlStationDevice, template, graphicalObject);
        return instance;
    }

    /// <summary>
    /// This method creates ControlStation based on the model information
    /// </summary>
    /// <param name="modelInfo"></param>
    /// <returns></returns>
    internal ControlStation AddNew(ModelInfo modelInfo)
    {
        ControlStation instance = AddNew(GetNextObjectName(GetDefaultNameBasedOnModelInfo(modelInfo), GetNameNumLength(modelInfo)));
        // Builds the device straight from model information without a template, after the station
        // has been added.
        instance.AddNewChildInternalWithoutTemplate(ObjectType.ControlStationDevice, modelInfo);
        return instance;
    }

    /// <summary>
    /// This method adds a control station to the end of the data container, with 
    /// the specified name.
    /// </summary>
    /// <param name="name"></param>
    public override ControlStation AddNew(string name)
    {
        // Create makes this area the station's parent before it is appended to the list.
        ControlStation instance = ControlStation.Create(name, OwnerOfTheList);
        Add(instance);
        return instance;
    }

    /// <summary>
    /// This method creates ControlStation of default type with default name at the given index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns>New ControlStation object with Default name.</returns>
    internal ControlStation InsertNew(int index, DeviceTemplateReadOnly template)
    {
        // Passing null model information is fine here, because the private overload replaces it
        // with the template's model information.
        return InsertNew(index, null, template);
    }

    /// <summary>
    /// This method creates ControlStation of default type with default name at the given index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns>New ControlStation object with Default name.</returns>
    internal ControlStation InsertNew(int index, ModelInfo modelInfo)
    {
        // With a null template, the private overload builds both the name and the device from this
        // model information.
        return InsertNew(index, modelInfo, null);
    }


    #endregion

    #region IDomainObjectListBase<DomainObject> Members

    private ControlStation InsertNew(int index, ModelInfo modelInfo, DeviceTemplateReadOnly template)
    {
        ControlStation instance = null;
        // When a template is given, it overrides modelInfo, so the name and the device always come
        // from the same model.
        if (template != null)
        {
            // get model information from the template that is going to be used
            modelInfo = template.GetProperty<ModelInfo>(Parameter.ModelInfo);
        }
        // By this point modelInfo must be non-null, since GetDefaultNameBasedOnModelInfo and
        // GetNameNumLength both read its members.
        instance = InsertNew(index, GetNextObjectName(GetDefaultNameBasedOnModelInfo(modelInfo), GetNameNumLength(modelInfo)));

        if (template != null)
        {
            instance.AddNewChildInternal(ObjectType.ControlStationDevice, template);
        }
        else
        {
            // Without a template, the model-information overload of AddNewChildInternal is used,
            // unlike AddNew(ModelInfo), which calls AddNewChildInternalWithoutTemplate.
            instance.AddNewChildInternal(ObjectType.ControlStationDevice, modelInfo);
        }

        return instance;
    }

    /// <summary>
    /// This method inserts a control station with default name at the specified index. 
    /// </summary>
    /// <param name="index">Index.</param>
    public override ControlStation InsertNew(int index)
    {
        // Uses the same default name and number length 3 as AddNew(), but places the station at
        // index.
        return InsertNew(index, GetNextObjectName(3));
    }


    /// <summary>
    /// This method inserts a control station with the specified name at the specified index. 
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="name">Name.</param>
    public override ControlStation InsertNew(int index, string name)
    {
        // Same as AddNew(string), except the station is placed at index instead of at the end.
        ControlStation instance = ControlStation.Create(name, OwnerOfTheList);
        Insert(index, instance);
        return instance;
    }

    #endregion

    #region DomianObjectList<T> Overrides

    /// <summary>
    /// See base.
    /// </summary>
    protected override void InsertItem(int index, ControlStation item)
    {
        // A null item is ignored, so nothing is inserted, validated or renamed.
        if (item == null)
        {
            return;
        }

        // Save the current area for later use, when the item is inserted
        // the parent will change because of how GetPropertyValue works
        Area currentArea = (Area)item.GetAncestorObject(ObjectType.Area);
        
        //save the area item to validate before item insertion 
        AreaItemType[] areaItemsToValidate = null;

        // The old area's validation set is captured before the insert, because it depends on where
        // the station currently sits; it is only captured when this list's events are not
        // suppressed and stays null otherwise.
        if (!OwnerOfTheList.SuppressListChangedEvent)
        {
            areaItemsToValidate = currentArea.GetAreaItemToValidateForControlStation(item).Distinct().ToArray();
        }

        Scene sliderScene = null;
        // The slider scene is read before the move so that it can later be removed from the old
        // area's scene controller.
        if (HasQSSliderDevice(item))
        {
            sliderScene = ((SliderControlStationDevice)item.GetControlStationDevices().First(csd => IsQSSliderDevice(csd))).SliderScene;
        }

        // if it is a Pull-chain Area, then load control need the emergency mode and nightlight mode 
        EmergencyMode emergencyMode = null;
        NightLightMode nightLightMode = null;
        // Modes are taken from the old area only when the station's first device is a load control
        // device and the station comes from a different area; otherwise both stay null.
        if (IsLoadControlStationDevice(item) && OwnerOfTheList != currentArea)
        {
            emergencyMode = currentArea.EmergencyMode;
            nightLightMode = currentArea.NightLightMode;
        }

        //  insert the control station
        base.InsertItem(index, item);

        // After the base insert, the ancestor lookup resolves to this list's area, so comparing
        // its Id with currentArea's tells whether the station actually moved.
        Area area = (Area)item.GetAncestorObject(ObjectType.Area);//new area

        //starting in release 2.2, presence and daylight sensors are a subtype of switched input, so 
        //the model information resource now lists them in area 1. However, their only valid control station is a QSG.
        //So, when they are added to an area 2, the data is corrected to move them to area 1. Because of this 
        //  transformation, this code will cause the IsQSGDevice condition to always evaluate to false.
        _ = IsQSGDevice(item);

        //Handle the QS sliders
        foreach (ControlStationDevice device in item.GetControlStationDevices())
        {
            // fixing 759
            //default control station that is created while creating a simple project should not update the onAncestorAreaUpdated, as it can cause contorl station name to be same as 
            //number of area which is not a valid project.
            if (currentArea.Id != area.Id)
            {
                device.OnAncestorAreaUpdated(currentArea, area);
                // A slider device's scene is removed from the old area's scene controller and
                // added to the new one's; either step is skipped when that area has no scene
                // controller.
                if (IsQSSliderDevice(device))
                {
                    if (currentArea.SceneController != null)
                    {
                        currentArea.SceneController.RemoveSliderScene(sliderScene);
                    }

                    if (area.SceneController != null)
                    {
                        area.SceneController.AddSliderScene(device);
                    }
                }

                // update the emergency and NightLight mode
                if (device is LoadControlStationDevice)
                {
                    // Each switch leg gets the modes captured before the insert, together with the
                    // new area.
                    foreach (SwitchLeg sw in ((LoadControlStationDevice)device).GetDeviceSwitchLegs())
                    {
                        ((DeviceSwitchLeg)sw).UpdateEmergencyModeAndNightlightMode(emergencyMode, nightLightMode, area);
                    }
                }
            }
        }
        
        //#468, update available switch leg assignment data
        if (currentArea.Id != area.Id)
        {
            // For a moved station, the cross-sheet reference text and the old area's validation
            // are refreshed once, using the item set captured before the insert.
            UpdateAllConnectedObjectReferenceText(item);
            currentArea.ValidateAreaItems(false, areaItemsToValidate);
        }


        // refresh the switch legs available for link assignment
        // pass the area to validate instead of call validate on each switch leg, so that the network status event will raise for one time
        if (!area.SuppressListChangedEvent)
        {
            // The new area's set is recomputed after the insert, now that the station belongs
            // there; this is skipped while the new area suppresses events, as during Fetch.
            areaItemsToValidate = area.GetAreaItemToValidateForControlStation(item).Distinct().ToArray();
            area.ValidateAreaItems(true, areaItemsToValidate);
        }

        // rename the control station if required.
        RenameItemOnMove(item, currentArea);
    }

    //this method retrieves both the assigned graphical object _if one exists_,
    // as well as all objects connected to the ControlStations devices
    private void UpdateAllConnectedObjectReferenceText(ControlStation item)
    {
        // A station placed on a graphical object only needs that object's cross-sheet references
        // updated; otherwise every graphical object it is wired to gets its reference note
        // refreshed.
        GraphicalDomainObjectBase assignedGraphicalObject = item.GetAssignedGraphicalObject();
        if (assignedGraphicalObject != null)
        {
            assignedGraphicalObject.UpdateAllCrossSheetReferences();
            return; // if the control station is assigned to a graphical object, it will not have any cross sheet references
        }

        List<GraphicalDomainObjectBase> connectedGraphicalObjects = [];
        // Connected objects without an assigned graphical object yield null, and OfType drops
        // them.
        connectedGraphicalObjects.AddRange(item.GetConnectedObjects().Select(connectable => connectable.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());
        // Second source: the owners of the connections on each of the station's connectables;
        // OfType drops owners that are not IConnectionOwner and owners without a graphical object.
        connectedGraphicalObjects.AddRange(item.GetConnectables().SelectMany(connectable => connectable.ConnectedTo()).Select(connectedTo => connectedTo.ConnectionOwner).OfType<IConnectionOwner>().Select(connectionOwner => connectionOwner.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());
        connectedGraphicalObjects.ForEach(graphicalObject => graphicalObject.AddOrRemoveReferenceNote());
    }
 

    /// <summary>
    /// Renames the control station when moved to another area, but only if its not assigned to a floorplan and is called default name.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="oldParent">The old parent.</param>
    private void RenameItemOnMove(ControlStation item, Area oldParent)
    {
        // A station inserted within its own area keeps its name.
        if (!oldParent.Equals(OwnerOfTheList))
        {
            // The default name follows the first device's model, or the list's base name when the
            // station has no devices.
            string DefaultItemName = (item.ObservableControlStationDevices.Count > 0) ? (GetDefaultNameBasedOnModelInfo(item.ObservableControlStationDevices[0].ModelInfo)) : DefaultItemBaseName;
            // Matches the default name, one space, then digits only; for a default name "Station",
            // "Station 012" matches, while "Station 012a" or a hand-chosen name does not.
            string pattern = "^" + Regex.Escape(DefaultItemName.Trim()) + " ([0-9]+)$";

            // A default-named station moving from a floor-plan area to an area without one gets a
            // fresh default number here, ignoring itself so its current name does not count as
            // taken; any other moved station gets its name from
            // GetNextAvailableNameIfExistsInList.
            if (oldParent.AssociatedGraphicalFloorPlan != null &&
                OwnerOfTheList.AssociatedGraphicalFloorPlan == null &&
                Regex.IsMatch(item.Name, pattern))
            {
                //renaming a default name _will_ rename without error distinguishing between UQ area 'two' under floorplan 1 and 'two' under floorplan 2
                IgnoreItemDelegate itemToIgnore = delegate (IDomainObject itemToIgnore)
                {
                    return itemToIgnore.Equals(item);
                };
                // The number length follows the first device's type, with 3 as the fallback, as
                // for the generic default name.
                int nameNumLength = (item.ObservableControlStationDevices.Count > 0) ? GetNameNumLength(item.ObservableControlStationDevices[0].ModelInfo) : 3;
                item.Name = GetNextObjectName(DefaultItemName, nameNumLength, null, itemToIgnore);

            }
            else
            {
                item.Name = GetNextAvailableNameIfExistsInList(item);
            }
        }
    }


    #endregion

    #region Event Handlers

    /// <summary>
    /// This method is called when ever the item is removed from the collection.
    /// Notifies the parent area unless list changed events are suppressed.
    /// </summary>
    /// <param name="item"></param>
    /// <param name="suppressListchangedEvent"></param>
    protected override void OnItemRemoved(ControlStation item, bool suppressListchangedEvent)
    {
        // The parent area is told about a removal only when the caller has not suppressed
        // list-changed events.
        if (!suppressListchangedEvent)
        {
            // updating the parent
            OwnerOfTheList.OnChildControlStationRemoved();
        }
    }


    #endregion

    #region Private Methods

    private static bool IsQSSliderDevice(ControlStationDevice device)
    {
        // A slider is recognised only by the QSWS4Channels device class.
        return device.DeviceClassType == DeviceClassType.QSWS4Channels;
    }


    private static bool HasQSSliderDevice(ControlStation item)
    {
        // Checks every device of the station, not only the first.
        return item.ObservableControlStationDevices.Any(csd => IsQSSliderDevice(csd));
    }

    private static bool IsQSGDevice(ControlStation item)
    {
        // Looks only at the first device and returns false for a station without devices.
        return (item.GetControlStationDevices().Count != 0 && item.GetControlStationDevices()[0].ControlType == ControlType.QSGSeeTouchTabletopAndWallStations);
    }

    private static bool IsLoadControlStationDevice(ControlStation item)
    {
        // Looks only at the first device and returns false for a station without devices.
        return (item.GetControlStationDevices().Count > 0 && item.GetControlStationDevices()[0] is LoadControlStationDevice);
    }

    private int GetNameNumLength(ModelInfo modelInfo)
    {
        // Reads the number length from the model's control station device type, so both modelInfo
        // and its ControlStationDeviceInfo must be non-null.
        return modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.GetDefaultNameNumLength();
    }
    #endregion
}
