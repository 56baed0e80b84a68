/*
 * Turns a project item and its chain of parents into one display string. Every public property
 * passes the stored item to one of several private walkers. Each walker climbs the parent links,
 * collects the items child-first, then reverses them and joins their names with a separator. The
 * walkers differ in where they stop, which ancestors they skip, and how an area or control station
 * segment is written. UserUnderstandablePath instead picks a rule by the item's object type, often
 * by reading an ancestor's own Path and appending a name.
 */
using System;
using System.Collections.Generic;
using System.Text;


using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{

    /// <summary>
    /// Builds the different textual paths of a project item.
    /// </summary>
    public class PathProvider
    {
        /// <param name="itemWhosPathIsDesired">The item whose full path is to be generated.</param>
        internal PathProvider(ProjectDomainObjectBase itemWhosPathIsDesired)
        {
            // Only code in the same assembly can create a provider; the other cases in
            // UserUnderstandablePath reach an item's provider through its Path property.
            this.itemWhosPathIsDesired = itemWhosPathIsDesired;
        }
      

        /// <summary>
        /// The starting point for every instance property; it is set once in the constructor and
        /// never reassigned.
        /// </summary>
        private ProjectDomainObjectBase itemWhosPathIsDesired;

        // A property to address the need of other code to call a particular field 
        // in the exact same manner they would call a field
        private const string separator = "\\\u200E";

        /// <summary>
        /// Static so the static walkers and GetSceneUserUnderstandablePath can use the same
        /// separator as the instance properties.
        /// </summary>
        public static string Separator
        {
            get { return separator; }
        }
        /// <summary>
        /// Generates path of the item excluding the name of the item
        /// </summary>
        public string PathWithoutItemName
        {
            // Starts at the parent, so the item's own name is left out, and stops before the
            // RootProcessorSystem ancestor; for Zone1 in Enclosure1 in Area1 in Floor1 the result
            // is Floor1, Area1 and Enclosure1 joined by the separator.
            get { return GeneratePath(this.itemWhosPathIsDesired, false, Separator, ObjectType.RootProcessorSystem); }
        }

        /// <summary>
        /// Generates path of the item till the floor
        /// </summary>
        public string FloorPlanPath
        {
            // Passing INVALID as the stop type makes the walk run until a parent is null, so the
            // root processor system and anything above it are also included, unless an ancestor
            // reports INVALID as its type.
            get { return GeneratePath(this.itemWhosPathIsDesired, true, Separator, ObjectType.INVALID); }
        }

        /// <summary>
        /// Generated path for the item with no area number
        /// e.g. 'Floor1\Area1\Enclosure1\Zone1'.
        /// </summary>
        /// <returns>System.String</returns>
        public string FullPath
        {
            // Same walk as PathWithoutItemName but starting at the item itself, so its name is the
            // last segment.
            get { return GeneratePath(this.itemWhosPathIsDesired, true, Separator, ObjectType.RootProcessorSystem); }
        }

        public string FullPathWithOutProcessorSystemDirectChildRootArea
        {
            // Like FullPath, except that a root area sitting directly under a ProcessorSystem is
            // dropped and the processor system is shown in its place.
            get { return GeneratePathWithOutProcessorSystemDirectChildRootArea(this.itemWhosPathIsDesired, true, Separator, ObjectType.RootProcessorSystem); }
        }



        /// <summary>
        /// Generates user understandable path made of the parent names and the item's name
        /// for the given device or control station.
        /// </summary>
        public string UserUnderstandablePath
        {
            get
            {
                // Several cases read another item's Path and so recurse through other providers;
                // any object type not listed returns an empty string.
                switch (this.itemWhosPathIsDesired.ObjectType)
                {
                    case ObjectType.Area:
                        Area currentArea = (Area)itemWhosPathIsDesired;
                        // Recurses through nested areas until one whose parent is not an Area,
                        // which contributes only its own name; Area2 inside Area1 inside a
                        // processor system yields Area1, separator, Area2.
                        if (currentArea.BelridorParent is Area)
                        {
                            return ((Area)currentArea.BelridorParent).Path.UserUnderstandablePath + Separator + currentArea.Name;
                        }
                        else
                        {
                            return currentArea.Name;
                        }
                    case ObjectType.Button:
                        KeypadButton kButton = (KeypadButton)itemWhosPathIsDesired;
                        // A button may sit under a regular or a slider control station; if neither
                        // ancestor exists kStation stays null and the dereference on the return
                        // line throws.
                        ControlStationDevice kStation = (ControlStationDevice)kButton.GetAncestorObject(ObjectType.ControlStation);
                        if (kStation == null)
                        {
                            kStation = (SliderControlStationDevice)kButton.GetAncestorObject(ObjectType.SliderControlStation);
                        }
                        // Uses the button's name with its component number so buttons with equal
                        // names on one station stay distinct.
                        return kStation.Path.UserUnderstandablePath + Separator + kButton.DisplayNameWithComponentNumber;
                    case ObjectType.ContactClosureInputSensorConnection:
                        ContactClosureInputSensorConnection cciAddress = (ContactClosureInputSensorConnection)itemWhosPathIsDesired;
                        // A contact closure input is shown under its enclosure when it has one;
                        // otherwise it must have a ControlStation ancestor, or the cast result is
                        // null and the dereference throws.
                        Enclosure enclosure = (Enclosure)cciAddress.GetAncestorObject(ObjectType.Enclosure);
                        if (enclosure != null)
                        {
                            return enclosure.Path.UserUnderstandablePath + Separator + cciAddress.DisplayNameWithComponentNumber;
                        }
                        else
                        {
                            return ((ControlStationDevice)cciAddress.GetAncestorObject(ObjectType.ControlStation)).Path.UserUnderstandablePath + Separator + cciAddress.DisplayNameWithComponentNumber;
                        }
                    case ObjectType.ControlStation:
                    case ObjectType.SliderControlStation:
                    case ObjectType.MechanicalControlStation:
                    case ObjectType.HugoControlStation:
                        ControlStationDevice missionMaster = (ControlStationDevice)itemWhosPathIsDesired;
                        // The device's parent is a ControlStation, and that station's own name is
                        // skipped; the path is the grandparent's full path plus the device's
                        // display name.
                        return ((ProjectDomainObjectBase)((ControlStation)missionMaster.BelridorParent).BelridorParent).Path.FullPath + Separator + missionMaster.DisplayName;
                    case ObjectType.Enclosure:
                        // An enclosure's readable path is its full path, so its own name is the
                        // last segment.
                        return ((Enclosure)itemWhosPathIsDesired).Path.FullPath;
                    case ObjectType.PartitionWall:
                        PartitionWall wall = (PartitionWall)itemWhosPathIsDesired;
                        return ((ProjectDomainObjectBase)wall.BelridorParent).Path.FullPath + Separator + wall.Name;
                    case ObjectType.PresetAssignment:
                        PresetAssignment assignment = (PresetAssignment)itemWhosPathIsDesired;
                        // An assignment has no name of its own here; it is shown by its owner,
                        // tested in this fixed order: keypad button, contact closure input,
                        // partition wall, scene, then shared preset. The first owner found wins.
                        if (assignment.GetAncestorObject(ObjectType.Button) != null)
                        {
                            return ((KeypadButton)assignment.GetAncestorObject(ObjectType.Button)).Path.UserUnderstandablePath;
                        }
                        if (assignment.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection) != null)
                        {
                            // Uses the full path of the contact closure input's grandparent, so
                            // neither the input nor its parent appears.
                            return ((ProjectDomainObjectBase)((ContactClosureInputSensorConnection)assignment.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection)).BelridorParent.BelridorParent).Path.FullPath;
                        }
                        if (assignment.GetAncestorObject(ObjectType.PartitionWall) != null)
                        {
                            return ((PartitionWall)assignment.GetAncestorObject(ObjectType.PartitionWall)).Path.FullPath;
                        }
                        if (assignment.GetAncestorObject(ObjectType.Scene) != null)
                        {
                            return GetSceneUserUnderstandablePath((Scene)assignment.GetAncestorObject(ObjectType.Scene));
                        }
                        // Check if this is a shared preset assignment
                        if (assignment.BelridorParent is Preset && ((Preset)assignment.BelridorParent).IsShared
                            && assignment.GetAncestorObject(ObjectType.Area) != null)
                        {
                            Area parentArea = (Area)assignment.GetAncestorObject(ObjectType.Area);
                            Preset preset = (Preset)assignment.BelridorParent;
                            return parentArea.Path.UserUnderstandablePath + Separator + preset.Name;
                        }
                        return "";
                    case ObjectType.ShadeGroup:
                        {
                            ShadeGroup shadeGroup = (ShadeGroup)itemWhosPathIsDesired;
                            // The shade group's parent is cast to Area, so a group under any other
                            // parent throws InvalidCastException.
                            return ((Area)shadeGroup.BelridorParent).Path.UserUnderstandablePath + Separator + shadeGroup.DisplayName;
                        }
                    case ObjectType.Zone:
                        // A zone is shown by its full path.
                        return ((Zone)itemWhosPathIsDesired).Path.FullPath;
                    case ObjectType.Sensor:
                    case ObjectType.OccupancySensor:
                        {
                            Sensor sensor = (Sensor)itemWhosPathIsDesired;
                            // Skips the sensor's direct parent; the path is the grandparent's full
                            // path plus the sensor's display name.
                            return ((ProjectDomainObjectBase)sensor.BelridorParent.BelridorParent).Path.FullPath + Separator + sensor.DisplayName;
                        }
                    case ObjectType.TimeClock:
                        {
                            TimeClock timeClock = (TimeClock)itemWhosPathIsDesired;
                            // Same shape as sensors: the grandparent's full path, then the time
                            // clock's display name.
                            return ((ProjectDomainObjectBase)timeClock.BelridorParent.BelridorParent).Path.FullPath + Separator + timeClock.DisplayName;
                        }
                    case ObjectType.Scene:
                        Scene scene = (Scene)itemWhosPathIsDesired;
                        return GetSceneUserUnderstandablePath(scene);
                    default:
                        return "";
                }
            }
        }
		/// <summary>
        /// This property  is necessary to get the FullPath which 
        /// includes AreaNumber along with Name of Area and Devices  
        /// </summary>
        public string FullPathWithAreaNumber
        {
            get
            {
                // Area segments carry their area number when one is set, e.g. 12 - Lobby; other
                // segments use the plain name.
                return GeneratePath(this.itemWhosPathIsDesired, true, Separator, ObjectType.RootProcessorSystem, true);
            }
        }   
    	 /// <summary>
        /// Generated path for the item with no root area number.
        /// e.g. 'Area1\Enclosure1\Zone1'.
        /// </summary>
        public string FullPathWithoutRootArea
        {
            get
            {
                // Stops at the first root area on the way up, so the root area and everything
                // above it are left out; no area numbers are added.
                return GeneratePathWithoutRootArea(this.itemWhosPathIsDesired, true, Separator, false);
            }
        }

        public string FullPathWithoutRootAreaWithAngleSeparator
        {
            get
            {
                // The separator is a localized angle-bracket string padded with one space on each
                // side.
                return GeneratePathWithoutRootArea(this.itemWhosPathIsDesired, true, string.Format(" {0} ", VisualIdManager.GetManager().GetString(I18NStringKey.AngleBracket)), false);
            }
        }

        public string FullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator
        {
            get
            {
                // Skips Project and processor-system ancestors and, since the root area is hidden,
                // areas removed by VerifyIfAreaShouldBeRemovedFromPath; it keeps walking past them
                // to the top, adds area numbers, control station box numbers and shade group or
                // lamp zone segments.
                return this.GeneratePathWithoutGivenObjectTypes(this.itemWhosPathIsDesired, true, string.Format(" {0} ", VisualIdManager.GetManager().GetString(I18NStringKey.AngleBracket)), false, new List<ObjectType>{
                ObjectType.Project,
                ObjectType.RootProcessorSystem,
                ObjectType.ProcessorSystem
                });
            }
        }

        public string GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator
        {
            get
            {
                // Same skipping as the property above, but an area that is a sheet may be replaced
                // by the item's default parent floor.
                return GenerateGraphicalPathWithoutGivenObjectTypes(this.itemWhosPathIsDesired, true, string.Format(" {0} ", VisualIdManager.GetManager().GetString(I18NStringKey.AngleBracket)), false, new List<ObjectType>{
                ObjectType.Project,
                ObjectType.RootProcessorSystem,
                ObjectType.ProcessorSystem
                });
            }
        }

        public string FullPathWithoutRootAreaAndProcessorSystemAndItemNameWithAngleSeparator
        {
            get
            {
                // Same as FullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator but
                // starting at the parent, so the item itself is left out.
                return this.GeneratePathWithoutGivenObjectTypes(this.itemWhosPathIsDesired, false, string.Format(" {0} ", VisualIdManager.GetManager().GetString(I18NStringKey.AngleBracket)), false, new List<ObjectType>{
                ObjectType.Project,
                ObjectType.RootProcessorSystem,
                ObjectType.ProcessorSystem
                });
            }
        }

        public string FullPathWithoutRootAreaWithDisplayName
        {
            get
            {
                string displayNamePath = string.Empty;
                // Plain items are named by Name; devices use DisplayName instead.
                string displayName = this.itemWhosPathIsDesired.Name;

                DomainDeviceBase device = this.itemWhosPathIsDesired as DomainDeviceBase;
                if (device != null)
                {
                    displayName = device.DisplayName;
                }
                else
                {
                    Sensor sensor = this.itemWhosPathIsDesired as Sensor;

                    if (sensor != null && sensor.SensorTypes.IsTemperatureSensor())
                    {
                        // A temperature sensor skips its direct parent: the path is built from the
                        // grandparent and then the sensor's display name is added.
                        displayNamePath = GeneratePathWithoutRootArea((ProjectDomainObjectBase)this.itemWhosPathIsDesired.BelridorParent.BelridorParent, true, Separator, false) + Separator + sensor.DisplayName;
                    }
                }

                // Still empty for every item except a temperature sensor, so the path is built
                // from the parent plus the chosen name.
                if (displayNamePath == string.Empty)
                {
                    displayNamePath = GeneratePathWithoutRootArea((ProjectDomainObjectBase)this.itemWhosPathIsDesired.BelridorParent, true, Separator, false) + Separator + displayName;
                }

                // Both branches build the parent part with the root area hidden and no area
                // numbers, using the backslash separator.
                return displayNamePath;
            }
        }

        public string FullPathWithoutProcessorSystemName
        {
            get
            {
                // Processor-system levels are skipped, but the root area stays visible.
                return GeneratePathWithoutGivenObjectTypes(this.itemWhosPathIsDesired,
                    true, Separator, true, new List<ObjectType> { ObjectType.Project, ObjectType.RootProcessorSystem, ObjectType.ProcessorSystem });
            }
        }

        public string FullPathWithoutRootAreaAndProcessorSystemName
        {
            get
            {
                // Processor-system levels are skipped and the root area is hidden as well.
                return GeneratePathWithoutGivenObjectTypes(this.itemWhosPathIsDesired,
                    true, Separator, false, new List<ObjectType> { ObjectType.Project, ObjectType.RootProcessorSystem, ObjectType.ProcessorSystem });
            }
        }

        public string FullPathWithoutProcessorSystemNameWithAreaNumber
        {
            get
            {
                // The extra true selects the six-argument overload, which adds area numbers but,
                // unlike the five-argument one, no box numbers or shade group segments.
                return GeneratePathWithoutGivenObjectTypes(this.itemWhosPathIsDesired,
                    true, Separator, true, new List<ObjectType> { ObjectType.Project, ObjectType.RootProcessorSystem, ObjectType.ProcessorSystem }, true);
            }
        }

        /// <summary>
        /// Collects segments with GetValidPathItems and writes areas through GetAreaName; a null
        /// item throws NotSupportedException.
        /// </summary>
        private static string GenerateGraphicalPathWithoutGivenObjectTypes(ProjectDomainObjectBase itemWhosPathIsDesired,
            bool includeItemsNameInPath, string separator, bool isRootAreaVisible, List<ObjectType> stopTypes)
        {
            if (itemWhosPathIsDesired == null)
            {
                throw new NotSupportedException();
            }

            List<ProjectDomainObjectBase> pathItems = GetValidPathItems(itemWhosPathIsDesired, includeItemsNameInPath, isRootAreaVisible, stopTypes);

            // Generate path
            StringBuilder path = new StringBuilder(100);
            // Items were collected from the item upward, so reading backwards puts the topmost
            // ancestor first.
            for (int i = pathItems.Count - 1; i >= 0; i--)
            {
                if (pathItems[i] is Area)
                {
                    Area area = (Area)pathItems[i];

                    // Handling direct subfloor scenario
                    if(area.IsSheet())
                    {
                        // When the area is a sheet and the item's default parent floor is a
                        // different graphical object, the floor's domain object is shown instead,
                        // so the path follows the floor the item is drawn on.
                        GraphicalSheet parentFloor = itemWhosPathIsDesired.DefaultParentFloor;
                        if(parentFloor != null && !parentFloor.Equals((DomainObjectBase)area.DefaultAssignedGraphicalObject))
                        {
                            area = parentFloor.AssociatedDomainObject;
                        }
                    }

                    string areaName = GetAreaName(area);
                    path.Append(areaName);
                }
                else
                {
                    path.Append(pathItems[i].Name);
                }

                if (i > 0)
                {
                    path.Append(separator);
                }
            }

            return path.ToString();
        }

        /// <summary>
        /// Prefixes the area number when it is not blank: number 12 and name Lobby give 12 - Lobby,
        /// while a number of only spaces gives Lobby.
        /// </summary>
        private static string GetAreaName(Area currentArea)
        {
            string areaNumber = currentArea.UserUniqueId;

            string areaNameText;
            if (currentArea.UserUniqueId.Trim() != string.Empty)
            {
                areaNameText = currentArea.UserUniqueId + " - " + currentArea.Name;
            }
            else
            {
                areaNameText = currentArea.Name;
            }
            return areaNameText;
        }

        /// <summary>
        /// Returns the kept items in child-first order. Stop types are skipped rather than ending
        /// the walk, so items above them can still appear.
        /// </summary>
        private static List<ProjectDomainObjectBase> GetValidPathItems(ProjectDomainObjectBase itemWhosPathIsDesired, bool includeItemsNameInPath, bool isRootAreaVisible, List<ObjectType> stopTypes)
        {
            ProjectDomainObjectBase currentItem;
            if (includeItemsNameInPath)
            {
                currentItem = itemWhosPathIsDesired;
            }
            else
            {
                currentItem = (ProjectDomainObjectBase)itemWhosPathIsDesired.BelridorParent;
            }

            List<ProjectDomainObjectBase> items = new List<ProjectDomainObjectBase>();



            // Collect items in the path
            while (currentItem != null)
            {
                // An item is dropped when its type is in stopTypes, or when it is an Area that
                // VerifyIfAreaShouldBeRemovedFromPath rejects; either way the walk moves on to its
                // parent.
                if (stopTypes.Contains(currentItem.ObjectType)
                    || (currentItem.ObjectType == ObjectType.Area && VerifyIfAreaShouldBeRemovedFromPath(currentItem, isRootAreaVisible))) //Removing Areas from the path if the parent floor is not visible    
                {
                    currentItem = (ProjectDomainObjectBase)currentItem.BelridorParent;
                    continue;
                }
                else
                {
                    items.Add(currentItem);
                    currentItem = (ProjectDomainObjectBase)currentItem.BelridorParent;
                }
            }

            return items;
        }

        private static string GetSceneUserUnderstandablePath(Scene scene)
        {
            // The scene's parent must be a SceneController; the path is that controller's parent's
            // full path plus the scene name.
            return ((ProjectDomainObjectBase)((SceneController)scene.BelridorParent).BelridorParent).Path.FullPath + Separator + scene.Name;
        }

        private static string GeneratePath(ProjectDomainObjectBase itemWhosPathIsDesired, bool includeItemsNameInPath, string separator, ObjectType stopType)
        {
            if (itemWhosPathIsDesired == null)
            {
                throw new NotSupportedException();
            }

            // If the item is itself of the stop type, stopping is turned off so the loop does not
            // end at once with an empty path; the walk then runs to the top.
            if (stopType == itemWhosPathIsDesired.ObjectType)
            {
                stopType = ObjectType.INVALID;
            }

            ProjectDomainObjectBase currentItem ;
            if (includeItemsNameInPath)
            {
                currentItem=itemWhosPathIsDesired;
            }
            else
            {
                currentItem = (ProjectDomainObjectBase)itemWhosPathIsDesired.BelridorParent;
            }


            List<ProjectDomainObjectBase> items = new List<ProjectDomainObjectBase>();

            // Collect items in the path
            while ((currentItem != null) && ((currentItem.ObjectType != stopType)))
            {
                items.Add(currentItem);
                currentItem = (ProjectDomainObjectBase)currentItem.BelridorParent;
            }

            // Generate path
            StringBuilder path = new StringBuilder(100);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                // Names are written as they are, with no area numbers.
                path.Append(items[i].Name);

                if (i > 0)
                {
                    path.Append(separator);
                }
            }

            return path.ToString();
        }


        /// <summary>
        /// Same walk as GeneratePath, apart from the root area rule in the loop.
        /// </summary>
        private static string GeneratePathWithOutProcessorSystemDirectChildRootArea(ProjectDomainObjectBase itemWhosPathIsDesired, bool includeItemsNameInPath, string separator, ObjectType stopType)
        {
            if (itemWhosPathIsDesired == null)
            {
                throw new NotSupportedException();
            }

            if (stopType == itemWhosPathIsDesired.ObjectType)
            {
                stopType = ObjectType.INVALID;
            }

            ProjectDomainObjectBase currentItem;
            if (includeItemsNameInPath)
            {
                currentItem = itemWhosPathIsDesired;
            }
            else
            {
                currentItem = (ProjectDomainObjectBase)itemWhosPathIsDesired.BelridorParent;
            }


            List<ProjectDomainObjectBase> items = new List<ProjectDomainObjectBase>();

            // Collect items in the path
            while ((currentItem != null) && ((currentItem.ObjectType != stopType)))
            {
                var areaItem = currentItem as Area;
                // A non-region root area directly under a ProcessorSystem is replaced by that
                // processor system, which is added in its place; the walk then continues above it.
                if (areaItem != null && areaItem.IsRoot && !areaItem.IsRegion && areaItem.BelridorParent is ProcessorSystem)
                {
                    currentItem = (ProjectDomainObjectBase)currentItem.BelridorParent;
                }
                items.Add(currentItem);
                currentItem = (ProjectDomainObjectBase)currentItem.BelridorParent;
            }

            // Generate path
            StringBuilder path = new StringBuilder(100);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                path.Append(items[i].Name);

                if (i > 0)
                {
                    path.Append(separator);
                }
            }

            return path.ToString();
        }

        /// <summary>
        /// Same walk as the four-argument GeneratePath; isAreaNumberVisible only changes how Area
        /// segments are written.
        /// </summary>
        private static string GeneratePath(ProjectDomainObjectBase itemWhosPathIsDesired, bool includeItemsNameInPath, string separator, ObjectType stopType, bool isAreaNumberVisible)
        {
            if (itemWhosPathIsDesired == null)
            {
                throw new NotSupportedException();
            }

            if (stopType == itemWhosPathIsDesired.ObjectType)
            {
                stopType = ObjectType.INVALID;
            }

            ProjectDomainObjectBase currentItem;
            if (includeItemsNameInPath)
            {
                currentItem = itemWhosPathIsDesired;
            }
            else
            {
                currentItem = (ProjectDomainObjectBase)itemWhosPathIsDesired.BelridorParent;
            }


            List<ProjectDomainObjectBase> items = new List<ProjectDomainObjectBase>();

            // Collect items in the path
            while ((currentItem != null) && ((currentItem.ObjectType != stopType)))
            {
                items.Add(currentItem);
                currentItem = (ProjectDomainObjectBase)currentItem.BelridorParent;
            }

            // Generate path
            StringBuilder path = new StringBuilder(100);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] is Area & isAreaNumberVisible)
                {
                    Area currentArea = (Area)items[i];
                    string areaNumber = currentArea.UserUniqueId;

                    string areaNameText;
                    // Same rule as GetAreaName: a non-blank number gives number, space, dash,
                    // space, name.
                    if (currentArea.UserUniqueId.Trim() != string.Empty)
                    {
                        areaNameText = currentArea.UserUniqueId + " - " + currentArea.Name;
                    }
                    else
                    {
                        areaNameText = currentArea.Name;
                    }
                    path.Append(areaNameText);
                }
                else
                {
                    path.Append(items[i].Name);
                }
                if (i > 0)
                {
                    path.Append(separator);
                }
            }

            return path.ToString();
        }

        /// <summary>
        /// Has no stop type; the root area is the boundary instead, and Project or processor-system
        /// items below it would still appear.
        /// </summary>
        private static string GeneratePathWithoutRootArea(ProjectDomainObjectBase itemWhosPathIsDesired, bool includeItemsNameInPath, string separator, bool isAreaNumberVisible)
        {
            if (itemWhosPathIsDesired == null)
            {
                throw new NotSupportedException();
            }

            ProjectDomainObjectBase currentItem;
            if (includeItemsNameInPath)
            {
                currentItem = itemWhosPathIsDesired;
            }
            else
            {
                currentItem = (ProjectDomainObjectBase)itemWhosPathIsDesired.BelridorParent;
            }


            List<ProjectDomainObjectBase> items = new List<ProjectDomainObjectBase>();

            // Collect items in the path
            while ((currentItem != null) && !((currentItem is Area) && ((Area)currentItem).IsRoot))
            {
                items.Add(currentItem);
                currentItem = (ProjectDomainObjectBase)currentItem.BelridorParent;
            }

            // Generate path
            StringBuilder path = new StringBuilder(100);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] is Area & isAreaNumberVisible)
                {

                    Area currentArea = (Area)items[i];
                    string areaNumber = currentArea.UserUniqueId;

                    string areaNameText;
                    if (currentArea.UserUniqueId.Trim() != string.Empty)
                    {
                        areaNameText = currentArea.UserUniqueId + " - " + currentArea.Name;
                    }
                    else
                    {
                        areaNameText = currentArea.Name;
                    }
                    path.Append(areaNameText);

                }
                else
                {
                    path.Append(items[i].Name);
                }
                if (i > 0)
                {
                    path.Append(separator);
                }
            }

            return path.ToString();
        }


        /// <summary>
        /// Applies the same skip rules as GetValidPathItems inline; unlike the five-argument
        /// overload it adds area numbers only when asked and never adds box numbers or extra shade
        /// group or zone segments.
        /// </summary>
        private string GeneratePathWithoutGivenObjectTypes(ProjectDomainObjectBase itemWhosPathIsDesired, bool includeItemsNameInPath, string separator, bool isRootAreaVisible, List<ObjectType> stopTypes, bool isAreaNumberVisible)
        {
            if (itemWhosPathIsDesired == null)
            {
                throw new NotSupportedException();
            }


            ProjectDomainObjectBase currentItem;
            if (includeItemsNameInPath)
            {
                currentItem = itemWhosPathIsDesired;
            }
            else
            {
                currentItem = (ProjectDomainObjectBase)itemWhosPathIsDesired.BelridorParent;
            }


            List<ProjectDomainObjectBase> items = new List<ProjectDomainObjectBase>();

            // Collect items in the path
            while (currentItem != null)
            {
                // The root area flag is passed through, so whether root areas are skipped depends
                // on the caller and on the product check.
                if (stopTypes.Contains(currentItem.ObjectType)
                    || (currentItem.ObjectType == ObjectType.Area && VerifyIfAreaShouldBeRemovedFromPath(currentItem, isRootAreaVisible))) //Removing Areas from the path if the parent floor is not visible    
                {
                    currentItem = (ProjectDomainObjectBase)currentItem.BelridorParent;
                    continue;
                }
                else
                {
                    items.Add(currentItem);
                }
                currentItem = (ProjectDomainObjectBase)currentItem.BelridorParent;
            }

            // Generate path
            StringBuilder path = new StringBuilder(100);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] is Area & isAreaNumberVisible)
                {
                    Area currentArea = (Area)items[i];
                    string areaNumber = currentArea.UserUniqueId;

                    string areaNameText;
                    if (currentArea.UserUniqueId.Trim() != string.Empty)
                    {
                        areaNameText = currentArea.UserUniqueId + " - " + currentArea.Name;
                    }
                    else
                    {
                        areaNameText = currentArea.Name;
                    }
                    path.Append(areaNameText);
                }
                else
                {
                    path.Append(items[i].Name);
                }
                if (i > 0)
                {
                    path.Append(separator);
                }
            }

            return path.ToString();
        }

        /// <summary>
        /// Area segments always use GetAreaName here, so area numbers appear whenever they are set,
        /// whatever the caller's flags.
        /// </summary>
        private string GeneratePathWithoutGivenObjectTypes(ProjectDomainObjectBase itemWhosPathIsDesired, bool includeItemsNameInPath, string separator, bool isRootAreaVisible, List<ObjectType> stopTypes)
        {
            if (itemWhosPathIsDesired == null)
            {
                throw new NotSupportedException();
            }

            List<ProjectDomainObjectBase> items = GetValidPathItems(itemWhosPathIsDesired, includeItemsNameInPath, isRootAreaVisible, stopTypes);

            // Generate path
            StringBuilder path = new StringBuilder(100);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] is Area)
                {
                    Area currentArea = (Area)items[i];
                    string areaNameText = PathProvider.GetAreaName(currentArea);
                    path.Append(areaNameText);
                }
                else if (items[i] is ControlStation)
                {
                    path.Append(items[i].Name);
                    // A non-empty box number is appended after the station name as a space, the
                    // localized opening bracket, the number and the localized closing bracket.
                    var boxNumber = ((ControlStation)items[i]).BoxNumber;
                    if(!string.IsNullOrEmpty(boxNumber))
                         path.Append(string.Format(" {0}{1}{2}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SquareBracketOpen), boxNumber, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SquareBracketClose)));
                }
                else
                {
                    // A shade item is cast to ShadeZone and gets an extra segment before its own
                    // name: the name of the shade group it is assigned to.
                    if (items[i].ObjectType.IsShade())
                    {
                        path.Append(((ShadeZone)items[i]).ShadeGroupAssignedTo.Name);
                        path.Append(separator);
                    }
                    else if (items[i].ObjectType == ObjectType.SmartLamp && ((SmartLamp)items[i]).GetAssociatedZone() !=null)
                    {
                        path.Append(((SmartLamp)items[i]).GetAssociatedZone().Name);
                        path.Append(separator);
                    }
                    path.Append(items[i].Name);
                }

                if (i > 0)
                {
                    path.Append(separator);
                }
            }

            return path.ToString();
        }

        /// <summary>
        /// The rule depends on the configured product type. For most products an area is removed
        /// when it is a root area that should be hidden, or when its parent is a ProcessorSystem,
        /// even if root areas are shown. For the products matched by IsQuantumOrMyRoomProduct, all
        /// three conditions must hold: root area, hidden, and parent of type RootProcessorSystem.
        /// </summary>
        private static bool VerifyIfAreaShouldBeRemovedFromPath(ProjectDomainObjectBase currentItem, bool isRootAreaVisible)
        {
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                return (!isRootAreaVisible && ((currentItem as Area).IsRoot)) || (currentItem.BelridorParent.ObjectType == ObjectType.ProcessorSystem);
            }
            else
            {
                return (!isRootAreaVisible && ((currentItem as Area).IsRoot)) && (currentItem.BelridorParent.ObjectType == ObjectType.RootProcessorSystem);
            }
        }
    }
}
