/*
 * Decides, when a project database is opened, whether it can be used as it is, must be converted,
 * or must be refused, and runs the conversion when needed. OpenFile imports the file and hands
 * control to a caller-supplied step or to ProceedWithOpen. ProceedWithOpen calls the private
 * ConvertProjectIfNeeded and, after a successful conversion that sets useUpdatedFilePath, saves
 * through a callback. ConvertProjectIfNeeded first refuses projects below fixed minimum versions.
 * It then switches on ConversionManager's comparison to refuse, ask through optional callbacks, or
 * call PerformDBConversion. The minimum versions depend on the global product type, and every
 * outcome comes back in a ProjectConversionResult instead of an exception.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Database;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Configuration;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.DomainObjects.Database;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Microsoft.Extensions.Logging;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Holds no mutable state of its own; every decision reads GulliverConfiguration's product type
    /// and DatabaseVersionManager's current versions, so results depend on which project is
    /// imported at the time of the call.
    /// </summary>
    [BelridorLogging]
    public static class ProjectTypeConversionManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Inclusive bounds of the project preference ids that ShowColorView looks for; if any id
        /// from 483 to 496 is present, ShowColorView returns false.
        /// </summary>
        private const int newColorGroupPreferenceStartId = 483;
        private const int newColorGroupPreferenceEndId = 496;
        /// <summary>
        /// Shared localized string reader that supplies every error and confirmation message built
        /// here; it is fetched once, when the class is first used.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Minimum returned by DatabaseMinimumVersionForAthenaMigration when the configured product
        /// type is Quantum or Viper.
        /// </summary>
        private static readonly Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion AthenaDatabaseMinimumVersionForQuantum = new Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion(1, 72, 15);
        /// <summary>
        /// HW QS need only 1.72.6, before this they have 1.30 database version. If QS QNX has to be supported -> check this again
        /// </summary>
        public static readonly Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion AthenaDatabaseMinimumVersionForHWQS = new Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion(1, 72, 6);
        /// <summary>
        /// Minimum returned by DatabaseMinimumVersionForAthenaMigration for ProductType.StandaloneQS.
        /// </summary>
        public static readonly Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion AthenaDatabaseMinimumVersionForStandalone = new Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion(1, 80, 13);
        /// <summary>
        /// Only its major and minor parts are used: the old-but-convertible path refuses a target
        /// whose GUI major.minor version is at or below this major.minor version.
        /// </summary>
        public static readonly Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion OldMyRoomVersionNotSupportedInMyRoomXC = new Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion(3, 3, 0);
        /// <summary>
        /// Added as a second migration minimum only when the configured product type supports
        /// automatic firmware upgrade.
        /// </summary>
        public static readonly Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion DeviceAutoUpgradeMinumumVersion = new Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion(1, 84, 0);

        /// <summary>
        /// Gives 1.72.15 for Quantum and Viper, 1.72.6 for QuantumResi and 1.80.13 for
        /// StandaloneQS; any other product type gives null. The product type is read from
        /// GulliverConfiguration on every call, so the result follows the current configuration.
        /// </summary>
        public static Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion DatabaseMinimumVersionForAthenaMigration
        {
            get
            {
                Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion minimumVersion = null;
                if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum || GulliverConfiguration.Instance.ProductType == ProductType.Viper)
                {
                    minimumVersion = AthenaDatabaseMinimumVersionForQuantum;
                }
                else if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi)
                {
                    minimumVersion = AthenaDatabaseMinimumVersionForHWQS;
                }
                else if (GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS)
                {
                    minimumVersion = AthenaDatabaseMinimumVersionForStandalone;
                }
                return minimumVersion;
            }
        }

        /// <summary>
        /// Builds a new list on every call: the product's migration minimum, plus
        /// DeviceAutoUpgradeMinumumVersion when auto firmware upgrade is supported. Example: for a
        /// Quantum configuration that supports auto upgrade, the list is 1.72.15 and 1.84.0. A
        /// version of 1.80.0 is below 1.84.0, so HasMinimumDBVersionForProjectMigration returns
        /// true.
        /// </summary>
        private static List<Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion> DatabaseMinimumVersionsForProjectMigrationPopUp
        {
            get
            {
                List<Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion> minimumVersions = new List<Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion>() { DatabaseMinimumVersionForAthenaMigration };
                if (GulliverConfiguration.Instance.ProductType.SupportsAutoFirmwareUpgrade())
                {
                    minimumVersions.Add(DeviceAutoUpgradeMinumumVersion);
                }
                return minimumVersions;
            }
        }

        /// <summary>
        /// Checks whether the given database version is older than any of the minimum database versions for project migration.
        /// </summary>
        /// <param name="databaseVersion"></param>
        /// <returns></returns>
        public static bool HasMinimumDBVersionForProjectMigration(Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion databaseVersion)
        {
            //Version Check with minimum DB versions
            return DatabaseMinimumVersionsForProjectMigrationPopUp.Exists(v => databaseVersion < v);
        }

        /// <summary>
        /// Imports the file and, if that succeeds, continues with checkAndProceed when one is
        /// given. Otherwise it continues with ProceedWithOpen without UI callbacks, so no prompt is
        /// shown and nothing is saved. On cancellation before import, or on a failed import,
        /// CloseProject(false) is called if supplied. A new ProjectConversionResult is then
        /// returned, with no status set here.
        /// </summary>
        public static Belridor.Gulliver.Infrastructure.ProjectConversionResult OpenFile(string filePath, string fileName, bool openAsNew, Func<string, string, bool, CancellationToken, ProjectConversionResult> checkAndProceed, Func<bool, bool> CloseProject, CancellationToken loadToken = default, Func<string, string, Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion, bool> showAthenaMigrationConfirmationView = null)
        {
            ProjectConversionResult result = new ProjectConversionResult();
            // Checked before importing, so a load that is already cancelled skips ImportProject.
            if (loadToken.IsCancellationRequested)
            {
                if (CloseProject != null)
                    CloseProject(false);
            }
            else if (ProjectFileManagerDAO.ProjectFileManager.ImportProject(filePath, loadToken))
            {
                if (checkAndProceed != null)
                {
                    result = checkAndProceed(filePath, fileName, openAsNew, loadToken);
                }
                else
                {
                    // With Askuser null, the ordinary conversion confirmation counts as given;
                    // with SaveProject null, ProceedWithOpen never saves after conversion.
                    result = ProceedWithOpen(filePath, null, null, null, null, loadToken, showAthenaMigrationConfirmationView);
                }
            }
            else
            {
                if (CloseProject != null)
                    CloseProject(false);
            }
            return result;
        }

        /// <summary>
        /// Convert Project DB if needed
        /// </summary>
        /// <returns>Result of conversion</returns>
        public static Belridor.Gulliver.Infrastructure.ProjectConversionResult ConvertProjectIfNeeded()
        {
            // Checks the product type stored in the current project database, with no prompts, no
            // progress reporting and no cancellation; a null Askuser lets convertible projects
            // convert without confirmation.
            return ConvertProjectIfNeeded(Project.GetCurrentDBproductType(), null, null, null, CancellationToken.None, null);
        }

        /// <summary>
        /// Runs the version check and conversion, then saves only when the token is not cancelled,
        /// the status is Success and useUpdatedFilePath is set. ConvertProjectIfNeeded sets that
        /// flag on the paths where a conversion was accepted or ran.
        /// </summary>
        public static Belridor.Gulliver.Infrastructure.ProjectConversionResult ProceedWithOpen(string filePath, Func<string, bool> Askuser, Action<string, string> StartConversionProgressbar, Action AfterConversionComplete, Action<string, bool, Belridor.Gulliver.Infrastructure.ProjectConversionResult, CancellationToken> SaveProject, CancellationToken openToken, Func<string, string, Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion, bool> confirmationForAthenaMigration)
        {
            ProjectConversionResult result = ConvertProjectIfNeeded(Project.GetCurrentDBproductType(), Askuser, StartConversionProgressbar, AfterConversionComplete, openToken, confirmationForAthenaMigration);
            if (!openToken.IsCancellationRequested)
            {
                if (result.status == ProjectConversionStatus.Successful)
                {
                    if (result.useUpdatedFilePath)
                    {
                        if(SaveProject != null)
                        {
                            Log.LogInformation("Save Project after conversion started");
                            // ShowColorView is evaluated as an argument, before SaveProject runs;
                            // it also clears the project preference manager's cached preferences,
                            // so that only happens on this save path.
                            SaveProject(filePath, ShowColorView(), result, openToken);
                            Log.LogInformation("Save Project after conversion ended");
                        }                       
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This method is to identify if Project supports Cloud sync.
        /// If project does not support it, system will bypass the cloud sync flow.
        /// This method should be used in only loading project flow.
        /// </summary>
        /// <returns></returns>
        public static bool SupportsCloudSyncing()
        {
            // A null value means the AutoSyncMyRoomToCloud preference is not stored in the
            // project; any non-null value counts as support.
            bool projectSupportsCloudSync = Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.AutoSyncMyRoomToCloud, PreferenceTypes.Project) != null;
            return projectSupportsCloudSync;
        }

        /// <summary>
        /// IsHydraProjectOrAlreadyMigratedToHydra
        /// This method verifies, project is a Hydra project or already migrated.
        /// </summary>
        /// <returns>True or False</returns>
        public static bool IsHydraProjectOrAlreadyMigratedToHydra()
        {
            // The minimum depends on the configured product type, so the same project history can
            // give different answers under different product types, and none when the minimum is
            // null.
            var _hydraMinVersion = ProjectTypeConversionManager.DatabaseMinimumVersionForAthenaMigration;
            
            // Each row of sel_allVersionHistory holds one database version the project has had;
            // the reader is only read forward, inside the provider's using block.
            using (var provider = DataAccessManager.NewProjectProvider("sel_allVersionHistory"))
            {
                var reader = provider.ExecuteReader();                
                // Rows with exactly this version are skipped, whatever the product minimum is.
                var AthenaOsProjectDBVersion = new Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion(1, 140, 13);

                while (reader.Read())
                {
                    var DbVersionMajor = reader.GetByte("TODBMAJORVERSION");
                    var DbVersionMinor = reader.GetByte("TODBMINORVERSION");
                    // A missing release number is read as 0, so a row with 1.80 and no release is
                    // compared as 1.80.0.
                    var DbVersionRelease = reader.GetUInt16("TODBRELEASEVERSION") ?? 0;
                    var thisDBVersion = new Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion(DbVersionMajor, DbVersionMinor, DbVersionRelease);
                    // Returns on the first row that is strictly above the product minimum and is
                    // not the skipped version. Example with the Quantum minimum 1.72.15: rows of
                    // 1.72.15 and 1.140.13 do not count, and a row of 1.80.0 returns true.
                    if (!thisDBVersion.Equals(AthenaOsProjectDBVersion) && thisDBVersion > _hydraMinVersion)
                    {
                        return true;
                    }
                }
                // Reached when no history row qualifies, including when the history is empty.
                return false;
            }
        }

        /// <summary>
        /// Classifies the open project's database version and then refuses it, leaves it, or
        /// converts it. Version problems are reported in the returned result, not thrown. Two fixed
        /// floors are checked first, only when the database has a product type column. After that,
        /// ConversionManager's comparison for the configured product type picks the case. The
        /// result starts as Success, so a case that changes nothing, or an unlisted comparison
        /// result, reports Success with no conversion.
        /// </summary>
        private static Belridor.Gulliver.Infrastructure.ProjectConversionResult ConvertProjectIfNeeded(ProductType productType, Func<string, bool> Askuser, Action<string, string> StartConversionProgressbar, Action AfterConversionComplete, CancellationToken convertToken, Func<string, string, Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion, bool> confirmationForAthenaMigration)
        {
            string oldDBVersion = null;
            string newVersion;
            bool isLoadedProductDifferent;
            string projectDBVersionString = null;
            ProjectConversionResult result = new ProjectConversionResult { status = ProjectConversionStatus.Successful };
            // Floors for the early refusals: Quantum products below 1.30.19 are refused outright,
            // and any product below 1.42.14 is refused as an invalid version.
            Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion minDbVersionInQuantum = new Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion(1, 30, 19);
            Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion minDbVersionInQnxQS = new Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion(1, 42, 14);
            // Order matters: a Quantum project at 1.20.0 gets the close-application message here,
            // while one at 1.35.0 falls to the next branch and gets the invalid-version message.
            if (DatabaseVersionManager.IsProductTypeColumnExists && DatabaseVersionManager.CurrentProjectVersion.VersionProductType.IsQuantumProduct() && DatabaseVersionManager.CurrentProjectVersion.DBVersion < minDbVersionInQuantum)
            {
                result.errorMessage = languageManager.GetString(I18NStringKey.GulliverCloseActiveApplication);
                result.status = ProjectConversionStatus.Failed;
            }
            else if (DatabaseVersionManager.IsProductTypeColumnExists && DatabaseVersionManager.CurrentProjectVersion.DBVersion < minDbVersionInQnxQS)
            {
                // Only QuantumResi, Quantum and Viper get a message; any other product type
                // below 1.42.14 fails with errorMessage left unset.
                result.status = ProjectConversionStatus.Failed;
                ProductType openedProductType = DatabaseVersionManager.CurrentProjectVersion.VersionProductType;
                switch (openedProductType)
                {
                    case ProductType.QuantumResi:
                        result.errorMessage = languageManager.GetString(I18NStringKey.ProductVersionInvalid, "HomeWorks QS");
                        break;
                    case ProductType.Quantum:
                        result.errorMessage = languageManager.GetString(I18NStringKey.ProductVersionInvalid, "Quantum");
                        break;
                    case ProductType.Viper:
                        result.errorMessage = languageManager.GetString(I18NStringKey.ProductVersionInvalid, "RA");
                        break;
                }

            }
            else
            {
                // Returns the project and software version strings through out parameters, and
                // reports whether the loaded product type differs from the configured one; the
                // comparison result picks the case below.
                var result1 = ConversionManager.IsProjectConversionNecessaryForMappedProduct(out projectDBVersionString, out newVersion, out isLoadedProductDifferent, GulliverConfiguration.Instance.ProductType);
                // CalculateVersion throws on null or malformed text, so both strings from
                // ConversionManager must be valid version strings.
                projectDBVersionString = CalculateVersion(projectDBVersionString);
                newVersion = CalculateVersion(newVersion);
                Log.LogInformation("Project Database Version: {ProjectDbVersion} Current Software DataBase Version: {CurrentSoftwareDbVersion}",
                    DatabaseVersionManager.CurrentProjectVersion.DBVersion.ToString(),
                    DatabaseVersionManager.CurrentSoftwareVersion.DBVersion.ToString());

                // The lambda captures the variables, not their current values, so the progress bar
                // receives whatever the two strings hold when the conversion starts; in the
                // very-old and same cases both are null by then.
                Action StartConversionProgressbarInternal = null;
                if (StartConversionProgressbar != null)
                {
                    StartConversionProgressbarInternal = () => StartConversionProgressbar(projectDBVersionString, newVersion);
                }
                switch (result1)
                {
                    // Refused as an invalid project, with no conversion.
                    case DatabaseVersionManager.VersionComparisonResult.Unknown:
                        result.errorMessage = languageManager.GetString(I18NStringKey.GulliverInvalidProject);
                        result.status = ProjectConversionStatus.Failed;
                        break;
                    // Refused with a request to upgrade the software, quoting the running assembly
                    // version.
                    case DatabaseVersionManager.VersionComparisonResult.GUIVersionHigher:
                        string assemblyVersion = GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion();
                        result.errorMessage = languageManager.GetString(I18NStringKey.GulliverSoftwareVersionNotSupported, assemblyVersion);
                        result.status = ProjectConversionStatus.CannotConvert;
                        break;
                    // For ProductType.Gulliver, these two cases convert without asking, and the
                    // version strings are cleared first, so oldVersion and newVersion come back
                    // null. For other product types nothing happens and Success is returned.
                    case DatabaseVersionManager.VersionComparisonResult.GUIVersionLower:
                    case DatabaseVersionManager.VersionComparisonResult.GUIVersionSame:
                        if (productType == ProductType.Gulliver)
                        {
                            projectDBVersionString = null;
                            newVersion = null;
                            result = PerformDBConversion(StartConversionProgressbarInternal, AfterConversionComplete, convertToken);
                            // Set whatever the conversion status is; ProceedWithOpen still saves
                            // only on Success.
                            result.useUpdatedFilePath = true;
                        }
                        break;
                    case DatabaseVersionManager.VersionComparisonResult.DatabaseVersionLower:
                        // When the loaded product is the same as the configured one, an older
                        // project is refused with an upgrade message instead of being converted.
                        if (!isLoadedProductDifferent)
                        {
                            string swVersion = GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion();
                            result.errorMessage = languageManager.GetString(I18NStringKey.GulliverSoftwareVersionNotSupported, swVersion);
                            result.status = ProjectConversionStatus.CannotConvert;
                            break;
                        }
                        //Check if there is a minimum athena software version support for user upgrading the project software
                        var softwareVersionForConversionCheck = ConversionManager.ProjectDatabaseConverter.CurrentDatabaseVersion;
                        // The target is the converter's current database version; its text is
                        // returned to the caller as oldDBVersion.
                        var targetedDbVersion = softwareVersionForConversionCheck.DBVersion;
                        oldDBVersion = targetedDbVersion.ToString();
                        bool? needToShowPhoenixConversionPopup = null;
                        // Major and minor are compared together as one version against 3.3, so GUI
                        // 3.3, 3.2 or 2.5 is refused, while 3.4 or 4.0 continues.
                        if (softwareVersionForConversionCheck.GUIVersion.MajorVersion < OldMyRoomVersionNotSupportedInMyRoomXC.MajorVersion
                            || (softwareVersionForConversionCheck.GUIVersion.MajorVersion == OldMyRoomVersionNotSupportedInMyRoomXC.MajorVersion
                                && softwareVersionForConversionCheck.GUIVersion.MinorVersion <= OldMyRoomVersionNotSupportedInMyRoomXC.MinorVersion))
                        {
                            result.errorMessage = languageManager.GetString(I18NStringKey.GulliverMinGUIVersionNotSupported);
                            result.status = ProjectConversionStatus.Failed;
                        }
                        else
                        {
                            // The migration callback is asked only when
                            // NeedToShowAthenaConversionPopup returns true and a callback was
                            // passed; otherwise the flag stays null.
                            if (NeedToShowAthenaConversionPopup(targetedDbVersion) && confirmationForAthenaMigration != null)
                            {
                                needToShowPhoenixConversionPopup = confirmationForAthenaMigration(projectDBVersionString, newVersion, targetedDbVersion);
                            }
                            // Three-way decision: false from the migration callback refuses, true
                            // converts without the ordinary prompt, and null falls back to
                            // Askuser, where a null Askuser counts as yes. A refusal ends as
                            // Failed with no message.
                            if (needToShowPhoenixConversionPopup != false && (needToShowPhoenixConversionPopup == true || Askuser == null || Askuser(languageManager.GetString(I18NStringKey.GulliverProjectConversionConfirmation, projectDBVersionString, newVersion))))
                            {
                                Log.LogInformation("Conversion Started");
                                result = PerformDBConversion(StartConversionProgressbarInternal, AfterConversionComplete, convertToken);
                                Log.LogInformation("Conversion Completed");
                                // A new project GUID is generated only after a successful
                                // conversion that the migration callback confirmed.
                                if (needToShowPhoenixConversionPopup == true)
                                {
                                    if (result.status == ProjectConversionStatus.Successful)
                                    {
                                        // Necessary For Cloud sync Operation. Project GUID is generated Everytime the project is converted from old to new version
                                        Log.LogInformation("Gulliver to Hydra Database conversion | Resetting Project GUID after conversion.");
                                        Project projectObject = Project.Fetch();
                                        projectObject.GenerateNewGuid();
                                    }
                                }
                                // Set after any conversion attempted here, whether it succeeded or
                                // not.
                                result.useUpdatedFilePath = true;

                            }
                            else
                            {
                                result.status = ProjectConversionStatus.Failed;
                            }
                        }
                        break;
                    case DatabaseVersionManager.VersionComparisonResult.DatabaseVersionHigher:
                        // Handled only when the loaded product is a Quantum product or productType
                        // is Gulliver; otherwise this case leaves the Success result untouched.
                        if (DatabaseVersionManager.LoadedProductType.IsQuantumProduct() || productType == ProductType.Gulliver)
                        {
                            if (!isLoadedProductDifferent)
                            {
                                // Same product but a newer database: refused, with the software
                                // version placed first and the project version second in the
                                // message.
                                result.errorMessage = languageManager.GetString(I18NStringKey.ProjectDatabaseNewerThanSoftware, newVersion, projectDBVersionString);
                                result.status = ProjectConversionStatus.CannotConvert;
                            }
                            else if (Askuser == null || Askuser(languageManager.GetString(I18NStringKey.GulliverProjectConversionConfirmation, projectDBVersionString, newVersion)))
                            {
                                // Conversion runs only when productType is a Quantum or Gulliver
                                // product; on an accepted path for any other type, the status
                                // stays Success and useUpdatedFilePath is still set.
                                if (productType.IsQuantumOrGulliverProduct())
                                {
                                    result = PerformDBConversion(StartConversionProgressbarInternal, AfterConversionComplete, convertToken);
                                }
                                result.useUpdatedFilePath = true;
                            }
                            else
                            {
                                result.status = ProjectConversionStatus.Failed;
                            }
                        }
                        break;
                    // Refused with an upgrade message only when the loaded product is a Quantum
                    // product; other products fall through with Success.
                    case DatabaseVersionManager.VersionComparisonResult.ProjectVersionIsVeryNewWhichIsNotConvertible:
                        if (DatabaseVersionManager.LoadedProductType.IsQuantumProduct())
                        {
                            result.errorMessage = languageManager.GetString(I18NStringKey.ProjectDatabaseNewerThanSoftware, newVersion, projectDBVersionString);
                            result.status = ProjectConversionStatus.CannotConvert;
                        }
                        break;
                }
                // These overwrite the version fields of whatever result the case produced,
                // including a result returned by PerformDBConversion.
                result.oldVersion = projectDBVersionString;
                result.newVersion = newVersion;
                result.oldDBVersion = oldDBVersion;
            }
            return result;
        }

        /// <summary>
        /// PeformDBCOnversion: perform the actual database conversion
        /// </summary>
        /// <param name="StartConversionProgressbar"></param>
        /// <param name="AfterConversionComplete"></param>
        /// <returns></returns>
        private static Belridor.Gulliver.Infrastructure.ProjectConversionResult PerformDBConversion(Action StartConversionProgressbar, Action AfterConversionComplete, CancellationToken convertToken)
        {
            // Starts from a fresh result, so the status comes only from the try body or one of the
            // catches.
            ProjectConversionResult result = new ProjectConversionResult();
            try
            {
                // The version texts are read before ConvertProjectDatabase runs, so the log entry
                // afterwards records the values as they were before the call; here the args object
                // only feeds that log entry.
                ProjectConversionArgs conversionArgs = new ProjectConversionArgs
                {
                    OldDbVersion = Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersionManager.CurrentProjectVersion.DBVersion.ToString(),
                    NewDbVersion = Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersionManager.CurrentSoftwareVersion.DBVersion.ToString(),
                    OldGuiVersion = Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersionManager.CurrentProjectVersion.GUIVersionString,
                    NewGuiVersion = Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersionManager.CurrentSoftwareVersion.GUIVersionString,
                };

                // The start callback runs inside the try, so AfterConversionComplete in finally
                // follows it even if it throws.
                if (StartConversionProgressbar != null)
                    StartConversionProgressbar();

                // The token is passed to the converter; any exception it throws becomes a failed
                // result in the catches below, except the two that are rethrown.
                ConversionManager.ConvertProjectDatabase(convertToken);
                result.status = ProjectConversionStatus.Successful;

                Log.LogInformation(
                    "Conversion performed from DB version {OldDbVersion} to {NewDbVersion} and from GUI version {OldGuiVersion} to {NewGuiVersion}",
                    conversionArgs.OldDbVersion,
                    conversionArgs.NewDbVersion,
                    conversionArgs.OldGuiVersion,
                    conversionArgs.NewGuiVersion);
            }
            catch (OutOfMemoryException)
            {
                // Handling error according to coding standard
                throw;
            }
            catch (StackOverflowException)
            {
                // Handling error according to coding standard
                throw;
            }
            catch (BelridorUnsupportedDatabaseException ex)
            {
                // This type, and the one in the next catch, fail the result with the exception
                // attached but no errorMessage.
                result.status = ProjectConversionStatus.Failed;
                result.exception = ex;
            }
            catch (OldQuantumConversionConflictException ex)
            {
                result.status = ProjectConversionStatus.Failed;
                result.exception = ex;
            }
            catch (Exception ex)
            {
                // Any other exception is caught; a BelridorException has its Severity set to
                // ConversionFailure before it is stored, and the user message includes ex.Message.
                if (ex is BelridorException)
                {
                    ((BelridorException)ex).Severity = ExceptionSeverity.ConversionFailure;
                }
                result.status = ProjectConversionStatus.Failed;
                result.exception = ex;
                result.errorMessage = languageManager.GetString(I18NStringKey.GulliverFailedToConvertProject, ex.Message);
            }
            finally
            {
                // Runs on every path out of the try, including when an OutOfMemoryException or
                // StackOverflowException is rethrown.
                if (AfterConversionComplete != null)
                    AfterConversionComplete();
            }
            return result;
        }

        private static string CalculateVersion(string versionValue)
        {
            Version version = new Version(versionValue);
            if (version.Revision > 0)
            {
                return version.ToString(4);
            }
            if (version.Build > 0)
            {
                return version.ToString(3);
            }
            return version.ToString(2);
        }

        /// <summary>
        /// gets a value indicating whether [show color view].
        /// </summary>
        /// <value><c>true</c> if [show color view]; otherwise, <c>false</c>.</value>
        private static bool ShowColorView()
        {
            // True only when no project preference id lies from 483 to 496 inclusive; an empty
            // preference list gives true.
            bool showColorView = !(ProjectPreference.GetAllProjectPreferenceIds()).Any(preferenceId => preferenceId >= newColorGroupPreferenceStartId && preferenceId <= newColorGroupPreferenceEndId);
            // Clears the cached project preferences after they are read, a side effect of every
            // call.
            ProjectPreferenceManager.GetManager().ClearPreferences();
            return showColorView;
        }

        /// <summary>
        /// NeedToShowAthenaConversionPopup
        /// This method checks the need to show popup.
        /// Input : The target Db Version
        /// Output: true or false
        /// </summary>
        /// <returns>True or False</returns>
        private static bool NeedToShowAthenaConversionPopup(Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion databaseVersion)
        {
            // Starts as true, so a project without the cloud sync preference always gets the
            // migration callback.
            bool needToShowAthenaConversionPopup = true;
            // If the project contains smart bridge pro cloud sync preference then only show this pop-up, as
            // Upgrading from MyRoom to Phoenix not required for the projects not having sb cloud sync, so no need to show the pop up.
            if (ProjectDatabaseHelper.IsCloudSyncPreferencePresent)
            {
                // With the cloud sync preference present, the answer stays true only when the
                // configuration asks for the popup and the version is below one of the migration
                // minimums. Otherwise it is replaced by CanShowEsnReplacementMessage.
                if (!GulliverConfiguration.Instance.NeedToShowPhoenixConversionPopup
                    || !HasMinimumDBVersionForProjectMigration(databaseVersion))
                {
                    needToShowAthenaConversionPopup = DomainUtilityFunctions.CanShowEsnReplacementMessage;
                }
            }
            return needToShowAthenaConversionPopup;
        }
    }
}
