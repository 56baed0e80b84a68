/*
 * Serves the runtime floor plan images, a zip file in the common application data folder. Earlier
 * versions are kept by moving the existing zip into a timestamped archive folder before each
 * upload and on removal. The static constructor creates the singleton eagerly, so Instance never
 * returns null.
 */
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using System.IO;
using Belridor.Gulliver.Infrastructure.Configuration;
using System;

namespace Belridor.Gulliver.RuntimeServer
{
    public class FloorplanFileServer : RuntimeFileServer
    {
        private static FloorplanFileServer instance;
        /// <summary>
        /// This path has no trailing separator, so archive paths are joined with Path.Combine.
        /// </summary>
        private static string archiveFolder=Path.Combine(GulliverConfiguration.Instance.CommonFolderPathWRTCommonApplicationData,"BelridorFloorPlanArchive");
        private static string filePath= Path.Combine(GulliverConfiguration.Instance.CommonFolderPathWRTCommonApplicationData, "FloorplanImages.zip"); 
        /// <summary>
        /// Default constructor - private
        /// </summary>
        private FloorplanFileServer() : base(filePath, FileType.FloorplanImages) { }

        /// <summary>
        /// Runs once, before any static member is used, so the instance exists before Instance is
        /// first read.
        /// </summary>
        static FloorplanFileServer()
        {
            // Creating singleton instance
            instance = new FloorplanFileServer();
        }

        /// <summary>
        /// Gets the singleton instance
        /// </summary>
        public static FloorplanFileServer Instance
        {
            get
            {
                return instance;
            }
        }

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
        /// This method should archive the floorplan images file before writing to the file
        /// </summary>
        /// <returns></returns>
        protected override bool BeforePutFile(FileStream stream, Belridor.Gulliver.Infrastructure.ClientServerFramework.IMonitorObserver client)
        {
            ArchiveFloorPlanFile();
            return true;
        }

        protected override bool RemoveFile()
        {
            if (File.Exists(filePath))
            {
                ArchiveFloorPlanFile();
                File.Delete(filePath);
                return true;
            }

            // Returns false when there was no file to remove.
            return false;
        }

        public override bool IsFilePublished()
        {
            return File.Exists(filePath);
        }

        private void ArchiveFloorPlanFile()
        {
            // Archiving existing floorplan file if exists
            if (File.Exists(filePath))
            {
                // Create the archive directory if it is not present
                DateTime dateTimeNow = DateTime.Now;

                // The name is a zero-padded fourteen-digit local timestamp followed by
                // FloorplanImages.zip, so archive names sort in time order.
                string fileToArchiveName = String.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day,
                        dateTimeNow.Hour, dateTimeNow.Minute, dateTimeNow.Second) + "FloorplanImages.zip";

                if (!Directory.Exists(archiveFolder))
                {
                    Directory.CreateDirectory(archiveFolder);
                }

                string archiveFilePath = Path.Combine(archiveFolder,fileToArchiveName);
                // Moving rather than copying leaves nothing at the main path, so IsFilePublished
                // reports false until a new file is put. A second archive within the same second
                // makes File.Move throw.
                File.Move(filePath, archiveFilePath);
            }
        }
    }
}
