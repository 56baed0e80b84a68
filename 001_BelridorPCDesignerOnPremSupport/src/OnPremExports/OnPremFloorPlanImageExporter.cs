/*
 * Copies the whole configured image directory into an Images folder under a destination path,
 * creating the destination first when needed. The outcome is reported as a boolean instead of an
 * exception. False means the source directory is missing or some step threw, and the cause is
 * logged. True is returned after the copy completes.
 */
using System;
using System.IO;
using System.Linq;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public class OnPremFloorPlanImageExporter : IOnPremFloorPlanImageExporter
    {
        IOnPremSupportLogger _logger;
        /// <summary>
        /// Initializes a new instance of the <see cref="OnPremFloorPlanImageExporter"/> class.
        /// </summary>
        /// <param name="logger">Logger instance.</param>
        public OnPremFloorPlanImageExporter(IOnPremSupportLogger logger)
        {
            this._logger = logger;
        }

        public bool ExportOnPremFloorPlanImage(string folderPath)
        {
            try
            {
                IDirectorySystem directorySystem = OnPremSupportContainer.GetService<IDirectorySystem>();

                // A missing source is treated as failure before anything is created at the
                // destination.
                if (!directorySystem.Exists(GulliverConfiguration.Instance.ImageDirectory))
                {
                    this._logger.Log($"Floor plan images export| Source image directory does not exist: {GulliverConfiguration.Instance.ImageDirectory}");
                    return false;
                }

                // The root folder is created here so that the Images folder can be made beneath
                // it.
                if (!directorySystem.Exists(folderPath))
                {
                    directorySystem.Create(folderPath);
                    this._logger.Log($"Floor plan images export| Created Destination Root Folder: {folderPath}");
                }

                var destinationImagesPath = Path.Combine(folderPath,"Images");
                directorySystem.Create(destinationImagesPath);
                // Copies everything in the configured image directory, not only the images that
                // belong to sheets of this project.
                directorySystem.CopyDirectory(GulliverConfiguration.Instance.ImageDirectory, destinationImagesPath, true);
                this._logger.Log($"Floor plan images export| Successfully exported all images from {GulliverConfiguration.Instance.ImageDirectory} to {destinationImagesPath}");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception ends here and becomes false, including a failure to resolve
                // IDirectorySystem from the container.
                this._logger.OnException($"Floor plan images export| Failed to export floor plan images to {folderPath}", ex);
                return false;
            }
        }
    }
}
