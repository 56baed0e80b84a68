/*
 * Loads and queries the JSON settings that map third-party door-lock commands to system door
 * events. The plain classes below mirror the JSON shape and are filled by Newtonsoft
 * deserialization. ThirdPartyDoorLockIntegrationConfigurationParser is a lazily created singleton
 * that reads the file from the application data folder, copying it from the installation folder
 * when no copy exists there. Loading waits until the configuration is first requested while the
 * project's first processor system has rentable spaces. Reset discards the singleton, so the next
 * Instance access rereads the file and picks up edits made at runtime.
 */
using System.IO;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration;

#nullable disable
/// <summary>
/// Door event details that a lookup table assigns to a third-party string.
/// </summary>
public class DoorEventData
{
    public DoorEventType DoorEventType { get; set; }
    public DoorOpenDirectionType DoorOpenedDirection { get; set; }
    public AccessType AccessType { get; set; }
}

public class FieldAssociation
{
    public int Index { get; set; }
    public IntegrationCommandArgumentType Type { get; set; }
    public string EventName { get; set; }
    public int? RefIdIndex { get; set; }
}

public class IntegrationCommand
{
    public string Command { get; set; }
    public IEnumerable<FieldAssociation> FieldAssociationList { get; set; }
}

public class IntegrationCommandEvent
{
    public string EventName { get; set; }
    public int SystemEventType { get; set; }
    public string RefEventConverter { get; set; }
}

public class StringConversionEventLookupTable
{
    public string Name { get; set; }
    public IEnumerable<StringConversionEventThirdPartyData> StringConversionEventThirdPartyDataList { get; set; }
}

public class StringConversionEventThirdPartyData
{
    public string ThirdPartyString { get; set; }
    public DoorEventData DoorEventData { get; set; }
}

/// <summary>
/// Root of the JSON file. Property names must match the file's keys for Newtonsoft to fill them,
/// and a list missing from the file stays null.
/// </summary>
public class ThirdPartyDoorLockIntegrationConfiguration
{
    public IEnumerable<StringConversionEventLookupTable> StringConversionLookupTableList { get; set; }
    public IEnumerable<IntegrationCommandEvent> IntegrationCommandEventList { get; set; }
    public IEnumerable<IntegrationCommand> IntegrationCommandList { get; set; }
}
#nullable restore

