/*
 * Builds one warning text for a link the user is about to make between a connection owner and a
 * connectable object on the floor plan. GetWarningMessage is the only entry point. It runs four
 * checks in a fixed order: a keypad function change, a wireless hub range test, a zone controller
 * and sensor clash, and deletion of existing transmitter programming. Each check returns an empty
 * string when it has nothing to report. The range check can fall back to a processor found through
 * the owner's drawn links, and then compares anchor-point distances against the hub's circular
 * coverage radii. No state is shared between calls other than the one lazily created instance.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Common;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Point = System.Windows.Point;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ConnectionWarningMessageManager
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that. The class has no other
        /// fields, so each call depends only on its arguments and on global configuration.
        /// </summary>
        private static ConnectionWarningMessageManager instance;
        public static ConnectionWarningMessageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ConnectionWarningMessageManager();
                }
                return instance;
            }
        }


        #region General & Foundation
        /// <summary>
        /// Collects the text from each check into one string. The order of the calls decides the
        /// order of the messages the user sees.
        /// </summary>
        internal ConnectionWarningMessageResult GetWarningMessage(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            //Always start with new line when adding warning messages from a check module.
            StringBuilder strBuilder = new StringBuilder();

            // Produces text only when a sensor is dropped onto a wallstation or keypad enclosure;
            // in every other case it appends nothing.
            strBuilder.Append(IsFunctionofDeviceUpdated(connectionOwner, connectableOwner));

            //if there are multiple warning, add new line for each warning.
            if (strBuilder.Length > 0)
            {
                // A separator goes in only when earlier text exists, so the combined message never
                // starts with a line break.
                strBuilder.AppendLine();
            }
            strBuilder.Append(GetMeshNetworkWarning(connectionOwner, connectableOwner));
            // This check is held in a local so that its separator can be added only when it
            // actually returns words.
            string kiwiCheckWarning = GetRPSAssignedOnKiwiWithHubWarning(connectionOwner, connectableOwner);
            if (!string.IsNullOrWhiteSpace(kiwiCheckWarning))
            {
                if (strBuilder.Length > 0)
                {
                    strBuilder.AppendLine();
                }
                strBuilder.Append(kiwiCheckWarning);
            }
            string sensorOnTransmitter = GetMessageWhenSensorAssignedOnTransmitter(connectionOwner, connectableOwner);
            if (sensorOnTransmitter != null && !string.IsNullOrEmpty(sensorOnTransmitter))
            {
                if (strBuilder.Length > 0)
                {
                    strBuilder.AppendLine();
                }
                strBuilder.Append(sensorOnTransmitter);
            }

            // Data is given a boxed false, so callers that read Data get a bool inside an object.
            return new ConnectionWarningMessageResult(strBuilder.ToString(), false);
        }



        /// <summary>
        /// Get Warning if RPS is assigned to zone controller w/ TriPak
        /// </summary>
        private string GetRPSAssignedOnKiwiWithHubWarning(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            // When the feature flag is off, the method always returns an empty string.
            if (FeatureFlagType.AUP_133703_LIT_10476_DTRP_DTRP_8232.IsFeatureFlagEnabled())
            {
                // One message covers both directions of the link: a sensor assigned to the
                // controller, or the controller assigned to the hub.
                string warningText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.cReconfigure_Zone_Controller_29_39_Edison_TriPak_warning);

                if (connectionOwner != null && connectableOwner != null)
                {
                    ControlStation controlStation = connectableOwner as ControlStation;
                    // The first device of the station must be an RF occupancy or vacancy sensor.
                    // If the owner is not a ControlStation, or the station has no devices, the
                    // null-conditional chain yields false and this branch is skipped.
                    if (controlStation?.ObservableControlStationDevices.FirstOrDefault()?.IsRFOccVacSensor ?? false)
                    {
                        SwitchLegFixtureAssignment fixture = connectionOwner as SwitchLegFixtureAssignment;
                        if (fixture != null)
                        {
                            //Assigned RPS to Kiwi
                            if (IsKiwiControllerAssignedonViveHub(fixture))
                            {
                                return warningText;
                            }
                        }

                        SwitchLegGroup switchLegGroup = connectionOwner as SwitchLegGroup;
                        if (switchLegGroup != null)
                        {
                            // A group warns if any of its associated switch legs warns. Each leg's
                            // first fixture assignment is the one tested, so every leg must have
                            // at least one assignment or First throws.
                            if (switchLegGroup.GetAssociatedSwitchLegs().Any(swl => IsKiwiControllerAssignedonViveHub(swl.ObservableFixtureAssignments.First())))
                            {
                                return warningText;
                            }
                        }
                    }
                }

                //Assigned Kiwi to TriPak
                Enclosure tripak = connectionOwner as Enclosure;
                // This reverse case is reached even when the first block returned nothing. Here
                // the hub enclosure is the owner and the fixture or group is the connectable.
                if (tripak != null && tripak.ModelInfo.EnclosureInfo.EnclosureType.IsEnergyTriPakHub())
                {
                    SwitchLegFixtureAssignment fixture = connectableOwner as SwitchLegFixtureAssignment;
                    if (fixture != null && DoesKiwiControllerHaveRFOccVaccSensors(fixture))
                    {
                        return warningText;
                    }

                    SwitchLegGroup switchLegGroup = connectableOwner as SwitchLegGroup;
                    if (switchLegGroup != null)
                    {
                        if (switchLegGroup.GetAssociatedSwitchLegs().Any(swl => DoesKiwiControllerHaveRFOccVaccSensors(swl.ObservableFixtureAssignments.First())))
                        {
                            return warningText;
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks if Kiwi Controller has RFOccVacSensors connected
        /// </summary>
        private static bool DoesKiwiControllerHaveRFOccVaccSensors(FixtureAssignment fixtureAssignment)
        {
            // True only when the auto-associated controller is a zone controller, has sensors, and
            // at least one of its sensor associations holds a non-null sensor of an RF occupancy
            // or vacancy type.
            if (fixtureAssignment.AutoAssociatedControllerDevice is EnclosureDevice kiwi
                    && kiwi.EnclosureDeviceType == EnclosureDeviceType.Oblania_Zone_Controller
                    && kiwi.ObservableSensors.Any())
            {
                return kiwi.GetDeviceSensorAssociations().Any(s => s.AssociatedSensor != null && s.AssociatedSensor.SensorTypes.IsRFOccVacSensorType());
            }
            return false;
        }

        private static bool IsKiwiControllerAssignedonViveHub(FixtureAssignment sfa)
        {
            // Uses the same zone controller test with sensors, and also requires a controlling
            // processor whose enclosure device type passes IsEnergyTriPakHub. The cast to
            // EnclosureDevice assumes the controlling processor is of that type.
            return ((sfa.AutoAssociatedControllerDevice as EnclosureDevice) is EnclosureDevice kiwi
                && kiwi.EnclosureDeviceType == EnclosureDeviceType.Oblania_Zone_Controller
                && kiwi.ObservableSensors.Any() && kiwi.ControllingProcessor != null
                && ((EnclosureDevice)kiwi.ControllingProcessor).EnclosureDeviceType.IsEnergyTriPakHub());
        }

        /// <param name="connectionOwner"></param>
        /// <param name="connectableOwner"></param>
        /// <returns></returns>
        private string IsFunctionofDeviceUpdated(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            // Returns either one of two function-change messages or an empty string.
            string warning = string.Empty;
            Sensor sensor = connectableOwner as Sensor;
            Enclosure enclosure = connectionOwner as Enclosure;
            // Requires a product type that supports the functions tab, a Sensor as the connectable
            // and an Enclosure as the owner.
            bool shouldShowError = GulliverConfiguration.Instance.ProductType.IsFunctionsTabSupported() && sensor != null && enclosure != null;

            if (shouldShowError)
            {
                //LIT - 3258 show error msg on back object only
                EnclosureDeviceType type = enclosure.ObservableEnclosureDevices.First().EnclosureDeviceType;
                // Only the enclosure's first device is examined. Its type must be Wallstation or
                // KeypadGlass for any message to appear.
                shouldShowError = (type == EnclosureDeviceType.Wallstation) || (type == EnclosureDeviceType.KeypadGlass);
            }

            if (shouldShowError)
            {
                EnclosureDevice device = enclosure.ObservableEnclosureDevices.First();
                IBelridorI18NReaderInstance belridorI18n = BelridorI18NReader.GetReader().GetInstance();
                //LIT - 3258 show error msg on back object only
                if (((sensor.SensorInfo.SensorTypes & ModelInfo.SensorTypes.Occupancy) == ModelInfo.SensorTypes.Occupancy) && ShouldChangeFunctionForDevice(device, ModelInfo.SensorTypes.Vacancy))
                {
                    // The occupancy flag is tested first. A sensor flagged as both occupancy and
                    // vacancy gets this message whenever the occupancy test passes, and is tried
                    // against the vacancy branch only if it fails.
                    warning = belridorI18n.GetString(I18NStringKey.cFunction_of_device_updated_to_occupancy_sensor_back_with_vacancy);
                }
                else if (((sensor.SensorInfo.SensorTypes & ModelInfo.SensorTypes.Vacancy) == ModelInfo.SensorTypes.Vacancy)&&
                    !(sensor.ModelInfo.ModelAppearance is ModelInfo.ModelAppearanceType.CCODaylightPackageType) && ShouldChangeFunctionForDevice(device, ModelInfo.SensorTypes.Occupancy))
                {
                    // Sensors whose model appearance is CCODaylightPackageType never get the
                    // vacancy message.
                    warning = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.cFunction_of_device_updated_to_vacancy_sensor_back_with_occupancy);      //AUP-9290,PRIDADEX-12325
                }
            }

            return warning;
        }

        /// <summary>
        /// LGRPS-10159: if 2 free buttons then cancel if one button is either occ or vac.
        /// If 3-4 free buttons then 1 occ is allowed.
        /// if 6 -8 free buttons then allow both occ & vac.
        /// isEductatedInstallCCEO check isn't required since eduInstall is an eNwk and all CCEO CCO are no longer available.
        /// </summary>
        private bool ShouldChangeFunctionForDevice(DomainDeviceBase device, ModelInfo.SensorTypes sensorType)
        {
            // The two template ids swap with the sensor type passed in. For Vacancy, occsensor is
            // 2 and vacsensor is 70; for any other type they are reversed. Callers pass the type
            // opposite to the sensor being connected.
            uint occsensor = (sensorType == ModelInfo.SensorTypes.Vacancy) ? 2u : 70u;
            uint vacsensor = (sensorType == ModelInfo.SensorTypes.Vacancy) ? 70u : 2u;

            // A device with no button groups never reports a function change.
            if (device.ObservableButtonGroups.Count > 0) //one Zone device (backbox) is created automatically
            {
                // The inner test is false only when a sensor of sensorType is already assigned and
                // the first group's id equals occsensor. Example with Vacancy: a vacancy sensor is
                // assigned and the id is 2, so the method returns false. If the id is 5, it
                // returns true. If the id is 70, it returns false.
                if (!device.ObservableSensorConnections.Any(sensorConnection => sensorConnection.ObservableAssignedSensors.Any(sensorModelView => (sensorModelView.SensorInfo.SensorTypes & sensorType) == sensorType))
                    || device.ObservableButtonGroups[0].StandAloneQSTemplateButtonGroupInfo.Id != occsensor)
                {
                    return !(device.ObservableButtonGroups[0].StandAloneQSTemplateButtonGroupInfo.Id == vacsensor);
                }
            }
            return false;
        }
        #endregion

        #region PRIDADEX-10086: Warning for out of mesh range
        //Cancel Always for Sensor join range requirement driven by LGRPS-10086
        private string GetMeshNetworkWarning(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            string warning = string.Empty;
            if (connectableOwner != null)
            {
                // Only the graphical object of the first connectable is checked.
                var connectableGraphicalObject = connectableOwner.GetConnectables().Select(conn => conn.GetAssignedGraphicalObject()).FirstOrDefault();
                var connectionOwnerGraphicalObject = connectionOwner.GetAssignedGraphicalObject();
                // Both objects must be placed on the plan, and the connectable must qualify for
                // the range warning; otherwise the result stays empty.
                if (connectionOwnerGraphicalObject != null && connectableGraphicalObject != null && connectableGraphicalObject.IsValidForWirelessHubRangeWarning())
                {
                    Enclosure wirelessHub = connectionOwner as Enclosure;
                    // An owner that is not itself a processor enclosure is resolved to the parent
                    // enclosure of the first processor device linked to its graphical object. If
                    // no such device exists, there is no hub and no warning.
                    if (wirelessHub == null || !wirelessHub.IsProcessor)
                    {
                        EnclosureDevice processorDevice = connectionOwnerGraphicalObject.GetLinksAssignedTo().Select(l => l.ConnectionOwner).OfType<EnclosureDevice>().FirstOrDefault(ed => ed.IsProcessor);
                        wirelessHub = processorDevice != null ? (Enclosure)processorDevice.BelridorParent : null;
                    }
                    

                    if ((wirelessHub != null))
                    {
                        if (!connectableGraphicalObject.IsInWirelessHubRange(wirelessHub ))
                        {
                            // The outer-range message is chosen by the hub's first enclosure
                            // device type.
                            if (wirelessHub.GetEnclosureDevices().First().EnclosureDeviceType == EnclosureDeviceType.EnergyProcessorWireless)
                            {
                                warning = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.cDeviceIsOutsideTheLRT230VPanelRange);
                            }
                            else
                            {
                                warning = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.cDeviceIsOutsideTheHubRange);
                            }
                        }
                        else
                        {
                            // A device inside the outer range can still fail the stricter
                            // inner-range test.
                            warning = GetOutOfInnerWirelessRangeWarning(connectableGraphicalObject, wirelessHub);
                        }
                    }
                }
            }

            return warning;
        }

        /// <summary>
        /// Warns only when neither the new connectable nor any object already connected to the hub
        /// is within the inner range. One connected object inside that range is enough to suppress
        /// the message.
        /// </summary>
        private string GetOutOfInnerWirelessRangeWarning(GraphicalDomainObjectBase connectableGraphicalObject, Enclosure wirelessHub)
        {
            string warning = string.Empty;
            GraphicalEnclosure graphicalHub = wirelessHub.DefaultAssignedGraphicalObject as GraphicalEnclosure;

            if (!IsInWirelessHubInnerRange(connectableGraphicalObject, graphicalHub))
            {
                if (!wirelessHub.GetConnectedObjects().Select(c => c.GetAssignedGraphicalObject()).Any(gdo => gdo != null && IsInWirelessHubInnerRange(gdo, graphicalHub)))
                {
                    warning = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.cDeviceIsOutsideTheLRT230VPanelRange);
                }
            }

            return warning;
        }

        private bool IsInWirelessHubInnerRange(GraphicalDomainObjectBase graphicalNode, GraphicalEnclosure graphicalHub)
        {
            // Defaults to inside. A hub with zero or one circular coverage pattern therefore
            // treats every device as within inner range.
            bool isInInnerRange = true;
            GraphicalObjectBase graphicalParent = graphicalNode.GetParentGraphicalDomainObject();
            // Distance is measured from the anchor point of the node's parent graphical object,
            // not from the node itself.
            Point connectableAnchorPoint = ((graphicalParent as IGraphicalDomainObject).GetDrawingData() as IShapeData).GetAnchorPoint();
            var cirPatternData = graphicalHub.AssociatedDomainObject.ModelInfo.SensorCoverageInfos.SelectMany(sci => sci.CoverageDrawingInfos.Select(ci => ci.DrawingData)).OfType<CircularPatternDrawingData>();
            if (cirPatternData.Count() > 1)
            {
                // A hub and a device under different BelridorParent objects are always treated as
                // out of inner range.
                if (graphicalHub.BelridorParent != graphicalParent.BelridorParent)
                {
                    isInInnerRange = false;
                }
                else
                {
                    double distanceFromHub;
                    // Hubs that support both CCA and CCX connections use their largest radius; all
                    // other hubs use their smallest.
                    if (graphicalHub.AssociatedDomainObject.ModelInfo.DoesSupportBothCCAandCCXConnection())
                    {
                        distanceFromHub = cirPatternData.Max(d => d.Radius) * 12; //Converting to inch
                    }
                    else
                    {
                        distanceFromHub = cirPatternData.Min(d => d.Radius) * 12; //Converting to inch
                    }

                    // The plan distance times 12, divided by the floor scale factor, is compared
                    // with the radius in inches. Example: radii of 30 and 50 on a hub without dual
                    // support give a limit of 360. Anchors 100 units apart on a floor with scale
                    // factor 2 give 600, which is greater than 360, so the device is out of range.
                    if (Point.Subtract(graphicalHub.DrawingData.GetAnchorPoint(), connectableAnchorPoint).Length * 12 / graphicalParent.DefaultParentFloor.GetFloorScaleFactor() > distanceFromHub)
                    {
                        isInInnerRange = false;
                    }
                }
            }
            return isInInnerRange;
        }
        #endregion

        #region PRIDADEX-11018: PE-1042 Warn user when Sensor/Occ group programmed on a TxType
        private static string GetMessageWhenSensorAssignedOnTransmitter(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            // Only ControlStation owners with a non-null connectable are checked; anything else
            // returns an empty string.
            if (!(connectionOwner != null && connectableOwner != null && connectionOwner is ControlStation controlStation)) return string.Empty;

            if(connectableOwner is OccupancySensor occupancySensor && controlStation.ObservableControlStationDevices.FirstOrDefault() != null)
            {
                // Asks the station's first device whether assigning this occupancy sensor would
                // delete existing area occupancy programming. A message is returned only when the
                // answer is true and its text is not null.
                var result = QuantumResiUtilities.CanAreaOccupancyProgrammingDeletedOnAssignment(controlStation.ObservableControlStationDevices.FirstOrDefault(), occupancySensor);
                
                if(result.Item1)
                {
                    string errorMessage = result.Item2;
                    
                    if (errorMessage != null)
                    {
                        return errorMessage;
                    }
                }
            }
            // This is not an else branch. An occupancy sensor that produced no message still falls
            // through to the group test and then to the empty result.
            if(connectableOwner is SensorGroup sensorGroup)
            {
                if (sensorGroup.IsDaylightSensor && controlStation.ObservableControlStationDevices.FirstOrDefault() != null)
                {
                    // The first daylight child sensor is the one tested, so a group flagged as
                    // daylight must contain at least one child flagged as daylight, or First
                    // throws.
                    var result = QuantumResiUtilities.CanDaylightProgrammingDeletedOnAssignment(controlStation.ObservableControlStationDevices.FirstOrDefault(), sensorGroup.GetChildSensors().First(x => x.IsDaylightSensor));

                    if (result.Item1)
                    {
                        string errorMessage = result.Item2;

                        if (errorMessage != null)
                        {
                            return errorMessage;
                        }
                    }
                }
            }
            return string.Empty;
        }
        #endregion
    }
    /// <summary>
    /// Holds the combined warning text together with a loosely typed Data value that
    /// GetWarningMessage sets to false.
    /// </summary>
    public struct ConnectionWarningMessageResult
    {
        public string ErrorMessage { get; set; }
        public object Data { get; set; }
        public ConnectionWarningMessageResult(string errorMessage, object data)
        {
            ErrorMessage = errorMessage;
            Data = data;
        }
    }
}
