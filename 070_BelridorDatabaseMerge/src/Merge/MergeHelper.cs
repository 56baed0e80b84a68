/*
 * Keeps a process-wide cursor over the files chosen for merging, so the prerequisite pass and the
 * merge pass can walk the same list one file at a time. Initialize stores the list, each
 * GetNextFile hands out the next file and advances the cursor, and Reset rewinds it. Because this
 * state is static and shared, each pass must be followed by Reset before the next pass starts.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.DatabaseMerge.DatabaseFile;

namespace Belridor.DatabaseMerge.Merge
{
    internal static class MergeHelper
    {
        /// <summary>
        /// Static, so there is one list per process; Initialize replaces it but leaves currentIndex
        /// alone, and only Reset rewinds.
        /// </summary>
        static List<BelridorDatabaseFile> files;
        /// <summary>
        /// The count is taken at Initialize, so files added to the list afterwards are never handed
        /// out.
        /// </summary>
        static int numberOfFiles;
        static int currentIndex;

        public static void Initialize(List<BelridorDatabaseFile> dbFiles)
        {
            files = dbFiles;
            numberOfFiles = files.Count;
        }

        /// <summary>
        /// Returns the next unmerged database file to be merged in the process. Each call to 
        /// this method is required to return a new database file for further processing.
        /// </summary>
        public static BelridorDatabaseFile GetNextFile()
        {
            BelridorDatabaseFile retFile=null;

            // Once past the end this returns null, which is what ends the callers' while loops.
            if (currentIndex < numberOfFiles)
            {
                retFile = files.ElementAt(currentIndex);
                currentIndex++;
            }
            else
            {
                retFile = null;
            }

            return retFile;
        }

        /// <summary>
        /// Returns the helper back to the initialized state. Clean up when the MergeHelper's task is complete.
        /// </summary>
        public static void Reset()
        {
            // Only the cursor is rewound; the list stays in place for the next pass.
            currentIndex = 0;
        }

        /// <summary>
        /// Returns a value indicating whether the current file is the first file from the list of files
        /// that have been selected for merge process.
        /// </summary>
        /// <returns>A value indicating whether the current file is the first file from the list of files
        /// that have been selected for merge process.</returns>
        internal static bool IsFirstFile()
        {
            // The cursor has already moved past the file just returned, so it is 1 right after the
            // first GetNextFile (true) and 2 after the second (false).
            return currentIndex == 1;
        }
    }
}
