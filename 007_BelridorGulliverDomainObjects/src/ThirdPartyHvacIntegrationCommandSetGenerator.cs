/*
 * Builds and tears down the integration command sets of the project's third-party HVAC devices,
 * using a device-description XML read from a configured folder. When that file is missing, cannot
 * be parsed or fails the structural checks, a copy embedded in the assembly is used instead and is
 * also written over the user file. The parsed document, the per-manufacturer settings and the file
 * state live in the shared ThirdPartyHVACData object, and the static properties fill them lazily
 * on first read. CreateIntegrationCommandSet first destroys all existing sets, then groups devices
 * by manufacturer, model, version and communication mode. It builds one set per group from the
 * matching XML version element and assigns each device to its group's set. Within a set,
 * conversions are created first, then properties and property selections, then commands, because
 * each later step looks up the earlier objects by name.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class to create bunch of command sets that could be used for ThirdPartyHVAC Devices
    /// </summary>
    [BelridorLogging]
    public class ThirdPartyHvacIntegrationCommandSetGenerator : IntegrationCommandSetGenerator
    {
        /// <summary>
        /// Computed once when the type is initialised, from the folder in the core configuration
        /// and the file name in the Gulliver configuration. RestoreOriginalXMLAndCopyUserXML
        /// rebuilds the same path from those settings at the time it runs.
        /// </summary>
        readonly static string xmlPath = Path.Combine(Gulliver.CoreInfrastructure.Configuration.GulliverCoreConfiguration.Instance.ThirdPartyHvacIntegrationCommandDescriptionFolderPath, GulliverConfiguration.Instance.ThirdPartyHvacIntegrationCommandDescriptionFilename);
        /// <summary>
        /// Manifest resource name of the XML embedded in this assembly. It is read to replace an
        /// unusable user file in memory and again to overwrite that file on disk.
        /// </summary>
        readonly static string IntegratedXMLPath = "Belridor.Gulliver.DomainObjects.ThirdPartyDevice.ThirdPartyHvacIntegrationCommandDescription.xml";

        /// <summary>
        /// Subfolder of the description folder that receives a copy of the user's file before the
        /// embedded XML is written over it.
        /// </summary>
        public static readonly string xmlFolderNameInCaseUserXMLIsCorrupted = "Customer\\";

        public ThirdPartyHvacIntegrationCommandSetGenerator()
        {
        }

        private static Microsoft.Extensions.Logging.ILogger<ThirdPartyHvacIntegrationCommandSetGenerator> Log => BelridorLogging<ThirdPartyHvacIntegrationCommandSetGenerator>.Log;

        /// <summary>
        /// Uses the root area of the first processor system of the first domain when the product
        /// has a processor-system hierarchy, otherwise the first domain's root area. Device
        /// discovery starts here, and CreatePhantomIntegrationCommandSet picks the parent for new
        /// sets by the same rule.
        /// </summary>
        private Area RootArea => GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() ? Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].RootArea : Project.Fetch().GetDomains()[0].RootArea;

        /// <summary>
        /// Cached in ThirdPartyHVACData. A read with no cached document runs the full load, which
        /// validates the user file and falls back to the embedded one.
        /// </summary>
        private static XDocument XMLDocument
        {
            get
            {
                if (ThirdPartyHVACData.GetData().XDoc == null)
                {
                    LoadXMLDriverFileForThirdPartyHVACDevices();
                }

                return ThirdPartyHVACData.GetData().XDoc;
            }
        }

        /// <summary>
        /// Filled lazily: a null cache triggers loading and populating. Reset sets it back to null
        /// so the next read rebuilds it for the current project's voltage and country.
        /// </summary>
        public static Dictionary<string, ThirdPartyHVACManufacturerSettings> ManufacturerAndItsSettings
        {
            get
            {
                if (ThirdPartyHVACData.GetData().ManufacturerAndItsSettings == null)
                {
                    FetchManufacturesAndModelNumbersOfThirdPartyHVACDevices();
                }

                return ThirdPartyHVACData.GetData().ManufacturerAndItsSettings;
            }
        }

        /// <summary>
        /// Unknown means not yet checked, so a read in that state runs the load and validation that
        /// set one of the other states. MarkXMLFileAsNotValidated puts it back to Unknown to force
        /// this again.
        /// </summary>
        public static ThirdPartyHVACXMLFileState XMLFileState
        {
            get
            {
                if (ThirdPartyHVACData.GetData().XmlFileState == ThirdPartyHVACXMLFileState.Unknown)
                {
                    FetchManufacturesAndModelNumbersOfThirdPartyHVACDevices();
                }

                return ThirdPartyHVACData.GetData().XmlFileState;
            }

            set
            {
                // Only a real change is stored and logged, so setting the same state twice writes
                // a single log line.
                if (ThirdPartyHVACData.GetData().XmlFileState != value)
                {
                    ThirdPartyHVACData.GetData().XmlFileState = value;
                    Log.LogInformation(
                        "ThirdPartyHvacIntegrationCommandDescription XmlFileState: {XmlFileState}",
                        value);
                }
            }
        }

        /// <summary>
        /// Destroys the command sets assigned to the ThirdPartyHVAC devices: every device is unassigned from its command set
        /// and the command sets are deleted.
        /// </summary>
        internal override void DestroyIntegrationCommandSet()
        {
            // The sets are gathered and de-duplicated before anything is unassigned. A set shared
            // by several devices is therefore deleted once, and only after every device has been
            // detached from it.
            List<ThirdPartyDevice> thirdPartyHVACDevices = this.GetAllThirdPartyHVACDevicesInTheSystem();

            List<IntegrationCommandSet> commands = thirdPartyHVACDevices.Where(p => p.RefCommandSet != null)
                                                                        .Select(p => p.RefCommandSet)
                                                                        .Distinct()
                                                                        .ToList();

            // Each device is detached through its own set, so sets are empty of these devices when
            // the deletion loop below runs.
            foreach (ThirdPartyDevice device in thirdPartyHVACDevices)
            {
                if (device.RefCommandSet != null)
                {
                    device.RefCommandSet.UnassignThirdPartyDevice(device);
                }
            }

            foreach (IntegrationCommandSet command in commands)
            {
                command.Delete();
            }
        }

        internal override void CreateIntegrationCommandSet()
        {
            // Every existing set is removed first, so each run builds the grouping and assignment
            // from scratch rather than updating old sets.
            DestroyIntegrationCommandSet();

            // Devices whose manufacturer type does not support integration commands are left out
            // of grouping and assignment. The call above has already detached them as well.
            List<ThirdPartyDevice> ThirdPartyHVACDevices = this.GetAllThirdPartyHVACDevicesInTheSystem()
                .Where(thirdPartyDevice => thirdPartyDevice.ManufacturerType.DoesSupportIntegrationCommand())
                .ToList();

            // The key is (manufacturer name, model number) and the value maps each version to its
            // distinct communication modes. Example: devices A/M1 1.0.0 mode X, A/M1 1.0.0 mode Y
            // and A/M1 1.0.0 mode X give {(A, M1): {1.0.0: [X, Y]}}, so two sets are built later.
            var manufacturerToVersionIntegrationCommandTypeMapping = new Dictionary<Tuple<string, string>, Dictionary<Version, List<CommunicationMode>>>();
            // The names, then the models per name, then the versions per model are each made
            // distinct, so every Add below gets a new key. Tuple and Version keys compare by
            // value.
            foreach (string manufacturerName in ThirdPartyHVACDevices.Select(
                                                                        thirdPartyHVACDevice => thirdPartyHVACDevice.ThirdPartyHVACProperties.Name)
                                                                     .Distinct()
                                                                     .ToList())
            {
                foreach (string modelNumber in ThirdPartyHVACDevices.Where(
                                                                        thirdPartyHVACDevice => thirdPartyHVACDevice.ThirdPartyHVACProperties.Name == manufacturerName)
                                                                    .Select(thirdPartyHvacDevice => thirdPartyHvacDevice.ThirdPartyHVACProperties.ModelNumber)
                                                                    .Distinct()
                                                                    .ToList())
                {
                    Dictionary<Version, List<CommunicationMode>> versionToCommunicationModeMapping = new Dictionary<Version, List<CommunicationMode>>();

                    foreach (Version version in ThirdPartyHVACDevices.Where(
                                                                    thirdPartyHVACDevice => thirdPartyHVACDevice.ThirdPartyHVACProperties.Name == manufacturerName &&
                                                                                            thirdPartyHVACDevice.ThirdPartyHVACProperties.ModelNumber == modelNumber)
                                                                     .Select(thirdPartyHVACDevice => thirdPartyHVACDevice.Version)
                                                                     .Distinct()
                                                                     .ToList())
                    {
                        // Each version maps to the distinct modes of the devices with that
                        // manufacturer, model and version.
                        versionToCommunicationModeMapping.Add(version,
                                                                ThirdPartyHVACDevices.Where(
                                                                    thirdPartyHVACDevice => thirdPartyHVACDevice.ThirdPartyHVACProperties.Name == manufacturerName &&
                                                                                            thirdPartyHVACDevice.ThirdPartyHVACProperties.ModelNumber == modelNumber &&
                                                                                            thirdPartyHVACDevice.Version == version)
                                                                                     .Select(thirdPartyHVACDevice => thirdPartyHVACDevice.CommunicationMode)
                                                                                     .Distinct()
                                                                                     .ToList());
                    }

                    manufacturerToVersionIntegrationCommandTypeMapping.Add(new Tuple<string, string>(manufacturerName, modelNumber), versionToCommunicationModeMapping);
                }
            }

            // Uses the same keys, but each (version, mode) pair now maps to the set built for it.
            // That value is null when the XML has no matching version element.
            var manufacturerToVersionIntegrationCommandMapping = new Dictionary<Tuple<string, string>, MultiKeyDictionary<Version, CommunicationMode, IntegrationCommandSet>>();

            foreach (KeyValuePair<Tuple<string, string>, Dictionary<Version, List<CommunicationMode>>> manufacturerToVersionIntegrationCommandTypeEntry in manufacturerToVersionIntegrationCommandTypeMapping)
            {
                var versionToIntegrationCommandSetMapping = new MultiKeyDictionary<Version, CommunicationMode, IntegrationCommandSet>();
                foreach (KeyValuePair<Version, List<CommunicationMode>> entry in manufacturerToVersionIntegrationCommandTypeEntry.Value)
                {
                    foreach (CommunicationMode communicationMode in entry.Value)
                    {
                        // One phantom set is built per distinct (manufacturer, model, version,
                        // mode) combination, so devices that share all four share one set.
                        versionToIntegrationCommandSetMapping.Add(entry.Key, communicationMode, this.CreatePhantomIntegrationCommandSet(manufacturerToVersionIntegrationCommandTypeEntry.Key.Item1, manufacturerToVersionIntegrationCommandTypeEntry.Key.Item2, entry.Key, communicationMode));
                    }
                }

                manufacturerToVersionIntegrationCommandMapping.Add(manufacturerToVersionIntegrationCommandTypeEntry.Key, versionToIntegrationCommandSetMapping);
            }

            foreach (ThirdPartyDevice thirdPartyDevice in ThirdPartyHVACDevices)
            {
                // Every remaining device contributed its own key above, so FirstOrDefault finds an
                // entry here. The search is linear over the keys for each device.
                IntegrationCommandSet commandSet = manufacturerToVersionIntegrationCommandMapping.FirstOrDefault(manufacturerToVersionIntegrationCommandMapping => manufacturerToVersionIntegrationCommandMapping.Key.Item1 == thirdPartyDevice.ThirdPartyHVACProperties.Name &&
                                                                                                                                                                      manufacturerToVersionIntegrationCommandMapping.Key.Item2 == thirdPartyDevice.ThirdPartyHVACProperties.ModelNumber)
                                                                            .Value[thirdPartyDevice.Version][thirdPartyDevice.CommunicationMode];

                // A null set means no version element in the XML matched this device. Such a
                // device is left without a set.
                if (commandSet != null)
                {
                    commandSet.AssignThirdPartyDevice(thirdPartyDevice);
                }
                else
                {
                    if (thirdPartyDevice.RefCommandSet != null)
                    {
                        thirdPartyDevice.RefCommandSet.UnassignThirdPartyDevice(thirdPartyDevice);
                    }
                }
            }
        }

        private List<ThirdPartyDevice> GetAllThirdPartyHVACDevicesInTheSystem()
        {
            // Takes the leaf areas returned by GetAreas on the root, plus every leaf area beneath
            // the non-leaf ones, and Union drops repeats. It then keeps the enclosure devices
            // whose model info marks them as third-party HVAC. Cast requires each such device to
            // be a ThirdPartyDevice.
            return this.RootArea.GetAreas()
                                .Where(p => p.IsLeaf)
                                .Union(this.RootArea.GetAreas()
                                                    .Where(p => !p.IsLeaf)
                                                    .SelectMany(p => p.GetAllLeafAreas(false)))
                                .SelectMany(p => p.GetAllEnclosureDevices())
                                .Where(p => p.ModelInfo.EnclosureDeviceInfo != null && p.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyHVACDevice).Cast<ThirdPartyDevice>()
                                .ToList();
        }

        /// <summary>
        /// Returns null without touching the project when GetCorrespondVersionElement finds no
        /// version. Otherwise it adds a new set to the domain or processor system and fills it from
        /// that version element.
        /// </summary>
        private IntegrationCommandSet CreatePhantomIntegrationCommandSet(string manufacturerName, string modelNumber, Version thirdPartyVersion, Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.CommunicationMode communicationMode)
        {
            IntegrationCommandSet integrationCommandSet = null;

            XElement version = this.GetCorrespondVersionElement(manufacturerName, modelNumber, thirdPartyVersion);
            if (version != null)
            {
                IRootAreaParent refParent = null;
                if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                {
                    refParent = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0];
                }
                else
                {
                    refParent = Project.Fetch().GetDomains()[0];
                }

                // The parent's current set count is passed to AddNewIntegrationCommandSet.
                integrationCommandSet = refParent.AddNewIntegrationCommandSet(refParent.ObservableIntegrationCommandSets.Count);

                // The Hex format matches the command formats set below, which are converted from
                // ASCII to hex before being stored.
                integrationCommandSet.FormatEntered = CommandFormatType.Hex;
                // Prefers the Conversions element whose Type equals the project's temperature unit
                // name, ignoring case. Failing that, the first Conversions element is used.
                XElement conversion = version.Elements("Conversions").FirstOrDefault(element => element.Attribute("Type") != null && string.Equals(element.Attribute("Type").Value, Project.Fetch().TemperatureUnits.ToString(), StringComparison.InvariantCultureIgnoreCase));
                if (conversion == null)
                {
                    conversion = version.Elements("Conversions").FirstOrDefault();
                }

                // Order matters here. Property and property-selection definitions resolve their
                // conversion by name among the set's conversions with Single. Command arguments
                // resolve property definitions by name. Each kind must therefore exist before the
                // next is created.
                this.CreateConversionDomainObjects(conversion, integrationCommandSet);
                this.CreatePropertyDomainObjects(version.Element("Properties"), integrationCommandSet);
                this.CreatePropertySelectionDomainObjects(version.Element("property_selections"), integrationCommandSet);
                // First throws InvalidOperationException when the version has no CommandSet whose
                // Type equals the mode's enum name.
                var commandElements = version.Elements("CommandSet").First(commandSet => commandSet.Attribute("Type").Value == communicationMode.ToString()).Elements("Command").ToList();
                this.CreateIntegrationCommandDomainObjects(commandElements, integrationCommandSet);
            }

            return integrationCommandSet;
        }

        /// <summary>
        /// Fetches manufactures and model numbers of third party hvac devices.
        /// </summary>
        private static void FetchManufacturesAndModelNumbersOfThirdPartyHVACDevices()
        {
            // The load re-reads and re-validates the user file on every call. When validation
            // passes it has already populated the settings, so populating again here happens only
            // after the embedded fallback or when the result was empty.
            LoadXMLDriverFileForThirdPartyHVACDevices();
            if (ThirdPartyHVACData.GetData().ManufacturerAndItsSettings == null || ThirdPartyHVACData.GetData().ManufacturerAndItsSettings.Count == 0)
            {
                PopulateManufacturesAndModelNumbersOfThirdPartyHVACDevices();
            }
        }

        private static void PopulateManufacturesAndModelNumbersOfThirdPartyHVACDevices()
        {
            // Replaces any previous dictionary, so the result reflects only the current document
            // and project.
            ThirdPartyHVACData.GetData().ManufacturerAndItsSettings = new Dictionary<string, ThirdPartyHVACManufacturerSettings>();
            // Reads through XMLDocument, so an empty cache first triggers a load.
            List<XElement> devices = XMLDocument.Element("Devices").Elements("Device").ToList();

            Project project = Project.Fetch();

            // When the feature flag for this manufacturer type is off, its Device element is
            // dropped by name, so it never becomes a settings entry.
            if (!ThirdPartyHVACControllerManufacturerType.MitsubishiOtherThanMLC.IsFeatureFlagEnabled())
            {
                XElement mitsubishiDevice = devices.FirstOrDefault(device => device.Attribute("Name").Value == nameof(ThirdPartyHVACControllerManufacturerType.MitsubishiOtherThanMLC));
                devices.Remove(mitsubishiDevice);
            }

            foreach (XElement device in devices)
            {
                XElement deviceModelsNode = device.Element("Models");

                if (deviceModelsNode != null && device.Element("Models").Elements("Model") != null)
                {
                    IEnumerable<XElement> supportedModelNodes = deviceModelsNode.Elements("Model");

                    if (device.Attribute("Name") != null && supportedModelNodes.Attributes("Name") != null)
                    {
                        // UIDLength defaults to 50 and is replaced only by an attribute value that
                        // parses as an int. A value such as "abc" keeps 50.
                        int uIDLength = 50;
                        if (device.Attribute("UIDLength") != null)
                        {
                            int temp = int.MinValue;
                            if (int.TryParse(device.Attribute("UIDLength").Value.ToString(), out temp))
                            {
                                uIDLength = temp;
                            }
                        }

                        // The default baud rate and parity come from the DeviceInfo of the first
                        // Version element directly under the device, and First needs at least one
                        // such element. Baud is parsed as Int16 and mapped through
                        // BaudRate.FromCode. Parity is parsed by enum name. When DeviceInfo or an
                        // attribute is absent or empty, the value stays unknown.
                        var firstDriverVersion = device.Elements("Version").First().Element("DeviceInfo");
                        BaudRate defaultBaudRates = BaudRate.Baud_Unknown;
                        Parity defaultParity = Parity.Unknown;
                        if (firstDriverVersion != null)
                        {
                            if (firstDriverVersion.Attribute("Baud") != null && !string.IsNullOrEmpty(firstDriverVersion.Attribute("Baud").Value))
                            {
                                defaultBaudRates = BaudRate.FromCode(Convert.ToInt16(firstDriverVersion.Attribute("Baud").Value));
                            }

                            if (firstDriverVersion.Attribute("Parity") != null && !string.IsNullOrEmpty(firstDriverVersion.Attribute("Parity").Value))
                            {
                                defaultParity = (Parity)Enum.Parse(typeof(Parity), firstDriverVersion.Attribute("Parity").Value);
                            }
                        }

                        List<ThirdPartyHVACModelProperties> supportedModels = new List<ThirdPartyHVACModelProperties>();
                        VoltageTypes alternateVoltage = project.AlternateVoltage;
                        VoltageTypes mostCommonVoltage = project.MostCommonVoltage;

                        foreach (XElement supportedModelNode in supportedModelNodes)
                        {
                            // Only models whose Id is known to ThirdPartyHvacDeviceManager are
                            // considered. Other ids are skipped without a log line.
                            uint thirdPartyHVACId = Convert.ToUInt32(supportedModelNode.Attribute("Id").Value);
                            var modelName = supportedModelNode.Attribute("Name").Value.ToString();
                            if (ThirdPartyHvacDeviceManager.GetManager().ThirdPartyHvacDeviceInfos.Contains(thirdPartyHVACId))
                            {
                                ThirdPartyHvacDeviceInfo thirdPartyHvacDeviceInfo = ThirdPartyHvacDeviceManager.GetManager().ThirdPartyHvacDeviceInfos[thirdPartyHVACId];
                                var supportedSupplyVoltages = ModelInfoController.GetController().VoltageInfos[thirdPartyHvacDeviceInfo.VoltageTypeListId];
                                // A model without a CountryListId gets an empty list, which the
                                // country check below treats as allowed everywhere.
                                var supportedCountryIds = thirdPartyHvacDeviceInfo.CountryListId.HasValue ? ModelInfoController.GetController().CountryInfos[thirdPartyHvacDeviceInfo.CountryListId.Value] : new List<uint>();

                                // A model passes when the project's most common voltage is
                                // Unknown, or when its supported voltages contain either the most
                                // common or the alternate voltage. Example: most common V1,
                                // alternate V2, model supports only V2; the model is accepted
                                // through the alternate.
                                bool supportedVoltage = mostCommonVoltage == VoltageTypes.Unknown || supportedSupplyVoltages.Contains(mostCommonVoltage) || supportedSupplyVoltages.Contains(alternateVoltage);

                                // A model passes the country check for a demo project, for a model
                                // with an empty country list, or when the list holds the project's
                                // country id.
                                bool supportedCountry = project.IsDemoProject || !supportedCountryIds.Any() || supportedCountryIds.Contains(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo.Id);

                                if (supportedVoltage && supportedCountry)
                                {
                                    supportedModels.Add(new ThirdPartyHVACModelProperties(thirdPartyHVACId, modelName));
                                }
                            }
                        }

                        // A manufacturer with no model that passes both checks gets no entry at
                        // all.
                        if (supportedModels.Count > 0)
                        {
                            // IsObsolete is false when the attribute is absent. Convert.ToBoolean
                            // accepts "True" or "False" in any letter case.
                            bool isObsolete = device.Attribute("IsObsolete") != null && Convert.ToBoolean(device.Attribute("IsObsolete").Value);
                            // Keyed by the Device Name. ValidateXMLFile requires Device names in a
                            // user file to be distinct.
                            ThirdPartyHVACData.GetData().ManufacturerAndItsSettings.Add(device.Attribute("Name").Value.ToString(), new ThirdPartyHVACManufacturerSettings(supportedModels.AsReadOnly(), uIDLength, defaultBaudRates, defaultParity, isObsolete));
                        }
                    }
                }
            }

            // Logs the manufacturers that made it into the dictionary, comma-separated, after
            // filtering.
            Log.LogInformation(
                    "ThirdParyHVAC-Manufacturer Names: {ManufacturerNames}",
                    string.Join(",", ThirdPartyHVACData.GetData().ManufacturerAndItsSettings.Keys.ToArray()));
        }

        /// <summary>
        /// Commands are matched to existing ones by position. Index i reuses the set's i-th command
        /// and renames it, and only positions past the current count get a new command. Example: a
        /// set with 2 commands and 3 elements has two commands updated and one added.
        /// </summary>
        private void CreateIntegrationCommandDomainObjects(List<XElement> commandElements, IntegrationCommandSet integrationCommandSet)
        {
            int index = 0;
            foreach (XElement commandElement in commandElements)
            {
                IntegrationCommand integrationCommand = null;
                string name = commandElement.Attribute("Name").Value;
                if (integrationCommandSet.ObservableIntegrationCommands.Count <= index)
                {
                    integrationCommand = integrationCommandSet.AddNewIntegrationCommand(name);
                }
                else
                {
                    integrationCommand = integrationCommandSet.ObservableIntegrationCommands[index];
                    integrationCommand.Name = name;
                }

                // Values are upper-cased before the case-sensitive Enum.Parse, so the upper-cased
                // text must equal a member name. An unknown value throws.
                integrationCommand.CommandDirection = (Direction)Enum.Parse(typeof(Direction), commandElement.Attribute("Direction").Value.ToUpper());
                integrationCommand.CommandType = (IntegrationCommandType)Enum.Parse(typeof(IntegrationCommandType), commandElement.Attribute("Type").Value.ToUpper());
                // The format text in the XML is ASCII and is stored as hex, matching the set's Hex
                // format.
                integrationCommand.UserFormattedString = HexAndASCIIStringConversionUtilities.GetHexFromASCII(commandElement.Attribute("Format").Value);
                // Periodicity is optional. Without the attribute, the command keeps whatever value
                // it already has.
                XAttribute periodicityAttribute = commandElement.Attribute("Periodicity");
                if (periodicityAttribute != null)
                {
                    integrationCommand.Periodicity = System.Convert.ToUInt32(periodicityAttribute.Value);
                }

                // Arguments are built after the command's own fields and rely on the property
                // definitions already added to the parent set.
                this.CreateIntegrationCommandArguments(commandElement, integrationCommand);
                index++;
            }
        }

        private void CreateIntegrationCommandArguments(XElement command, IntegrationCommand integrationCommand)
        {
            // A command without an Arguments element gets no arguments.
            XElement argumentsElement = command.Element("Arguments");
            if (argumentsElement == null)
            {
                return;
            }

            foreach (XElement argumentElement in argumentsElement.Elements("Argument"))
            {
                IntegrationCommandArgument integrationCommandArgument = integrationCommand.AddNewIntegrationCommandArgument();
                // Index is the argument's own number, which RefIdIndex values of other arguments
                // refer to.
                integrationCommandArgument.IntegrationCommandArgumentIndex = Convert.ToInt32(argumentElement.Attribute("Index").Value);
                integrationCommandArgument.IntegrationCommandArgumentType = (IntegrationCommandArgumentType)Enum.Parse(typeof(IntegrationCommandArgumentType), argumentElement.Attribute("Type").Value.ToUpper());

                XAttribute argumentAttribute = argumentElement.Attribute("PropertyName");
                // PropertyName is resolved only for PROPERTY and PROPERTY_SELECTION arguments, by
                // name among the parent set's definitions of that kind. Single throws when none or
                // more than one has the name. For other types the attribute is ignored.
                if (argumentAttribute != null)
                {
                    if (integrationCommandArgument.IntegrationCommandArgumentType == IntegrationCommandArgumentType.PROPERTY)
                    {
                        integrationCommandArgument.RefPropertyDefinition = ((integrationCommand.BelridorParent as IntegrationCommandSet).GetChildIntegrationCommandPropertyDefinitions().Single(p => p.Name == argumentAttribute.Value));
                    }
                    else if (integrationCommandArgument.IntegrationCommandArgumentType == IntegrationCommandArgumentType.PROPERTY_SELECTION)
                    {
                        integrationCommandArgument.RefPropertyDefinition = (integrationCommand.BelridorParent as IntegrationCommandSet).GetChildIntegrationCommandPropertySelectionDefinitions().Single(p => p.Name == argumentAttribute.Value);
                    }
                }

                // RefIdIndex holds another argument's Index, not a position in the list. It is
                // linked in the second pass.
                argumentAttribute = argumentElement.Attribute("RefIdIndex");
                if (argumentAttribute != null)
                {
                    integrationCommandArgument.RefIntegrationCommandArgumentIndex = System.Convert.ToInt32(argumentAttribute.Value);
                }
            }

            // Linking runs after all arguments exist, so an argument can refer to one declared
            // later. A value of -1 means no reference, and Single requires exactly one argument
            // with the referenced Index.
            foreach (IntegrationCommandArgument integrationCommandArgument in integrationCommand.GetChildIntegrationCommandArguments())
            {
                if (integrationCommandArgument.RefIntegrationCommandArgumentIndex != -1)
                {
                    integrationCommandArgument.RefIntegrationCommandArgument = integrationCommand.GetChildIntegrationCommandArguments().Single(p => p.IntegrationCommandArgumentIndex == integrationCommandArgument.RefIntegrationCommandArgumentIndex);
                }
            }
        }

        private void CreateConversionDomainObjects(XElement element, IntegrationCommandSet integrationCommandSet)
        {
            // Only the LookupTable and Algorithm types create objects; any other Type is skipped.
            foreach (XElement conversion in element.Elements("Conversion"))
            {
                switch (conversion.Attribute("Type").Value)
                {
                    case "LookupTable":
                        this.CreateLookUpTableDomainObject(conversion, integrationCommandSet);
                        break;

                    case "Algorithm":
                        this.CreateAlgorithmPropertyConversionDomainObject(conversion, integrationCommandSet);
                        break;
                }
            }
        }

        private void CreatePropertySelectionDomainObjects(XElement element, IntegrationCommandSet integrationCommandSet)
        {
            // The property_selections element is optional, unlike Properties.
            if (element != null)
            {
                foreach (XElement command in element.Elements("Property_selection"))
                {
                    IntegrationCommandPropertySelectionDefinition propertyDefinition = integrationCommandSet.AddNewIntegrationCommandPropertySelectionDefinition(command.Attribute("Name").Value);
                    // TelneriaNumber becomes the property number. The Conversion attribute must
                    // name exactly one conversion already in the set.
                    propertyDefinition.PropertyNumber = Convert.ToInt32(command.Attribute("TelneriaNumber").Value);
                    propertyDefinition.RefPropertyConversion = integrationCommandSet.GetChildPropertyConversions().Single(p => p.Name == command.Attribute("Conversion").Value);
                }
            }
        }

        private void CreatePropertyDomainObjects(XElement element, IntegrationCommandSet integrationCommandSet)
        {
            foreach (XElement command in element.Elements("Property"))
            {
                IntegrationCommandPropertyDefinition propertyDefinition = integrationCommandSet.AddNewIntegrationCommandPropertyDefinition(command.Attribute("Name").Value);
                propertyDefinition.PropertyNumber = Convert.ToInt32(command.Attribute("TelneriaNumber").Value);
                // Size is stored as the property size, alongside the number and the conversion.
                propertyDefinition.PropertySize = Convert.ToInt32(command.Attribute("Size").Value);
                propertyDefinition.RefPropertyConversion = integrationCommandSet.GetChildPropertyConversions().Single(p => p.Name == command.Attribute("Conversion").Value);
            }
        }

        private void CreateAlgorithmPropertyConversionDomainObject(XElement conversion, IntegrationCommandSet integrationCommandSet)
        {
            AlgorithmPropertyConversion propertyConversion = (AlgorithmPropertyConversion)integrationCommandSet.AddNewAlgorithmPropertyConversion(conversion.Attribute("Name").Value);
            // Each Entry becomes one stage with its function name, integer argument and sequence
            // number.
            foreach (XElement element in conversion.Element("Entries").Elements("Entry"))
            {
                ConversionStage conversionStage = propertyConversion.AddNewConversionStage();
                conversionStage.Command = element.Attribute("Function").Value;
                conversionStage.Argument = Convert.ToInt32(element.Attribute("Value").Value);
                // The int is cast to UInt16, so in an unchecked context 65537 becomes 1.
                conversionStage.SequenceNumber = (UInt16)Convert.ToInt32(element.Attribute("SequenceNumber").Value);
            }
        }

        private void CreateLookUpTableDomainObject(XElement conversion, IntegrationCommandSet integrationCommandSet)
        {
            // Entries are collected into a new list and assigned at once, replacing the
            // conversion's list rather than adding to it.
            LookupTableConversion propertyConversion = (LookupTableConversion)integrationCommandSet.AddNewLookupTableConversion(conversion.Attribute("Name").Value);
            var lookUpConversionValueList = new List<LookUpConversionEntry>();
            foreach (XElement element in conversion.Element("Entries").Elements("Entry"))
            {
                LookUpConversionEntry lookUpConversionValue = new LookUpConversionEntry();
                // Each entry pairs an integer property value with a device string for one
                // direction. The direction is parsed from the upper-cased attribute, like command
                // directions.
                lookUpConversionValue.LookUpEntry(Convert.ToInt32(element.Attribute("TelneriaPropValue").Value), element.Attribute("DeviceString").Value, (Direction)Enum.Parse(typeof(Direction), element.Attribute("Direction").Value.ToUpper()));
                lookUpConversionValueList.Add(lookUpConversionValue);
            }

            propertyConversion.LookUpConversionValueList = lookUpConversionValueList;
        }

        /// <summary>
        /// Returns true only when the user file exists, parses, has a Devices root and passes the
        /// device and model checks. Success also marks the state WellFormed and populates the
        /// settings. Failure leaves the state Missing, IllFormed or Corrupted.
        /// </summary>
        private static bool ValidateXMLFile()
        {
            bool isXMLFileValid = false;

            // On success this puts the parsed file in the cache, so the XMLDocument read below
            // returns it without starting another load.
            VerifyXMLIsMissingOrIsIllFormed(out isXMLFileValid);
            if (isXMLFileValid)
            {
                IEnumerable<XElement> rootDevicesElement = XMLDocument.Elements("Devices");

                // An XDocument has at most one root, so the count is 1 only when the root element
                // is named Devices.
                if (rootDevicesElement.Count() == 1)
                {
                    VerifyXMLForValidDeviceStructure(rootDevicesElement.ToList()[0], out isXMLFileValid);

                    if (isXMLFileValid)
                    {
                        // The state is set to WellFormed before populating, so the settings are
                        // built from the validated user file.
                        MarkXMLFileAsWellFormedAndValidated();
                        PopulateManufacturesAndModelNumbersOfThirdPartyHVACDevices();
                    }
                    else
                    {
                        MarkXMLFileAsCorrupted();
                    }
                }
                else
                {
                    isXMLFileValid = false;
                    Log.LogInformation(
                        "ThirdPartyHvacIntegrationCommandDescription file is invalid, Devices node is not present");
                    MarkXMLFileAsCorrupted();
                }
            }

            return isXMLFileValid;
        }

        private static void VerifyXMLIsMissingOrIsIllFormed(out bool isXMLFileValid)
        {
            isXMLFileValid = false;

            Log.LogInformation(
                    "Reading ThirdPartyHvacIntegrationCommandDescription file {XmlPath}",
                    xmlPath);

            if (File.Exists(xmlPath))
            {
                try
                {
                    // The loaded document is copied into a new XDocument before caching. Only
                    // XmlException counts as ill-formed; other exceptions, such as I/O errors,
                    // propagate.
                    ThirdPartyHVACData.GetData().XDoc = new XDocument(XDocument.Load(xmlPath));
                    isXMLFileValid = true;

                    Log.LogInformation(
                            "ThirdPartyHvacIntegrationCommandDescription file: {XmlPath} is Valid",
                            xmlPath);
                }
                catch (XmlException)
                {
                    MarkXMLFileAsIllFormed();
                }
            }
            else
            {
                // A missing file only sets the state. The caller then falls back to the embedded
                // XML.
                MarkXMLFileAsMissing();
            }
        }

        private static void VerifyXMLForValidDeviceStructure(XElement rootDevicesElement, out bool isXMLFileValid)
        {
            isXMLFileValid = true;

            int deviceElementCount = rootDevicesElement.Elements("Device").Count();
            // Requires at least one Device and distinct Name values, with a missing Name counted
            // as null. Example: Names "A", none and none give 3 devices but 2 distinct values ("A"
            // and null), so the file fails. A single nameless device passes here and is rejected
            // by the device data check.
            if (deviceElementCount > 0 && deviceElementCount == rootDevicesElement.Elements("Device").Select(device => device.Attribute("Name")?.Value).Distinct().Count())
            {
                VerifyXMLForValidDeviceData(rootDevicesElement.Elements("Device"), out isXMLFileValid);
            }
            else
            {
                isXMLFileValid = false;
                Log.LogInformation(
                    "ThirdPartyHvacIntegrationCommandDescription file is invalid, Device node is not present");
            }
        }

        private static void VerifyXMLForValidDeviceData(IEnumerable<XElement> deviceElements, out bool isXMLFileValid)
        {
            isXMLFileValid = true;
            foreach (XElement deviceElement in deviceElements)
            {
                // Each Device needs a Name and exactly one Models element. The loop stops at the
                // first failure with isXMLFileValid false.
                if (deviceElement.Attribute("Name") == null || deviceElement.Elements("Models").Count() == 0 || deviceElement.Elements("Models").Count() > 1)
                {
                    isXMLFileValid = false;
                    Log.LogInformation(
                     "ThirdPartyHvacIntegrationCommandDescription file is invalid, Device Name/Models are not present");
                    break;
                }
                else
                {
                    // Verify device models values in xml
                    VerifyXMLForValidModelsData(deviceElement.Element("Models"), out isXMLFileValid);
                    if (!isXMLFileValid)
                    {
                        break;
                    }
                }
            }
        }

        private static void VerifyXMLForValidModelsData(XElement deviceModels, out bool isXMLFileValid)
        {
            isXMLFileValid = true;
            // Models must contain at least one Model.
            if (deviceModels.Elements("Model").Count() == 0)
            {
                isXMLFileValid = false;
                Log.LogInformation(
                    "ThirdPartyHvacIntegrationCommandDescription file is invalid, Model node is not present");
            }
            else
            {
                // Verify SupportedModel values in xml
                VerifyXMLForValidSupportedModelsData(deviceModels.Elements("Model"), out isXMLFileValid);
            }
        }

        private static void VerifyXMLForValidSupportedModelsData(IEnumerable<XElement> supportedModels, out bool isXMLFileValid)
        {
            // Every Model needs a Name, and the names must be distinct within the device. Example:
            // "M1", "M1" and "M2" give 2 distinct names for 3 models, so the file is invalid.
            isXMLFileValid = (supportedModels.Count(supportedModel => supportedModel.Attribute("Name") == null) <= 0);
            if (isXMLFileValid)
            {
                isXMLFileValid = (supportedModels.Select(supportedModel => supportedModel.Attribute("Name").Value).Distinct().Count()) == supportedModels.Count();
            }
            else
            {
                Log.LogInformation(
                   "ThirdPartyHvacIntegrationCommandDescription file is invalid, Model Name is not present");
            }
        }

        private static void LoadXMLDriverFileForThirdPartyHVACDevices()
        {
            // On failure, the embedded resource replaces the cached document in memory and then
            // overwrites the user file on disk, so the next load validates the embedded content.
            // The file state set during validation is left as it was.
            if (!ValidateXMLFile())
            {
                using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(IntegratedXMLPath))
                using (XmlReader xmlReader = XmlReader.Create(resourceStream))
                {
                    ThirdPartyHVACData.GetData().XDoc = new XDocument(System.Xml.Linq.XDocument.Load(xmlReader));
                }

                RestoreOriginalXMLAndCopyUserXML();
            }
        }

        private static void RestoreOriginalXMLAndCopyUserXML()
        {
            // The backup folder is the Customer subfolder of the description folder. The user file
            // path is rebuilt from the current configuration.
            string tempPathInCaseWherePresentCustomerXMLIsCorrupted = Path.Combine(Gulliver.CoreInfrastructure.Configuration.GulliverCoreConfiguration.Instance.ThirdPartyHvacIntegrationCommandDescriptionFolderPath, xmlFolderNameInCaseUserXMLIsCorrupted);
            string windowsAuthenticationBasedXMLFilePath = Path.Combine(Gulliver.CoreInfrastructure.Configuration.GulliverCoreConfiguration.Instance.ThirdPartyHvacIntegrationCommandDescriptionFolderPath, GulliverConfiguration.Instance.ThirdPartyHvacIntegrationCommandDescriptionFilename);
            string tempPathInCaseWherePresentUserXMLIsCorruptedWithFileName = Path.Combine(tempPathInCaseWherePresentCustomerXMLIsCorrupted, GulliverConfiguration.Instance.ThirdPartyHvacIntegrationCommandDescriptionFilename);

            string windowsAuthenticationXmlFileDir = Path.GetDirectoryName(windowsAuthenticationBasedXMLFilePath);
            // Creates the description folder if needed, so the write below has a directory to go
            // into.
            if (!Directory.Exists(windowsAuthenticationXmlFileDir))
            {
                Directory.CreateDirectory(windowsAuthenticationXmlFileDir);
            }

            bool IsAnyUserSaveHVACDriverApiXMLFilePresent = File.Exists(windowsAuthenticationBasedXMLFilePath);

            // The backup folder is created only when there is a user file to copy.
            if (!Directory.Exists(tempPathInCaseWherePresentCustomerXMLIsCorrupted) && IsAnyUserSaveHVACDriverApiXMLFilePresent)
            {
                Directory.CreateDirectory(tempPathInCaseWherePresentCustomerXMLIsCorrupted);
            }

            if (IsAnyUserSaveHVACDriverApiXMLFilePresent)
            {
                // Copies the current user file into the backup folder before it is overwritten
                // below.
                FileManager.Copy(windowsAuthenticationBasedXMLFilePath, tempPathInCaseWherePresentUserXMLIsCorruptedWithFileName, true);
            }

            // The embedded XML is written over the user file path even when no file existed there
            // before.
            using (StreamReader streamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(IntegratedXMLPath)))
            {
                File.WriteAllText(windowsAuthenticationBasedXMLFilePath, streamReader.ReadToEnd());
            }

            Log.LogInformation("Reading ThirdPartyHvacIntegrationCommandDescription file from resource: {IntegratedXmlPath} and saved at {UserFilePath}", IntegratedXMLPath, windowsAuthenticationBasedXMLFilePath);
        }

        /// <summary>
        /// Finds the Device by manufacturer name and its Model by model number; First throws if
        /// either is absent. Version elements under that Model are searched first, then Version
        /// elements directly under the Device. Returns null if neither level matches.
        /// </summary>
        private XElement GetCorrespondVersionElement(string manufacturerName, string modelNumber, Version thirdPartyVersion)
        {
            XElement driverData = null;
            XElement element = XMLDocument.Element("Devices").Elements("Device").First(device => device.Attribute("Name").Value == manufacturerName);
            driverData = element.Element("Models").Elements("Model").First(model => model.Attribute("Name").Value == modelNumber).Elements("Version").ToList().FirstOrDefault(element =>
            {
                // Attributes are compared as strings against Major, Minor and Build. Example:
                // 2.1.3 matches MajorRev "2", MinorRev "1" and ReleaseRev "3", but not "02". A
                // two-part Version has Build -1, so it needs ReleaseRev "-1".
                if (element.Attribute("MajorRev").Value == thirdPartyVersion.Major.ToString())
                {
                    if (element.Attribute("MinorRev").Value == thirdPartyVersion.Minor.ToString())
                    {
                        if (element.Attribute("ReleaseRev").Value == thirdPartyVersion.Build.ToString())
                        {
                            return true;
                        }
                    }
                }

                return false;
            });

            if (driverData == null)
            {
                // This device-level fallback uses the same three-part match as the model-level
                // search.
                driverData = element.Elements("Version").ToList().FirstOrDefault(element =>
                {
                    if (element.Attribute("MajorRev").Value == thirdPartyVersion.Major.ToString())
                    {
                        if (element.Attribute("MinorRev").Value == thirdPartyVersion.Minor.ToString())
                        {
                            if (element.Attribute("ReleaseRev").Value == thirdPartyVersion.Build.ToString())
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                });
            }

            return driverData;
        }

        #region ThirdPartyHVACXMLFileState
        private static void MarkXMLFileAsCorrupted()
        {
            // Each marker goes through the XMLFileState setter, so a change is logged and no
            // reload is started.
            ThirdPartyHvacIntegrationCommandSetGenerator.XMLFileState = ThirdPartyHVACXMLFileState.Corrupted;
        }

        private static void MarkXMLFileAsIllFormed()
        {
            ThirdPartyHvacIntegrationCommandSetGenerator.XMLFileState = ThirdPartyHVACXMLFileState.IllFormed;
        }

        private static void MarkXMLFileAsMissing()
        {
            ThirdPartyHvacIntegrationCommandSetGenerator.XMLFileState = ThirdPartyHVACXMLFileState.Missing;
        }

        private static void MarkXMLFileAsWellFormedAndValidated()
        {
            ThirdPartyHvacIntegrationCommandSetGenerator.XMLFileState = ThirdPartyHVACXMLFileState.WellFormed;
        }

        public static void MarkXMLFileAsNotValidated()
        {
            // Setting Unknown makes the next XMLFileState read reload and revalidate the file.
            ThirdPartyHvacIntegrationCommandSetGenerator.XMLFileState = ThirdPartyHVACXMLFileState.Unknown;
        }

        /// <summary>
        /// The load path here does not set this state. After a fallback it keeps the failure state
        /// from validation.
        /// </summary>
        public static void MarkXMLFileAsEmbeddedBeingUsed()
        {
            ThirdPartyHvacIntegrationCommandSetGenerator.XMLFileState = ThirdPartyHVACXMLFileState.EmbeddedInUse;
        }

        public static void Reset()
        {
            // Clears only the settings. The next ManufacturerAndItsSettings read reloads,
            // revalidates and repopulates them, and the cached document stays until that load
            // replaces it.
            ThirdPartyHVACData.GetData().ManufacturerAndItsSettings = null;
        }
        #endregion
    }
}
