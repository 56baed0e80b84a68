/*
 * Runs a whole merge. StartMerge clears old messages and runs the prerequisite checks, and only
 * when they report exactly NoCorruption does it merge the files pairwise into a temporary file
 * that is finally moved onto the result path. MergeHelper's shared cursor is walked twice, first
 * by PrerequisiteChecker and then by Merge, and CleanUpMerge rewinds it and detaches the status
 * listener whatever the outcome. Progress goes out as a percentage through ProgressEvent, and
 * messages go through StatusUpdater into MergeStatusMessages. SafeCanceler is polled between file
 * merges, so a cancel takes effect before the next file, not during one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.DatabaseMerge.Merge.Cancel;
using System.Collections.ObjectModel;
using System.Data;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.DatabaseMerge.MergeStrategy;
using Belridor.DatabaseMerge.DatabaseFile;
using Belridor.DatabaseMerge.MergeStatus;
using Belridor.Gulliver.Infrastructure;
using DatabaseMergeTool.Merge;
using Microsoft.Extensions.Logging;

namespace Belridor.DatabaseMerge.Merge
{
    /// <summary>
    /// This is the wrapper class which invokes the different external steps which could occur in a database merge
    /// process. It initiates all the migration steps and triggers the step execution. This also generates the necessary
    /// messages through the workflow, if any error message is triggered during merge process.
    /// </summary>
    [BelridorLogging]
    public class MergeProcessor
    {
        /// <summary>
        /// Delegate and event used to report the progress of the merge operation
        /// </summary>
        /// <param name="progress">Percent progress</param>
        public delegate void ReportProgressDelegate(double progress);
        /// <summary>
        /// Raised with a percentage of files done, and with 0 after a failed, cancelled or
        /// unrepairable merge.
        /// </summary>
        public event ReportProgressDelegate ProgressEvent;

        #region Instance members
        /// <summary>
        /// The list order is the merge order, and the first file is the base the others are
        /// appended to; its count is also the progress denominator.
        /// </summary>
        readonly List<BelridorDatabaseFile> filesToMerge;
        /// <summary>
        /// Written only at the end of a successful merge, and any file already at this path is
        /// deleted first.
        /// </summary>
        readonly BelridorDatabaseFile resultFile;
        readonly IMergeDbStrategy mergeDbStrategy;
        readonly StatusUpdater statusUpdater;
        /// <summary>
        /// Copied into the strategy before the first merge of each run.
        /// </summary>
        readonly bool preserveRootArea;
        /// <summary>
        /// Locale
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        #endregion

        /// <summary>
        /// Returns a list of versions that are not compatible by current version of the software
        /// </summary>
        public List<BelridorDatabaseFile> IncompatibleVersionFiles { get; set; }

        /// <summary>
        /// C'Tor for MergeProcessor initialization
        /// </summary>
        /// <param name="list">List of database files to be merged</param>
        /// <param name="resultFile">File name of the output file to be generated. It is a new file, the files to be merged will never be modified.</param>
        /// <param name="preserveRootArea">Flag to generate missing area names in the RootArea of the merged project</param>
        public MergeProcessor(List<BelridorDatabaseFile> list, BelridorDatabaseFile resultFile, bool preserveRootArea)
        {
            filesToMerge = list;
            this.resultFile = resultFile;
            this.preserveRootArea = preserveRootArea;
            // The shared cursor is set up here, so constructing another processor replaces the
            // list used by any earlier one.
            MergeHelper.Initialize(list);
            mergeDbStrategy = MergeStrategyFactory.BuildMergeStrategy();
            // StatusUpdater subscribes to the strategy's event in its constructor, so messages
            // raised inside the strategy also land in MergeStatusMessages.
            statusUpdater = new StatusUpdater(mergeDbStrategy);
        }

        

        /// <summary>
        /// This is an instance method which gives the control to start the database merge process
        /// </summary>
        /// <returns>Result of merge operation as an enum <see cref="MergeProcessResult"/></returns>
        public MergeProcessResult StartMerge()
        {
            // Messages from an earlier run on this instance are dropped before new checks post
            // theirs.
            MergeStatusMessages.Clear();
            PrerequisiteChecker preReqChecker = new PrerequisiteChecker(statusUpdater);
            MergeProcessResult ret = MergeProcessResult.NoError;
            try
            {
                ret = preReqChecker.CheckPrereqsForMerge();
                // Only an exact NoCorruption goes on to merging; any flag, alone or combined with
                // others, stops before any file is written.
                if (ret == MergeProcessResult.NoError)
                {
                    ret = this.Merge();
                }
                else if (ret == MergeProcessResult.VersionIncompatibile)
                {
                    // This is an exact comparison, so when IncompatibleVersion comes combined with
                    // other flags the file list is not copied.
                    IncompatibleVersionFiles = preReqChecker.IncompatibleVersionFiles;
                }
            }
            finally
            {
                // Runs after success, failure or an exception from the checks or the merge: it
                // rewinds the cursor and unsubscribes StatusUpdater from the strategy.
                CleanUpMerge();
            }
            
            return ret;
        }

        /// <summary>
        /// Begins the merge process across all database files if prereqs are complete and pass. Returns 
        /// the result of the merge operation.
        /// </summary>
        MergeProcessResult Merge()
        {
            // Counts files taken in so far, base file included; UpdateProgress reports it and
            // returns it plus one.
            int fileProcessed = 1;

            PrintListOfFiles();
            bool isCancelled = false;
            MergeProcessResult retVal;

            // The first two files from the rewound cursor form the first pair. The list needs at
            // least two files, because both are used without a null check.
            BelridorDatabaseFile left = MergeHelper.GetNextFile();
            BelridorDatabaseFile right = MergeHelper.GetNextFile();

            // We are creating a new empty file for the merged project before proceseeing actual merging of files
            // This fix is made as if we crash in the middle of this process, we should not overwrite our destination 
            // project
            BelridorDatabaseFile intermediateFile = new BelridorDatabaseFile(new TempFile(".tmp").FileName);

            // Two entries are posted here; the newer one, which names the base file, appears above
            // the general in-progress message.
            statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.DatabaseMergeProcess_DBMergeIsInProgress));
            statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.DatabaseMergeProcess_MergingInProgressForDBLogMessage,left.FileName));
            // Update the progressbar
            fileProcessed = this.UpdateProgress(fileProcessed);

            // Set this option before every merge operation
            mergeDbStrategy.PreserveRootArea = this.preserveRootArea;
            // The first round writes left plus right into the temporary file. The result is false
            // when the strategy caught an exception.
            Boolean result = mergeDbStrategy.Merge(left.AbsoluteFileName, right.AbsoluteFileName, intermediateFile.AbsoluteFileName);
            

            // The message names the right-hand file, since it is the one being appended.
            this.ProcessMergeStatus(result, right, statusUpdater);
            // Update the progressbar
            fileProcessed = this.UpdateProgress(fileProcessed);

            // Iterating over the remaining files for merge using the previously merged result as the LHS and 
            // the file currently being read as the RHS - this will lead to oldFile gettong appended with new file
            while ((right = MergeHelper.GetNextFile()) != null & result)
            {
                // Cancel is checked before each further merge; a merge already running is not
                // interrupted.
                if (!SafeCanceler.Cancel)
                {
                    // Executing merge routine
                    result = mergeDbStrategy.Merge(intermediateFile.AbsoluteFileName, right.AbsoluteFileName, intermediateFile.AbsoluteFileName);

                    // In later rounds the temporary file is both the left input and the output, so
                    // each file is appended to the running result.
                    this.ProcessMergeStatus(result, right, statusUpdater);

                    // Update the progressbar
                    fileProcessed = this.UpdateProgress(fileProcessed);
                }
                else
                {
                    // Cancelling and failure end in the same cleanup; this flag only tells the
                    // break apart from a normal end of the loop.
                    isCancelled = true;
                    break;
                }
            }

            // A failed merge and a cancelled one both return OperationCanceled, and the result
            // path is left as it was.
            if (isCancelled || !result)
            {
                // If we error out or the user cancels, delete the intermediate merge files - we want to leave cleanly
                DeleteFileIfPresent(intermediateFile.AbsoluteFileName);
                // This resets the progress bar; the incremented return value is not needed.
                this.UpdateProgress(0);
                retVal = MergeProcessResult.TaskAborted;
            }
            else
            {
                // The existing result file is removed first because File.Move without the
                // overwrite flag throws when the destination exists.
                DeleteFileIfPresent(resultFile.AbsoluteFileName);
                //Since intermediate file is not a database till now, move it to the destination folder
                File.Move(intermediateFile.AbsoluteFileName, resultFile.AbsoluteFileName);

                // The success message is posted before the corruption check, so an
                // Error_Corruption result still follows this message.
                statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.DatabaseMergeProcess_MergeProcessIsSuccessful, resultFile.AbsoluteFileName));
                // We'll need to do the following in another method because we want to check for corruptions in the opened file. 
                retVal = CheckMergedFileForCorruption(resultFile.AbsoluteFileName);
            }
            return retVal;
        }
        /// <summary>
        /// Maps the inspection outcome: no corruption gives Success, a repair gives Success and
        /// exports, and a failed repair gives Error_Corruption with progress reset to 0. The
        /// inspection acts on the currently open database; dbFileName is used only in the log.
        /// </summary>
        MergeProcessResult CheckMergedFileForCorruption(string dbFileName)
        {
            MergeProcessResult res = MergeProcessResult.MergeSuccess;
                    
            //Let's check for corruption one more time before closing out the merged file.
            MergeProcessResult corruption = MergeCorruptionHelper.InspectDatabaseForCorruption();
            if (corruption == MergeProcessResult.CorruptionNotRepairable)
            {
                this.UpdateProgress(0);
                //Log and switch to error view
                Log.LogInformation("Corruption issue(s) found in the final merged Database {DbFileName} that could not be repaired.", dbFileName);
                res = MergeProcessResult.MergedFileCorrupt;
            }
            else if (corruption == MergeProcessResult.CorruptionRepaired)
            {
                // After a repair, ExportProject writes the open database to the result path so the
                // repair is kept in the file.
                Log.LogInformation("The merged database {ResultFile} had corruption, but was successfully repaired automatically.", resultFile.AbsoluteFileName);
                //Don't switch to the error view. The error bar will show to indiate that the merged project was repaired.
                res = MergeProcessResult.MergeSuccess;
                //repair was successful -- save the file
                ProjectFileManagerDAO.ProjectFileManager.ExportProject(resultFile.AbsoluteFileName);
            }
            return res;
        }

        /// <summary>
        /// The file passed in is always the right-hand file of the pair that was just merged.
        /// </summary>
        private void ProcessMergeStatus(bool mergeStatus, BelridorDatabaseFile file, StatusUpdater statusUpdater)
        {
            if (mergeStatus)
            {
                statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.DatabaseMergeProcess_DBMergeForFileIsSuccessful, file.FileName));
            }
            else
            {
                statusUpdater.UpdateStatus(languageManager.GetString(I18NStringKey.DatabaseMergeProcess_MergeProcessForFileFailed, file.FileName));
            }
        }

        #region GUI Interaction

        /// <summary>
        /// StatusUpdater owns the list, newest message first; the processor only exposes it for
        /// binding.
        /// </summary>
        public ObservableCollection<StatusMessage> MergeStatusMessages
        {
            get
            {
                return statusUpdater.MergeStatusMessages;
            }
        }
        #endregion GUI Interaction

        /// <summary>
        /// Convenience method for deleting files.
        /// </summary>
        void DeleteFileIfPresent(string filePath)
        {
            // Delete intermediate merge output files if present
            if (File.Exists(filePath))
            {
                // Checking for existence first makes a missing file a no-op.
                FileManager.TryDelete(filePath);
            }
        }

        void CleanUpMerge()
        {
            // Rewinding here lets the next run start again at the first file.
            MergeHelper.Reset();
            statusUpdater.Reset();
        }

        int UpdateProgress(int fileProcessed)
        {
            if (ProgressEvent != null)
            {
                // With 4 files, the calls with 1, 2, 3 and 4 give 25, 50, 75 and 100; the first
                // call comes before any merge and counts the base file. 100 * fileProcessed is
                // worked out in integer arithmetic before it is converted to double.
                ProgressEvent(Convert.ToDouble(100 * fileProcessed) / filesToMerge.Count);
            }
            fileProcessed++;
            return fileProcessed;
        }

        void PrintListOfFiles()
        {
            foreach (BelridorDatabaseFile file in this.filesToMerge)
            {
                // Only the bare file names are logged, one entry per file in merge order.
                Log.LogInformation("{FileName}", file.FileName);
            }
        }

        #region Logging
        private static ILogger<MergeProcessor> Log => BelridorLogging<MergeProcessor>.Log;
        #endregion
    }
}
