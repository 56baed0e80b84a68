/*
 * Serves the single runtime floor plan builder file kept in the application data directory. Any
 * existing copy is moved into a timestamped archive before an upload overwrites it and before the
 * file is removed. The class is a lazily created singleton, and the base RuntimeFileServer drives
 * the put, get and remove steps through the hooks overridden here.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using System;
using System.IO;

namespace Belridor.Gulliver.RuntimeServer
{
    public class FloorplanBuilderFileServer : RuntimeFileServer
    {
        private static FloorplanBuilderFileServer instance;
        private static object instanceLocker = new object();
        /// <summary>
        /// The trailing separator is needed because ArchiveFloorPlanBuilderFile builds archive
        /// paths by plain string concatenation.
        /// </summary>
        private static string archiveFolder = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, "BelridorFloorPlanBuilderFileArchive") + Path.DirectorySeparatorChar;
        private static string filePath = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, "RuntimeFloorplanBuilder.fpb");

        /// <summary>
        /// Default constructor - private
        /// </summary>
        private FloorplanBuilderFileServer() : base(filePath, FileType.FloorplanBuilder) { }

        /// <summary>
        /// Gets the singleton instance
        /// </summary>
        public static FloorplanBuilderFileServer Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so callers that arrive
                // first at the same time still share one instance.
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        instance = new FloorplanBuilderFileServer();
                    }

                    return instance;
                }
            }
        }

        #region Specific implementation for RuntimeFloorplanFileServer

        /// <summary>
        /// Gets the archive folder
        /// </summary>
        protected override string ArchiveFolder
        {
            get
            {
                return archiveFolder;
            }
        }

        /// <summary>
        /// This method should archive the RuntimeFloorplanBuilder file before writing to the file
        /// </summary>
        /// <returns></returns>
        protected override bool BeforePutFile(FileStream stream, Belridor.Gulliver.Infrastructure.ClientServerFramework.IMonitorObserver client)
        {
            // Moves the current file aside before the upload overwrites it, and always returns
            // true once archiving completes.
            ArchiveFloorPlanBuilderFile();
            return true;
        }

        /// <summary>
        /// This hook and the two get hooks below add nothing and pass straight to the base class.
        /// </summary>
        protected override FilePublishResult AfterPutFile(FileStream stream)
        {
            return base.AfterPutFile(stream);
        }

        protected override bool BeforeGetFile()
        {
            return base.BeforeGetFile();
        }

        protected override bool AfterGetFile()
        {
            return base.AfterGetFile();
        }

        protected override bool RemoveFile()
        {
            if (File.Exists(filePath))
            {
                ArchiveFloorPlanBuilderFile();
                File.Delete(filePath);
                return true;
            }

            // Returns false when there was no file to remove.
            return false;
        }

        public override bool IsFilePublished()
        {
            // A file counts as published only if it exists on disk.
            return File.Exists(filePath);
        }
        #endregion


        private void ArchiveFloorPlanBuilderFile()
        {
            // Archiving existing FloorPlanBuilder file if exists
            if (File.Exists(filePath))
            {
                // Create the archive directory if it is not present
                DateTime dateTimeNow = DateTime.Now;

                // The archive name starts with a fourteen-digit local timestamp: four digits of
                // year, then two digits each for month, day, hour, minute and second. The original
                // file name follows it.
                string fileToArchiveName=String.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day,
                    dateTimeNow.Hour, dateTimeNow.Minute, dateTimeNow.Second) + "RuntimeFloorplanBuilder.fpb";
                if (!Directory.Exists(archiveFolder))
                {
                    Directory.CreateDirectory(archiveFolder);
                }

                string archiveFilePath = archiveFolder + fileToArchiveName;
                // File.Move throws if a file with that name already exists, which happens when two
                // archives are made within the same second.
                File.Move(filePath, archiveFilePath);
            }
        }
    }
}
