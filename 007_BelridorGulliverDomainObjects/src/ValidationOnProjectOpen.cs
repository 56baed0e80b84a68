/*
 * Runs consistency checks and repairs on a project's data store when the project is opened. Each
 * method runs an embedded SQL resource or an inline query. It then either returns a result (a
 * flag, a list or a localized message) or repairs the records it finds through the domain objects.
 * Resources are loaded through ReadFileContent, and a resource-based check is skipped whenever the
 * script comes back empty. Every method catches and logs its own exceptions, so a failure yields
 * the default result (false, an empty list or an empty string) or stops a repair part way through,
 * without aborting the open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects;

[BelridorLogging]
public static partial class ValidationOnProjectOpen
{
    private class LogT { }
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

    /// <summary>
    /// Manifest resource name prefix; each check appends its script file name to it.
    /// </summary>
    private static string validationOnProjectOpenPath = "Belridor.Gulliver.DomainObjects.Database.ValidationOnProjectOpen.";

    //This function is used to intialize the sensor connections for the data in database and also for the Control Station Devices with sensor as a child is available. The list of control station device with 
    //petID=1 i.e., Sensor those are not available in sensor connection are picked from db and SensorConnections are initialized for that. This validation SQL
    //is cached in the constant file. And for loading the control station devices the ModelInfo.ProductCode.SensorConnection = 1 Control Station devices are retrieved from ModelInfo and through 
    //and the list is passed as a parameter to the new provider Sel_ControlStationDevicesForModelInfo. This contains all the control station devices which i.e.,petID=1 that does not have sensor connection. The petID and the child 
    //pets id is linked in the tblParentChildPet. In tblparentChild pet petchildID is 1 for sensor connection and let us take parentPetyID =5 which is Control Station that means the sensor will be a child to Petyid=5.
    public static void ValidateIfSensorConnectionIsNotPresentForSensorInDatabase()
    {
        // Runs in two phases. The first gathers the model info IDs that the model info store maps
        // to sensor connections. The second lists the control station devices with those models
        // and creates a sensor connection for each one that has none. An exception in either phase
        // is logged, and any remaining devices are left unprocessed.
        try
        {
            List<int> modelInfoIds = new();
            string modelInfoIdsInCommaSeparated = string.Empty;
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("Fetch_SensorConnectionModelInfoMap", true))
            {
                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    int modelInfoId = reader.GetNotNullInt32("ModelInfoID");
                    modelInfoIds.Add(modelInfoId);
                    // The string is rebuilt from the whole list on every row, so after rows 10 and
                    // 12 it holds "10,12". It stays empty when no rows come back.
                    modelInfoIdsInCommaSeparated = string.Join(",",modelInfoIds);
                }
            }
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ControlStationDevicesForModelInfo"))
            {
                provider.Add("ModeInfoIDs", modelInfoIdsInCommaSeparated);
                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    int controlStationDeviceID = reader.GetNotNullInt32("ControlStationDeviceID");
                    using (IDBProvider sensorConnectionProvider = DataAccessManager.NewProjectProvider("sel_SensorConnectionsInDevice"))
                    {
                        sensorConnectionProvider.Add("@InpParentDeviceID", controlStationDeviceID);
                        // The literal 5 is passed as the parent device type for the lookup.
                        sensorConnectionProvider.Add("@InpParentDeviceType", (byte)5);

                        // A null scalar means the query found no sensor connection for this
                        // device.
                        if (sensorConnectionProvider.ExecuteScalar() == null)
                        {
                            Log.LogInformation("SensorConnection is missing for controlStationDevice {ControlStationDeviceId}", controlStationDeviceID);

                            // The device is taken from the shared cache and cast directly to
                            // ControlStationDevice.
                            ControlStationDevice controlStationDevice = (ControlStationDevice)Cache.GetCache().Get(ObjectType.ControlStationDevice, (uint)controlStationDeviceID);
                            controlStationDevice.CreateMissingSensorConnectionAndAssociation();
                        }
                    }
                } 
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "There is an exception while executing sensorCOnnection for sensor.");
        }
    }
    /// <summary>
    /// Returns an empty list when the script is missing or the query fails at once. A failure part
    /// way through returns the devices fetched up to that point.
    /// </summary>
    public static List<EnclosureDevice> GetPNEPowpakEnclosureDevicesConnectedToPicoL41InDatabase()
    {
        string script = ReadFileContent($"{validationOnProjectOpenPath}GetPnePowpakEnclosureDevicesConnectedToPicoL41.sql");
        var enclosureDevices = new List<EnclosureDevice>();
        if (!string.IsNullOrWhiteSpace(script))
        {
            try
            {
                using (IDBProvider provider = DataAccessManager.NewSQLTextProvider(script, GulliverConfiguration.Instance.CommonProjectConnectionString, Belridor.Gulliver.Infrastructure.Configuration.DataStorageType.ProjectDataStore))
                {
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        var enclosureDevice = EnclosureDevice.Fetch(reader.GetUInt32("EnclosureDeviceID").Value);
                        enclosureDevices.Add(enclosureDevice);
                    }
                    Log.LogInformation("Found {EnclosureDeviceCount} incompatible PNE powerpak modules connected to Pico L41 remotes while running validation On Project opening", enclosureDevices.Count);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "There is an exception while executing GetPnePowpakEnclosureDevicesConnectedToPicoL41.sql file.");
            }
        }
        return enclosureDevices;
    }
    /// <summary>
    /// Returns true only when the script's scalar converts to true. A null scalar converts to
    /// false, and so does any failure.
    /// </summary>
    public static bool ValidateIfProcessorSystemAssignmentRequire()
    {
        bool info = false;
        string script = ReadFileContent($"{validationOnProjectOpenPath}ProcessorSystemAssignmentRequire.sql");
        if (!string.IsNullOrWhiteSpace(script))
        {
            try
            {
                using (IDBProvider provider = DataAccessManager.NewSQLTextProvider(script, GulliverConfiguration.Instance.CommonProjectConnectionString, Belridor.Gulliver.Infrastructure.Configuration.DataStorageType.ProjectDataStore))
                {
                    info = Convert.ToBoolean(provider.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "There is an exception while executing ProcessorSystemAssignmentRequire.sql file.");
            }
        }
        return info;
    }

    //Global function to read the constant file and return as a string.
    private static string ReadFileContent(string filePath)
    {
        // Reads the named manifest resource from the executing assembly. A missing resource or a
        // read error is logged and returns an empty string, which the callers treat as "skip this
        // check".
        string fileContent = string.Empty;
        try
        {
            using (Stream? stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath))
            {
                using (StreamReader reader = new StreamReader(stream!))
                {
                    Log.LogInformation($"Reading validation SQL on Project Open.");
                    fileContent = reader.ReadToEnd();
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Unable to read validation SQL on Project open: {FilePath}", filePath);
        }

        return fileContent;
    }

    /// <summary>
    /// An empty return value means the check passed. Otherwise it returns a localized message for
    /// the caller to show.
    /// </summary>
    public static string ValidateIfProjectCountryCompatibleWithVoltage()
    {
        var voltageSelectionErrorMessage = string.Empty;
        uint selectedStateID = 0;
        VoltageTypes voltage = 0;
        try
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ProjectAll"))
            {
                using (var reader = provider.ExecuteReader())
                {
                    // Both columns are checked before the row is read. If either column is
                    // missing, or no row comes back, the state ID stays 0 and no mismatch is
                    // reported.
                    if (reader.ColumnExists("SelectedStateID") && reader.ColumnExists("MostCommonVoltage") &&
                        reader.Read())
                    {
                        selectedStateID = (uint)reader.GetInt32("SelectedStateID").Value;
                        voltage = (VoltageTypes)reader.GetInt32("MostCommonVoltage").Value;
                    }
                }
            }

            // Only this one state ID is checked. Every other state passes whatever the voltage is.
            if (selectedStateID == 435 && voltage != VoltageTypes.OneHundredTwentyVolts)
            {
                voltageSelectionErrorMessage =
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BELRIDOR_36185);

                Log.LogInformation("Project country with stateId {StateId} is not compatible with voltage {Voltage}",
                    selectedStateID,
                    voltage);
            }
        }
        catch (Exception ex)
        {
            // A failure returns its own message rather than an empty string, so a failed lookup is
            // never reported as compatible.
            voltageSelectionErrorMessage =
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BELRIDOR_36204);
            Log.LogError(ex,
                "ValidateIfProjectCountryCompatibleWithVoltage | Exception occurred while fetching country and voltage information from db.");
        }

        return voltageSelectionErrorMessage;
    }

    /// <summary>
    /// Method to check if there are any procesors in db with proc model Ids 4152,4153,4154,4155,4527,4528,4529,4530,4556,4557,4558,4559,4735,4736,4788,4805,4865,4866,4867,5111,5112,5113
    /// These are the model id of Vive Hub procs , and used to validate if Vive protocol mismatch will happen for project open
    /// </summary>
    public static bool ValidateIfProjectHasViveHub()
    {
        string script =
            "Select 1 from tblProcessor where ModelInfoID in (4152,4153,4154,4155,4527,4528,4529,4530,4556,4557,4558,4559,4735,4736,4788,4805,4865,4866,4867,5111,5112,5113)";
        // The query yields 1 when any processor matches and null when none does. Convert.ToBoolean
        // turns null into false.
        var viveHubDetected = false;
        try
        {
            using (IDBProvider provider = DataAccessManager.NewSQLTextProvider(script,
                       GulliverConfiguration.Instance.CommonProjectConnectionString,
                       Belridor.Gulliver.Infrastructure.Configuration.DataStorageType.ProjectDataStore))
            {
                viveHubDetected = Convert.ToBoolean(provider.ExecuteScalar());
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Validation on Project Open | There is error while reading Vive proc details during");
        }

        return viveHubDetected;
        
    }
    /// <summary>
    /// This method checks if any fixture is associated with a graphical object e.g. lighting section object and if the same fixture is associated with any fixture group
    /// i.e. fixture has two parents - which requires us to cut the fixture from one parent (graphical object i.e. lighting section and then paste it in the fixture group)
    /// </summary>
    public static bool ValidateFixtureNotAssociatedWithGraphicalObjectsAndFixtureGroup()
    {
        // Returns true when the script's scalar is greater than zero. A null or non-int scalar
        // makes the cast throw, which is logged and returns false.
        bool isFixturePresentWithGraphicalObjectAndFixtureGroup = false;
        string script = ReadFileContent($"{validationOnProjectOpenPath}FixtureNotAssociatedWithGraphicalObjectAndFixtureGroupCheck.sql");
        if (!string.IsNullOrWhiteSpace(script))
        {
            try
            {
                using (IDBProvider provider = DataAccessManager.NewSQLTextProvider(script, GulliverConfiguration.Instance.CommonProjectConnectionString, Belridor.Gulliver.Infrastructure.Configuration.DataStorageType.ProjectDataStore))
                {

                    if ((int)provider.ExecuteScalar() > 0)
                    {
                        isFixturePresentWithGraphicalObjectAndFixtureGroup = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "There is an exception while executing FixtureNotAssociatedWithGraphicalObjectAndFixtureGroupCheck.sql file.");
            }
        }
        return isFixturePresentWithGraphicalObjectAndFixtureGroup;

    }

     /// <summary>
    /// This method is used to find multiple switchlegs assigned to same switchlegcontroller as one to one association is enforced by relationship.
    /// Recently HVAC mode specific pulsed feature allows platform to dig deeper and find such data.
    /// Unassign switchleg from controller so that existing design file is consistent and opens up properly.
    /// </summary>
    public static void FindMultipleSwitchlegsAssgnedOnSameController()
    {
       // Lists every zonable whose controller ID is shared by more than one zonable. Rows with a
       // null controller ID are left out.
       string script = "select z.ZonableID from tblZonable z where  z.ControllerID  IN (SELECT ControllerID FROM tblZonable GROUP BY ControllerID HAVING COUNT(*) > 1 and ControllerID is not null)";
       try
       {
           using (IDBProvider provider = DataAccessManager.NewSQLTextProvider(script, GulliverConfiguration.Instance.CommonProjectConnectionString, Belridor.Gulliver.Infrastructure.Configuration.DataStorageType.ProjectDataStore))
           {
               IBelridorDataReader reader = provider.ExecuteReader();
               while (reader.Read())
               {
                   var zonableId = reader.GetUInt32("ZonableID");


                   // Rows with a null ID, or IDs for which SwitchLeg.Fetch yields null, are
                   // skipped.
                   SwitchLeg switchLeg = zonableId == null ? null : SwitchLeg.Fetch(zonableId.Value);
                   if (switchLeg != null)
                   {
                       // The switch leg that the controller itself points back to is kept, and
                       // every other one is unassigned. For example, if controller C has
                       // AssignedSwitchLeg S1 and both S1 and S2 carry C, only S2 is cleared. A
                       // switch leg with no resolvable controller is also cleared.
                       if (switchLeg != switchLeg.SwitchLegControllerAssignedTo?.AssignedSwitchLeg)
                       {
                           switchLeg.SetAssociatedZonableController(null);
                           Log.LogDebug($"Multiple switchlegs were assigned on same switchlegcontroller. unassigning switchleg : SwitchLegId: {switchLeg.Id}");
                       }
                   }
               }
           }
       }
       catch (Exception ex)
       {
           Log.LogError(ex, "There is an exception while executing FindMultipleSwitchlegsAssignedOnSameController.sql file.");
       }
    }

    public static void ValidateAndFixSharedSceneDimmerLocalLoadProgramming()
    {
        var script = ReadFileContent($"{validationOnProjectOpenPath}SharedSceneWithDimmerLocalLoad.sql");

        if (string.IsNullOrWhiteSpace(script))
            return;

        // All preset and programming model pairs are collected first. The provider is therefore
        // disposed before any domain object is changed.
        List<(Preset preset, ProgrammingModel? programmingModel)> presetsWithProgrammingModel = new();

        try
        {
            using (IDBProvider provider = DataAccessManager.NewSQLTextProvider(script, GulliverConfiguration.Instance.CommonProjectConnectionString, Belridor.Gulliver.Infrastructure.Configuration.DataStorageType.ProjectDataStore))
            {
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    var programmingModelId = reader.GetUInt32("ProgrammingModelID");
                    var programmingModel = programmingModelId.HasValue ? ProgrammingModel.Fetch(programmingModelId.Value) : null;

                    presetsWithProgrammingModel.Add((Preset.Fetch(reader.GetNotNullUInt32("PresetID")), programmingModel));
                }
            }

            // Each pair goes through two separate repairs. The first runs only when the
            // programming model belongs to a dimmer or switch device. The second runs for every
            // preset whatever its programming model.
            presetsWithProgrammingModel.ForEach(pair =>
            {
                ControlStationDevice? controlStationDevice = pair.programmingModel?.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;

                if (controlStationDevice?.IsDimmerOrSwitch == true)
                {
                    // Detaches the shared preset from every container of this programming model
                    // that references it.
                    pair.programmingModel.ChildPresetContainers
                        .Where(container => container.Preset == pair.preset)
                        .ForEach(presetContainer => presetContainer.Preset = null);

                    Log.LogInformation("The shared scene: {SharedSceneId} has been removed from {ControlStationDeviceType}: {ControlStationDeviceId} and a new preset has been created",
                        pair.preset.Id, controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType, controlStationDevice.Id);
                }

                // Finds the preset assignments flagged as dimmer local load and passes each one to
                // SetPresetAssignmentAsDimmerLocalLoad.
                var presetAssignmentWithDimmerLocalLoad = pair.preset.GetChildPresetAssignments().Where(p => p.IsDimmerLocalLoad);
                if (presetAssignmentWithDimmerLocalLoad.Any())
                {
                    Log.LogInformation("Invalid programming found- The shared scene: {SharedSceneId} has dimmer local load preset assignment", pair.preset.Id);
                    presetAssignmentWithDimmerLocalLoad.ForEach(presetAssignment => presetAssignment.SetPresetAssignmentAsDimmerLocalLoad());
                    Log.LogInformation("The shared scene: {SharedSceneId} have been fixed successfully", pair.preset.Id);
                }
            });
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Failed to validate and fix SharedScene with DimmerLocalLoad programming via script: {Script}", script);
        }
    }

    public static void ValidateAndAddProgrammingModelForDoor()
    {
        // The script lists the doors that need a programming model. Each door is checked again
        // before one is created, so an existing model is never replaced.
        var script = ReadFileContent($"{validationOnProjectOpenPath}DoorNotHavingProgrammingModelId.sql");
        if (string.IsNullOrWhiteSpace(script))
            return;

        try
        {
            using (IDBProvider provider = DataAccessManager.NewSQLTextProvider(script, GulliverConfiguration.Instance.CommonProjectConnectionString, Belridor.Gulliver.Infrastructure.Configuration.DataStorageType.ProjectDataStore))
            {
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    var doorId = reader.GetUInt32("DoorID");
                    var door = doorId.HasValue ? Door.Fetch(doorId.Value) : null;

                    if (door != null && door.ProgrammingModel == null)
                    {
                        door.CreateProgrammingModel();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Failed to validate and fix door with null programming model id with script: {Script}", script);
        }
    }

    public static void ValidateProgrammingModelsForDoorAssignedCCIsPresentInDatabase()
    {
        // Auto-save stays disabled for the whole pass, including the early return for an empty
        // script, and is restored when the block is disposed.
        using (AutoSaveManager.Instance.DisableBlock())
        {
            var script = ReadFileContent($"{validationOnProjectOpenPath}DoorAssignedCCIsWithProgramming.sql");

            if (string.IsNullOrWhiteSpace(script))
                return;

            try
            {
                using (IDBProvider provider = DataAccessManager.NewSQLTextProvider(script, GulliverConfiguration.Instance.CommonProjectConnectionString, Belridor.Gulliver.Infrastructure.Configuration.DataStorageType.ProjectDataStore))
                {
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        var ccisId = reader.GetUInt32("SensorConnectionID");
                        // Connections that are not contact-closure inputs fail the cast and are
                        // skipped.
                        var contactClosureInputSensorConnection = SensorConnection.Fetch(ccisId!.Value) as ContactClosureInputSensorConnection;

                        if (contactClosureInputSensorConnection != null)
                        {
                            Log.LogDebug("Deleting programming model of CCI Sensor Connection ID: {cciId} -- CCI's with door sensors assigned should not be programmed, the programming should be applied to the door object itself",
                                contactClosureInputSensorConnection.Id);
                            // The model is captured before the reference is cleared, so the
                            // connection no longer points at it when it is deleted. A connection
                            // without a model only has its null reference set again.
                            var programmingModel = contactClosureInputSensorConnection.ProgrammingModel;
                            contactClosureInputSensorConnection.ProgrammingModel = null;
                            programmingModel?.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while validating programming models for CCI sensor connections with assigned doors");
            }
        }
    }

    public static bool IsOnPremProject()
    {
        // Uses the same scalar-to-boolean rule as ValidateIfProcessorSystemAssignmentRequire: a
        // null scalar or any failure returns false.
        bool info = false;
        string script = ReadFileContent($"{validationOnProjectOpenPath}IsOnPremProject.sql");
        if (!string.IsNullOrWhiteSpace(script))
        {
            try
            {
                using IDBProvider provider =
                    DataAccessManager.NewSQLTextProvider(script,
                        GulliverConfiguration.Instance.CommonProjectConnectionString,
                        Belridor.Gulliver.Infrastructure.Configuration.DataStorageType.ProjectDataStore);
                info = Convert.ToBoolean(provider.ExecuteScalar());
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        return info;
    }
   
}
