/*
 * Checks a restored backup by running SQL scripts embedded in this assembly against the common
 * project connection, and turns their results into localized messages. IsValidRa2Project runs the
 * version, location and processor checks in that order and stops at the first one that returns a
 * message. GetWarningMessage builds the import report from several parts: dropped devices,
 * obsolete models, damaged OSCS button programming and general notes. The file path is used only
 * for its extension, so every query reads whatever the common project connection currently holds.
 */
#nullable enable annotations

namespace Belridor.Gulliver.DomainObjects.Database;

using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

[BelridorLogging]
public static class Ra2ProjectChecker
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Prefix for every list entry in the report, for dropped devices, obsolete models, corrupted
    /// buttons and notes alike.
    /// </summary>
    public const string BulletPointConst = "•";
    /// <summary>
    /// Manifest resource names are dotted namespace paths, so the prefix plus a script name such as
    /// "VersionCheck.sql" names the embedded resource. Moving or renaming a script's folder or
    /// namespace breaks this lookup.
    /// </summary>
    private static string ra2ValidationPath = "Belridor.Gulliver.DomainObjects.Database.Ra2Validation.";
    /// <summary>
    /// Only MajorVersion is compared against the backup's version; the whole object is passed as a
    /// format argument to the invalid-backup message.
    /// </summary>
    private static DatabaseVersion minRa2VersionForNHConversion = new DatabaseVersion(12, 0, 0);

    /// <summary>
    /// Returns true when the final message is blank. A non-.ra2 path passes at once with an empty
    /// message, and no query is run.
    /// </summary>
    public static bool IsValidRa2Project(string projectFilePath, out string? errorMessage)
    {
        errorMessage = string.Empty;

        if (IsRa2Project(projectFilePath))
        {
            // Each later check runs only while the message is still blank, so errorMessage always
            // holds the first failure found.
            errorMessage = ValidateRa2Version();

            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                errorMessage = ValidateRa2Location();
            }

            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                // The hybrid flag's first value is parsed as a number, and a missing or
                // non-numeric value becomes 0. For example, "2" skips the processor check, while
                // "1" or no value runs it.
                var keyPadHybridFeatureFlag = FeatureFlagTypeExtentionMethods.GetFeatureFlagValue(FeatureFlagType.EnableKeypadDesiredStateHybrid);
                if (!uint.TryParse(FeatureFlagUtilities.GetValues(keyPadHybridFeatureFlag)?.FirstOrDefault(), out uint keyPadHybridFeatureFlagValue))
                {
                    keyPadHybridFeatureFlagValue = 0;
                }

                if (keyPadHybridFeatureFlagValue <= 1)
                {
                    errorMessage = ValidateRa2Processor();
                }
            }
        }

        return string.IsNullOrWhiteSpace(errorMessage);
    }

    /// <summary>
    /// ToLower makes the match case-insensitive, so "Home.RA2" is accepted. A path with no
    /// extension yields "" and is rejected.
    /// </summary>
    public static bool IsRa2Project(string projectFilePath)
    {
        return Path.GetExtension(projectFilePath).ToLower().Equals(".ra2");
    }

    /// <summary>
    /// The script's scalar must be exactly 1. Any other value, including 0, produces the convert
    /// message. If the script text is empty, no query runs and the check passes.
    /// </summary>
    private static string ValidateRa2Processor()
    {
        string message = string.Empty;

        string? commandText = GetFileText(ra2ValidationPath + "ProcessorValidation.sql");

        if (string.IsNullOrWhiteSpace(commandText) is false)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewSQLTextProvider(commandText, GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Project))
            {
                if (Convert.ToInt64(dbProvider.ExecuteScalar()) != 1L)
                {
                    message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._Ra2Backup_Convert_Or_92);
                }
            }
        }

        return message;
    }

    /// <summary>
    /// Only a scalar of 0 counts as a failure; any other value passes. An empty script also passes.
    /// </summary>
    private static string ValidateRa2Location()
    {
        string message = string.Empty;

        string? commandText = GetFileText(ra2ValidationPath + "LocationCheck.sql");

        if (string.IsNullOrWhiteSpace(commandText) is false)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewSQLTextProvider(commandText, GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Project))
            {
                // CheckType = 0 if it is an invalid location, 1 if it is a valid location
                if (Convert.ToInt64(dbProvider.ExecuteScalar()) == 0)
                {
                    message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._Ra2Location_Validation_Message);
                }
            }
        }

        return message;
    }

    /// <summary>
    /// The scalar is the backup's major version, compared with 12. For example, 11 gives the
    /// invalid-backup message and 12 or higher passes. An empty script skips the check.
    /// </summary>
    private static string ValidateRa2Version()
    {
        string message = string.Empty;

        string? commandText = GetFileText(ra2ValidationPath + "VersionCheck.sql");

        if (string.IsNullOrWhiteSpace(commandText) is false)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewSQLTextProvider(commandText, GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Project))
            {
                if (Convert.ToInt64(dbProvider.ExecuteScalar()) < minRa2VersionForNHConversion.MajorVersion)
                {
                    message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Invalid_Backup_File, minRa2VersionForNHConversion, BelridorEnum.GetValueString(GulliverConfiguration.Instance.ProductType));
                }
            }
        }

        return message;
    }

    /// <summary>
    /// Reads an embedded script as text. If the resource is missing, GetManifestResourceStream
    /// returns null and the StreamReader constructor throws. That exception is logged and the
    /// method returns an empty string. The three validators treat an empty string as "skip", but
    /// the other callers pass it straight to the provider.
    /// </summary>
    private static string? GetFileText(string filePath)
    {
        string text = string.Empty;

        try
        {
            using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    text = reader.ReadToEnd();
                }
            }
        }
        catch (Exception exception)
        {
            Log.LogError(exception);
        }

        return text;
    }

    /// <summary>
    /// Each row's ModelInfo_Id is fetched as a ModelInfo and listed as "toolbox name - base model
    /// number" under the obsolete-devices heading. When the script returns no rows, the builder
    /// stays empty and appending it to the report adds nothing.
    /// </summary>
    private static StringBuilder? GetWarningMessageForObsoleteDevices()
    {
        StringBuilder? message = new StringBuilder();
        string? devices = GetFileText(ra2ValidationPath + "PopulateObsoleteDevicesList.sql");

        List<int> modelInfoIds = new List<int>();
        using (IDBProvider dbProvider = DataAccessManager.NewSQLTextProvider(devices, GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Project))
        {
            IBelridorDataReader dataReader = dbProvider.ExecuteReader();
            while (dataReader.Read())
            {
                modelInfoIds.Add((int)dataReader.GetUInt64("ModelInfo_Id").Value);
            }
        }

        if (modelInfoIds.Any())
        {
            List<ModelInfo> modelInfos = new List<ModelInfo>();
            foreach (int id in modelInfoIds)
            {
                modelInfos.Add(ModelInfo.Fetch((uint)id));
            }

            if (modelInfos.Any())
            {
                message.AppendLine();
                message.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._CheckForObsoleteDevices_Warning));
                message.AppendLine();

                foreach (ModelInfo modelInfo in modelInfos)
                {
                    message.AppendLine($"   {BulletPointConst}  {modelInfo.ToolboxName} - {modelInfo.BelridorModelNumberBase}");
                }
            }
        }

        return message;
    }

    /// <summary>
    /// Returns every device the script reports, both dropped and kept. GetWarningMessage filters
    /// them and also uses the kept ones to detect VCRX.
    /// </summary>
    private static List<Device> GetWarningMessageForDropDevice()
    {
        List<Device> devices = new List<Device>();
        string? deviceListCommandText = GetFileText(ra2ValidationPath + "PopulateDevicesList.sql");

        devices.AddRange(PopulateDevicesList(deviceListCommandText));

        return devices;
    }

    /// <summary>
    /// Category and Is_Dropped are read for every row, because the caller both lists dropped
    /// devices and looks for a kept device whose category is VCRX.
    /// </summary>
    private static List<Device> PopulateDevicesList(string deviceListCommandText)
    {
        List<Device> devices = new List<Device>();
        using (IDBProvider dbProvider = DataAccessManager.NewSQLTextProvider(deviceListCommandText, GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Project))
        {
            IBelridorDataReader dataReader = dbProvider.ExecuteReader();
            while (dataReader.Read())
            {
                var device = new Device
                {
                    AreaName = dataReader.GetString("Area_Name"),
                    DeviceName = dataReader.GetString("Device_Name"),
                    Category = dataReader.GetString("Category"),
                    IsDropped = dataReader.GetBool("Is_Dropped"),
                };

                devices.Add(device);
            }
        }

        return devices;
    }

    /// <summary>
    /// The heading and the first two notes are always added. The others depend on the VCRX flag and
    /// on three more script queries.
    /// </summary>
    private static StringBuilder GetWarningNotes(bool isVCRXDeviceAvailable)
    {
        StringBuilder strInfo = new StringBuilder();

        strInfo.AppendLine(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._Ra2Backup_Analysis_Notes));
        strInfo.AppendLine($" {BulletPointConst} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._RemoveBelridorHomeApp)}");
        strInfo.AppendLine($" {BulletPointConst} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._RecreateConnectTempCommServers)}");

        if (isVCRXDeviceAvailable)
        {
            strInfo.AppendLine($" {BulletPointConst} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._ValidateConnectVCRXCode)}");
        }

        // The phantom-button note and the security-settings note never both appear. The security
        // query runs only when phantom keypads are supported.
        if (FeatureFlagValidatorForProductType.IsPhantomKeypadSupported() == false)
        {
            strInfo.AppendLine($" {BulletPointConst} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ra2BackupPhantomButtonNote)}");
        }
        else if (IsSecurityModeProgrammedOnProcessor())
        {
            strInfo.AppendLine($" {BulletPointConst} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ra2BackupProcessorSecuritySettingsNote)}");
        }

        // The path-of-light and OSCS notes are checked independently of the notes above, so either
        // or both may be added.
        if (IsAnyButtonProgrammedWithPathOfLight())
        {
            strInfo.AppendLine($" {BulletPointConst} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ra2BackupPathOfLightNotSupported)}");
        }

        if (IsAnyRaiseLowerButtonProgrammedWithOSCS())
        {
            strInfo.AppendLine($" {BulletPointConst} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ra2BackupOSCSRaiseLowerButtonNotSupported)}");
        }

        return strInfo;
    }

    /// <summary>
    /// The warning starts as the _Gradient_Convert text and is replaced only for an RA2 project
    /// whose device script returns at least one row. With no rows, the obsolete, OSCS and notes
    /// sections are not built either. Returns true only when the final warning is blank.
    /// </summary>
    public static bool GetWarningMessage(string projectFilePath, out string warningMessage)
    {
        warningMessage = $"{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._Gradient_Convert)}";
        bool containsAnyVCRXDevice = false;

        if (IsRa2Project(projectFilePath))
        {
            StringBuilder message = new StringBuilder();
            List<Device> devices = GetWarningMessageForDropDevice();
            if (devices.Any())
            {
                message.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ra2_Dropped_Device_Warning));

                // Only dropped devices are listed. A kept device whose category is exactly "VCRX"
                // (case-sensitive) sets the VCRX note flag; a dropped VCRX device is listed but
                // does not set the flag.
                foreach (var device in devices)
                {
                    if (device.IsDropped)
                    {
                        message.AppendLine($"   {BulletPointConst}  {device.Category} '{device.DeviceName}' in '{device.AreaName}'");
                    }
                    else if (device.Category == "VCRX")
                    {
                        containsAnyVCRXDevice = true;
                    }
                }

                // The sections are appended in this order: dropped devices, obsolete models, a
                // blank line, corrupted OSCS buttons, then the notes.
                message.Append(GetWarningMessageForObsoleteDevices());
                message.AppendLine();
                message.Append(GetOSCSProgrammingCorruptionMessage());
                message.Append(GetWarningNotes(containsAnyVCRXDevice));

                warningMessage = message.ToString();
            }
        }

        return string.IsNullOrWhiteSpace(warningMessage);
    }

    /// <summary>
    /// Reads every row from sel_ProjectAll and keeps the Name of the last one. Returns an empty
    /// string when there are no rows.
    /// </summary>
    public static string GetProjectName()
    {
        string projectName = string.Empty;
        using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ProjectAll"))
        {
            IBelridorDataReader dataReader = dbProvider.ExecuteReader();
            while (dataReader.Read())
            {
                projectName = dataReader.GetString("Name");
            }
        }

        return projectName;
    }

    /// <summary>
    /// True only when the scalar is exactly 1. For example, 2 gives false.
    /// </summary>
    private static bool IsSecurityModeProgrammedOnProcessor()
    {
        bool result = false;

        string? commandText = GetFileText(ra2ValidationPath + "SecurityProgrammingCheck.sql");

        using (IDBProvider dbProvider = DataAccessManager.NewSQLTextProvider(commandText, GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Project))
        {
            result = Convert.ToInt32(dbProvider.ExecuteScalar()) == 1;
        }

        return result;
    }

    /// <summary>
    /// Like the security check, this requires a scalar of exactly 1.
    /// </summary>
    private static bool IsAnyButtonProgrammedWithPathOfLight()
    {
        bool result = false;

        string? commandText = GetFileText(ra2ValidationPath + "PathOfLightProgrammingCheck.sql");

        using (IDBProvider dbProvider = DataAccessManager.NewSQLTextProvider(commandText, GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Project))
        {
            result = Convert.ToInt32(dbProvider.ExecuteScalar()) == 1;
        }

        return result;
    }

    /// <summary>
    /// Unlike the two checks above, any count of 1 or more is true. For example, 3 gives true here,
    /// but the same value would give false in those checks.
    /// </summary>
    private static bool IsAnyRaiseLowerButtonProgrammedWithOSCS()
    {
        bool result = false;

        string? commandText = GetFileText(ra2ValidationPath + "OSCSProgrammingCheck.sql");

        using (IDBProvider dbProvider = DataAccessManager.NewSQLTextProvider(commandText, GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Project))
        {
            result = Convert.ToInt32(dbProvider.ExecuteScalar()) >= 1;
        }

        return result;
    }

    /// <summary>
    /// An empty string means there are no corrupted presets, so that section adds nothing to the
    /// report.
    /// </summary>
    private static string GetOSCSProgrammingCorruptionMessage()
    {
        var problemPresetInfo = PopulateAnyCorruptedOSCSPresets();
        if (problemPresetInfo.Count == 0)
        {
            return string.Empty;
        }

        return ConstructOSCSCorruptionMessage(problemPresetInfo);
    }

    /// <summary>
    /// Layout: the warning heading, one blank line, one bullet per problem as "Station &gt; Button
    /// in 'Area'", then a trailing blank line.
    /// </summary>
    private static string ConstructOSCSCorruptionMessage(List<ProgrammingProblemInfo> programmingInfos)
    {
        StringBuilder message = new StringBuilder(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ra2_OSCSProg_Corruption_Warning));
        message.AppendLine();
        message.AppendLine();

        foreach (ProgrammingProblemInfo programmingInfo in programmingInfos)
        {
            string location = $"{programmingInfo.ControlStationName} > {programmingInfo.ButtonName} in '{programmingInfo.AreaName}'";

            message.AppendLine($"   {BulletPointConst}  {location}");
        }

        message.AppendLine();

        return message.ToString();
    }

    /// <summary>
    /// Each row becomes one problem entry. PresetID must be non-null to read, but it is never used
    /// in the message text.
    /// </summary>
    private static List<ProgrammingProblemInfo> PopulateAnyCorruptedOSCSPresets()
    {
        string? devices = GetFileText(ra2ValidationPath + "CorruptionCheckForOSCSProgramming.sql");

        List<ProgrammingProblemInfo> problemPresetInfo = new List<ProgrammingProblemInfo>();

        using (IDBProvider dbProvider = DataAccessManager.NewSQLTextProvider(devices, GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Project))
        {
            IBelridorDataReader dataReader = dbProvider.ExecuteReader();
            while (dataReader.Read())
            {
                var presetInfo = new ProgrammingProblemInfo();

                presetInfo.PresetID = dataReader.GetNotNullUInt32("ProblemPresetID");
                presetInfo.AreaName = dataReader.GetString("AreaName");
                presetInfo.ControlStationName = dataReader.GetString("ControlStationName");
                presetInfo.ButtonName = dataReader.GetString("ButtonName");

                problemPresetInfo.Add(presetInfo);
            }
        }

        return problemPresetInfo;
    }

    /// <summary>
    /// One row from the OSCS corruption script, giving where the damaged button programming sits.
    /// </summary>
    internal record ProgrammingProblemInfo
    {
        public string? AreaName { get; set; }

        public string? ControlStationName { get; set; }

        public string? ButtonName { get; set; }

        public uint PresetID { get; set; }
    }

    /// <summary>
    /// One row from the device script. IsDropped decides whether the device is listed, and Category
    /// is also checked for VCRX.
    /// </summary>
    internal record Device
    {
        internal string? AreaName { get; set; }

        internal string? DeviceName { get; set; }

        internal string? Category { get; set; }

        internal bool IsDropped { get; set; }
    }
}
