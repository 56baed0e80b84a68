/*
 * Checks every chosen file before anything is merged. Each file is imported as the application's
 * current project, and its version and product type are checked. Its data is then loaded into one
 * shared ProjectDataCompareUtility, and from the second file on it is also compared, checked for
 * commissioning and checked for corruption, with repairs saved back to that source file. Problems
 * are combined into one MergeProcessResult using flag operators, and CheckPrereqsForMerge turns
 * each flag into a status message or a log entry. The checker walks MergeHelper's cursor to the
 * end and rewinds it, so it must run after Initialize and before the merge pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.DatabaseMerge.Merge;
using Belridor.DatabaseMerge.Merge.Cancel;
using Belridor.DatabaseMerge.DatabaseFile;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using DatabaseMergeTool.Merge;
using Microsoft.Extensions.Logging;

namespace Belridor.DatabaseMerge.Merge
{
    /// <summary>
    /// Has the logic to verify various integration pre-req conditions before a merge is allowed to begin
    /// i. It checks for databse corruptions
    /// ii. It checks for database version sanity
    /// iii. It handles commissioned project checks
    /// iv. It checks for database integrity
    /// v. It checks for equipment data duplications
    /// 
    /// Note: This has the dependency on other merge helper classes for functioning. Hence has to be always initialized
    /// at the right step during the sequence of merge steps.
    /// If any validation or check fails, this has the logic to update to trigger a UI notification mechanism.
    /// </summary>
    [BelridorLogging]
    internal class PrerequisiteChecker
    {
        #region Instance members
        /// <summary>
        /// This is the same updater the MergeProcessor uses, so messages posted here appear in the
        /// same list.
        /// </summary>
        readonly StatusUpdater statusUpdater;
        /// <summary>
        /// Locale
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        
        #endregion

        /// <summary>
        /// Files that are not compatible with the installed version of the software
        /// </summary>
        public List<BelridorDatabaseFile> IncompatibleVersionFiles
        {
            // Only files whose loading threw are listed here; a failed CheckVersion sets the flag
            // without adding the file.
            get { return incompatibleVersionFiles; }
        }

        /// <summary>
        /// Replaced with a new empty list at the start of each pass.
        /// </summary>
        List<BelridorDatabaseFile> incompatibleVersionFiles = new List<BelridorDatabaseFile>();

        internal PrerequisiteChecker(StatusUpdater statusUpdater)
        {
            this.statusUpdater = statusUpdater;
        }

        internal MergeProcessResult CheckPrereqsForMerge()
        {
            // One utility serves the whole pass and gathers data across files, so the duplicate
            // and processor-count checks after the loop cover every file.
            ProjectDataCompareUtility projectDataCompareUtility = new ProjectDataCompareUtility();
            MergeProcessResult mergeCheckResult = CheckPrereqsForEachFile(projectDataCompareUtility);
            // A cancel is reported on its own, with no other flag messages.
            if (mergeCheckResult == MergeProcessResult.TaskAborted)
            {
                this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PreereqChecker_MergeOperationCanceled));
            }
            else if(mergeCheckResult == MergeProcessResult.NoError)
            {
                Log.LogInformation("No errors found while comparing prerequisite data during DB merge");
            }
            else
            {
                // Each flag is tested on its own, so a combined result posts several messages; for
                // example, Duplicates together with CommissionedProject gives the commissioning
                // message and the duplicate list.
                if ((mergeCheckResult & MergeProcessResult.DatabaseAlreadyCommissioned) == MergeProcessResult.DatabaseAlreadyCommissioned)
                {
                    this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PreereqChecker_ChkVersionErrorDetected));
                }
                if ((mergeCheckResult & MergeProcessResult.DuplicateIds) == MergeProcessResult.DuplicateIds)
                {
                    // The text gathered by CompareData is logged as one error and shown as a
                    // single status entry.
                    string logMessages = projectDataCompareUtility.GetProjectDataCompareLogMessages();
                    Log.LogError(new BelridorException("Duplicate errors found while merging:\r\n" + logMessages));
                    this.statusUpdater.UpdateStatus(logMessages);
                }
                if((mergeCheckResult & MergeProcessResult.VersionIncompatibile) == MergeProcessResult.VersionIncompatibile)
                {
                    this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PreereqChecker_MergeOperationFailed));
                }
                // These two flags are only logged here; the per-file integrity message for a
                // failed repair was already posted during the pass.
                if ((mergeCheckResult & MergeProcessResult.CorruptionNotRepairable) == MergeProcessResult.CorruptionNotRepairable)
                {
                    Log.LogInformation("One or more databases being merged failed due to unrepairable corruption detected.");
                }
                if ((mergeCheckResult & MergeProcessResult.MaxNumProcessorsExceeded) == MergeProcessResult.MaxNumProcessorsExceeded)
                {
                    Log.LogInformation("Max # of processors exceeded during database merge process");
                }
            }
            // The caller only goes on to merge when this is exactly NoCorruption.
            return mergeCheckResult;
        }



        /// <summary>
        /// Walks all files from the shared cursor and ORs in one flag per problem found. Cancelling
        /// replaces the whole result with OperationCanceled and stops the walk.
        /// </summary>
        private MergeProcessResult CheckPrereqsForEachFile(ProjectDataCompareUtility projectDataCompareUtility)
        {
            this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_PrereqCheckingInProgress));
            MergeProcessResult res = MergeProcessResult.NoError;
            incompatibleVersionFiles = new List<BelridorDatabaseFile>();
            BelridorDatabaseFile file;
            
            // This expects the cursor at the start; the constructor's Initialize or an earlier
            // Reset provides that.
            while ((file = MergeHelper.GetNextFile()) != null)
            {
                if (!SafeCanceler.Cancel)
                {
                    // Importing makes this file the current project, and the version, product-type
                    // and corruption checks below act on the current project, so they must come
                    // after this line.
                    ProjectFileManagerDAO.ProjectFileManager.ImportProject(file.AbsoluteFileName);
                    this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_FileSuccessfullyRead, file.AbsoluteFileName));

                    this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_ChkFileSequenceInProgress));

                    // CheckVersion posts its own status message for every outcome; here only the
                    // flag is recorded.
                    if (!CheckVersion(file) && res == MergeProcessResult.NoError)
                    {
                        res = MergeProcessResult.VersionIncompatibile;
                    }
                    this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_ReadingDBFile));
                    try
                    {
                        // An exception from the load or from the checks below marks the file as
                        // incompatible, and the loop then moves on to the next file.
                        MergePrereqCheckData mergePreReqCheckData = projectDataCompareUtility.LoadProjectData(file.AbsoluteFileName);
                        // Cancel is checked again after the load, so a cancel raised during
                        // loading stops the pass before any comparison.
                        if (!SafeCanceler.Cancel)
                        {
                            //We only want to compare the databases from the 2nd onward.
                            //The first database is the 'base' database that the other files will be compared to.
                            if (!MergeHelper.IsFirstFile())
                            {
                                // Duplicates found here are kept inside the utility and read after
                                // the loop through AnyDuplicateErrorExists.
                                projectDataCompareUtility.CompareData(mergePreReqCheckData);
                                // A commissioned file adds its flag without stopping the pass.
                                if (mergePreReqCheckData.IsCommissioned)
                                    res = res | MergeProcessResult.DatabaseAlreadyCommissioned;

                                //Check for corruption issues and repair any that are found
                                MergeProcessResult corruption = MergeCorruptionHelper.InspectDatabaseForCorruption();
                                //Log all relevant information
                                if (corruption == MergeProcessResult.CorruptionNotRepairable)
                                {
                                    Log.LogError("Integrity issue(s) found in the database {FileName} that cannot be repaired.", file.AbsoluteFileName);
                                    this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_ProjectFailedIntegrityChecksWithFileName, file.AbsoluteFileName));
                                    // The flag is added and the loop goes on, so every
                                    // unrepairable file gets its own message.
                                    res |= MergeProcessResult.CorruptionNotRepairable;
                                }
                                else if(corruption == MergeProcessResult.CorruptionRepaired)
                                {
                                    // The repaired data is exported to the source file's own path,
                                    // overwriting that input.
                                    Log.LogInformation("Corruption was detected and repaired in {FileName}", file.AbsoluteFileName);
                                    //Since corruption was repaired in one of the merge database, save it now.
                                    ProjectFileManagerDAO.ProjectFileManager.ExportProject(file.AbsoluteFileName);
                                    
                                }
                            }
                        }
                        else
                        {
                            // This assignment drops every flag collected so far, and the break
                            // skips the remaining files.
                            res = MergeProcessResult.TaskAborted;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PreereqChecker_UnableToOpenDBFileDueToException, ex.Message));
                        Log.LogError(ex, "Unable to open DB file {FileName} to check prerequisites during DB merge due to exception", file.AbsoluteFileName);
                        // This is the only place a file is added to the list. The assignment below
                        // replaces any flags gathered earlier with IncompatibleVersion alone.
                        IncompatibleVersionFiles.Add(file);
                        res = MergeProcessResult.VersionIncompatibile;
                    }
                }
                else
                {
                    // A cancel seen before import stops the pass without touching this file.
                    res = MergeProcessResult.TaskAborted;
                    break;
                }
            }

            // The duplicate and processor-count results are added once, after all files have been
            // loaded, and only if the pass was not cancelled.
            if (res != MergeProcessResult.TaskAborted)
            {
                if (projectDataCompareUtility.AnyDuplicateErrorExists)
                    res = res | MergeProcessResult.DuplicateIds;
                if (projectDataCompareUtility.IsMaxNumProcessorsExceeded)
                    res = res | MergeProcessResult.MaxNumProcessorsExceeded;
            }

            // Rewinds the cursor for the merge pass. If CheckVersion throws, this line is skipped
            // and CleanUpMerge in StartMerge does the rewind instead.
            MergeHelper.Reset();
            return res;
        }

        /// <summary>
        /// Returns true only when the version is less than or equal to the target and the product
        /// type matches. The comparison reads the project imported just before; telneriaFile is used
        /// only in the status messages.
        /// </summary>
        private bool CheckVersion(BelridorDatabaseFile telneriaFile)
        {
            string currentVersion;
            string CSGVersionCreatedFile;
            bool breaksCommCodeMigration;
            // Only the comparison result is used here; the three out values are not read
            // afterwards.
            DatabaseVersionManager.VersionComparisonResult versionCompareResult = ConversionManager.IsProjectConversionNecessary(out currentVersion, out CSGVersionCreatedFile, out breaksCommCodeMigration, "");
            bool fileCompatibleWithSoftware;
            switch (versionCompareResult)
            {
                case DatabaseVersionManager.VersionComparisonResult.DatabaseVersionLower:
                case DatabaseVersionManager.VersionComparisonResult.GUIVersionLower:
                case DatabaseVersionManager.VersionComparisonResult.GUIVersionSame:
                    {
                        //Check to see if it's the right product type.
                        ProductType productCreatedProject = Project.GetCurrentDBproductType();
                        // The product type of the current project must equal the installed
                        // product's type; any other value rejects the file even when its version
                        // is fine.
                        if (GulliverConfiguration.Instance.ProductType != productCreatedProject)
                        {
                            fileCompatibleWithSoftware = false;
                            this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_InvalidProductVersion, telneriaFile.AbsoluteFileName, productCreatedProject.ToString(), GulliverConfiguration.Instance.ProductTypeAsString));
                        }
                        else
                        {
                            fileCompatibleWithSoftware = true;
                            this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_FileVersionCompatibleWithSoftware, telneriaFile.AbsoluteFileName));
                        }
                        break;
                    }
                // A newer file is rejected, and so is the min-compatible result.
                case DatabaseVersionManager.VersionComparisonResult.DatabaseVersionHigher:
                case DatabaseVersionManager.VersionComparisonResult.GUIVersionHigher:
                    {
                        fileCompatibleWithSoftware = false;
                        this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_FileVersionGreaterThanSoftwareVersion, telneriaFile.AbsoluteFileName));
                    }
                    break;
                // Files that are too old or have a major incompatibility are rejected with the
                // "older" message.
                case DatabaseVersionManager.VersionComparisonResult.Error:
                case DatabaseVersionManager.VersionComparisonResult.DatabaseEarly:
                    {
                        fileCompatibleWithSoftware = false;
                        this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_FileVersionOlderThanSoftwareVersion, telneriaFile.AbsoluteFileName));
                    }
                    break;
                // A file with no version entry is rejected with its own message.
                case DatabaseVersionManager.VersionComparisonResult.Unknown:
                    {
                        fileCompatibleWithSoftware = false;
                        this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_CantFindVersionInFile, telneriaFile.AbsoluteFileName));
                    }
                    break;
                // Any other comparison value throws. CheckVersion is called outside the per-file
                // try, so this ends the pass and propagates out of StartMerge after CleanUpMerge
                // has run.
                default:
                    {
                        this.statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.PrereqChecker_CantDetermineVersionCompat));
                        throw new ArgumentException("Cannot determine the database version compatibility. Please send these databases to Athena Support.");
                    }
            }
            return fileCompatibleWithSoftware;
        }
            #region Logging
            private static ILogger<PrerequisiteChecker> Log => BelridorLogging<PrerequisiteChecker>.Log;
            #endregion
        }
    
}
