/*
 * Builds the voltage text and classification flags that the single-line wiring report prints for
 * devices, loads, sensors, interfaces and panels. Most voltage helpers intersect a model's or
 * load's voltage flags with the project's voltages, which GetProjectVoltages reads fresh from
 * Project.Fetch() on every call. The surviving flags are then sorted and joined by
 * GetVoltageString, using a delimiter chosen per device. The remaining helpers answer
 * report-layout questions from the domain objects: load category, stand-alone controls, which
 * switch legs share a row, panel size, and the first repeater on a wired processor link. Two
 * visibility preferences are reread on each call, so their results follow the current settings.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// OneLine Utility Class
    /// </summary>
    public static class OneLineUtils
    {
        /// <summary>
        /// Delimiters placed between voltage values: GetVoltageTextDelimiter uses "- " for LVPP
        /// family devices, "-" for wireless transmitters, "/ " for control station devices and "/"
        /// for everything else, which is also the default of GetVoltageString.
        /// </summary>
        private const string LVPP_VOLTAGE_DELIMITER = "- ";
        private const string WLCU_VOLTAGE_DELIMITER = "-";
        private const string DEFAULT_VOLTAGE_DELIMITER = "/";
        private const string CSD_DEFAULT_VOLTAGE_DELIMITER = "/ ";

        /// <summary>
        /// GetSensorVoltage
        /// </summary>
        /// <param name="sensor">SensorBase</param>
        /// <returns>string</returns>
        public static string GetSensorVoltage(SensorBase sensor)
        {
            // Only voltages that are both on the sensor model and in the project survive, so a
            // model listing more voltages than the project shows just the shared ones.
            return GetVoltageString(sensor.ModelInfo.VoltageTypes & GetProjectVoltages());
        }

        /// <summary>
        /// Get POE Injector Model
        /// </summary>
        /// <param name="processor">Processor</param>
        /// <returns>Model Number</returns>
        public static string GetProcessorPOEInjectorModel(Processor processor)
        {
            // Returns an empty string when the processor is null, its parent is not an Enclosure,
            // the enclosure is connected over Ethernet, or the enclosure model offers no PoE
            // injector option.
            string modelNumber = string.Empty;
            if (processor != null)
            {
                Enclosure enclosure = processor.BelridorParent as Enclosure;
                if (enclosure != null && !enclosure.IsConnectedOnEthernetConnection)
                {
                    modelNumber = enclosure.ModelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.POEInjectorModel)?.BelridorModelNumberBase ?? string.Empty;
                }
            }

            return modelNumber;
        }

        public static bool HasThirdPartySensorOnContactClosureInterface(IEnumerable<IOneLineItem> oneLineItems)
        {
            // True if any sensor in any row of any contact closure interface is third-party; an
            // item list with no such interfaces gives false.
            return oneLineItems.OfType<IOneLineContactClosureInterface>().Any(contactClosureInterface =>
            {
                return contactClosureInterface.Sensors.Any(sensorRow => sensorRow.Any(sensor => sensor.IsThirdPartySensor));
            });
        }

        /// <summary>
        /// Gets the voltage string of a Device.
        /// </summary>
        /// <param name="device">Device Base</param>
        /// <returns>Voltage string</returns>
        public static string GetDeviceVoltageString(DomainDeviceBase device)
        {
            VoltageTypes voltage = VoltageTypes.None;
            // For plain devices whose parent enclosure is not a device container, voltages come
            // from the enclosure model rather than the device model. This assumes a Device always
            // has an Enclosure parent, since the cast is direct.
            ModelInfo modelInfo = device.ObjectType == ObjectType.Device && !((Enclosure)device.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer() ? ((Enclosure)device.BelridorParent).ModelInfo : device.ModelInfo;

            // 24VDC devices
            if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.Dc_Module)
            {
                // DC modules return a fixed label without consulting project voltages or the
                // delimiter.
                return "24V";
            }

            Enclosure parentEnclosure = device.BelridorParent as Enclosure;
            // Wireless Phoenix processors in enclosures that need power take their voltage from
            // the PoE injector option. If there is no such option, voltage stays None and is
            // formatted as an empty list.
            if (parentEnclosure != null
                && parentEnclosure.IsPowerRequired
                && (device as EnclosureDevice).ModelInfo.EnclosureDeviceInfo.DeviceClassType.IsWirelessPhoenixProcessor())
            {
                ModelInfo poeModelInfo = modelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.POEInjectorModel);
                if (poeModelInfo != null)
                {
                    voltage = CalculateVoltageFromDeviceAndProject(poeModelInfo.VoltageTypes);
                }
            }
            else if (modelInfo.VoltageTypes == VoltageTypes.Voltage24V)
            {
                // A 24V-only model is labelled with its power panel's voltages only when it is an
                // enclosure device inside a power panel; otherwise no voltage is shown at all.
                if ((device as EnclosureDevice) != null && (device.BelridorParent as Enclosure).ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
                {
                    voltage = CalculateVoltageFromDeviceAndProject((device.BelridorParent as Enclosure).ModelInfo.VoltageTypes);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                VoltageTypes deviceVoltage = VoltageTypes.None;
                VoltageTypes projectVoltages = GetProjectVoltages();

                // Processors skip this loop, so their label always comes from the model and
                // project fallback below.
                if (!device.IsProcessor)
                {
                    foreach (SwitchLeg swl in device.GetAssignedSwitchLegs())
                    {
                        ModelInfo interfaceSolution = swl.GetInterfaceSolution();
                        // A leg's interface solution supplies the voltage unless it is missing or
                        // a power module, in which case the leg's own voltage is used.
                        if (interfaceSolution != null && !(interfaceSolution.ModelAppearance is ModelAppearanceType.PowerModule))
                        {
                            deviceVoltage |= GetInterfaceVoltage(interfaceSolution);
                        }
                        else
                        {
                            deviceVoltage |= swl.Voltage;
                        }

                        // Once the union already equals the project voltages no further leg can
                        // add anything, so the loop stops early.
                        if (deviceVoltage == projectVoltages)
                        {
                            break;
                        }
                    }
                }

                if (deviceVoltage != VoltageTypes.None)
                {
                    // Leg voltages are limited to what the model supports. For example, legs
                    // contributing flags A and B on a model that supports only B give B.
                    voltage = deviceVoltage & modelInfo.VoltageTypes;
                }

                // Falls back to model-and-project voltages when no legs contributed or none of
                // their voltages are on the model.
                if (voltage == VoltageTypes.None)
                {
                    voltage = CalculateVoltageFromDeviceAndProject(modelInfo.VoltageTypes);
                }
            }

            return GetVoltageString(voltage, GetVoltageTextDelimiter(device));
        }

        private static VoltageTypes CalculateVoltageFromDeviceAndProject(VoltageTypes deviceVoltageTypes)
        {
            return deviceVoltageTypes & GetProjectVoltages();
        }

        public static string GetModelInfoVoltageString(ModelInfo modelInfo)
        {
            return GetVoltageString(modelInfo.VoltageTypes & GetProjectVoltages());
        }

        public static string GetModelInfoVoltageString(ModelInfo modelInfo, string delimeter)
        {
            return GetVoltageString(modelInfo.VoltageTypes & GetProjectVoltages(), delimeter);
        }

        private static VoltageTypes GetProjectVoltages()
        {
            // The union of the location's most common voltage and the alternate voltage; every
            // intersection in this class is measured against it.
            return Project.Fetch().SelectedLocationMostCommonVoltage | Project.Fetch().AlternateVoltage;
        }

        /// <summary>
        /// Gets the voltage to display for a load on the singleline
        /// </summary>
        /// <param name="load">Load to get the voltage string for</param>
        /// <returns></returns>
        public static string GetVoltageStringForLoad(DomainControlBase load)
        {
            VoltageTypes intersectionVoltage;
            string voltage = String.Empty;

            // Starts from the project voltages and narrows by the load's voltages below.
            intersectionVoltage = Project.Fetch().AlternateVoltage | Project.Fetch().SelectedLocationMostCommonVoltage;

            // take into account that this could either be a Zone, or a Switchleg
            if (load is Zone)
            {
                // Each zone voltage is ANDed in turn, so a zone holding two different single-flag
                // voltages narrows the result to None and drops to the fallback branch.
                foreach (VoltageTypes vt in (load as Zone).Voltage)
                {
                    intersectionVoltage &= vt;
                }
            }
            else
            {
                intersectionVoltage &= (load as SwitchLeg).Voltage;
            }

            // Exactly one flag left means an unambiguous voltage. Zero or several flags fall
            // through to the preference for the most common voltage, then the alternate.
            if (IsSingleValueAdded((int)intersectionVoltage))
            {
                voltage = BelridorEnum.GetValueString(intersectionVoltage);
            }
            else
            {
                // take into account that this could either be a Zone, or a Switchleg
                if (load is Zone)
                {
                    if ((load as Zone).Voltage.Contains(Project.Fetch().SelectedLocationMostCommonVoltage))
                    {
                        voltage = BelridorEnum.GetValueString(Project.Fetch().SelectedLocationMostCommonVoltage);
                        // This branch and the others pass the enum value string through the
                        // private overload, which strips "CE", instead of through the localized
                        // formatter.
                        return GetVoltageString(voltage);
                    }
                }
                else if ((load as SwitchLeg).Voltage.Equals(Project.Fetch().SelectedLocationMostCommonVoltage))
                {
                    voltage = BelridorEnum.GetValueString(Project.Fetch().SelectedLocationMostCommonVoltage);
                    return GetVoltageString(voltage);
                }
                // Reached when the load's voltages do not include the most common voltage, so the
                // alternate voltage is shown even if the load does not list it.
                voltage = BelridorEnum.GetValueString(Project.Fetch().AlternateVoltage);
            }
            return GetVoltageString(voltage);
        }

        public static bool IsSingleValueAdded(long item)
        {
            // True only when the value is exactly a power of two from 1 up to 2^31. For example, 4
            // gives true, while 6 (two bits) and 0 give false.
            for (int i = 0; i < 32; ++i)
            {
                long val = (long)System.Math.Pow(2, i);
                if (item == val)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the voltage string of the voltages.
        /// It will display them in ordering 120-230
        /// </summary>
        /// <param name="voltages">Flagged VoltageTypes</param>
        /// <returns>Voltage string</returns>
        public static string GetVoltageString(VoltageTypes voltages, string delimeter = DEFAULT_VOLTAGE_DELIMITER)
        {
            List<int> voltagesList = new List<int>();
            // Every defined enum member whose flag is set, except None, contributes its GetValue
            // number.
            foreach (VoltageTypes voltage in Enum.GetValues(typeof(VoltageTypes)))
            {
                if (voltages.HasFlag(voltage) && voltage != VoltageTypes.None)
                {
                    voltagesList.Add(voltage.GetValue());
                }
            }

            // Sorting makes the order independent of enum declaration. For example, values 277 and
            // 120 with "/" become "120/277" before the localized V string is applied.
            voltagesList.Sort();
            return Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.V, string.Join(delimeter, voltagesList));
        }

        private static string GetVoltageString(string voltageString)
        {
            // Removes every "CE" occurrence from the enum value string before display.
            voltageString = voltageString.Replace("CE", "");
            return voltageString;
        }

        public static string GetInterfaceVoltageString(ModelInfo interfaceSolution)
        {
            return GetVoltageString(GetInterfaceVoltage(interfaceSolution));
        }

        private static VoltageTypes GetInterfaceVoltage(ModelInfo interfaceSolution)
        {
            AvailableOptionalModelInfo modelInfo = null;
            // BCI interfaces look at all optional models, while other interfaces look only at the
            // available list.
            ReadOnlyCollection<AvailableOptionalModelInfo> modelInfoList = interfaceSolution.IsBCIInterface()
                ? interfaceSolution.AllAvailableOptionalModelInfoList
                : interfaceSolution.AvailableOptionalModelInfoList;

            // With more than one option, and one of them at sort order 1, the first interface's
            // voltage comes from the sort-order-0 option. Otherwise the interface model's own
            // voltages are used. If no option has sort order 0, modelInfo stays null and the
            // interface's own voltages apply.
            if (modelInfoList.Count > 1)
            {
                if (modelInfoList.Any(option => option.SortOrder == 1))
                {
                    modelInfo = modelInfoList.FirstOrDefault(option => option.SortOrder == 0);
                }
            }

            return ((modelInfo == null)
                        ? interfaceSolution.VoltageTypes
                        : ModelInfoController.GetController().GetModelInfo(modelInfo.AvailableOptionalModelInfoId).VoltageTypes) & GetProjectVoltages();
        }

        public static string GetVoltageOfSecondInterface(ModelInfo modelInfo)
        {
            AvailableOptionalModelInfo modelInfoOption = null;
            // Counterpart of GetInterfaceVoltage: uses the same option list but picks the
            // sort-order-1 option, which is treated as the second interface.
            ReadOnlyCollection<AvailableOptionalModelInfo> modelInfoList = modelInfo.IsBCIInterface()
                ? modelInfo.AllAvailableOptionalModelInfoList
                : modelInfo.AvailableOptionalModelInfoList;

            if (modelInfoList.Count > 1)
            {
                modelInfoOption = modelInfoList.FirstOrDefault(option => option.SortOrder == 1);
            }

            // An empty string means there is no second interface: a single option, or no option at
            // sort order 1.
            if (modelInfoOption != null)
            {
                return GetVoltageString(ModelInfoController.GetController().GetModelInfo(modelInfoOption.AvailableOptionalModelInfoId).VoltageTypes & GetProjectVoltages());
            }
            return string.Empty;
        }

        public static OneLineLoadCategoryType GetLoadCategoryType(IList<SwitchLeg> switchlegList)
        {
            OneLineLoadCategoryType oneLineLoadCategoryType;
            // A leg that is neither dimmable nor switched affects neither flag.
            bool isDimmerTypeSwitchLeg = switchlegList.Any(sl => sl.LoadType.IsLoadTypeDimmable());
            bool isSwitchTypeSwitchLeg = switchlegList.Any(sl => sl.LoadType.IsLoadTypeSwitched());

            // Both kinds give Mixed, and only dimmable legs give Dimmed. Everything else,
            // including an empty list, gives Switched.
            if (isDimmerTypeSwitchLeg && isSwitchTypeSwitchLeg)
            {
                oneLineLoadCategoryType = OneLineLoadCategoryType.Mixed;
            }
            else if (isDimmerTypeSwitchLeg)
            {
                oneLineLoadCategoryType = OneLineLoadCategoryType.Dimmed;
            }
            else
            {
                oneLineLoadCategoryType = OneLineLoadCategoryType.Switched;
            }

            return oneLineLoadCategoryType;
        }

        public static bool IsDinRailPanel(this IOneLineItem item)
        {
            IOneLineDevice oneLineDevice = item as IOneLineDevice;
            // Items that are not IOneLineDevice are never DIN rail panels.
            return (oneLineDevice != null) && EnclosureTypeExtensionMethods.IsQSDinRailPanel(oneLineDevice.EnclosureType);
        }

        /// <summary>
        /// Read on every call; the stored preference must be a boxed bool for the cast to succeed.
        /// </summary>
        public static bool IsBallastLoadsVisibleInReport() =>
            (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.VisibleBallastLoadsInReport, PreferenceTypes.BelridorPreference);

        public static bool IsWirelessSensorsVisibleInReport() =>
            (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.VisibleWirelessSensorsInReport, PreferenceTypes.BelridorPreference);

        /// <summary>
        /// Returns one tuple per physical fixture, so a fixture assignment with count N appears N
        /// times with the same wattage.
        /// </summary>
        public static List<Tuple<FixtureAssignment, uint>> GetWattage(SwitchLeg switchLeg)
        {
            List<Tuple<FixtureAssignment, uint>> resultFixtureAssignment = new List<Tuple<FixtureAssignment, uint>>();
            foreach (FixtureAssignment fa in switchLeg.GetFixtureAssignments())
            {
                // Wattage is scaled by the load type's boost and rounded with the default
                // midpoint-to-even rule. For example, 32 × 1.1 = 35.2 gives 35, and three fixtures
                // yield three entries of 35.
                uint temp = (uint)Math.Round(fa.AssignedFixture.FixtureWattage * FixtureAssignment.GetLoadBoost(fa.AssignedFixture.LoadType));
                for (int i = 0; i < fa.NumberOfFixtures; i++)
                {
                    resultFixtureAssignment.Add(Tuple.Create<FixtureAssignment, uint>(fa, temp));
                }
            }
            return resultFixtureAssignment;
        }


        public static bool IsStanaloneDevice(this ControlStationDevice controlStationDevice)
        {
            bool isStanaloneDevice = false;
            // Shade repeater controls are decided here, not by IsStandAloneDevice, which would
            // always answer true for that type. They count as stand-alone only when some sensor
            // connection accepts a momentary switch input and has at least one sensor assigned.
            if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ShadeRepeaterControl)
            {
                if (controlStationDevice.ObservableSensorConnections.Any(sensorConnection => sensorConnection.ConnectionTypes.Contains((ConnectionType)InputConnection.MomentarySwitch) &&
                    sensorConnection.ObservableAssignedSensors.Count > 0))
                {
                    isStanaloneDevice = true;
                }
            }
            else
            {
                var csdInfo = controlStationDevice.ModelInfo.ControlStationDeviceInfo;
                isStanaloneDevice = IsStandAloneDevice(csdInfo.ControlStationDeviceType, csdInfo.DeviceClassType);
            }

            return isStanaloneDevice;
        }

        public static bool IsStandAloneDevice(ControlStationDeviceType deviceType, DeviceClass deviceClass)
        {
            bool isStanaloneDevice = false;
            switch (deviceType)
            {
                case ControlStationDeviceType.SRJ:
                    // SRJ is stand-alone unless its class is an HWQS plug-in switch or the CCO
                    // plug-in shade repeater class.
                    isStanaloneDevice = (!deviceClass.IsHWQSPluginSwitch() && deviceClass != DeviceClass.ShadeRepeaterControlCCOPlugin);
                    break;

                case ControlStationDeviceType.SRPS:
                    // SRPS is stand-alone unless its class is one of the two RTG shade repeater
                    // classes.
                    isStanaloneDevice = deviceClass != DeviceClass.ShadeRepeaterControlWLHWRTG && deviceClass != DeviceClass.ShadeRepeaterControlCCORTG;
                    break;

                case ControlStationDeviceType.RQStationaryPicoRemote:
                case ControlStationDeviceType.KQWirelessScene:
                case ControlStationDeviceType.ShadeRepeaterControl:
                case ControlStationDeviceType.ViveWirelessReceptacle:
                case ControlStationDeviceType.PROWWLKeywaySwitch:
                case ControlStationDeviceType.RQMaestroWirelessWallMount:
                case ControlStationDeviceType.RQMaestroWirelessTabletopBaseSmall:
                case ControlStationDeviceType.RQMaestroWirelessTabletopBaseLarge:
                case ControlStationDeviceType.SivoiaDimmerOccupancySensor:
                case ControlStationDeviceType.HomeworksQSRAdvancedRemote:
                    // These types are always stand-alone, whatever their device class.
                    isStanaloneDevice = true;
                    break;

                case ControlStationDeviceType.ViveWirelessNode:
                    // Wireless nodes are stand-alone only for the two device classes checked in
                    // IsStandAloneMaestroDevice.
                    isStanaloneDevice = IsStandAloneMaestroDevice(deviceClass);
                    break;

                default:
                    // Other types defer to the type's own IsStandAloneDevice extension.
                    isStanaloneDevice = deviceType.IsStandAloneDevice();
                    break;
            }

            return isStanaloneDevice;
        }

        public static bool IsStandAloneMaestroDevice(DeviceClass deviceClass)
        {
            return deviceClass == DeviceClass.ViveMRP || deviceClass == DeviceClass.ViveHybrid86Node;
        }

        public static bool IsViveReceptacle(this IOneLineItem device)
        {
            // Only control stations can qualify; true when any of their devices is a wireless
            // receptacle.
            if (device.OneLineItemType == OneLineItemType.ControlStation)
            {
                return ((device as OneLineControlStation).ControlStationDevices.Any(csd => csd.ControlStationDeviceType == ControlStationDeviceType.ViveWirelessReceptacle));
            }
            return false;
        }

        /// <summary>
        /// Logic for grouping switchlegs at individual device level
        /// This Grouped correctly when the leading edge or tunring elcd is involved
        /// </summary>
        /// <param name="swl1"></param>
        /// <param name="swl2"></param>
        /// <returns></returns>
        public static bool CanGroupSwitchlegsInReport(IOneLineSwitchLeg swl1, IOneLineSwitchLeg swl2)
        {
            // Two legs share a report row only when their ballast interfaces are both absent or of
            // the same Type, and their ELCDs are both absent or match. Matching ELCDs need the
            // same model number and an eco system load type on both legs. A leg with an ELCD
            // therefore never groups with one without.
            return (((swl1.OneLineBallastInterface != null
                    && swl2.OneLineBallastInterface != null
                    && swl1.OneLineBallastInterface.Type == swl2.OneLineBallastInterface.Type) ||
                    (swl1.OneLineBallastInterface == null && swl2.OneLineBallastInterface == null))
                    && ((swl1.OneLineELCD == null && swl2.OneLineELCD == null) ||
                   (swl1.OneLineELCD != null && swl2.OneLineELCD != null &&
                   swl1.OneLineELCD.ModelNumber == swl2.OneLineELCD.ModelNumber &&
                   swl1.LoadType.IsEcoSystem() && swl2.LoadType.IsEcoSystem())));
        }

        public static bool CanPlaceBallastInterfaceInOneLineReport(IOneLineBallastInterface ballastInterface)
        {
            // A null interface gives false; otherwise any one of the listed interface kinds allows
            // placement.
            return ballastInterface != null && (ballastInterface.IsBMJ || ballastInterface.IsXPJ ||
                ballastInterface.IsLMF || ballastInterface.IsHiLume0Point1Percent || ballastInterface.IsHiLume1Percent ||
                ballastInterface.IsBMJWBXORTVI);
        }

        public static bool IsEcoLoadWithELCDShownInOnelineReport(this SwitchLeg swl)
        {
            // Combines the ballast-visibility preference with the leg's eco load type and an
            // assigned ELCD model; hiding ballast loads makes this false for every leg.
            return IsBallastLoadsVisibleInReport() && swl.LoadType.IsEcoSystem() && swl.ELCDModelInfo != null;
        }

        public static IEnumerable<Emitter> GetEmittersAssignedOnLink(this ChromaZone chromaZone, Link ballastLink)
        {
            // Keeps only the zone's emitters whose associated ballast link is the given link,
            // compared with ==.
            return chromaZone.GetAssignedZonables().OfType<Emitter>().Where(emitter => emitter.AssociatedBallastLink == ballastLink);
        }

        public static IEnumerable<SwitchLeg> GetNonEcoOrNonELCDLoadsAssignedOnLink(this Zone zone, Link ballastLink)
        {
            // Uses the negation of the filter in GetEcoLoadsWithELCD, so each leg lands in exactly
            // one of the two lists.
            return zone.GetAssignedSwitchLegs().Where(swl => !swl.IsEcoLoadWithELCDShownInOnelineReport() && swl.IsSwitchlegAssignedOnLink(ballastLink));
        }

        public static IEnumerable<SwitchLeg> GetNonEcoOrNonELCDLoads(this Zone zone)
        {
            return zone.GetAssignedSwitchLegs().Where(swl => !swl.IsEcoLoadWithELCDShownInOnelineReport());
        }

        public static string GetZoneSequenceNumberString(this List<int> zoneSequenceNumbers)
        {
            string[] zones = zoneSequenceNumbers.Select(i => i.ToString()).ToArray();
            string result = string.Empty;
            char[] charSeperators = new char[] { '-', '\n' };
            // Each number is followed by "-", and a line break follows every second number. For
            // example, [1,2,3] builds "1-2-\n3-", which the trim turns into "1-2-\n3"; an empty
            // list gives an empty string.
            for (int i = 0; i <= zones.Count() - 1; i++)
            {
                result = result + zones[i] + "-";
                if (i % 2 != 0)
                {
                    result += "\n";
                }
            }
            result = result.TrimEnd(charSeperators);
            return result;
        }

        #region PrivateMethods

        private static string GetVoltageTextDelimiter(DomainDeviceBase device)
        {
            string delimiter = DEFAULT_VOLTAGE_DELIMITER;

            // The wireless transmitter check wins over the family and control station checks. Only
            // the first family category entry is considered for LVPP.
            if (device.ModelInfo.IsWirelessTransmitter())
            {
                delimiter = WLCU_VOLTAGE_DELIMITER;
            }
            else
            {
                FamilyCategoryInfo familyCategoryInfo = device.ModelInfo.FamilyCategoryInfoList.FirstOrDefault();
                if (familyCategoryInfo?.FamilyGroupType == FamilyGroupType.LVPP)
                {
                    delimiter = LVPP_VOLTAGE_DELIMITER;
                }
                else if (device is ControlStationDevice)
                {
                    delimiter = CSD_DEFAULT_VOLTAGE_DELIMITER;
                }
            }

            return delimiter;
        }

        public static bool IsHomeworksWiredProc(this IOneLineItem processor)
        {
            // Matches wired and wired Envision processor appearances, plus the two limited-voltage
            // panel kits, by comparing against the enum names as strings.
            if (processor.ModelAppearanceValue == ModelAppearanceType.Processor.WiredProcessor.ToString() ||
                   processor.ModelAppearanceValue == ModelAppearanceType.Processor.WiredEnvisionProcessor.ToString() ||
                   IsLVPanel(processor.ModelAppearanceValue))
            {
                return true;
            }
            else
            {
                OneLineProcessor processorObj = processor as OneLineProcessor;
                // Other items count only if they are processors in a residential DIN rail
                // enclosure.
                return (processorObj != null && processorObj.EnclosureType.IsResiDinRailPanel());
            }
        }

        public static bool IsMyRoomWiredProc(this IOneLineItem processor)
        {
            OneLineProcessor processorObj = processor as OneLineProcessor;
            // Non-processor items give false; processors qualify only when their device class is a
            // MyRoom Phoenix wired processor with links.
            return processorObj != null && processorObj.DeviceClassType.IsMyRoomPhoenixWiredProcessorWithLinks();
        }

        public static bool IsLVPanel(this string modelAppearance)
        {
            return modelAppearance == ModelAppearanceType.PNLKits.LIMITED.ToString() ||
                modelAppearance == ModelAppearanceType.PNLKits.HWQS_LIMITED.ToString();
        }

        public static bool IsFirstRepeaterOnWiredProc(this IOneLineDevice oneLineDevice)
        {
            // Requires a device with a link parent and a repeater item type; a null device or
            // missing link gives false.
            if (oneLineDevice?.Link?.Parent != null && oneLineDevice.OneLineItemType == OneLineItemType.Repeater)
            {
                if (IsHomeworksWiredProc(oneLineDevice.Link.Parent) || IsMyRoomWiredProc(oneLineDevice.Link.Parent))
                {
                    // Only the repeater at position 1 on a wired HomeWorks or MyRoom processor
                    // link is the first repeater.
                    return oneLineDevice.PositionOnLink == 1;
                }
            }
            return false;
        }

        public static IOneLineDevice GetFirstRepeaterOnWiredProc(this ReadOnlyCollection<IOneLineItem> oneLineItems)
        {
            // Returns the first match in collection order, or null when no item qualifies.
            return oneLineItems.OfType<IOneLineDevice>().FirstOrDefault(device => IsFirstRepeaterOnWiredProc(device));
        }

        public static PowerPanelSize CalculatePowerPanelSizeForResiPanel(ResiPanelSolution resiPanelSolution)
        {
            PowerPanelSize result;
            // Sizing by ESN module count: 0–2 gives Small, 3–6 gives Medium, 7 or more gives
            // Large. For example, 6 modules give Medium and 7 give Large.
            if (resiPanelSolution.ESNModuleCount <= 2)
            {
                result = PowerPanelSize.Small;
            }
            else if (resiPanelSolution.ESNModuleCount <= 6)
            {
                result = PowerPanelSize.Medium;
            }
            else
            {
                result = PowerPanelSize.Large;
            }
            return result;
        }

        public static List<SwitchLeg> GetEcoLoadsWithELCD(this LinkNode node)
        {
            // Collects the eco/ELCD legs from the node's assigned link, calling
            // GetAssignedSwitchLegsOnLink with true, into a new list that callers may change
            // freely.
            return new List<SwitchLeg>(node.LinkAssignedTo.GetAssignedSwitchLegsOnLink(true).Where(swl => swl.IsEcoLoadWithELCDShownInOnelineReport()));
        }

        public static List<SwitchLeg> GetEcoLoadsWithELCD(this DomainDeviceBase device)
        {
            return new List<SwitchLeg>(device.GetAssignedSwitchLegs().Where(swl => swl.IsEcoLoadWithELCDShownInOnelineReport()));
        }

        public static bool IsSwitchlegAssignedOnLink(this SwitchLeg swl, Link ballastLink)
        {
            // The link check runs only for legs assigned to a link. It compares the link from the
            // leg's controller's enclosure device to the communications master with the given
            // ballast link via Equals.
            return swl.IsAssignedToLink && ((EnclosureDevice)swl.ZonableControllerAssignedTo.BelridorParent).LinkToCommunicationsMasterDevice.Equals(ballastLink);
        }

        public static IEnumerable<SwitchLeg> GetSwitchLegsAssignedOnLink(this Zone zone, Link ballastLink)
        {
            return zone.GetAssignedSwitchLegs().Where(swl => swl.IsSwitchlegAssignedOnLink(ballastLink));
        }

        public static bool IsProjectContainsLUTELILegacyPanelConnection()
        {
            // Scans every enclosure device under the root area for a LutelLegacy device with at
            // least one associated SPC sensor; associations without a sensor are skipped by the
            // null-conditional check.
            return Project.Fetch().GetRootArea().GetAllEnclosureDevices().Any(ed => ed.EnclosureDeviceType == EnclosureDeviceType.LutelLegacy &&
                                                        ed.ObservableDeviceSensorAssociationCollection.Any(ds => ds.AssociatedSensor?.SensorTypes == SensorTypes.SPC));
        }
        #endregion
    }
}
