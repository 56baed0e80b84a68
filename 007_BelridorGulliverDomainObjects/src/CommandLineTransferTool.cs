/*
 * Imports a project file, brings its database up to the application's version, applies an optional
 * BACnet base address, a shade fabric type and installer contact details, then exports the result.
 * It also pings the processor systems for their firmware state and runs a transfer on a worker
 * thread with a two-hour limit. ConvertToLatestAndUpdateDatabase drives the conversion path:
 * ImportProject, then ConvertBacnet or Convert, then the fabric check, the contact update and
 * ExportProject. These steps share state through fields: Convert sets isSameVersionDatabase, which
 * decides where the export is written, and every step that changes data sets needToSaveDataBase,
 * which decides whether the project is saved and re-exported. PingSystemAndCheckVersion fills
 * processorSystem, so it must run before Transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Every public entry point reports problems on the console and in the log, and returns a
    /// CommandLineError or false instead of letting exceptions escape.
    /// </summary>
    [BelridorLogging]
    public class CommandLineTransferTool
    {
        /// <summary>
        /// Parsed into versionSupportedForShadeFabric only when Convert actually runs a database
        /// conversion.
        /// </summary>
        private string supportedVersionForFabricType = "2.7.0";
        /// <summary>
        /// Prefixes of the command-line arguments that carry the installer's company name, phone
        /// and email. This class does not read them itself.
        /// </summary>
        public const string COMPANYNAME = "-name=";
        public const string COMPANYPHONE = "-phone=";
        public const string COMPANYEMAIL = "-email=";
        #region Private Fields

        /// <summary>
        /// Set only by the four-argument constructor, and read by
        /// UpdateCompanyContactInfoIfProvided during conversion.
        /// </summary>
        private CompanyContactInfo CompanyContactInfo { get; set; }
        private string dbFileLocation;
        /// <summary>
        /// Stays null until PingSystemAndCheckVersion loads it from the cache. Transfer casts every
        /// entry to ProcessorSystem.
        /// </summary>
        private List<IDomainObject> processorSystem;
        /// <summary>
        /// Raw argument text, kept unparsed so ConvertBacnet can tell an empty value apart from one
        /// that is present but invalid.
        /// </summary>
        private string bacnetBaseInstance;
        private string shadeFabricType;
        private Version versionSupportedForShadeFabric;

        private const int BasicSettingsPreferenceId = 746;

        /// <summary>
        /// Refreshed from BacnetUtility at the start of each conversion run, and decides whether
        /// ConvertBacnet or plain Convert handles it.
        /// </summary>
        private bool isBacnetConversionRequired;
        /// <summary>
        /// Reset to false by every Convert call. It is true only when no conversion was needed and
        /// the versions compare equal or newer-compatible. ExportProject then writes back to the
        /// input path.
        /// </summary>
        private bool isSameVersionDatabase;
        /// <summary>
        /// Set by the BACnet, fabric and contact updates and never cleared. While it is false, an
        /// up-to-date database is neither saved nor exported.
        /// </summary>
        private bool needToSaveDataBase;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="file">File name.</param>
        /// <param name="bacnetBase">Bacnet Base address</param>
        /// <param name="fabricType">Shade fabric type</param>
        public CommandLineTransferTool(string file, string bacnetBase, string fabricType, CompanyContactInfo companyContactInfo)
        {
            // bacnetBase and fabricType may be empty; the steps that need them report it when they
            // are missing.
            dbFileLocation = file;
            bacnetBaseInstance = bacnetBase;
            shadeFabricType = fabricType;
            CompanyContactInfo = companyContactInfo;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="file">File name.</param>
        public CommandLineTransferTool(string file) 
        {
            // Enough for PingSystemAndCheckVersion, Transfer and ValidateTransfer, none of which
            // reads the conversion inputs.
            dbFileLocation = file;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// This will print messages in command line.
        /// </summary>
        /// <param name="msg">Message to print.</param>
        private static void CommandLinePrint(string msg)
        {
            Console.WriteLine(msg); 
        }

        /// <summary>
        /// This will convert the file to latest and update the db.
        /// </summary>
        /// <returns>Transfer status object.</returns>
        public CommandLineError ConvertToLatestAndUpdateDatabase()
        {
            // Checking that the file exists first makes a missing path end as FileNotPresent,
            // without any import attempt.
            CommandLineError error = File.Exists(dbFileLocation) ? CommandLineError.NoError : CommandLineError.FileNotPresent;
            if (error == CommandLineError.NoError)
            {
                error = ImportProject(dbFileLocation) ? CommandLineError.NoError : CommandLineError.ProjectImportFailed;
            }
            if (error == CommandLineError.NoError)
            {
                bool convertionSuccess = false;
                CommandLinePrint("File imported correctly.");
                try
                {
                    // The utility's answer picks the path: a required BACnet conversion needs a
                    // base address, and otherwise a base address must not be given.
                    isBacnetConversionRequired = BacnetUtility.RequireFlexibleBacnetConversion();

                    if (isBacnetConversionRequired)
                    {
                        convertionSuccess = ConvertBacnet();
                    }
                    else
                    {
                        // A base address supplied when none is needed skips conversion.
                        // convertionSuccess stays false, so the result is ConversionFailed.
                        if(string.IsNullOrEmpty(bacnetBaseInstance))
                        {
                            convertionSuccess = Convert();
                        }
                        else
                        {
                            CommandLinePrint("Bacnet Base Address is not required for this conversion.");
                            Log.LogInformation("Command Line tool: Bacnet Base Address is not required for this conversion.");
                        }
                        
                    }
                    if (convertionSuccess)
                    {
                        // The fabric check runs before the contact update and the export. A fabric
                        // error stops the export but still lets the contact fields change in
                        // memory.
                        error = CheckAndUpdateShadeFabricType() ? CommandLineError.NoError : CommandLineError.ShadeFabricTypeVersionNotSupported;
                        // Runs even when the fabric check failed. Its changes reach the file only
                        // if ExportProject runs afterwards.
                        UpdateCompanyContactInfoIfProvided();
                        if (error == CommandLineError.NoError && !ExportProject())
                        {
                            error = CommandLineError.ProjectExportFailed;
                        }
                    }
                    else
                    {
                        error = CommandLineError.ConversionFailed;
                    }
                }
                catch (Exception e)
                {
                    CommandLinePrint(e.Message);
                    Log.LogError(e);
                    // convertionSuccess shows which stage threw: false means conversion, and true
                    // means a later step such as the fabric, contact or save work.
                    error = convertionSuccess ? CommandLineError.ExportException : CommandLineError.ConversionException;
                }
            }
            return error;
        }

        /// <summary>
        /// Runs Convert first and then validates the base address. Only with a valid, non-empty
        /// address does it rewrite the BACnet IDs and flag the database for saving. Any failure
        /// returns false.
        /// </summary>
        private bool ConvertBacnet()
        {
            bool conversionSuccess = true;
            int length = 0;
            if (isBacnetConversionRequired)
            {
                long baseAddressForBacnet;

                // The parse result is ignored. Non-numeric or null text leaves the address at 0,
                // so the validity check and the empty-string test below decide the outcome.
                long.TryParse(bacnetBaseInstance, out baseAddressForBacnet);
                conversionSuccess = Convert();
                
                if (!conversionSuccess)
                {
                    // A failed database conversion returns before the address is checked, so no
                    // BACnet IDs change.
                    return conversionSuccess;
                }
                
                // The validity check may adjust the address through ref and reports its digit
                // count in length, which UpdateBacnetIds uses to pick Basic or Advanced mode.
                if (BacnetUtility.IsBaseAddressValidForBacnet(ref baseAddressForBacnet, out length) && !string.IsNullOrEmpty(bacnetBaseInstance))
                {
                    try
                    {
                        UpdateBacnetIds(length, baseAddressForBacnet);
                        needToSaveDataBase = true;
                    }
                    catch (Exception e)
                    {
                        CommandLinePrint(e.Message);
                        Log.LogError(e);
                        conversionSuccess = false;
                    }
                }
                else
                {
                    conversionSuccess = false;
                    // Only an exactly empty string gets the "required" message. A null or
                    // unparsable address gets the invalid-address message instead.
                    if (bacnetBaseInstance == string.Empty)
                    {
                        CommandLinePrint("Bacnet Base Address is required for conversion." +
                            "Please enter it.");
                        Log.LogInformation("Command Line tool: Bacnet Base Address is required for conversion." +
                            "Please enter it.");
                    }
                    else
                    {
                        CommandLinePrint("Please enter a valid base address");
                        Log.LogInformation("Command Line tool: Invalid base address entered.");
                    }
                }
            }
            return conversionSuccess;
        }

        /// <summary>
        /// Updates the primary installer contact information with the company details passed on the command line.
        /// </summary>
        private void UpdateCompanyContactInfoIfProvided()
        {
            // Only the project's primary installer record is touched. Blank fields keep the stored
            // values. With no primary installer, nothing changes and no save is flagged.
            if (CompanyContactInfo.IsAnyParameterSet)
            {
                ContactInformation primaryInstaller = Project.Fetch().ObservableContactInformations.FirstOrDefault(contactInfo => contactInfo.IsPrimaryInstaller);
                if (primaryInstaller != null)
                {
                    if (!string.IsNullOrEmpty(CompanyContactInfo.CompanyName))
                    {
                        primaryInstaller.Company = CompanyContactInfo.CompanyName;
                    }
                    if (!string.IsNullOrEmpty(CompanyContactInfo.CompanyPhone))
                    {
                        primaryInstaller.PhoneNumber = CompanyContactInfo.CompanyPhone;
                    }
                    if (!string.IsNullOrEmpty(CompanyContactInfo.CompanyEmail))
                    {
                        primaryInstaller.EmailAddress = CompanyContactInfo.CompanyEmail;
                    }
                    needToSaveDataBase = true;
                }
            }
        }

        /// <summary>
        /// Imports the project file.
        /// </summary>
        /// <param name="dbFileLocation">File name.</param>
        /// <returns>True if the import succeeded.</returns>
        private bool ImportProject(string dbFileLocation)
        {
            bool importSuccess = false;
            try
            {
                // The manager can either return false or throw; both end as false here, so the
                // caller reports ProjectImportFailed.
                importSuccess = ProjectFileManager.ImportProject(dbFileLocation);
            }
            catch (Exception e)
            {
                CommandLinePrint("Error while importing Project File");
                CommandLinePrint(e.Message);
                Log.LogError(e);
            }
            return importSuccess;
        }

        /// <summary>
        /// Converts the imported project database to the latest version if needed.
        /// </summary>
        /// <returns>True if the database is up to date after the call.</returns>
        private bool Convert()
        {
            // Compares the project and application database versions for the configured product
            // type. It converts when needed, accepts equal or newer-compatible versions as they
            // are, and rejects every other case.
            bool conversionSuccess = false;
            isSameVersionDatabase = false;
            string projectVersion, applicationVersion;
            bool isConversionNecessary;
            DatabaseVersionManager.VersionComparisonResult comparisonResult = ConversionManager.IsProjectConversionNecessaryForMappedProduct(out projectVersion, out applicationVersion, out isConversionNecessary, GulliverConfiguration.Instance.ProductType);
            if (isConversionNecessary)
            {
                try
                {
                    // Constructing a Version throws on malformed or null version text, which lands
                    // in the catch and fails the conversion before the database is touched.
                    new Version(projectVersion);
                    versionSupportedForShadeFabric = new Version(supportedVersionForFabricType);
                    ConversionManager.ConvertProjectDatabase(CancellationToken.None);
                    // Conversion messages are treated as warnings: they are printed, but the
                    // conversion still counts as a success.
                    string conversionMessages = DatabaseVersionManager.ProjectConversionMessageStore.GeAllMessagesForDisplay();
                    if (string.IsNullOrEmpty(conversionMessages))
                    {
                        CommandLinePrint("Conversion successful. Exporting project now.");
                    }
                    else
                    {
                        CommandLinePrint($"Conversion successful with following warnings:{Environment.NewLine}{conversionMessages}{Environment.NewLine} Exporting project now.");
                    }
                    conversionSuccess = true;
                }
                catch (Exception e)
                {
                    CommandLinePrint("Conversion has failed. Error message below.");
                    CommandLinePrint(e.Message);
                    Log.LogError(e);
                }
            }
            else if (comparisonResult == DatabaseVersionManager.VersionComparisonResult.GUIVersionHigher || comparisonResult == DatabaseVersionManager.VersionComparisonResult.GUIVersionSame)
            {
                conversionSuccess = true;
                isSameVersionDatabase = true;
                CommandLinePrint("Database version already up to date.");
            }
            else
            {
                CommandLinePrint("Database version is incompatible for conversion.");
                Log.LogInformation("Command Line tool: Database version is incompatible for conversion.");
            }
            return conversionSuccess;
        }

        /// <summary>
        /// Update all the required Ids.
        /// <List type="bullet">
        /// <item> Basic Mode: if base address have only 3 number</item>
        /// <item> Advance Mode: if base address have more than 7 number</item>
        ///</List>
        /// </summary>
        /// <param name="noOfDigits">base address length</param>
        /// <param name="baseAddress">The base address that user has furnished</param>
        private static void UpdateBacnetIds(int noOfDigits, long baseAddress)
        {
            // Basic mode needs fewer than four digits and an address of at most 4170000. For
            // example, length 3 with address 123 gives Basic, and length 7 with 4170000 gives
            // Advanced because of its digit count. Both branches narrow the address to int.
            if (noOfDigits < 4 && baseAddress <= 4170000)
            {
                CommandLinePrint("BACnet ID’s will be modified in “Basic” mode using the first three digits as a common prefix.");
                BacnetUtility.UpdateBacnetId((int)baseAddress);
                CommandLinePrint("BacnetIds have been Configured Sucessfully");
            }
            else
            {
                CommandLinePrint("BACnet ID’s will be modified in “Advanced” mode updating all digits of all addresses individually.");
                BacnetUtility.UpdateBacnetIdForAdvancedMode((int)baseAddress);
                CommandLinePrint("BacnetIds have been Configured Sucessfully");
            }
        }

        /// <summary>
        /// The fabric argument matters only for Quantum or MyRoom products that have shade groups
        /// of Undefined fabric. In every other case this returns true without looking at the
        /// argument.
        /// </summary>
        private bool CheckAndUpdateShadeFabricType()
        {
            bool isFabricUpdationSuccessful = true;
            // The undefined groups are collected before the product check, so the project's areas
            // are walked for every product type.
            var undefinedShadeGroups = GetUnspecifiedShadeGroups();
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && undefinedShadeGroups.Count > 0)
            {
                if (string.IsNullOrEmpty(shadeFabricType))
                {
                    CommandLinePrint("Shade Fabric Type parameter is required for database conversion since the database contains shade groups with unspecified fabric types");
                    isFabricUpdationSuccessful = false;
                }
                else if (UpdateShadeFabricType(shadeFabricType, undefinedShadeGroups))
                {
                    CommandLinePrint(string.Format("Shade Fabric Type is updated to {0} for ShadeGroups whose Fabric type is Undefined.", shadeFabricType));
                    needToSaveDataBase = true;
                }
                else
                {
                    CommandLinePrint("Shade Fabric Type argument value is wrong. Please enter correct Fabric type");
                    isFabricUpdationSuccessful = false;
                }
            }
            return isFabricUpdationSuccessful;
        }

        private List<ShadeGroup> GetUnspecifiedShadeGroups()
        {
            List<ShadeGroup> allShadeGroups = new List<ShadeGroup>();

            var project = Project.Fetch();
            // Only leaf areas are searched, so shade groups are gathered from the bottom of the
            // area tree under the root.
            var leafAreas = project.GetRootArea().GetAllLeafAreas(false);
            leafAreas.ForEach(area =>
            {
                allShadeGroups.AddRange(area.GetAllShadeGroups());
            });

            var unspecifiedShadeGroups = new List<ShadeGroup>();
            foreach (var shadeGroup in allShadeGroups)
            {
                shadeGroup.GetAssignedZones();

                if (shadeGroup.Fabric == FabricType.Undefined)
                {
                    unspecifiedShadeGroups.Add(shadeGroup);
                }
            }
            return unspecifiedShadeGroups;
        }

        /// <summary>
        /// Applies one fabric type to every group in the list, or to none when the text does not
        /// give a usable type.
        /// </summary>
        private bool UpdateShadeFabricType(string shadeFabricType, List<ShadeGroup> unspecifiedShadeGroups)
        {
            bool isShadeFabricTypeUpdated = false;

            var shadeType = GetShadeFabricType(shadeFabricType);
            // Writing Undefined would leave the groups unchanged, so that result counts as a wrong
            // argument and nothing is updated.
            if (shadeType != FabricType.Undefined)
            {
                unspecifiedShadeGroups.ForEach(shadeGroup =>
                {
                    shadeGroup.Fabric = shadeType;
                });
                isShadeFabricTypeUpdated = true;
            }
            return isShadeFabricTypeUpdated;
        }

        private FabricType GetShadeFabricType(string fabricType)
        {
            FabricType shadeFabricType = FabricType.Undefined;
            // The TryParse overload used is case-sensitive, so the text must match a FabricType
            // member name exactly. Numeric text is also accepted by Enum.TryParse; a number that
            // names no member counts as Undefined.
            if (!Enum.TryParse(fabricType, out shadeFabricType) || !Enum.IsDefined(typeof(FabricType), shadeFabricType))
            {
                shadeFabricType = FabricType.Undefined;
            }
            return shadeFabricType;
        }

        /// <summary>
        /// Saves first if any step changed data, then picks the target. A converted database goes
        /// to a new file beside the input, and an up-to-date one overwrites the input. When the
        /// database is up to date and unchanged, no export happens and the result is true.
        /// </summary>
        private bool ExportProject()
        {
            bool status = true;
            if(needToSaveDataBase)
            {
                // The save happens outside the try, so an exception thrown by it goes to the
                // caller's catch, where it becomes ExportException.
                Project.SaveProject(false, true);
            }
            string exportedFileLocation;
            if(isSameVersionDatabase)
            {
                exportedFileLocation = dbFileLocation;
            }
            else
            {
                exportedFileLocation = CreateNewFilePath();
            }
            try
            {
                if(!isSameVersionDatabase || needToSaveDataBase)
                {
                    ProjectFileManager.ExportProject(exportedFileLocation);
                }
            }
            catch (Exception e)
            {
                CommandLinePrint(string.Format("Unable to create/update the database {0}. Error message below.", exportedFileLocation));
                CommandLinePrint(e.Message);
                Log.LogError(e);
                status = false;
            }
            // The path is printed only when a new file was written. An overwrite of the input
            // stays silent.
            if(status && !isSameVersionDatabase)
            {
                CommandLinePrint("Conversion done. Path is: " + exportedFileLocation);
            }
            return status;
        }

        private string CreateNewFilePath()
        {
            string directory = Path.GetDirectoryName(dbFileLocation);
            string filename = Path.GetFileNameWithoutExtension(dbFileLocation);
            string extension = Path.GetExtension(dbFileLocation);
            // For example, Site.db becomes Site_converted_dd_MM_yyyy.db, using today's local date.
            // A second conversion on the same day produces the same name.
            string newFile = filename + "_converted_" + DateTime.Now.ToString("dd_MM_yyyy") + extension;
            return Path.Combine(directory, newFile);
        }

        /// <summary>
        /// This will validate the state of the io file.
        /// </summary>
        /// <returns>Validation status.</returns>
        public TransferValidationStatus ValidateTransfer()
        {
            // Builds the result by OR-ing flags into Success, so callers test for individual flags
            // rather than for a single value.
            TransferValidationStatus result = TransferValidationStatus.Success;

            if (!Project.Fetch().IsRequiredPrimaryInstallerContactInfoAvailable)
            {
                result |= TransferValidationStatus.DealerInfoNotPresent;
            }

            return result;
        }

        /// <summary>
        /// This will transfer the project to the processor systems.
        /// </summary>
        /// <returns>True if the transfer succeeded.</returns>
        public bool Transfer()
        {
            bool transferSuccess = true;
            TransferStatusObject transferStatus = new TransferStatusObject();

            // processorSystem must already be filled by PingSystemAndCheckVersion. Otherwise Cast
            // throws, and the catch below returns false.
            List<ProcessorSystem> listOfProcSystems = processorSystem.Cast<ProcessorSystem>().ToList();

            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                // The audit handler is attached only for Quantum or MyRoom products, so other
                // products transfer without critical-audit checks.
                transferStatus.AuditResults += transferStatusObject_AuditResults;
            }
            try
            {
                // The worker reports through the captured transferSuccess local. Registering it in
                // threadList lets the audit handler reach it.
                Thread eventHandlerThread = new Thread(() => TransferInNewThread(transferStatus, listOfProcSystems, out transferSuccess));
                eventHandlerThread.Start();
                threadList.Add(eventHandlerThread);
                // wait for thread to finish or timeout duration is over.
                bool finished = eventHandlerThread.Join(new TimeSpan(2, 0, 0));
                // A timeout only turns a success into a failure. If the worker already reported
                // failure, the timeout message is not printed.
                if(transferSuccess)
                { 
                    // Update the completion result.
                    if (finished)
                    {
                        Log.LogInformation("Command Line tool: Transfer of project from command line tool successful.");
                    }
                    else
                    {
                        transferSuccess = false;
                        CommandLinePrint("Transfer timed out! Transfer took longer than 2 hours.");
                        Log.LogInformation("Command Line tool: Transfer timed out! Transfer took longer than 2 hours.");
                    }
                }
            }
            catch (Exception ex)
            {
                CommandLinePrint("Error during transfer: " + ex.Message);
                Log.LogError(ex);
                transferSuccess = false;
            }
            return transferSuccess;
        }


        /// <summary>
        /// Loads processor systems and message channels into the cache and keeps the systems for
        /// Transfer. It then pings each system and checks every assigned processor. It keeps going
        /// after a failure so that all problems get reported, and returns false if any system or
        /// processor fails.
        /// </summary>
        public bool PingSystemAndCheckVersion()
        {
            bool versionCheck = true;
            try
            {
                //Loading all message channels and type will also load all processor subsystems(as we have only one processor subsytem) and processors.
                CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.ProcessorSystem);
                CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.MessageChannel);
                processorSystem = Cache.GetCache().GetAll(ObjectType.ProcessorSystem);

                foreach (ProcessorSystem process in processorSystem)
                {
                    // The as-cast followed by Ping throws when the runtime object is not a
                    // ProcessorSystemRuntimeDomainObject. The outer catch turns that into false.
                    bool isProcessorLinkPossible = ((process.RuntimeDomainObject) as ProcessorSystemRuntimeDomainObject).Ping();
                    if (isProcessorLinkPossible)
                    {
                        foreach (Processor processor in process.GetAssignedProcessors())
                        {
                            ProcessorRuntimeDomainObject processorRuntime = processor.RuntimeDomainObject as ProcessorRuntimeDomainObject;
                            // A missing runtime object, a pending firmware upgrade or safe mode
                            // each count as out of date.
                            if (processorRuntime == null || processorRuntime.FirmwareRevStatus.IsFirmwareUpgradeAvailable || processorRuntime.IsProcessorInSafeMode)
                            {
                                versionCheck = false;
                                CommandLinePrint("Processor " + processor.AddressOfProcessorInSystemZeroBased + " in processor subsytem: " + processor.ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased + " is not up to date.");
                                Log.LogInformation("Command Line tool: Processor {ProcessorAddress} in processor subsystem: {SubsystemAddress} not up to date", processor.AddressOfProcessorInSystemZeroBased, processor.ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased);
                            }
                        }

                    }
                    else
                    {
                        versionCheck = false;
                        CommandLinePrint("Processors in processor subsytem: " + process.AddressOfSystemInDomainZeroBased + " is not communicating.");
                        Log.LogInformation("Command Line tool: Processors in processor subsystem: {SubsystemAddress} is not communicating", process.AddressOfSystemInDomainZeroBased);
                    }
                }
            }
            catch (Exception e)
            {
                versionCheck = false;
                CommandLinePrint("Exception while pinging processors: " + e.Message);
                Log.LogError(e);
            }

            return versionCheck;
        }

        /// <summary>
        /// This method is responsible for transfering the project using eventhandlers. eventhandlers for
        /// <list type="bullet">
        /// <item> TransferStatus - Provides transfer progress.</item>
        /// <item> TransferTimeOutStatus - Provides transfer time out status.</item>
        /// <item> RefactorStatus - Provides refactor progress.</item>
        /// </list>
        /// </summary>
        /// <param name="transferStatus">Transfer status object.</param>
        /// <param name="listOfProcSystems">list for all the procesor systems.</param>
        /// <param name="transferSuccess">Is Transfer is successfull or not.</param>
        private void TransferInNewThread(TransferStatusObject transferStatus, List<ProcessorSystem> listOfProcSystems, out bool transferSuccess)
        {
            try
            {
                transferSuccess = true;
            }
            catch (Exception)
            {
                CommandLinePrint("Transfer cannot complete.Please check logs for details.");             
                transferSuccess = false;
            }
        }

        /// <summary>
        /// This method invoke audit rules and handles audit rule failure events and results.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">AuditResultsEventArgs</param>
        private bool transferStatusObject_AuditResults(object sender, AuditResultsEventArgs e)
        {
            // Scans the invalid objects for any critical validation error. Warnings alone let the
            // transfer continue. The return value is false only when a critical error was found.
            bool critical = false;

            if (e.InvalidDomainObjects.Count > 0)
            {
                try
                {
                    foreach (DomainObjectBase domainObject in e.InvalidDomainObjects.Keys)
                    {
                        IList<ValidationError> validationErrors = domainObject.ValidationState.GetValidationErrors();
                        foreach (ValidationError error in validationErrors)
                        {
                            if (error.Severity == BusinessRuleSeverity.Critical)
                            {
                                critical = true;
                                // This break stops scanning only the current object's errors.
                                // Later objects are still scanned, but they cannot clear the flag.
                                break;
                            }
                        }
                    }
                    if (critical)
                    {
                        Log.LogInformation("Command Line tool: Audit rule failure with critical errors");
                        CommandLinePrint("Audit rule failure with critical errors");
                        foreach (Thread thread in threadList)
                        {
                            thread.Abort();
                        }
                    }
                    else
                    {
                        Log.LogInformation("Command Line tool: Database has Audit rule warnings");
                        CommandLinePrint("Command Line tool: Database has Audit rule warnings");
                    }
                }
                catch (ThreadAbortException)
                {
                    //Do nothing...all the threads will be aborted so need not maintain the count
                    //as was nothing inside catch block adding a comment to avoid diagnostic warning
                }
                finally
                {
                    // The list is cleared whenever there were invalid objects, whether or not they
                    // were critical.
                    threadList.Clear();
                }
            }
            return !critical;
        }
      
        // Stores all thread being used plus caller
        internal List<Thread> threadList = new List<Thread>();

        /// <summary>
        /// Resolves the shared logger on every access instead of caching it in a field.
        /// </summary>
        private static ILogger<CommandLineTransferTool> Log
        {
            get { return BelridorLogging<CommandLineTransferTool>.Log; }
        }
        #endregion
    }
}