#pragma warning disable SA1649
#pragma warning disable SA1402
#pragma warning disable CA1031
#pragma warning disable CA1056
/// <summary>
/// All access goes through Instance, because the constructor is protected and only a derived class
/// can create another parser.
/// </summary>
[Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
public class ThirdPartyDoorLockIntegrationConfigurationParser
{
    private readonly string configurationFilePath;
    private const string configurationFileName = "ThirdPartyDoorLockIntegrationConfiguration.json";
    private ThirdPartyDoorLockIntegrationConfiguration integrationConfiguration;

    // Members for performance optimisation 
    private IEnumerable<string> commandList;

    protected ThirdPartyDoorLockIntegrationConfigurationParser()
    {
        // The path is fixed when the instance is built, so a change to the application data folder
        // takes effect only after Reset.
        configurationFilePath = System.IO.Path.Combine(Belridor.Gulliver.CoreInfrastructure.Configuration.GulliverCoreConfiguration.Instance.AppDataDirectory, configurationFileName);
    }

    public static ThirdPartyDoorLockIntegrationConfigurationParser Instance
    {
        get
        {
            return lazyIntance.Value;
        }
    }

    public ThirdPartyDoorLockIntegrationConfiguration ThirdPartyDoorLockIntegrationConfiguration
    {
        get
        {
            // While this condition fails or reading fails, null is returned and the next access
            // tries again. After one successful read the file is not read again until Reset. The
            // index into AllProcessorSystems needs at least one processor system to exist.
            if (integrationConfiguration == null && Project.Fetch().AllProcessorSystems[0].ObservableRentableSpaces.Count > 0)
            {
                ReadThirdPartyDoorLockIntegrationConfiguration();
            }

            return integrationConfiguration;
        }
    }

    public IEnumerable<string> CELSCommands
    {
        get
        {
            // The result is cached after the first non-null value. Select is deferred, so each
            // enumeration walks IntegrationCommandList again. If the configuration is null,
            // nothing is cached and the next access retries.
            commandList ??= ThirdPartyDoorLockIntegrationConfiguration?.IntegrationCommandList.Select(command => command.Command);
            return commandList;
        }
    }

    /// <summary>
    /// Checks whether CELS command or not; If Reset Command is called at runtime, This configuration file 
    /// changes would be reloaded.
    /// </summary>
    /// <param name="commandString">Integraiton Command</param>
    /// <returns>True: Third party CELS command; otherwise false.</returns>
    public bool IsCELSCommand(string commandString)
    {
        bool isCelCommand = false;

        // commandString is a hexString by default. Convert to ASCII hex, to compare Third-party command
        try
        {
            // The raw string is tried first. Only on a miss is it converted from hex to ASCII and
            // tried again, which matches a hex-encoded command whose ASCII form appears in the
            // file. Any exception, including one from the conversion, leaves the result false.
            isCelCommand = CELSCommands?.Contains(commandString) == true || CELSCommands?.Contains(Belridor.Gulliver.Infrastructure.Utilities.HexAndASCIIStringConversionUtilities.GetASCIIFromHex(commandString, false)) == true;
        }
        catch
        {
        }
        return isCelCommand;
    }

    // Converts Json data to generate parsed file
    private void ReadThirdPartyDoorLockIntegrationConfiguration()
    {
        // Declared outside the try so the error log can include whatever text was read before a
        // failure.
        string jsonData = null;
        try
        {
            // If target location doesn't have config, config will copy from installation location
            if (!File.Exists(configurationFilePath))
            {
                var configurationFileInstallationPath = Path.Combine(Belridor.Gulliver.CoreInfrastructure.Configuration.GulliverCoreConfiguration.Instance.ThirdPartyDoorLockIntegrationConfigFileInstallationFolder, configurationFileName);
                var directoryName = new DirectoryInfo(Path.GetDirectoryName(configurationFilePath));
                if (!directoryName.Exists)
                {
                    directoryName.Create();
                }
                // The copy happens only when no file exists at the target, so a copy already in
                // the application data folder is never overwritten.
                File.Copy(configurationFileInstallationPath, configurationFilePath);
                Log.LogInformation("CELS | ThirdPartyDoorLockIntegrationConfiguration file is copied at {ConfigurationFilePath}", configurationFilePath);
            }

            using StreamReader r = new(File.OpenRead(configurationFilePath));
            jsonData = r.ReadToEnd();
            // On any failure, integrationConfiguration keeps its previous value and the error is
            // logged rather than thrown.
            integrationConfiguration = JsonConvert.DeserializeObject<ThirdPartyDoorLockIntegrationConfiguration>(jsonData);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Failed to read door lock integration command from: {ConfigurationFilePath} JsonData: {JsonData}", configurationFilePath, jsonData);
        }
    }

    // CEL - Door Event Integration Command

    private FieldAssociation GetDoorEventFieldAssociation(IntegrationCommand celsIntegrationCommand)
    {
        // Picks the first association of type DoorEvent; a null command gives null.
        var doorEventFieldAssociation = celsIntegrationCommand?.FieldAssociationList.FirstOrDefault(field => field.Type == IntegrationCommandArgumentType.DoorEvent);
        if (doorEventFieldAssociation == null)
        {
            Log.LogInformation("CELS | FieldAssociation with DoorEvent not found for command: {Command}", celsIntegrationCommand?.Command);
        }
        return doorEventFieldAssociation;
    }

    /// <summary>
    /// Get the CELS Command String associated to the CEL world which support Door Event field.
    /// </summary>
    /// <param name="celsCommandString">CELS Command string</param>
    /// <returns>Door Event Integration command.</returns>
    public IntegrationCommand GetDoorEventIntegrationCommand(string celsCommandString)
    {
        IntegrationCommand integrationCommand = ThirdPartyDoorLockIntegrationConfiguration?.IntegrationCommandList.FirstOrDefault(command => command.Command == celsCommandString);
        if (integrationCommand == null)
        {
            Log.LogInformation("CELS | There are no matching IntegrationCommand for command: {Command}", celsCommandString);
        }

        var doorFieldAssociation = GetDoorEventFieldAssociation(integrationCommand);

        // Returns the command only when it exists and also carries a DoorEvent field; otherwise
        // returns null, and the reason has already been logged.
        return (doorFieldAssociation != null) ? integrationCommand : null;
    }

    public static void Reset()
    {
        // If no instance has been made yet, the current Lazy will still perform the first read, so
        // nothing needs replacing. The new Lazy builds a fresh parser with empty caches, while
        // references held to the old instance keep its data.
        if (lazyIntance.IsValueCreated)
        {
            lazyIntance = new Lazy<ThirdPartyDoorLockIntegrationConfigurationParser>(() => { return new ThirdPartyDoorLockIntegrationConfigurationParser(); });
        }
    }

    private static Microsoft.Extensions.Logging.ILogger<ThirdPartyDoorLockIntegrationConfigurationParser> Log
    {
        get
        {
            return Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging<ThirdPartyDoorLockIntegrationConfigurationParser>.Log;
        }
    }

    /// <summary>
    /// Lazy's default thread-safety mode builds the instance only once, even when several threads
    /// access it first at the same moment.
    /// </summary>
    private static Lazy<ThirdPartyDoorLockIntegrationConfigurationParser> lazyIntance = new(() => { return new ThirdPartyDoorLockIntegrationConfigurationParser(); });
}
#pragma warning restore SA1402
#pragma warning restore SA1649
#pragma warning restore CA1031
#pragma warning restore CA1056
