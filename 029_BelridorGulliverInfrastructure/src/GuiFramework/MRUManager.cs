/*
 * Keeps the recent-projects list in two places: an XML file of MRUItem elements under an MRUList
 * root, and a lazily built observable collection served to the menu. Each change reads the file,
 * edits the list, trims it to the configured maximum and writes it back, then applies the same
 * edit to the in-memory collection so the two agree. The file location depends on configuration.
 * It is either a single version-independent file under application data, copied once from My
 * Documents when absent, or a file in the application data directory. Cleanup drops the cached
 * collection so the next access reloads it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    /// <summary>
    /// Manages Most Recently Used Files operations.
    /// </summary>
    [BelridorLogging]
    public static class MRUManager
    {
        /// <summary>
        /// Empty nested class used only as the logger category type, since a static class such as
        /// MRUManager cannot be a type argument.
        /// </summary>
        private class LogT
        {
        }

        /// <summary>
        /// Name of the Most Recently Used Files(MRU) File.
        /// </summary>
        private const string MRUFileName = @"MRU.xml";

        /// <summary>
        /// Root Tag of the MRU XML file.
        /// </summary>
        private const string NODE_ROOT = "MRUList";

        /// <summary>
        /// Item tag in the xml.
        /// </summary>
        private const string NODE_MRU_ITEM = "MRUItem";

        /// <summary>
        /// Subfolder name for the single version-independent MRU file, used under both My Documents
        /// and application data.
        /// </summary>
        private const string MRUFolder = "MRUXMLFile";

        /// <summary>
        /// Recent Files collection
        /// </summary>
        private static ObservableCollection<string> recentFilesCollection;

        private static ILogger<LogT> Log
        {
            get { return BelridorLogging<LogT>.Log; }
        }

        /// <summary>
        /// Recent Project files Collection (MRU)
        /// </summary>
        public static ObservableCollection<string> RecentFilesCollection
        {
            get
            {
                // Built on first access. The migration runs before the read, so a file present
                // only in My Documents is copied first and then loaded.
                if (recentFilesCollection == null)
                {
                    if (GulliverConfiguration.Instance.IsSingleMRUFile)
                    {
                        MoveMRUFromMyDocumentToApplicationData();
                    }
                    recentFilesCollection = new ObservableCollection<string>();
                    // Entries come back already trimmed to MaxMRUItemsCount and without empty
                    // items.
                    List<string> mruList = GetMRUList();
                    if (mruList != null)
                    {
                        foreach (string file in mruList)
                        {
                            recentFilesCollection.Add(file);
                        }
                    }
                }
                return recentFilesCollection;
            }
        }

        /// <summary>
        /// Gets the MRU list.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMRUList()
        {
            return ReadMRUList();
        }

        /// <summary>
        /// Method is called to add new file path to MRU list
        /// </summary>
        /// <param name="path">File Path</param>
        public static void AddMRUItem(string path)
        {
            // The upper-cased path is used only for matching, so paths that differ only in letter
            // case count as the same project. The path itself is stored with its original casing.
            string file = path.ToUpper();
            List<string> mruList = ReadMRUList();
            if (mruList == null)
            {
                mruList = new List<string>();
            }
            // Decrementing tracker after RemoveAt re-checks the index the next element shifted
            // into, so every duplicate goes. For example, [A, a, B] with path A becomes [B] before
            // the insert.
            for (int tracker = 0; tracker < mruList.Count; ++tracker)
            {
                if (mruList[tracker].ToUpper() == file)
                {
                    mruList.RemoveAt(tracker--);
                }
            }
            mruList.Insert(0, path);
            // Trimming after the insert drops the oldest entries at the end. With a limit of 5 and
            // five entries already stored, adding a new path pushes out the fifth.
            VerifyMRUListForMaxAllowedItems(mruList);

            // Repeats the dedupe, insert and trim on the observable collection so the menu updates
            // without a reload. Touching RecentFilesCollection here may first load it from the
            // file.
            for (int tracker = 0; tracker < RecentFilesCollection.Count; ++tracker)
            {
                if (RecentFilesCollection[tracker].ToUpper() == file)
                {
                    RecentFilesCollection.RemoveAt(tracker--);
                }
            }
            RecentFilesCollection.Insert(0, path);
            VerifyMRUListForMaxAllowedItems(RecentFilesCollection);

            WriteMRUList(mruList);
        }

        /// <summary>
        /// Removes the specified file from MRU list.
        /// </summary>
        /// <param name="path">Path of the file</param>
        public static void RemoveMRUItem(string path)
        {
            // Unlike AddMRUItem, matching here is exact and case-sensitive, and only the first
            // occurrence is removed from each list.
            List<string> mruList = ReadMRUList();
            if (mruList != null)
            {
                if (mruList.Contains(path))
                {
                    mruList.Remove(path);
                    // The file is rewritten only when it actually contained the path.
                    WriteMRUList(mruList);
                }
                else
                {
                    Log.LogInformation("Recent Project file(MRU file) doesn't contain the given file path:{FilePath}", path);
                }
                if (RecentFilesCollection.Contains(path))
                {
                    RecentFilesCollection.Remove(path);
                }
            }
        }

        public static void Cleanup()
        {
            // The next RecentFilesCollection access reloads from the file and runs the migration
            // check again.
            recentFilesCollection = null;
        }

        /// <summary>
        /// Gives the  single MRU file path in MyDocuments
        /// </summary>
        /// <returns> path in MyDocuments</returns>
        private static string GetSingleMRUPathInMyDocuments()
        {
            return Path.Combine(Path.Combine(GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments, MRUFolder), MRUFileName);
        }

        /// <summary>
        /// Move all the MRU files from MyDocuments to ApplicationData if the MyDocuments is redirected
        /// </summary>
        private static void MoveMRUFromMyDocumentToApplicationData()
        {
            // Copies only when the application-data file is missing and a My Documents file
            // exists, so an existing application-data list is not replaced here. The My Documents
            // file is left in place.
            string FilePathAtAppData = GetMRUFilePath();
            try
            {
                if (!File.Exists(FilePathAtAppData))
                {
                    string filePath = GetSingleMRUPathInMyDocuments();
                    if (File.Exists(filePath))
                    {
                        string directoryPath = Path.Combine(GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTApplicationData, MRUFolder);
                        if (!Directory.Exists(directoryPath))
                        {
                            Directory.CreateDirectory(directoryPath);
                        }
                        FileManager.Copy(filePath, FilePathAtAppData);
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Denied access is reported as a warning and the list then comes from whatever
                // ReadMRUList finds. Other exceptions are not caught here.
                Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionProcessor.ProcessException(ex, Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionSeverity.Warning);
            }
        }

        /// <summary>
        /// Reads the MRU list as stored in the xml file.
        /// </summary>
        /// <returns></returns>
        private static List<string> ReadMRUList()
        {
            List<string> mruList = new List<string>();
            string mruPath = GetMRUFilePath();
            // A missing file yields an empty list rather than an error.
            if (File.Exists(mruPath))
            {
                try
                {
                    var mruFile = System.Xml.Linq.XDocument.Load(mruPath);
                    foreach (var item in mruFile.Root.Elements(NODE_MRU_ITEM))
                    {
                        if (!string.IsNullOrEmpty((string)item))
                        {
                            mruList.Add((string)item);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A file that cannot be loaded or parsed is reported as a warning, and the
                    // list built so far is returned.
                    ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Warning);
                }
            }
            // Caps the result even when the file holds more entries than the current maximum,
            // keeping the first ones.
            VerifyMRUListForMaxAllowedItems(mruList);
            return mruList;
        }

        /// <summary>
        /// Get the MRU Files to display in Recent Projects
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<string> GetMRUMenuItems()
        {
            return RecentFilesCollection;
        }

        /// <summary>
        /// Writes the MRU list into the xml file.
        /// </summary>
        /// <param name="mruList"></param>
        private static void WriteMRUList(List<string> mruList)
        {
            if (mruList != null)
            {
                // Trims again so the file never holds more than the maximum, whatever list the
                // caller passes.
                VerifyMRUListForMaxAllowedItems(mruList);

                System.Xml.Linq.XDocument doc = new System.Xml.Linq.XDocument();
                doc.Add(new System.Xml.Linq.XElement(NODE_ROOT));
                foreach (string path in mruList)
                {
                    doc.Root.Add(new System.Xml.Linq.XElement(NODE_MRU_ITEM, path));
                }
                string filePath = GetMRUFilePath();
                if(!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    // Creates the folder when it is missing so the first save succeeds. Save
                    // replaces any existing file.
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }
                doc.Save(filePath);
            }
        }

        /// <summary>
        /// Gets the MRU file path.
        /// </summary>
        /// <returns></returns>
        private static string GetMRUFilePath()
        {
            // Chooses the same location that ReadMRUList, WriteMRUList and the migration use, so
            // all three agree on one file.
            if (GulliverConfiguration.Instance.IsSingleMRUFile)
            {
                return Path.Combine(System.IO.Path.Combine(GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTApplicationData, MRUFolder), MRUFileName);
            }
            return System.IO.Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, MRUFileName);
        }

        /// <summary>
        /// Ensures that the list doesnt not exceed the maximum allowwed items.
        /// </summary>
        /// <param name="list"></param>
        private static void VerifyMRUListForMaxAllowedItems(List<string> mruList)
        {
            // Keeps the first MaxMRUItemsCount entries. With a limit of 8 and 11 entries,
            // RemoveRange(8, 3) drops the last three.
            if (mruList.Count > GulliverConfiguration.Instance.MaxMRUItemsCount)
            {
                mruList.RemoveRange(GulliverConfiguration.Instance.MaxMRUItemsCount, mruList.Count - GulliverConfiguration.Instance.MaxMRUItemsCount);
            }
        }

        /// <summary>
        /// VErifies the list for max items
        /// </summary>
        /// <param name="mruList"></param>
        private static void VerifyMRUListForMaxAllowedItems(ObservableCollection<string> mruList)
        {
            // Removes from the end one item at a time because ObservableCollection has no
            // RemoveRange, so each removal raises its own change notification.
            while (mruList.Count > GulliverConfiguration.Instance.MaxMRUItemsCount)
            {
                mruList.RemoveAt(mruList.Count - 1);
            }
        }
    }

}
