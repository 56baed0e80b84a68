/*
 * Collects static helpers that the project's domain objects call. They turn an id plus an
 * ObjectType into the matching Fetch call, and they walk from connectables, link nodes and power
 * outputs to their devices, links and floor plans. They also pick defaults for colour temperature,
 * vibrancy, warm-dim curves and interfaces, and they add or remove presence-detection
 * associations. Most methods read the current project through Project.Fetch, CacheLoader or the
 * PreferenceManager singleton instead of taking it as an argument, so they expect a project to be
 * loaded. The only mutable shared state is the cached default vibrancy and the IsInTestMode flag.
 * The int.MinValue defaults returned here are the same values GetParameterValue turns into null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using MeasurementUnit = Belridor.Gulliver.Infrastructure.Utilities.MeasurementUnit;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A class that contains utility methods used within the domain object's code
    /// </summary>
    public static class DomainObjectUtilities
    {
        // named by 020 (GraphicalDomainObjectExtension: coverage radii in feet to the floor plan's inches)
        public const double FT_TO_IN_CONST = 12.0;

        #region "Member variables"

        /// <summary>
        /// The default value for vibrancy.
        /// </summary>
        private static byte? defaultVibrancy = null;

        /// <summary>
        /// Stores value for Quarter seconds.
        /// </summary>
        private const double QuarterSecondFactor = 4.0f;

        /// <summary>
        /// The fade time for goto load state
        /// </summary>
        public const ushort DefaultFadeTimeForGotoLoadStateCommand = 8;

        /// <summary>
        /// The delay time for goto load state
        /// </summary>
        public const ushort DefaultDelayTimeForGotoLoadStateCommand = 0;

        /// <summary>
        /// The max number of touch screen keypads per processor
        /// </summary>
        public const int MaxTouchScreenKeypadsPerProcessor = 5;

        /// <summary>
        /// Custom Oblania Fixture Length
        /// </summary>
        public const int CustomOblaniaFixtureLength = Int32.MaxValue;

        /// <summary>
        /// The zonable name string format
        /// </summary>
        public const string ZonableDisplayNameFormat = "{0} ({1})";

        /// <summary>
        /// The minimum id used for tweaker
        /// </summary>
        public const uint TweakerMinimumId = 1073741825;

        /// <summary>
        /// The maximum id used for tweaker
        /// </summary>
        private const uint TweakerMaximumId = 2147483647;
        #endregion

        #region "Properties"

        /// <summary>
        /// Gets the default color temperature value in Kelvin.
        /// </summary>
        /// <value>
        /// The default CCT value.
        /// </value>
        public static ushort DefaultCCT => (ushort)ColorModel.DefaultCCTValue;

        /// <summary>
        /// Gets the default vibrancy value.
        /// </summary>
        /// <value>
        /// The default vibrancy value.
        /// </value>
        public static byte DefaultVibrancy
        {
            // Computed lazily: the first read stores the result of
            // ColorConversion.GetVibrancyForOptimalCRIFromCCT for DefaultCCT in defaultVibrancy,
            // so the conversion runs once per process and later reads return the cached byte.
            get
            {
                if (!defaultVibrancy.HasValue)
                {
                    // Convert.ToByte throws OverflowException for a value outside 0..255. Because
                    // the field is assigned only after a successful conversion, a failure leaves
                    // it unset and the next read tries again.
                    defaultVibrancy = Convert.ToByte(ColorConversion.GetVibrancyForOptimalCRIFromCCT(DefaultCCT));
                }

                return defaultVibrancy.Value;
            }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// returns the number of lte modems required for the processor in the project
        /// </summary>
        /// <returns>the required number of modems for processor</returns>
        public static int RequiredNumberOfLTEModemsInProject()
        {
            Project project = Project.Fetch();
            // Counts processors inside enclosures whose EnclosureType passes IsAthenaProcessor.
            // Because of SelectMany over ObservableProcessors, an enclosure holding several
            // processors counts each one. Enclosures with a null EnclosureInfo are filtered out
            // before EnclosureType is read.
            int countOfProcessorKeypadsInProject = project.GetRootArea().GetAllEnclosures().Where(enclosure => enclosure.ModelInfo.EnclosureInfo != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAthenaProcessor()).SelectMany(enclosure => enclosure.ObservableProcessors).Count();
            // Existing modems are the enclosures under the root area whose model passes
            // IsLTEModem.
            int countOfExistingModems = project.GetRootArea().GetAllEnclosures().Count(enclosure => enclosure.ModelInfo.IsLTEModem());
            // Each started block of 16 processors needs one modem, less those already placed. For
            // example, 17 processors and 1 existing modem give ceil(17 / 16.0) - 1 = 2 - 1 = 1.
            // The result is not clamped: 0 processors with 2 modems returns -2, so a result of
            // zero or below means the existing modems already cover the count.
            int numberOfRequiredModemsInProject = (int)Math.Ceiling((countOfProcessorKeypadsInProject / 16.0)) - countOfExistingModems;

            return numberOfRequiredModemsInProject;
        }

        /// <summary>
        /// Returns the domain object corresponding to the object id and the object type.
        /// </summary>
        /// <param name="id">The id of the domain object</param>
        /// <param name="objectType">The object type of the domain object</param>
        /// <returns>The Domain object corresponding to the id</returns>
        public static DomainObjectBase GetDomainObject(uint id, ObjectType objectType)
        {
            // Stays null only in the cases that break out of the switch. The cases further down
            // return straight from the switch, which has the same effect.
            DomainObjectBase result = null;

            // Several ObjectType values map to one Fetch. For example, an id of type
            // PhantomButtons, BACnetPhantomButtons or PresetBasedFanController is looked up
            // through ControlStationDevice.Fetch. A new ObjectType has to be added to the right
            // group here, or it reaches the default case.
            switch (objectType)
            {
                case ObjectType.Area:
                    result = Area.Fetch(id);
                    break;

                case ObjectType.ControlStation:
                    result = ControlStation.Fetch(id);
                    break;

                case ObjectType.ControlStationDevice:
                case ObjectType.PhantomButtons:
                case ObjectType.BACnetPhantomButtons:
                case ObjectType.PCOCsPhantomButtons:
                case ObjectType.PresetBasedFanController:
                    result = ControlStationDevice.Fetch(id);
                    break;

                case ObjectType.EnclosureDevice:
                    result = EnclosureDevice.Fetch(id);
                    break;

                case ObjectType.ThirdPartyDevice:
                    // Third-party devices are looked up through FetchThirdPartyDevice rather than
                    // through the Fetch method the other cases use.
                    result = ThirdPartyDevice.FetchThirdPartyDevice(id);
                    break;

                case ObjectType.Zone:
                case ObjectType.MultiClassNTZone:
                case ObjectType.Motor17Zone:
                case ObjectType.ElevatedFloorZone:
                case ObjectType.LogicCapabilityTunableWhiteZone:
                case ObjectType.CircadianColorTuningZone:
                case ObjectType.LumaFlex2ZONE:
                case ObjectType.ShadeCouplerZone:
                    result = Zone.Fetch(id);
                    break;

                case ObjectType.TimeClock:
                    result = TimeClock.Fetch(id);
                    break;

                case ObjectType.ShadeGroup:
                    result = ShadeGroup.Fetch(id);
                    break;

                case ObjectType.Sequence:
                case ObjectType.QuickAccessPanelButton:
                    result = Sequence.Fetch(id);
                    break;

                case ObjectType.Variable:
                    result = Variable.Fetch(id);
                    break;

                case ObjectType.Processor:
                    return Processor.Fetch(id);

                case ObjectType.BACNetProperties:
                    return BACNetProperties.Fetch(id);

                case ObjectType.FixtureAssignment:
                    return FixtureAssignment.Fetch(id);

                case ObjectType.Sensor:
                case ObjectType.SpaceOccupancySensor:
                case ObjectType.WLPhantomOccupancySensor:
                    return Sensor.Fetch(id);

                case ObjectType.Project:
                    return Project.Fetch(id);

                case ObjectType.GraphicalSheetBase:
                    return GraphicalSheet.Fetch(id);

                case ObjectType.Fixture:
                    return Fixture.Fetch(id);

                case ObjectType.SwitchLeg:
                case ObjectType.VirtualSwitchLeg:
                case ObjectType.AreaAssignStandaloneSwitchLeg:
                case ObjectType.EcosystemDriverVirtualSwitchLeg:
                    return SwitchLeg.Fetch(id);

                case ObjectType.DeviceTemplate:
                    return DeviceTemplateReadOnly.Fetch(id);

                case ObjectType.LinkNode:
                case ObjectType.LEAPLinkNode:
                    return LinkNode.Fetch(id);

                case ObjectType.GreenPhyLinkNode:
                    return GreenPhyLinkNode.Fetch(id);

                case ObjectType.Enclosure:
                    return Enclosure.Fetch(id);

                case ObjectType.DeviceSwitchLeg:
                case ObjectType.DeviceSwitchLegBusiness:
                case ObjectType.EndDevicesDeviceSwitchLeg:
                case ObjectType.AreaAssignStandaloneSwitchLegController:
                case ObjectType.EcoSystemController:
                case ObjectType.BiDirectionalElv:
                case ObjectType.AreaAssignStandaloneIntegratedSwitch:
                    return SwitchLegController.Fetch(id);

                case ObjectType.ZoneControlUI:
                case ObjectType.LEAPZoneControlUI:
                case ObjectType.BACnetZoneControlUI:
                case ObjectType.EndDevicesZoneControlUI:
                    return ZoneControlUI.Fetch(id);

                // Contact closure inputs and the TLC connection map types are all looked up as
                // SensorConnection objects.
                case ObjectType.SensorConnection:
                case ObjectType.SensorConnectionBusiness:
                case ObjectType.SensorConnectionEnclosureDevice:
                case ObjectType.SensorConnectionControlStationDevice:
                case ObjectType.ContactClosureInputSensorConnection:
                case ObjectType.ContactClosureInputBusiness:
                case ObjectType.LEAPSensorConnection:
                case ObjectType.EndDevicesSensorConnection:
                case ObjectType.TLCIHConnectionMap:
                case ObjectType.TLCCTConnectionMap:
                case ObjectType.TLLegacyDimmingConnectionMap:
                    return SensorConnection.Fetch(id);

                case ObjectType.SensorGroup:
                    return SensorGroup.Fetch(id);

                case ObjectType.SceneController:
                    return SceneController.Fetch(id);

                case ObjectType.Preset:
                    return Preset.Fetch(id);

                case ObjectType.SmartLamp:
                    return SmartLamp.Fetch(id);

                case ObjectType.LinearSmartLamp:
                    return LinearSmartLamp.Fetch(id);

                case ObjectType.CompositeEmitter:
                    return CompositeEmitter.Fetch(id);

                case ObjectType.CompositeEmitterController:
                    return CompositeEmitterController.Fetch(id);

                case ObjectType.Emitter:
                    return Emitter.Fetch(id);

                case ObjectType.EmitterController:
                    return EmitterController.Fetch(id);

                case ObjectType.ColorSwatchTemplate:
                    return ColorSwatchTemplate.Fetch(id);

                case ObjectType.NaturalShow:
                    return NaturalShow.Fetch(id);

                case ObjectType.NaturalShowStep:
                    return NaturalShowStep.Fetch(id);

                case ObjectType.NaturalShowCurveGuide:
                    return NaturalShowCurveGuide.Fetch(id);

                case ObjectType.NaturalShowStepAssignment:
                    return NaturalShowStepAssignment.Fetch(id);

                case ObjectType.DeviceEmitterProperties:
                    return DeviceEmitterProperties.Fetch(id);

                case ObjectType.PowerOnState:
                    return PowerOnState.Fetch(id);

                case ObjectType.ProcessorSystem:
                    return ProcessorSystem.Fetch(id);

                case ObjectType.LineItem:
                    return LineItem.Fetch(id);

                case ObjectType.ProductConfigurationInformation:
                    return ProductConfigurationInformation.Fetch(id);

                default:
                    // Any ObjectType without a case throws a BelridorException that carries the
                    // type's name, instead of returning null. A caller therefore cannot use a null
                    // result to detect an unsupported type.
                    throw new BelridorException(I18NStringKey.ProjectReader_UnhandledObjectType, new object[] { objectType.ToString() });
            }

            return result;
        }

        /// <summary>
        /// Returns the domain object corresponding to the object id and the object type.
        /// </summary>
        /// <typeparam name="T">The Domain Object that needs to be returned.</typeparam>
        /// <param name="id">The id of the domain object</param>
        /// <param name="objectType">The object type of the domain object</param>
        /// <returns>The Domain object corresponding to the id</returns>
        public static T GetDomainObject<T>(uint id, ObjectType objectType) where T : class, IDomainObject
        {
            // Delegates to the non-generic overload and casts with as. A fetched object that is
            // not a T comes back as null instead of throwing, while an unhandled ObjectType still
            // throws from the inner call.
            return GetDomainObject(id, objectType) as T;
        }

        /// <summary>
        /// Updates the cross floor reference notes for the graphical domain objects.
        /// </summary>
        /// <param name="graphicalDomainObjects">The graphical domain objects</param>
        public static void UpdateCrossFloorReferenceNoteFor(IEnumerable<GraphicalDomainObjectBase> graphicalDomainObjects)
        {
            // Distinct drops repeated references first, so an object that appears several times in
            // the input gets AddOrRemoveReferenceNote called only once.
            foreach (GraphicalDomainObjectBase graphicalDomainObject in graphicalDomainObjects.Distinct())
            {
                graphicalDomainObject.AddOrRemoveReferenceNote();
            }
        }
        

        /// <summary>
        /// Gets the graphical assignment object of the link node.
        /// </summary>
        /// <param name="connectableObject">The <see cref="LinkNode"/> object.</param>
        /// <returns>The graphical assignment object or null.</returns>
        public static GraphicalDomainObjectBase GetGraphicalObject(this IConnectable connectableObject)
        {
            // The connectable's own graphical assignment always wins; the fallback below runs only
            // when that assignment is null.
            GraphicalDomainObjectBase associatedGraphicalObject = connectableObject.GetAssignedGraphicalObject();

            if (associatedGraphicalObject == null)
            {
                // Only a LinkNode whose BelridorParent is an EnclosureDevice passing
                // IsWirelessShadeDevice falls back to that device's
                // DefaultAssignedGraphicalObject. Any other connectable without an assignment
                // returns null.
                LinkNode linkNode = connectableObject as LinkNode;
                if (linkNode != null)
                {
                    EnclosureDevice device = linkNode.BelridorParent as EnclosureDevice;
                    if (device != null && device.IsWirelessShadeDevice())
                    {
                        associatedGraphicalObject = device.DefaultAssignedGraphicalObject;
                    }
                }
            }

            return associatedGraphicalObject;
        }

        /// <summary>
        /// Utility method to get the Device corresponding to the DomainObject.
        /// </summary>
        /// <param name="connectable">The connectable object</param>
        /// <returns>the underneath device object</returns>
        public static DomainDeviceBase GetDeviceFromConnectable(this IConnectable connectable)
        {
            // Resolves link nodes and sensors to their parent device, and returns a connectable
            // that is itself a DomainDeviceBase unchanged. GetUnderneathDomainObject sets the
            // order of the checks.
            return GetUnderneathDomainObject<DomainDeviceBase>(connectable);
        }

        /// <summary>
        /// Utility method to get the desired type of DomainObject associated with the Connectable objects.
        /// </summary>
        /// <typeparam name="T">The DomainObject type</typeparam>
        /// <param name="connectable">The connectable whose underlying DomainObject needs to be found.</param>
        /// <returns>The underlying domainObject</returns>
        public static T GetUnderneathDomainObject<T>(this IConnectable connectable) where T : ProjectDomainObjectBase
        {
            // Stays null when the connectable matches none of the branches, when it is null, or
            // when the object found is not a T.
            T result = null;

            // PegasusLinkNode is tested before LinkNode. Both branches return the node's
            // BelridorParent cast with as, so a parent of another type yields null rather than an
            // exception.
            if (connectable is PegasusLinkNode pegasusLinkNode)
            {
                result = pegasusLinkNode.BelridorParent as T;
            }
            else if (connectable is LinkNode linkNode)
            {
                result = linkNode.BelridorParent as T;
            }
            else if (connectable is DomainDeviceBase)
            {
                result = connectable as T;
            }
            else if (connectable is Sensor sensor && sensor.BelridorParent is DomainDeviceBase)
            {
                // A sensor resolves to its parent only when that parent is a DomainDeviceBase. A
                // sensor under any other parent falls through and the method returns null.
                result = sensor.BelridorParent as T;
            }
            return result;
        }
        
        /// <summary>
        /// Determines whether [is device in werehouese area] [the specified device].
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// [true] if [is device in werehouese area] [the specified device]; otherwise, [false].
        /// </returns>
        public static bool IsDeviceInWerehoueseArea(this DomainDeviceBase device)
        {
            // The nearest Area ancestor decides the answer. A device with no Area ancestor is
            // reported as not being in the warehouse area.
            Area parentArea = device.GetAncestorObject(ObjectType.Area) as Area;
            return parentArea != null && parentArea.IsWarehouseArea;
        }

        /// <summary>
        /// Determines whether [is point within target area] [the specified target area].
        /// </summary>
        /// <param name="targetArea">The target area.</param>
        /// <param name="pointData">The point data.</param>
        /// <param name="parentSheet">The parent sheet.</param>
        /// <returns>
        ///   <c>true</c> if [is point within target area] [the specified target area]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsPointWithinTargetArea(Area targetArea, SinglePointData pointData, GraphicalSheet parentSheet)
        {
            // Takes the first GraphicalArea on the sheet, in the order GetGraphicalDomainObjects
            // yields them, whose drawn shape contains the point. When areas overlap, only that
            // first hit is compared with the target.
            GraphicalArea parentArea = parentSheet.GetGraphicalDomainObjects().OfType<GraphicalArea>().FirstOrDefault(gArea => gArea.DrawingData.IsPointWithinShape(pointData.Point));
            if (parentArea == null)
            {
                // A point outside every drawn area counts as inside the target only when the
                // target is the warehouse area, so a point on blank canvas matches the warehouse
                // area and nothing else.
                return targetArea.IsWarehouseArea;
            }

            return parentArea.AssociatedDomainObject.Equals(targetArea);
        }

        /// <summary>
        /// Gets the Link from the connection object.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>The underlying link</returns>
        public static Link GetLinkFromConnection(this IConnection connection)
        {
            // A connection that is already a Link is returned as it is.
            Link currentLink = connection as Link;
            if (currentLink == null && connection is PowerSupplyOutput)
            {
                // For a PowerSupplyOutput, the link is found by climbing from its power-supply
                // TLink to the nearest ancestor of ObjectType.TLink and casting that to Link. Any
                // other connection type, or an output with no TLink, yields null.
                TLink tlink = ((PowerSupplyOutput)connection).GetPowerSupplyTLink();
                if (tlink != null)
                {
                    currentLink = tlink.GetAncestorObject(ObjectType.TLink) as Link;
                }
            }

            return currentLink;
        }

        /// <summary>
        /// Utility method to get the QS Panel component name from the QS Panel solution
        /// </summary>
        /// <param name="modelInfo">The model</param>
        /// <param name="qsPanelSolution">The qs Panel Solution</param>
        /// <returns>Returns the component name</returns>
        public static string GetQSPanelComponentName(this ModelInfo modelInfo, QSPanelSolution qsPanelSolution)
        {
            // Returns an empty string, not null, when either argument is null or when no position
            // type lists the model.
            string componentName = string.Empty;

            if (modelInfo != null && qsPanelSolution != null)
            {
                // Distinct removes repeated position-type entries, and ToList copies them before
                // the loop. The first position type whose compatible models include modelInfo
                // (compared with ==) supplies the Description, and break stops the search there,
                // so later matches are ignored.
                foreach (QSPanelPositionTypeInfo qsPanelPositionTypeInfo in qsPanelSolution.QSPanelPositionTypeInfos.Distinct().ToList())
                {
                    if (qsPanelPositionTypeInfo.CompatibleModelInfo != null && qsPanelPositionTypeInfo.CompatibleModelInfo.Count > 0)
                    {
                        PanelPositionTypeCompatibleModelInfo component = qsPanelPositionTypeInfo.CompatibleModelInfo.FirstOrDefault(compatible => compatible.ModelInfo == modelInfo);

                        if (component != null)
                        {
                            componentName = component.Description;
                            break;
                        }
                    }
                }
            }

            return componentName;
        }

        /// <summary>
        /// Gets the qs panel component.
        /// </summary>
        /// <param name="modelInfo">The model information.</param>
        /// <param name="qsPanelSolution">The qs panel solution.</param>
        public static PanelPositionTypeCompatibleModelInfo GetQSPanelComponent(ModelInfo modelInfo, QSPanelSolution qsPanelSolution)
        {
            // Runs the same search as GetQSPanelComponentName but returns the whole
            // PanelPositionTypeCompatibleModelInfo. It returns null when nothing matches or when
            // an argument is null.
            PanelPositionTypeCompatibleModelInfo component = null;

            if (modelInfo != null && qsPanelSolution != null)
            {
                foreach (QSPanelPositionTypeInfo qsPanelPositionTypeInfo in qsPanelSolution.QSPanelPositionTypeInfos.Distinct())
                {
                    if (qsPanelPositionTypeInfo.CompatibleModelInfo != null && qsPanelPositionTypeInfo.CompatibleModelInfo.Count > 0)
                    {
                        // component is overwritten for each position type checked, so after the
                        // loop it holds either the first match or null.
                        component = qsPanelPositionTypeInfo.CompatibleModelInfo.FirstOrDefault(compatible => compatible.ModelInfo == modelInfo);

                        if (component != null)
                        {
                            break;
                        }
                    }
                }
            }

            return component;
        }

        /// <summary>
        /// Determines whether two collections, list1 and list2, are equal, i.e., contain the same elements
        /// in any order.
        /// </summary>
        /// <typeparam name="T">type of the objects within the list</typeparam>
        /// <param name="list1">list 1 whose elements will be compared against list 2 elements</param>
        /// <param name="list2">list 2 whose elements will be compared against list 1 elements</param>
        /// <returns>true if all the elements of the list passed are present in only one list; otherwise false</returns>
        public static bool CollectionEquals<T>(this IEnumerable<T> list1, IEnumerable<T> list2)
        {
            // Counts occurrences instead of using sets, so duplicates matter and the collections
            // are compared as multisets. The Dictionary uses T's default equality, and a null
            // element makes the key lookup throw ArgumentNullException.
            var countInEachList = new Dictionary<T, int>();

            foreach (T item in list1)
            {
                if (countInEachList.ContainsKey(item))
                {
                    countInEachList[item]++;
                }
                else
                {
                    countInEachList.Add(item, 1);
                }
            }

            // Each element of list2 uses up one count. An element never seen in list1 ends the
            // comparison at once with false.
            foreach (T item in list2)
            {
                if (countInEachList.ContainsKey(item))
                {
                    countInEachList[item]--;
                }
                else
                {
                    return false;
                }
            }

            // A count left nonzero means the two collections hold an element a different number of
            // times. For example, {a,a,b} against {b,a,a} leaves a:0 and b:0 and returns true.
            // {a,a} against {a} leaves a:1, and {a} against {a,a} leaves a:-1; both return false.
            // Two empty inputs return true.
            return countInEachList.Values.All(c => c == 0);
        }

        /// <summary>
        /// gives devices on link and SEShade after source in the link
        /// </summary>
        /// <param name="domainDevice">The domain device.</param>
        /// <returns>all the child and shade devices after the givn device</returns>
        public static IEnumerable<int> GetLinkOrderOfDeviceAndShadesAfterDevice(this DomainDeviceBase domainDevice)
        {
            // The list is nullable because GetLinkOrder may give null for the device or for a
            // following shade. Those entries are kept here and filtered out at the end.
            List<int?> linkOrder = new List<int?>();
            linkOrder.Add(domainDevice.GetLinkOrder());

            // Without a TLinkNode for the device, only the device's own link order is returned.
            TLinkNode tLinkNode = TLinkNode.GetTLinkNodeOfDevice(domainDevice, null);
            if (tLinkNode != null)
            {
                TLink parentTLink = tLinkNode.BelridorParent as TLink;
                // Adds the link order of each shade device that comes right after this node on the
                // same TLink, as found by GetSuccedingShadeTlinkNodes.
                linkOrder.AddRange(GetSuccedingShadeTlinkNodes(tLinkNode, parentTLink).Select(childNode => childNode.GetAssociatedDevice().GetLinkOrder()));
            }
            // OfType<int> skips null link orders, so [5, null, 7] becomes [5, 7]. A device with no
            // link order and no following shades gives an empty sequence.
            return linkOrder.OfType<int>();
        }

        /// <summary>
        /// Gives the sort order of the Device and all the shades attached after.
        /// </summary>
        /// <param name="tLinkNode">nodes to get sort order for</param>
        /// <returns>
        /// A collection of sort orders.
        /// </returns>
        public static IEnumerable<int> GetSortOrderOfDeviceAndShadesAfterDevice(this TLinkNode tLinkNode)
        {
            // Returns an empty list for a null node. Otherwise the node's own SortOrder comes
            // first, followed by the SortOrder of each shade node after it.
            var listOfSortOrder = new List<int>();
            if (tLinkNode != null)
            {
                TLink parentTLink = tLinkNode.BelridorParent as TLink;
                listOfSortOrder.Add(tLinkNode.SortOrder);
                listOfSortOrder.AddRange(GetSuccedingShadeTlinkNodes(tLinkNode, parentTLink).Select(childNode => childNode.SortOrder));
            }
            return listOfSortOrder;
        }

        /// <summary>
        /// Gets the shade switchleg window width validation warning string key.
        /// </summary>
        /// <param name="windowWidth">The window width.</param>
        /// <returns>I18N string key for the warning.</returns>
        public static I18NStringKey GetShadeSwitchlegWindowWidthValidationWarningStringKey(double windowWidth)
        {
            I18NStringKey validationWarningStringKey = null;
            // Widths from 13 to 240 inclusive are accepted and produce a null key; 12.9 or 240.5
            // produce a warning key. The bounds are fixed and do not change with the measurement
            // unit; only the choice of warning string does.
            if (windowWidth < 13 || windowWidth > 240)
            {
                // The user's MeasurementUnit preference only picks which key is returned: US
                // selects the _IN variant, and any other unit selects the plain one. The cast
                // expects the stored preference value to be a MeasurementUnit.
                object lengthUnit = Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.MeasurementUnit, PreferenceTypes.Users);
                if (((MeasurementUnit)lengthUnit) == MeasurementUnit.US)
                {
                    validationWarningStringKey = I18NStringKey.UniqueShade_WindowWidthValidationWarning_IN;
                }
                else
                {
                    validationWarningStringKey = I18NStringKey.UniqueShade_WindowWidthValidationWarning;
                }
            }

            return validationWarningStringKey;
        }

        /// <summary>
        /// The result is a lazy query, so it runs each time it is enumerated and sees the TLink's
        /// children as they are at that moment.
        /// </summary>
        private static IEnumerable<TLinkNode> GetSuccedingShadeTlinkNodes(TLinkNode tLinkNode, TLink tlink)
        {
            // Keeps the child nodes with a larger SortOrder than the given node. TakeWhile then
            // stops at the first one whose device is missing or is not a shade enclosure device,
            // so only the unbroken run of shades is returned. For example, children enumerated
            // with sort orders 1 (given), 2 shade, 3 shade, 4 non-shade, 5 shade yield 2 and 3.
            // The result therefore depends on ObservableChildTLinkNodes enumerating in SortOrder.
            return tlink.ObservableChildTLinkNodes.Where(childNode => childNode.SortOrder > tLinkNode.SortOrder).
                TakeWhile(childNode =>
                {
                    DomainDeviceBase associatedDevice = childNode.GetAssociatedDevice();
                    return associatedDevice != null && associatedDevice.IsShadeEnclosureDevice();
                });
        }

        /// <summary>
        /// Gets the switchleg controller.
        /// </summary>
        /// <param name="swl">The SWL.</param>
        private static SwitchLegController GetSwitchlegController(SwitchLeg swl)
        {
            // A switch leg whose zone has a locally assigned ZoneControlUI is driven through that
            // UI's switch-leg controller. Otherwise the controller the switch leg itself is
            // assigned to is used.
            if (swl.AssociatedZone != null && swl.AssociatedZone.LocallyAssignedZoneControlUI != null)
            {
                return swl.AssociatedZone.LocallyAssignedZoneControlUI.AssociatedSwitchLegController;
            }

            return swl.SwitchLegControllerAssignedTo;
        }

        /// <summary>
        /// Gets the maximum number of panels in shade.
        /// </summary>
        /// <param name="shadeFixture">The shade fixture.</param>
        public static int GetMaxNumberOfPanelsInShade(this ShadeFixture shadeFixture)
        {
            // The limit is six for a null fixture and for fixtures that support shade couplers. A
            // fixture without coupler support is limited to one panel.
            int maxNumberOfPanelsInaShade = 6;
            if (shadeFixture != null && !shadeFixture.IsShadeCouplerSupported)
            {
                maxNumberOfPanelsInaShade = 1;
            }

            return maxNumberOfPanelsInaShade;
        }

        /// <summary>
        /// Gets all connections floor plan mapping.
        /// </summary>
        /// <param name="linkConnection">The link connection.</param>
        /// <param name="device">The device to filter the child devices. If not passed, computed the mapping for all devices on link.</param>
        public static Dictionary<IConnection, List<GraphicalSheet>> GetAllConnectionsFloorPlanMapping(this Link linkConnection, DomainDeviceBase device = null)
        {
            // The link itself is always a key, even when no device on it has a floor. A null link
            // returns an empty dictionary with no keys.
            Dictionary<IConnection, List<GraphicalSheet>> connectionFloorPlanMapping = new Dictionary<IConnection, List<GraphicalSheet>>();
            List<ILinkAssignable> devicesOnLink = null;
            if (linkConnection == null)
            {
                return connectionFloorPlanMapping;
            }

            // When a device is given, only its descendants on the link are mapped, with true
            // passed through to GetDescendantDevicesOnLink. Without a device, every device on the
            // link is mapped.
            if (device != null)
            {
                devicesOnLink = linkConnection.GetDescendantDevicesOnLink(device, true).ToList();
            }
            else
            {
                devicesOnLink = linkConnection.DevicesOnLink.ToList();
            }

            // Floors are collected per connection key with a Contains check, so each
            // GraphicalSheet appears at most once per key, in first-seen order.
            connectionFloorPlanMapping[linkConnection] = new List<GraphicalSheet>();
            ILinkAssignable linkAssignableDevice = null;

            for (int i = 0; i < devicesOnLink.Count; i++)
            {
                linkAssignableDevice = devicesOnLink[i];
                // A device adds the DefaultParentFloor of its DefaultAssignedGraphicalObject.
                // Devices with no graphical object or no floor are skipped without error.
                if (linkAssignableDevice.DefaultAssignedGraphicalObject != null && linkAssignableDevice.DefaultAssignedGraphicalObject.DefaultParentFloor != null
                    && !connectionFloorPlanMapping[linkConnection].Contains(linkAssignableDevice.DefaultAssignedGraphicalObject.DefaultParentFloor))
                {
                    connectionFloorPlanMapping[linkConnection].Add(linkAssignableDevice.DefaultAssignedGraphicalObject.DefaultParentFloor);
                }

                DomainDeviceBase deviceOnLink = linkAssignableDevice as DomainDeviceBase;
                if (deviceOnLink != null)
                {
                    foreach (PowerSupplyOutput powerOutput in deviceOnLink.ObservablePowerSupplyOutputs)
                    {
                        // A shade power-supply output that feeds at least one device gets its own
                        // key, holding the floors of the devices it powers. This keeps those
                        // floors apart from the link's own list.
                        if (powerOutput.IsShadePowerSupplyOutput && powerOutput.ObservableAssignedPowerDrawnDevices.Count > 0)
                        {
                            connectionFloorPlanMapping[powerOutput] = new List<GraphicalSheet>();

                            foreach (DomainDeviceBase device1 in powerOutput.ObservableAssignedPowerDrawnDevices)
                            {
                                if (device1.DefaultAssignedGraphicalObject != null && device1.DefaultAssignedGraphicalObject.DefaultParentFloor != null
                                    && !connectionFloorPlanMapping[powerOutput].Contains(device1.DefaultAssignedGraphicalObject.DefaultParentFloor))
                                {
                                    connectionFloorPlanMapping[powerOutput].Add(device1.DefaultAssignedGraphicalObject.DefaultParentFloor);
                                }

                                i++;
                            }
                        }
                    }
                }
            }

            return connectionFloorPlanMapping;
        }

        /// <summary>
        /// determines whether [is sensor fire alarm interface] [the specified sensor].
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <returns>
        /// [true] if [is sensor fire alarm interface] [the specified sensor]; otherwise, [false].
        /// </returns>
        public static bool IsSensorFireAlarmInterface(this Sensor sensor)
        {
            bool result = false;
            // The sensor type is checked first. A sensor that is not of the FireAlarmInterface
            // type is never treated as a fire alarm interface, whatever its own flag or the
            // project preference says.
            if (sensor.SensorInfo.SensorTypes != SensorTypes.FireAlarmInterface)
            {
                result = false;        //if the sensor types doesnot matches then it cannot be OHxx or FireAlarm
            }
            else if (sensor.IsFireAlarmInterface.HasValue)
            {
                //Specific type of OHxx exists, hence can be used instead of Fire Alarm Preferences
                result = sensor.IsFireAlarmInterface.Value;
            }
            else
            {
                // The project-wide preference decides only when the sensor leaves
                // IsFireAlarmInterface unset. An unset preference counts as false.
                bool? activateFireAlarmPanelPreference = Project.Fetch().IsFireAlarmInterfacePreferenceValue;
                result = ((activateFireAlarmPanelPreference.HasValue) && (activateFireAlarmPanelPreference.Value));
            }

            return result;
        }

        /// <summary>
        /// determines whether [shade type can be mixed] [the specified shade fixture].
        /// </summary>
        /// <param name="shadeFixture">The shade fixture.</param>
        /// <param name="otherShadeType">Type of the other shade.</param>
        /// <returns>
        /// [true] if [shade type can be mixed] [the specified shade fixture]; otherwise, [false].
        /// </returns>
        public static bool CanShadeTypeBeMixed(ShadeFixture shadeFixture, ShadeType otherShadeType)
        {
            // Manual shades can be mixed with any shade type, so the shade-type rule is consulted
            // only for other communication types.
            return (shadeFixture.ShadeCommunicationType.IsManualShade() || shadeFixture.ShadeType.CanShadeTypeBeMixed(otherShadeType));
        }

        /// <summary>
        /// This method ask for confirmation (with a delegate) and then if the confirmation is true 
        /// updates the devices interface
        /// </summary>
        /// <param name="newInterface">The new interface.</param>
        /// <param name="swl">The SWL.</param>
        /// <param name="del">The confirmation delegate.</param>
        public static void UpdateInterface(ModelInfo newInterface, SwitchLeg swl, Func<ModelInfo, SwitchLegController, bool> del = null)
        {
            // Has three paths. A ballast interface is stored on the switch leg or routed through
            // the zone's communications master device. Any other interface goes through the
            // optional confirmation. A null interface clears the load interface. Every path except
            // a declined confirmation ends by rebuilding the graphical connections below.
            Zone associatedZone = swl.AssociatedZone;
            if (newInterface != null)
            {
                if (newInterface.EnclosureDeviceInfo != null && newInterface.EnclosureDeviceInfo.InterfaceTypeForEnclosure.IsBallastInterface())
                {
                    // A zone with a local ZoneControlUI and an address on the link is updated
                    // through the communications master device of the zonable controller.
                    // Otherwise the interface is only stored in the switch leg's BallastInterface.
                    if (associatedZone != null && associatedZone.LocallyAssignedZoneControlUI != null && associatedZone.AddressOnLink != null)
                    {
                        swl.ZonableControllerAssignedTo.CommunicationsMasterDevice.UpdateBallastInterfaceForDevice(associatedZone, newInterface);
                    }
                    else
                    {
                        swl.BallastInterface = newInterface;
                    }
                }
                else
                {
                    // The controller is resolved before asking for confirmation, so the delegate
                    // receives the controller that would change. A null delegate means no
                    // confirmation is needed.
                    SwitchLegController controller = GetSwitchlegController(swl);
                    if (del == null || del(newInterface, controller))
                    {
                        DomainDeviceBase device = controller.BelridorParent as DomainDeviceBase;
                        // Without a power booster model the chain count is 1; with one, the
                        // controller's PowerBoosterChainCount is passed on.
                        int chainValue = controller.PowerBoosterModelInfo == null ? 1 : controller.PowerBoosterChainCount;
                        device.UpdateLoadInterfaceForDevice(controller.OutputNumber, device.GetDeviceForLoadInterfaceSolution(newInterface), newInterface, chainValue);

                        // After the load interface changes, a device inside an Enclosure makes
                        // that enclosure recompute its power panel model solution. A device with
                        // any other parent skips this step.
                        Enclosure enclosure = device.BelridorParent as Enclosure;
                        if (enclosure != null)
                        {
                            enclosure.UpdatePowerPanelModelSolutionOnTVMModuleCountChange();
                        }
                    }
                    else
                    {
                        // A declined confirmation returns before the graphics below are rebuilt,
                        // leaving the switch leg and its drawings unchanged.
                        return;
                    }
                }
            }
            else
            {
                // A null interface clears the load interface with chain count 0. It goes through
                // the control station that owns the zone's local ZoneControlUI when there is one,
                // and otherwise through the EnclosureDevice parent of the zonable controller.
                if (associatedZone != null && associatedZone.LocallyAssignedZoneControlUI != null)
                {
                    ZoneControlUI zoneControlUI = associatedZone.LocallyAssignedZoneControlUI;
                    // The direct cast requires the ZoneControlUI's parent to be a
                    // ControlStationDevice; any other parent throws InvalidCastException.
                    ControlStationDevice cs = (ControlStationDevice)zoneControlUI.BelridorParent;
                    cs.UpdateLoadInterfaceForDevice(zoneControlUI.AssociatedSwitchLegController.OutputNumber, cs.ModelInfo, null, 0);
                }
                else
                {
                    EnclosureDevice device = swl.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice;
                    device.UpdateLoadInterfaceForDevice(swl.SwitchLegControllerAssignedTo.OutputNumber, device.GetDeviceForLoadInterfaceSolution(null), null, 0);
                }
            }

            // Both queries are built from GetAssignedGraphicalObjects and run lazily when
            // enumerated below. They therefore see the state after the interface change.
            IEnumerable<GraphicalFixtureAssignment> gFixtureAssignments = swl.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>();
            IEnumerable<GraphicalSwitchLegGroup> allGraphicalSWLGrps = swl.GetAssignedGraphicalObjects().OfType<GraphicalSwitchLegGroup>();

            // Only the fixture assignment whose drawing data marks it as the connection
            // representative rebuilds its connections, whereas every switch-leg group drawing is
            // rebuilt.
            GraphicalFixtureAssignment graphicalRepresentive = gFixtureAssignments.FirstOrDefault(gFA => ((SinglePointData)gFA.GetDrawingData()).IsConnectionRepresentative);
            if (graphicalRepresentive != null)
            {
                graphicalRepresentive.RecreateConnections();
            }

            foreach (GraphicalSwitchLegGroup graphicalSWLGrp in allGraphicalSWLGrps)
            {
                graphicalSWLGrp.RecreateConnections();
            }
        }

        /// <summary>
        /// Determines whether [is elcd visible for] [the specified switchleg].
        /// </summary>
        /// <param name="switchLeg">The switchleg.</param>
        /// <returns>
        /// [true] if [is elcd visible for] [the specified switchleg]; otherwise, [false].
        /// </returns>
        public static bool IsELCDVisibleFor(SwitchLeg switchLeg)
        {
            // No ELCD model means the ELCD is not visible. A non-EcoSystem load with an ELCD model
            // is always visible.
            if (switchLeg.ELCDModelInfo != null)
            {
                if (switchLeg.LoadType.IsEcoSystem())
                {
                    // Among EcoSystem loads on the same ballast link, only the first switch leg in
                    // GetAssignedSwitchLegsOnLink order that is EcoSystem and has an ELCD shows
                    // it. For example, with legs A and B both qualifying in that order, A returns
                    // true and B returns false. A leg with no ballast link returns false.
                    return switchLeg.AssociatedBallastLink != null && switchLeg.AssociatedBallastLink.GetAssignedSwitchLegsOnLink(true)
                        .FirstOrDefault(swl => swl.LoadType.IsEcoSystem() && swl.ELCDModelInfo != null) == switchLeg;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets or sets a value whether the application is running in test mode or not.
        /// </summary>
        public static bool IsInTestMode { get; set; }

        /// <summary>
        /// Gets the serial number from the byte array.
        /// </summary>
        /// <param name="serialNumBytes">The serial number bytes.</param>
        /// <returns>Parsed Serial number from byte array.</returns>
        public static string GetSerialNumberFromByteArray(byte[] serialNumBytes)
        {
            // Serial number is being sent Little Endian. So, it should be reversed before converting to UInt value.
            // We need to revert it back to original order. Hence reverse it again.
            if (BitConverter.IsLittleEndian)
            {
                // Reverses the caller's array in place. The second Reverse below puts the original
                // order back before returning.
                Array.Reverse(serialNumBytes);
            }

            // BitConverter.ToUInt32 reads the first four bytes, and X formats the value as
            // uppercase hex without leading zeros. For example, bytes {00, 1A, 2B, 3C} on a
            // little-endian machine reverse to {3C, 2B, 1A, 00}, are read as 0x001A2B3C, and
            // format as 1A2B3C. An array shorter than four bytes makes ToUInt32 throw
            // ArgumentException.
            string serialNumber = string.Format("{0:X}", BitConverter.ToUInt32(serialNumBytes, 0));
            // Pads with leading zeros to eight characters, so 1A2B3C becomes 001A2B3C. A value
            // that needs all eight hex digits is left as it is.
            while (serialNumber.Length < 8)
            {
                // This is to make sure that device serial number is always 8 character long.
                // This is same as what the CACULA gives. This is for project compatability between ipaqdbe and Gulliver.
                serialNumber = "0" + serialNumber;
            }

            if (BitConverter.IsLittleEndian)
            {
                // Restores the caller's byte order, so after a successful call the array looks
                // unchanged.
                Array.Reverse(serialNumBytes);
            }

            return serialNumber;
        }

        /// <summary>
        /// Gets unix timestamp from a dateTime.
        /// </summary>
        /// <param name="dateTime">Date time to convert.</param>
        /// <returns>Unix time.</returns>
        public static uint GetTimestamp(DateTime dateTime)
        {
            var unixTimestamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Whole seconds since the 1970 UTC epoch; the cast to uint drops any fraction, so
            // 1970-01-01 00:01:30.9 gives 90.
            return (uint)dateTime.Subtract(unixTimestamp).TotalSeconds;
        }

        /// <summary>
        /// Gets the system date time in string from unix time
        /// </summary>
        /// <param name="timestamp">Unix timestamp to convert.</param>
        /// <returns>System date time.</returns>
        public static string GetDateTime(uint timestamp)
        {
            var unixTimestamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Works in the opposite direction to GetTimestamp: adds the seconds to the UTC epoch,
            // converts to local time, then formats with the current culture's month abbreviation.
            // For example, 90 is 01-Jan-1970 00:01:30 in UTC before the local offset is applied.
            DateTime systemDateTime = unixTimestamp.AddSeconds(timestamp);
            systemDateTime = systemDateTime.ToLocalTime();
            return systemDateTime.ToString("dd-MMM-yyyy HH:mm:ss");
        }

        /// <summary>
        /// Raises the property changed for all areas.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public static void RaisePropertyChangedForAllAreas(string propertyName)
        {
            // Raises the change synchronously on the calling thread, for every area that
            // GetAllChildAreas(false) returns under the current project's root area.
            foreach (Area childArea in Project.Fetch().GetRootArea().GetAllChildAreas(false))
            {
                childArea.RaisePropertyChange(propertyName);
            }
        }

        /// <summary>
        /// Gets the name of the current system.
        /// </summary>
        /// <value>The name of the current system.</value>
        public static string CurrentSystemName
        {
            get
            {
                List<string> systemNames = new List<string>();
                // Each processor family found in the project adds its localized product-line name,
                // in this fixed order. With two families the result is the two strings joined by a
                // slash, for example the ProductLine_Maestro string, then /, then the
                // ProductLine_Quantum string.
                if (QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor)
                {
                    systemNames.Add(VisualIdManager.GetManager().GetString(I18NStringKey.ProductLine_Maestro));
                }

                if (QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor)
                {
                    systemNames.Add(VisualIdManager.GetManager().GetString(I18NStringKey.ProductLine_Quantum));
                }

                if (QuantumLicenseManager.Instance.IsProjectContainsMyRoomProcessor)
                {
                    systemNames.Add(VisualIdManager.GetManager().GetString(I18NStringKey.Product_Myroom));
                }

                // A project with none of these processors still reports the ProductLine_Maestro
                // string rather than an empty join.
                if (systemNames.Count <= 0)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.ProductLine_Maestro);
                }

                return string.Join("/", systemNames);
            }
        }

        /// <summary>
        /// Runs the action asynchronously on the current dispatcher.
        /// </summary>
        /// <param name="action">The action to run.</param>
        /// <param name="priority">The dispatcher priority.</param>
        /// <returns>The queued dispatcher operation.</returns>
        private static DispatcherOperation RunOnUIThreadAsync(Action action, DispatcherPriority priority)
        {
            // Dispatcher.CurrentDispatcher is the dispatcher of the calling thread (WPF creates
            // one if the thread has none), so the action is queued there and runs only if that
            // thread processes its dispatcher queue. BeginInvoke returns at once with the pending
            // operation.
            return Dispatcher.CurrentDispatcher.BeginInvoke(action, priority);
        }

        /// <summary>
        /// Raises the property changed event for all areas asynchronously.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="dispatcherPriority">The dispatcher priority.</param>
        public static void RaisePropertyChangedEventForAllAreasAsync(string propertyName, DispatcherPriority dispatcherPriority = DispatcherPriority.Render)
        {
            // Returns immediately and discards the operation. The areas are enumerated and
            // notified later, when the dispatcher reaches this item (Render priority by default),
            // so they reflect the project at that time.
            RunOnUIThreadAsync(() => RaisePropertyChangedForAllAreas(propertyName), dispatcherPriority);
        }

        /// <summary>
        /// Gets the floor scale factor.
        /// </summary>
        /// <param name="parentFloorPlan">The parent floor plan.</param>
        /// <returns>canvas pixels per in GC4 scaling</returns>
        public static double GetFloorScaleFactor(this GraphicalSheet parentFloorPlan)
        {
            // Falls back to 1 when there is no floor plan or the floor plan has no image.
            double scaleFactor = 1;

            if (parentFloorPlan != null)
            {
                // Only the first FloorPlanImage on the sheet sets the scale; any further images
                // are ignored.
                FloorPlanImage floorPlanImage = parentFloorPlan.ObservableFloorPlanImages.FirstOrDefault();
                if (floorPlanImage != null)
                {
                    // Each side of the ratio falls back on its own to its user preference when the
                    // image has no stored value.
                    double canvasFactorInMetric = floorPlanImage.ScaleCanvasValue.HasValue ? floorPlanImage.ScaleCanvasValue.Value : Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.FloorScaleUnitMillimeters, PreferenceTypes.Users));
                    double physicalFactorInMetric = floorPlanImage.ScalePhysicalValue.HasValue ? floorPlanImage.ScalePhysicalValue.Value : Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.FloorScaleUnitMillimeter, PreferenceTypes.Users));

                    // For example, a canvas value of 10 and a physical value of 100 give (10 /
                    // 100) * 96 = 9.6. A physical value of zero gives Infinity (or NaN if the
                    // canvas value is also zero) through double division rather than an exception.
                    scaleFactor = (canvasFactorInMetric / physicalFactorInMetric) * 96;
                }
            }

            return scaleFactor;
        }

        /// <summary>
        /// Determines whether [has activated CCX device assigned] [the specified enclosure].
        /// </summary>
        /// <param name="enclosure">The enclosure.</param>
        /// <returns>True if a clear connect device assigned</returns>
        public static bool HasActivatedCcxDeviceAssigned(this Enclosure enclosure)
        {
            bool hasCcxDeviceAssigned = false;
            // Only a processor enclosure whose type passes IsClearConnectTypeXHub is examined; any
            // other enclosure returns false.
            if (enclosure.IsProcessor && enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsClearConnectTypeXHub())
            {
                List<SmartLampBase> allLampsAssigned = new List<SmartLampBase>();
                // Lazy query over the enclosure devices' PegasusLinkNodes that are assigned to a
                // link. It is enumerated once for lamps, and again for devices only if no lamp is
                // verified.
                var linkNodes = enclosure.GetEnclosureDevices().SelectMany(ed => ed.GetLinkNodes().Where(linkNode => linkNode.LinkAssignedTo != null).OfType<PegasusLinkNode>());
                // Collects the parent of every link node on those links, meaning every object
                // sharing a link with the processor, then keeps the smart lamps.
                allLampsAssigned.AddRange(linkNodes.SelectMany(linknode => linknode.LinkAssignedTo.GetAssignedLinkNodes().
                    Select(ln => ln.BelridorParent).OfType<SmartLampBase>()));

                hasCcxDeviceAssigned = allLampsAssigned.Any(lamp => lamp.SerialNumberState == SerialNumberState.Verified);
                // No need to check further if activated device found
                if (!hasCcxDeviceAssigned)
                {
                    List<DomainDeviceBase> devicesAssigned = new List<DomainDeviceBase>();
                    devicesAssigned.AddRange(linkNodes.SelectMany(linknode => linknode.LinkAssignedTo.GetAssignedLinkNodes().
                    Select(ln => ln.BelridorParent).OfType<DomainDeviceBase>()));

                    // The second pass over the same links checks every DomainDeviceBase parent;
                    // one with SerialNumberState.Verified is enough.
                    hasCcxDeviceAssigned = devicesAssigned.Any(csd => csd.SerialNumberState == SerialNumberState.Verified);
                }
            }

            return hasCcxDeviceAssigned;
        }

        /// <summary>
        /// gets the mid step time based on the midstep time scale factor 
        /// </summary>
        /// <param name="startTime">start time of the step</param>
        /// <param name="endTime">end time of the step</param>
        /// <param name="stepTimeScale">step time scale factor</param>
        public static double GetNaturalShowMidStepTime(double startTime, double endTime, double stepTimeScale)
        {
            // stepTimeScale is a percentage of the step. For example, start 10, end 30 and scale
            // 25 give 10 + (20 * 25) / 100 = 15. A scale outside 0..100 puts the result before the
            // start or after the end.
            return startTime + ((endTime - startTime) * stepTimeScale) / 100;
        }

        /// <summary>
        /// Determines whether the daylightable is assigned on the given daylighting sensor
        /// </summary>
        /// <param name="daylightable">The daylightable to be evaluated</param>
        /// <param name="sensor">The sensor to be evaluated with the param daylightable</param>
        /// <returns>true if the daylightable is assigned on the sensor; otherwise false</returns>
        internal static bool IsDaylightableAssignedOnDaylightingSensor(IDaylightable daylightable, Sensor sensor)
        {
            // Returns false when either argument is null or the daylightable has no gain group.
            // Otherwise it returns true when the sensor equals Sensor1 or Sensor2 of the gain
            // group's parent daylighting region.
            return sensor != null && daylightable != null && daylightable.GainGroupAssignedTo != null 
                && (sensor.Equals(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor1) || sensor.Equals(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2));
        }

        /// <summary>
        /// returns the daylightables in the link
        /// </summary>
        /// <param name="link">the Link whose daylightables are to be returned</param>
        /// <returns>list of daylightables in the link</returns>
        internal static IEnumerable<IDaylightable> GetDaylightables(Link link)
        {
            IEnumerable<IDaylightable> daylightables;
            if (link.ObjectType == ObjectType.ClearConnectTypeXLink)
            {
                // On a ClearConnectTypeXLink, the daylightables are the Emitter of each SmartLamp
                // on the link plus the zonables of emitter controllers found in junction boxes.
                // The query is lazy, so it reflects the link when the caller enumerates it.
                daylightables = link.GetAssignedLinkNodes()
                    .Where(ln => ln.BelridorParent.ObjectType == ObjectType.SmartLamp)
                    .Select(ln => ((SmartLamp)ln.BelridorParent).Emitter);

                // Only EnclosureDevices of type CCXJunctionBox contribute here. Each of their
                // ObservableEmitterControllers adds its AssignedZonable.
                var ccxEmitters = link.GetAssignedLinkNodes()
                              .Where(ln => ln.BelridorParent is EnclosureDevice enclosureDevice 
                              && enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.CCXJunctionBox)
                              .SelectMany(ln => ((EnclosureDevice)ln.BelridorParent).ObservableEmitterControllers)
                              .Select(em => em.AssignedZonable as IDaylightable);

                daylightables = daylightables.Concat(ccxEmitters);
            }
            else
            {
                var daylightablesList = new List<IDaylightable>();
                // Other links return a materialized list: the switch legs on the link that support
                // daylighting, followed by the emitters assigned to the link.
                daylightablesList.AddRange(link.GetAssignedSwitchLegsOnLink(true)
                    .Where(swl => swl.SupportsDaylighting()));
                daylightablesList.AddRange(link.GetAssignedEmittersOnLink());

                daylightables = daylightablesList;
            }
            return daylightables;
        }

        /// <summary>
        /// Checks if the interface is allowed or not
        /// </summary>
        /// <param name="modelInfo">Interface to be evaluated</param>
        /// <returns>Returns whether interface is allowed or not</returns>
        public static bool IsInterfaceAllowed(ModelInfo modelInfo)
        {
            bool isInterfaceAllowed = false;

            if (modelInfo != null)
            {
                // Any model that is not obsolete is allowed.
                isInterfaceAllowed = !modelInfo.IsObsolete;
            }

            // An obsolete model is still allowed when it is a BCI interface and the user
            // preference permits BCI controls.
            if (!isInterfaceAllowed && modelInfo.IsBCIInterface())
            {
                isInterfaceAllowed = IsBCIInterfaceAllowed();
            }

            return isInterfaceAllowed;
        }

        /// <summary>
        /// Checks if BCI is allowed
        /// </summary>
        /// <returns>Indicates whether BCI control is allowed</returns>
        public static bool IsBCIInterfaceAllowed()
        {
            // A missing preference means BCI is not allowed. When the preference exists, its
            // PreferenceValue is unboxed as bool, so a stored value of another type throws
            // InvalidCastException.
            PreferenceDomainObjectBase preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.IsBCIAllowed, PreferenceTypes.Users);
            return (preference != null && (bool)preference.PreferenceValue);
        }

        /// <summary>
        /// Returns the defaultvalue of physical cct
        /// </summary>
        /// <param name="controlType"> controlType for which values is evaluated</param>
        /// <returns> default cct</returns>
        public static int GetDefaultCCTValue(ControlType controlType)
        {
            // Returns int.MinValue, the value GetParameterValue maps to null, for any control type
            // other than DALI CCT-only when the product type passes IsQuantumResiOrRadioRa3. Every
            // other case gets ColorModel.DefaultCCTValue as an int.
            return (!controlType.IsDALICCTOnly() && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()) ? int.MinValue : Convert.ToInt32(ColorModel.DefaultCCTValue);
        }

        /// <summary>
        /// Returns the defaultvalue of physical vibrancy
        /// </summary>
        /// <param name="controlType"> controlType for which values is evaluated</param>
        /// <returns> default vibrancy</returns>
        public static int GetDefaultVibrancy(ControlType controlType)
        {
            int defaultValue;
            // The smart-lamp check comes first, so white-tune and colour smart lamps get
            // int.MinValue even when the product type is Athena.
            if (controlType.IsWhiteTuneSmartLamp() || controlType.IsColorSmartLamp())
            {
                //white tune device don't have vibrancy
                defaultValue = int.MinValue;
            }
            else if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum)
            {
                // ProductType.Quantum uses a fixed default of 25 instead of the ColorModel value.
                defaultValue = 25;
            }
            else
            {
                defaultValue = Convert.ToInt32(ColorModel.VibrancyValueForDefaultColor);
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns the default warm dim curve id
        /// </summary>
        /// <returns> default warm dim curve id</returns>
        public static int GetDefaultWarmDimCurveId()
        {
            // Curve id 1 for product types that pass IsQuantumResiOrRadioRa3, and int.MinValue,
            // which GetParameterValue treats as no value, for all others.
            return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ? 1 : int.MinValue;
        }

        /// <summary>
        /// Checks whether the enclosure is Control DIN rail panel solution
        /// </summary>
        /// <param name="enclosure">Enclosure to be checked</param>
        /// <returns>Indicates whether the enclosure represents Control DIN rail panel</returns>
        public static bool IsControlDinRailPanel(Enclosure enclosure)
        {
            if (enclosure != null)
            {
                // A panel counts as a control DIN rail panel if any panel component is a control
                // module, WLB or power supply for a QS panel. It also counts if it is a 120V QS
                // DIN rail panel whose solution's PanelType is Control. A null enclosure returns
                // false.
                if (enclosure.ObservablePanelComponents.Any(device => device.ComponentModelInfo.IsControlModuleOrWLBForQSPanel() || device.ComponentModelInfo.IsPowerSupplyForQSPanel()) ||
                    (enclosure.Is120VQSDinRailPanel && enclosure.QSPanelSolution.PanelType == AthenaDinPanelType.Control))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// parses the string guid into guid
        /// </summary>
        /// <param name="uid">string guid to be parsed</param>
        /// <returns> Returns the Guid</returns>
        public static Guid ParseGuid(string uid)
        {
            var guid = Guid.Empty;
            if (uid != null)
            {
                // TryParse sets guid to Guid.Empty on failure and its boolean result is not used,
                // so a null string and an unparsable string both return Guid.Empty.
                Guid.TryParse(uid, out guid);
            }

            return guid;
        }

        /// <summary>
        /// Converts the fade or delay value.
        /// </summary>
        /// <param name="fadeOrDelayvalue">The fade or delay value.</param>
        /// <returns>convert a quarter second value (e.g. 24 -> 06:00) to a minutes and seconds string(e.g. 06.00)</returns>
        public static string ConvertFadeOrDelayValue(int fadeOrDelayvalue)
        {
            // The step size, a quarter second, used to snap the fractional part.
            double decimalValue = 0.25;
            // Divides the quarter-second count by QuarterSecondFactor (4.0) to get seconds as a
            // double; for example, 25 gives 6.25.
            var fValue = Convert.ToInt32(fadeOrDelayvalue) / QuarterSecondFactor;
            // Convert.ToInt32 rounds to the nearest integer with ties to even rather than
            // truncating, so the fractional part can be negative. For example, 6 / 4 = 1.5 rounds
            // to 2, giving (1.5 - 2) / 0.25 = -2 quarter steps.
            var decPart = Math.Round((fValue - Convert.ToInt32(fValue)) / decimalValue, 0, MidpointRounding.AwayFromZero);
            // Recombines the whole and quarter parts: 1.5 gives 2 + (-2 * 0.25) = 1.5, 24 gives 6
            // (written as 6), and 25 gives 6.25. Convert.ToString uses the current culture, so the
            // decimal separator can be a comma.
            return Convert.ToString(Convert.ToInt32(fValue) + (decPart * decimalValue));
        }

        /// <summary>
        /// Gets the null value for special values.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>null value for the unknown value (int.MinValue) and 0xFF00.</returns>
        public static int? GetParameterValue(int value)
        {
            int? returnValue = value;
            // Two values mean no value: int.MinValue, which the default-value helpers above
            // return, and 0xFF00 (65280). Every other value, including 0 and negatives, is passed
            // through.
            if (value == int.MinValue || value == 0xFF00)
            {
                returnValue = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Checks if the device's serial number can be programmed via Quantum Processor
        /// </summary>
        /// <param name="deviceBase">Device to be checked whether it's programmable</param>
        /// <returns>Indicates if the device is programmable or not</returns>
        internal static bool IsDeviceProgrammable(DomainDeviceBase deviceBase)
        {
            // Device supports only serial number assignment user story or simply devices whose phases can be changed
            bool changeableDeviceClassType = deviceBase.DeviceClassType != DeviceClassType.WDW || deviceBase.DeviceClassType.IsDeviceClassForWallboxPowerModule() || deviceBase.DeviceClassType.IsDeviceClassForQSM();
            //device whose phase can be changed

            bool changeablePhaseDevice = changeableDeviceClassType && !(deviceBase.ModelInfo.EnclosureInfo is { EnclosureType: EnclosureType.DriverBox } &&
                                                                        !deviceBase.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsProgrammableDevice() &&
                                                                        !deviceBase.DeviceClassType.IsUniversalEsnDali() &&
                                                                        deviceBase.DeviceClassType != DeviceClassType.EcosystemDriver) && !deviceBase.IsThermostat;

            // An inline device here is one whose enclosure is a QuantumProcessor. Together with
            // DriverBox enclosures, these are the only devices the gate below lets through; every
            // other device reaches the final return false.
            var inlineDevice = deviceBase.ModelInfo.EnclosureInfo is { EnclosureType: EnclosureType.QuantumProcessor };
            var isPid = deviceBase.DeviceClassType.IsEuropeanPID();
            var iswirelesstransmitter = deviceBase.DeviceClassType.IsWirelessTransmitter();

            // A model whose ModelSolution is a PowerPanelModelSolution counts as programmable at
            // the end even without sensor connections or buttons.
            var qsPanel = deviceBase.ModelInfo.ModelSolution is PowerPanelModelSolution;
            // According to the vitar everything except phantom buttons are allowed to set serial number and take effect
            var onlyPhantom = deviceBase.ModelInfo.ControlStationDeviceInfo is { IsPhantomKeypad: true };
            // Only main repeater can be able to programm to serial number, secondaries are not considered to handled here
            var isMainRepeater = deviceBase.ModelInfo.ControlStationDeviceInfo is { ControlStationDeviceType: ControlStationDeviceType.DynamicMain };
            // Satellite repeaters and DALI universal repeaters are kept out by the gate below,
            // just like main repeaters and phantom keypads.
            var isSatelliteRepeater = deviceBase.ModelInfo.ControlStationDeviceInfo is { ControlStationDeviceType: ControlStationDeviceType.SatelliteRepeater };
            var isDALIAccessWayBridgeInterfaceRepeater = deviceBase.ModelInfo.EnclosureDeviceInfo is { EnclosureDeviceType: EnclosureDeviceType.DALIUniversalRepeater };

            // Make sure device is not a repeater or ghosted keypad removing any phantom buttons type associated with ghosted keypad
            if ((!onlyPhantom && !isMainRepeater && !isDALIAccessWayBridgeInterfaceRepeater && !isSatelliteRepeater) && (inlineDevice || deviceBase.ModelInfo.EnclosureInfo is { EnclosureType: EnclosureType.DriverBox }))
            {
                // Passing the gate is not enough: a device in any of these categories returns
                // false. changeablePhaseDevice is one of these categories. So a non-thermostat
                // device whose class is not WDW, or is a wallbox power module or QSM class,
                // sitting in a QuantumProcessor enclosure, returns false here. So does such a
                // device in a DriverBox enclosure unless its model is a non-programmable type that
                // is neither universal ESN DALI nor ecosystem driver.
                if (changeablePhaseDevice ||
                    ((deviceBase.ModelInfo.ControlStationDeviceInfo is { ControlStationDeviceType: ControlStationDeviceType.DartKeypad or ControlStationDeviceType.DartRfSeeTouchKeypad }) ||
                    deviceBase.ModelInfo.EnclosureDeviceInfo is { EnclosureDeviceType: EnclosureDeviceType.DartEnclosureDevice }) ||
                    IsThirdPartyDeviceWithTempretureOrSlabSensorAssignedOnIt(deviceBase) ||
                    deviceBase.ModelInfo.IsHerculesController() || isPid || IsSunnataLoadControllerHiddenBehindFetureFlag(deviceBase) || iswirelesstransmitter ||
                    IsRA3GrafikTDimmerOrSwitch(deviceBase) ||
                    deviceBase.ModelInfo.EnclosureDeviceInfo?.IsStandAloneDevice == true ||
                    deviceBase.ModelInfo.ControlStationDeviceInfo?.IsStandAloneDevice == true)
                {
                    return false;
                }

                // The remaining devices are programmable only if they have a sensor connection or
                // a button, or belong to a power panel solution. For example, a device whose class
                // is plain WDW sits in a DriverBox enclosure and falls in none of the excluded
                // categories. With two buttons it returns true; with neither buttons nor sensor
                // connections nor a power panel solution it returns false.
                return deviceBase.ObservableSensorConnections.Count > 0 || deviceBase.ObservableButtons.Count > 0 || qsPanel;

                static bool IsThirdPartyDeviceWithTempretureOrSlabSensorAssignedOnIt(DomainDeviceBase n)
                {
                    // True only for a ThirdPartyDeviceInterface whose first sensor connection
                    // detail is Temperature, RTD or SlabSensor. Later details in the list are not
                    // looked at, and a model without SensorConnectionInfo gives false through the
                    // null-conditional comparisons.
                    bool m1 = n.ModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyDeviceInterface;
                    bool m2 = n.ModelInfo.SensorConnectionInfo?.SensorConnectionDetailInfoList[0].SensorTypes == SensorTypes.Temperature;
                    bool m3 = n.ModelInfo.SensorConnectionInfo?.SensorConnectionDetailInfoList[0].SensorTypes == SensorTypes.RTD;
                    bool m4 = n.ModelInfo.SensorConnectionInfo?.SensorConnectionDetailInfoList[0].SensorTypes == SensorTypes.SlabSensor;
                    if (m1)
                    {
                        if (!(m2
                            || m3
                            || m4))
                        {
                            return false;
                        }

                        return true;
                    }

                    return false;
                }

                /// if sunnata load controller is hidden behind its feature flag, it is not programmable since it is a stand alone device, hence adding this condition.
                static bool IsSunnataLoadControllerHiddenBehindFetureFlag(DomainDeviceBase w)
                {
                    // A model whose control station type passes IsDartDimmerOrSwitch matches only
                    // while the SunnataLoadController feature flag is disabled. A missing
                    // ModelInfo or ControlStationDeviceInfo gives false through the ?? fallback.
                    bool x1 = w.ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType.IsDartDimmerOrSwitch() ?? false;

                    return x1 && !FeatureFlagType.SunnataLoadController.IsFeatureFlagEnabled();
                }
                
                // Matches devices flagged IsGrafikTDimmerAndSwitch only when the configured
                // product type passes IsRadioRaProduct.
                static bool IsRA3GrafikTDimmerOrSwitch(DomainDeviceBase an) => an.IsGrafikTDimmerAndSwitch &&
                    GulliverConfiguration.Instance.ProductType.IsRadioRaProduct();
            }

            // Devices outside the gate, such as phantom keypads, repeaters and anything not in a
            // QuantumProcessor or DriverBox enclosure, are never programmable here.
            return false;
        }

        /// <summary>
        /// Returns true if the domain object is created when User selects preview for tweaker
        /// </summary>
        /// <param name="domainObjectId">Domain Object> Id</param>
        /// <returns>Returns true if the id lies within the tweaker id range, otherwise false</returns>
        internal static bool IsTweakerCreated(uint domainObjectId)
        {
            // Both bounds are inclusive: 1073741825 and 2147483647 count as tweaker ids, while
            // 1073741824 does not.
            return domainObjectId >= TweakerMinimumId && domainObjectId <= TweakerMaximumId;
        }

        /// <summary>
        /// Contributes an object to Presence detection, If participation flag is set.
        /// </summary>
        /// <param name="pdIndicator">PD indicator to contribute.</param>
        public static void ContributeToPresenceDetectionIfApplicable(IPresenceDetectionGroupIndicator pdIndicator)
        {
            // Indicators whose ShouldContributeToPresenceDetectionByDefault is false are left
            // untouched.
            if (pdIndicator.ShouldContributeToPresenceDetectionByDefault)
            {
                // Autosave stays suspended for the whole loop and is restored when the using block
                // disposes, even if adding an association throws. No autosave therefore runs
                // between the individual additions.
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    foreach (RentableSpace rentableSpace in pdIndicator.AssociatedRentableSpaces)
                    {
                        // Only rentable spaces with presence detection enabled get a new PD group
                        // association for this indicator.
                        if (rentableSpace.IsPresenceDetectionEnabled)
                        {
                            rentableSpace.AddNewPDGroupPDIndicatorAssociation(pdIndicator);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Contributes an sensor object to Presence detection, If participation flag is set.
        /// If Area contains only protocol sensors and no contribution has been to the Occupiacy group done yet.
        /// </summary>
        /// <param name="sensor">PD indicator to contribute.</param>
        /// <param name="parentArea">Parent area to which the sensor is added</param>
        public static void OccupancyGroupContributeToPresenceDetection(SensorBase sensor, Area parentArea)
        {
            // A null sensor or area makes the call do nothing.
            if (sensor == null || parentArea == null)
            {
                return;
            }

            // Nothing happens unless the project reports a presence-detection group; a null answer
            // from PresenceDetectionGroupExists counts as no group.
            if (!Project.Fetch().PresenceDetectionGroupExists().GetValueOrDefault())
            {
                return;
            }

            // If Area contains only protocol sensors and no contribution has been done to the Occupiacy group,
            // Then add the first sensor to the occupancy group to proper list as well. (Make the regular workflow happy.).
            if (sensor.IsOccVacSensor && !parentArea.OccupancyGroupAssignedTo.AssignedPDGroupPDIndicatorAssociations.Any())
            {
                // Only an occupancy/vacancy sensor triggers this, and only while the area's
                // occupancy group has no associations yet. The group is therefore contributed
                // once, and later sensors find associations and skip it.
                ContributeToPresenceDetectionIfApplicable(parentArea.OccupancyGroupAssignedTo);
            }
        }

        /// <summary>
        /// Stop contributing to Presence Detection by marking the existing indicator association as deleted
        /// </summary>
        /// <param name="pdIndicator">Pd indicator to remove the association</param>
        public static void StopContributingToPresenceDetection(IPresenceDetectionGroupIndicator pdIndicator)
        {
            // ToList takes a snapshot of the associations before deleting any, so the loop does
            // not depend on whether Delete changes the underlying collection.
            var existingActionIndicators = pdIndicator.GetAssignedPDGroupPDIndicatorAssociations().ToList();

            // Iterate through the existing action indicators and delete them to generate BM transaction
            foreach (PDGroupPDIndicatorAssociation existingActionIndicator in existingActionIndicators.Where(assoc => assoc.IsDeleted == false))
            {
                // Associations already marked deleted are filtered out above, so repeated calls do
                // not delete them again.
                existingActionIndicator.Delete(false);
            }
        }

        /// <summary>
        /// If Area contains only protocol sensors but were contributed to the Occupancy / Vacancy group in the past, remove those bindings.
        /// </summary>
        /// <param name="area">Area To remove the occupancy / Vacancy group association from..</param>
        public static void StopOccupancyGroupContributingToPresenceDetection(Area area)
        {
            if (area == null)
            {
                return;
            }

            // As in OccupancyGroupContributeToPresenceDetection, nothing is done unless a
            // presence-detection group exists, and null counts as none.
            if (!Project.Fetch().PresenceDetectionGroupExists().GetValueOrDefault())
            {
                return;
            }

            // An area that still has an occupancy sensor taking part in area occupancy, or any
            // vacancy sensor, keeps its contribution.
            if (area.HasOccupancySensorParticipatingInAreaOccupancy() || area.HasVacancySensor())
            {
                return;
            }

            // Only an occupancy group that currently has associations is told to stop. This
            // mirrors the contributing method, which adds associations only when none exist.
            if (area.OccupancyGroupAssignedTo.AssignedPDGroupPDIndicatorAssociations.Any())
            {
                StopContributingToPresenceDetection(area.OccupancyGroupAssignedTo);
            }
        }

        /// <summary>
        /// Gets the full path having item type with name.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        public static string GetFullPathNameForCrossConnectionWarning(ProjectDomainObjectBase domainObject)
        {
            string fullPath = string.Empty;
            // A switch-leg group's path is its own path without the item name, followed by each
            // associated switch leg's name, each preceded by PathProvider.Separator. For example,
            // path P with legs L1 and L2 gives P, separator, L1, separator, L2. Any other object
            // uses its full path without the processor system name.
            if (domainObject is SwitchLegGroup group)
            {
                fullPath = group.Path.PathWithoutItemName;
                group.GetAssociatedSwitchLegs().ForEach(swl => fullPath += $"{PathProvider.Separator}{swl.Name}");
            }
            else
            {
                fullPath = domainObject.Path.FullPathWithoutProcessorSystemName;
            }

            return fullPath;
        }

        public static bool HasNameAsEnclosure(this EnclosureDeviceInfo enclosureDeviceInfo)
        {
            // Extension method that answers from the ModelInfo behind the device info, through
            // IsCoastalSourceViaNode.
            return enclosureDeviceInfo.ModelInfo.IsCoastalSourceViaNode();
        }

        internal static ColorInfo GetUpdatedColorInfoFromAvailableColors(ColorInfo colorInfo, ModelInfo modelInfo)
        {
            // Reads the model's ControlStationDeviceInfo directly, so the model is expected to
            // have one.
            ReadOnlyCollection<ColorInfo> availableColors = modelInfo.ControlStationDeviceInfo.AvailableColors;
            // An obsolete colour is kept as given. A current colour that the model does not offer
            // is replaced by the available colour with the lowest SortOrder. A model with no
            // available colours keeps the given colour.
            if (!colorInfo.IsObsolete && availableColors.Count > 0 && !availableColors.Contains(colorInfo))
            {
                return availableColors.OrderBy(color => color.SortOrder).FirstOrDefault();
            }

            return colorInfo;
        }

        /// <summary>
        /// Updates the ocs programming model when no compatible object exist.
        /// </summary>
        internal static void UpdateOCSProgrammingModelWhenNoCompatibleObjectExist()
        {
            CacheLoader.CacheLoader.LoadObjectsInIfNotPresents(ObjectType.SingleActionProgrammingModel);
            // The ShadeButton query is lazy and runs twice against the cache, once for Any and
            // again in the foreach below.
            var onePagerSingleActionProgModelList = CacheLoader.CacheLoader.GetAllNonDeletedObjects(ObjectType.SingleActionProgrammingModel).Cast<SingleActionProgrammingModel>()
                .Where(programmingModel => programmingModel.LightingControlType == LightingControlType.ShadeButton);
            if (onePagerSingleActionProgModelList.Any())
            {
                CacheLoader.CacheLoader.LoadObjectsInIfNotPresents(ObjectType.ShadeGroup);
                CacheLoader.CacheLoader.LoadObjectsInIfNotPresents(ObjectType.Zone);
                // Models are reset only when the project has no non-deleted shade group and no
                // zone with control type ClassicMultiClass1WayNeutralServe. If either exists,
                // every ShadeButton programming model keeps its type.
                if (!CacheLoader.CacheLoader.GetAllNonDeletedObjects(ObjectType.ShadeGroup).Any() &&
                    !CacheLoader.CacheLoader.GetAllNonDeletedObjects(ObjectType.Zone).Cast<Zone>().Any(zone => zone.ControlType == ControlType.ClassicMultiClass1WayNeutralServe))
                {
                    foreach (SingleActionProgrammingModel onePagerProgrammingModel in onePagerSingleActionProgModelList)
                    {
                        onePagerProgrammingModel.LightingControlType = LightingControlType.Unknown;
                    }
                }
            }
        }

        /// <summary>
        /// Tries to set the property value.
        /// </summary>
        /// <typeparam name="TTarget">The type of the target.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="target">The target.</param>
        /// <param name="setter">The setter.</param>
        /// <param name="value">The value.</param>
        /// <returns>true if the value was set; otherwise false</returns>
        public static bool TrySetProperty<TTarget, TValue>(TTarget target, Action<TTarget, TValue> setter, TValue value)
        {
            // A null target or setter returns false without calling anything. For a value-type
            // TTarget the null check is always false.
            if (target is null || setter is null)
            {
                return false;
            }

            try
            {
                // Only BusinessRuleException is turned into false; any other exception from the
                // setter propagates to the caller. Anything the setter changed before throwing is
                // not undone here.
                setter(target, value);
                return true;
            }
            catch (BusinessRuleException)
            {
                // Suppress the exception since this is a controlled action.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the combined sensors assigned to the controller type has in it mixed sensor families.
        /// </summary>
        /// <param name="parentDevice">The DomainDeviceBase associated with the sensor.</param>
        /// <param name="newSensorToBeAssigned">The Sensor being newly assigned.</param>
        /// <returns>Returns true if mixed sensor families present.</returns>
        public static bool HasMixedSensorFamilies(this DomainDeviceBase parentDevice, Sensor newSensorToBeAssigned = null)
        {
            // Collects the ModelAppearance of every sensor assigned through the device's sensor
            // connections, keeping duplicates until the Distinct below.
            var existingSensorsAppearances = parentDevice.ObservableSensorConnections.SelectMany(sc => sc.GetAssignedSensors()).Select(s => s.SensorInfo.ModelInfo.ModelAppearance).ToList();
            if (newSensorToBeAssigned != null)
            {
                // The sensor about to be assigned is counted as if it were already assigned, so
                // the check can run before the assignment happens.
                existingSensorsAppearances.Add(newSensorToBeAssigned.ModelInfo.ModelAppearance);
            }

            // For example, two sensors of appearance A plus a new one of appearance B give two
            // distinct values and return true. No sensors at all, or sensors all of one
            // appearance, return false.
            return existingSensorsAppearances.Distinct().Count() > 1;  //for mixed sensor family, model appearances must be different
        }

        /// <summary>
        /// Updates the color information in the device template based on DeviceClassType
        /// </summary>
        /// <param name="domainObject">domain device</param>
        /// <param name="oldAssociatedTemplate">Old associated template</param>
        /// <param name="colorInfo">Color information</param>
        /// <returns>boolean value to determine whether DeviceTemplateUserBase is modified or not</returns>
        public static bool UpdateColorInfoForAssociatedTemplate(IDeviceTemplateUser domainObject, DeviceTemplateReadOnly oldAssociatedTemplate, ColorInfo colorInfo)
        {
            bool isModified = false;
            // The old template's id is kept so it can be compared with the template the factory
            // returns.
            uint? id = oldAssociatedTemplate?.Id;
            // Asks the factory for the template that matches the old template's parameters with
            // the colour replaced; the factory can return the same template.
            var duplicatedDeviceTemplate = DeviceTemplateFactory.Instance.GetTemplate(oldAssociatedTemplate.GetParameters(Parameter.ColorInfo, colorInfo));
            // A different id means the colour change led to another template, so the object is
            // assigned to it and true is returned. For example, an old id of 12 and a factory
            // result with id 12 return false and nothing is reassigned.
            if (duplicatedDeviceTemplate.Id != id)
            {
                isModified = true;
                duplicatedDeviceTemplate.AssignTemplateUser(domainObject);
            }

            return isModified;
        }
    }
    #endregion
}
