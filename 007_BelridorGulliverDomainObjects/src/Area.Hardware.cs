/*
 * Gathers hardware data for a building area. Driver and interface model lists come from the area's
 * switch legs, smart lamps and enclosures. PoE switches are found by walking child areas down to
 * the leaves, and linked processors come from the area's devices and lamps. A default dim curve is
 * picked by ranking the curves of the assigned fixtures that the project supports. Nested
 * comparers order areas by sort order, by name using alphanumeric comparison, or by user unique id
 * with the name as tie-breaker. Identity data is exported as an instance-data object and read
 * back, with the BACnet id written inside an edit bracket on the id manager.
 */
#region

using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Application = System.Windows.Application;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class Area
    /// </summary>
    public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>,
        IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>,
        IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType,
        IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {
        #region Private Properties
        /// <summary>
        /// Expression-bodied, so the shared logger is looked up again on each access.
        /// </summary>
        private static ILogger<Area> Log => BelridorLogging<Area>.Log;

        #endregion

        #region Public Methods

        /// <summary>
        /// Unassigns the remote area association belongs to another project.
        /// </summary>
        /// <param name="objectToUnassign">The object to unassign.</param>
        /// <IR>4730</IR>
        internal void UnassignRemoteAreaDomainObjectAssociation(RemoteAreaDomainObjectAssociation objectToUnassign)
        {
            // Create the Unassign item command
            var unassignItem = new UnassignItemCommand(this, objectToUnassign);

            // Execute the command
            unassignItem.Execute();
        }

        /// <summary>
        /// Gets the ELCD models.
        /// </summary>
        /// <returns>List&lt;ModelInfo&gt;.</returns>
        /// <IR>2325, 2375, 2625</IR>
        public List<ModelInfo> GetELCDModels()
        {
            // Adds one entry per source object, so a model appears once for each switch leg, lamp
            // or enclosure that uses it; the order is switch legs, then smart lamps, then
            // enclosures, and items with no ELCD model are skipped.
            List<ModelInfo> elcdModels = [];
            foreach (SwitchLeg swl in GetSwitchLegs().Where(swl => swl.ELCDModelInfo != null))
            {
                elcdModels.Add(swl.ELCDModelInfo);
            }

            foreach (SmartLampBase sl in GetSmartLamps().Where(sl => sl.ELCDModelInfo != null))
            {
                elcdModels.Add(sl.ELCDModelInfo);
            }

            foreach (Enclosure en in GetAllEnclosures().Where(en => en.ELCDModelInfo != null))
            {
                elcdModels.Add(en.ELCDModelInfo);
            }

            return elcdModels;
        }

        /// <summary>
        /// Gets the load and ballast interfaces.
        /// </summary>
        /// <returns>List&lt;ModelInfo&gt;.</returns>
        public List<ModelInfo> GetLoadAndBallastInterfaces()
        {
            List<ModelInfo> loadAndBallastInterfaces = [];
            // Only switch legs contribute; a leg whose interface solution is null adds nothing,
            // and repeated models are kept.
            foreach (SwitchLeg swl in GetSwitchLegs())
            {
                ModelInfo interfaceModelInfo = swl.GetInterfaceSolution();
                if (interfaceModelInfo != null)
                {
                    loadAndBallastInterfaces.Add(interfaceModelInfo);
                }
            }

            return loadAndBallastInterfaces;
        }

        /// <summary>
        /// Gets the interfaces and drivers.
        /// </summary>
        /// <returns>List&lt;ModelInfo&gt;.</returns>
        public List<ModelInfo> GetInterfacesAndDrivers()
        {
            // ELCD models come first, followed by load and ballast interfaces; interfaces reported
            // as contained in a device are dropped, leaving only standalone ones.
            return [.. GetELCDModels(), .. GetLoadAndBallastInterfaces().Where(modelInfo => !modelInfo.IsInterfaceContainedInDevice())];
        }

        /// <summary>
        /// Gets up to two PoE switches in the area. Previously included PoE chasis, but this functionality didn't make it into MVP.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PoESwitch> GetPoESwitches()
        {
            var poeSwitches = new List<PoESwitch>();

            // Areas that are leaves have an observable collection of enclosures connected directly to them.
            // Search for two dynamically powered PoE switches and append them to the return collection.
            if (IsLeaf)
            {
                // Leaf areas flatten the PoE switches of all their child enclosures.
                poeSwitches.AddRange(ChildEnclosures.SelectMany(e => e.ObservablePoESwitches));
            }
            else
            {
                // Non-leaf areas recurse into each child area, so the result holds the switches of
                // every leaf below in child order; a non-leaf area with no children yields an
                // empty list.
                ChildAreas.ToList().ForEach(area => poeSwitches.AddRange(area.GetPoESwitches()));
            }

            return poeSwitches;
        }

        /// <summary>
        /// Gets the best default Dim Curve Id to use for fixtures in this area
        /// </summary>
        /// <returns>Dim Curve Id</returns>
        /// <IR>4942</IR>
        public int GetDefaultDimCurveId()
        {
            // Define the default dim curve ID
            const int defaultDimCurveId = 1;

            // Ids of the dim curves defined on the project; the query is deferred and is evaluated
            // again for each Contains check below.
            var supportedDimCurveIds = Project.Fetch().GetChildDimCurves().Select(dimCurves => (int)dimCurves.DimCurveInfo.Id);
            // Maps a curve id to its rank, where the larger value wins: 2 and 3 share the top
            // rank, 5 comes next, and any other id ranks -1.
            var dimCurvePriorityMap = new Dictionary<int, int>() { { 5, 1 }, { 2, 2 }, { 3, 2 } };

            //  Find the dim curve with the highest priority, removing any curves that aren't supported by the existing HW
            var dimCurveId = (ChildZones.SelectMany(z => z.AssignedFixture)
                .Select(f => f.SpecialDimCurveId())
                .Where(c => c.HasValue && supportedDimCurveIds.Contains(c.Value))
                .MaxBy(c => dimCurvePriorityMap.GetValueOrDefault(c.Value, -1)));

            // With fixtures reporting curves 5 and 3, both supported, 3 wins on rank 2 over 1; if
            // 2 and 3 both appear, the one met first is kept because MaxBy returns the first
            // maximum; a supported but unmapped curve still beats having none; with no fixtures or
            // no supported curve MaxBy yields null and 1 is returned.
            return dimCurveId ?? defaultDimCurveId;
        }

        /// <summary>
        /// Gets all linked processors dynamically assigned in this area.<br/>
        /// Order is not guaranteed.
        /// </summary>
        /// <returns>IEnumerable of Processors</returns>
        public IEnumerable<Processor> GetLinkedAssignedProcessors()
        {
            // Each device's controlling processor, deduplicated; devices without one contribute
            // null, which the final filter removes.
            IEnumerable<Processor> fetchedProcessors = GetAllDevices()
                .Select(device => device.ControllingProcessor)
                .Distinct();

            // For a smart lamp only the first link assigned to it counts, and the link's owner is
            // kept only if it is a Processor, otherwise null.
            IEnumerable<Processor?> lampProcessors = GetAllSmartLamps()
                .Select(lamp => lamp.GetLinksAssignedTo().FirstOrDefault()?.ConnectionOwner as Processor)
                .Distinct();

            // Union also drops processors found through both devices and lamps; the query is
            // deferred, so each enumeration reads the devices and lamps again.
            return fetchedProcessors
                .Union(lampProcessors)
                .Where(device => device != null);
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Comparator to sort by Sort Order
        /// </summary>
        private class AreaSortOrderComparer : IComparer<Area>
        {
            /// <summary>
            /// Orders by SortOrder ascending; a null for either argument throws rather than being
            /// sorted first or last.
            /// </summary>
            public int Compare(Area x, Area y)
            {
                if (x == null || y == null)
                {
                    throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.ExceptionStrings.SortArgumentNull);
                }

                return x.SortOrder.CompareTo(y.SortOrder);
            }
        }

        /// <summary>
        /// Sort Ascending by name.
        /// </summary>
        public class NameSortAscending<T> : IComparer<T>
        where T : DomainObjectBase
        {
            /// <summary>
            /// Set once at construction; false gives case-sensitive comparison.
            /// </summary>
            private bool ignoreCase;
            public NameSortAscending(bool ignoreCase = false)
            {
                this.ignoreCase = ignoreCase;
            }

            /// <summary>
            /// A new alphanumeric comparer is created for each call with the case setting chosen at
            /// construction; any null argument, even both, throws.
            /// </summary>
            public int Compare(T x, T y)
            {
                var comparer = new AlphaNumericStringComparer(ignoreCase);

                if (x != null && y != null)
                {
                    return comparer.Compare(x.Name, y.Name);
                }

                throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.ExceptionStrings.CannotSortList);
            }
        }

        /// <summary>
        /// Comparator to sort by User Unique Id
        /// </summary>
        private class AreaNumberSortAscending : IComparer<Area>
        {
            public int Compare(Area x, Area y)
            {
                if (x != null && y != null)
                {
                    // The user unique id is the primary key and names break ties, so two areas
                    // that both have id 4 are ordered by name.
                    int result = x.UserUniqueId.CompareTo(y.UserUniqueId);

                    if (result == 0)
                    {
                        return x.Name.CompareTo(y.Name);
                    }

                    return result;
                }

                throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.ExceptionStrings.CannotSortList);
            }
        }

        #endregion

        /// <summary>
        /// Each value carries an attribute naming the string resource for its localized display
        /// text; the numeric values are fixed at 0, 1 and 2.
        /// </summary>
        public enum OccupancyControlType
        {
            [Belridor.Gulliver.Infrastructure.I18N.I18NInformation((ushort)Belridor.Gulliver.Infrastructure.I18N.StringResourcesStrings.None)]
            None = 0,

            [Belridor.Gulliver.Infrastructure.I18N.I18NInformation((ushort)Belridor.Gulliver.Infrastructure.I18N.StringResourcesStrings.AfterHours)]
            AfterHours = 1,

            [Belridor.Gulliver.Infrastructure.I18N.I18NInformation((ushort)Belridor.Gulliver.Infrastructure.I18N.StringResourcesStrings.Sensor)]
            Sensor = 2,
            // named by 033 (ModelViews), written here; numbers not in the first commit
            AfterHoursEnabled = 3,
            AfterHoursOnly = 4,
            Auto = 5,
            Manual = 7,
            OCCUPANCYSENSOR = 8,
            OccupancyEnabled = 9,
            PartialBuildingControl = 10,
            SENSORONLY = 11,
            SensorAssistedAutoOn = 12,
            Timed = 13,
            WholeBuildingControl = 14,
            // members named by 047, written here; numbers not in the first commit
            NULL = 15,
            // named by 047 (the occupancy programming screens), written here; numbers not in the first commit
            Either = 16,
            LowProfile = 17
        }

        /// <summary>
        /// Gets the instance data.
        /// </summary>
        /// <returns>the object's instance data</returns>
        public AreaInstanceData GetInstanceData()
        {
            // Exports identity only: the ids, object type, name and BACnet id, with no child data.
            return new AreaInstanceData
            {
                Id = Id,
                XId = Xid,
                ObjectType = ObjectType,
                Name = Name,
                BACnetId = BACNetId,
            };
        }

        /// <summary>
        /// Sets the instance data.
        /// </summary>
        /// <param name="instanceData">instance data to assign to object</param>
        public void SetInstanceData(AreaInstanceData instanceData)
        {
            // Only Xid and the BACnet id are applied; the Id, ObjectType and Name in the data are
            // ignored.
            this.Xid = instanceData.XId;

            // Setting InstanceId within BeginEdit & EndEdit to avoid duplicate Instance ids.
            BACNetIdManager.GetManager().BeginEdit();
            this.BACNetId = instanceData.BACnetId;
            BACNetIdManager.GetManager().EndEdit();
        }
    }
}
