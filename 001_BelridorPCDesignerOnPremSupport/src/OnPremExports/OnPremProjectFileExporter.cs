/*
 * Exports the project database into a ProjectDB folder under a destination path. It hands the
 * project file manager a target path ending in db. The folder is created first. The result is the
 * manager's own success flag, or false after logging when anything throws.
 */
using System;
using System.IO;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports;

public class OnPremProjectFileExporter : IOnPremProjectFileExporter
{
    IOnPremSupportLogger _logger;
    private const string ProjectDbFolderName = "ProjectDB";

    public OnPremProjectFileExporter(IOnPremSupportLogger logger)
    {
        _logger = logger;
    }

    public bool ExportProjectDB(string folderPath)
    {
        try
        {
            // The ProjectDB folder is ensured here, but the final db segment is left for the
            // project file manager to handle as its destination.
            string destinationPath = Path.Combine(CreateChildDirectory(folderPath), "db");
            bool exportStatus = ProjectFileManagerDAO.ProjectFileManager.ExportProject(destinationPath);
            // The status is logged whether it is true or false, so a false result without an
            // exception is still visible in the log.
            this._logger.Log($"Project Db export| Exported status {exportStatus} to:{destinationPath}");
            return exportStatus;
        }
        catch (Exception ex)
        {
            this._logger.OnException("Project Db export| Error exporting project file", ex);
            return false;
        }
    }

    private string CreateChildDirectory(string baseFolderPath)
    {
        // A null or empty base path throws ArgumentException. ExportProjectDB catches it, logs it
        // and returns false.
        if (string.IsNullOrEmpty(baseFolderPath))
        {
            throw new ArgumentException("Folder path cannot be empty", nameof(baseFolderPath));
        }

        IDirectorySystem directorySystem = OnPremSupportContainer.GetService<IDirectorySystem>();

        // Create the folder if it does not exist
        if (!directorySystem.Exists(baseFolderPath))
        {
            directorySystem.Create(baseFolderPath);
        }

        // The base folder is created before this subfolder, so a destination that does not exist
        // yet can be used.
        string exportFolderPath = Path.Combine(baseFolderPath, ProjectDbFolderName);

        // Create the folder if it does not exist
        if (!directorySystem.Exists(exportFolderPath))
        {
            directorySystem.Create(exportFolderPath);
        }

        return exportFolderPath;
    }
}
