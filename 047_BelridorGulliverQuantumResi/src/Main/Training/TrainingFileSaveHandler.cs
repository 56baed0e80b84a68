/*
 * Packs the open project's single processor into a zip file the user picks, after saving any
 * pending project changes. SaveTrainingFile collects the processor system ids and refuses zero or
 * several. It then prompts for a file name and calls CreateTrainingZipFile. Each archive entry is
 * written into a temp file by a callback and then copied in through CreateFileInZip, giving a
 * SQLite file of processor data and the exported project file, both named after the project. Every
 * outcome is reported through the message dialog service; exceptions are logged and shown, never
 * rethrown.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.SQLiteDataWriters;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.ProcessorTransfer;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.QuantumResi.Main.Training;

[BelridorLogging]
internal class TrainingFileSaveHandler(IMessageDialogService messageDialogService, ISaveFileService saveFileService) : ITrainingFileSaveHandler
{
    private IMessageDialogService MessageDialogService { get; } = messageDialogService;
    private ISaveFileService SaveFileService { get; } = saveFileService;
    /// <summary>
    /// The reader is fetched once per handler and feeds the extension methods in
    /// TrainingI18NExtensions.
    /// </summary>
    private IBelridorI18NReader I18NReader { get; } = BelridorI18NReader.GetReader();

    private static ILogger<TrainingFileSaveHandler> Log => BelridorLogging<TrainingFileSaveHandler>.Log;

    public void SaveTrainingFile()
    {
        // Declared outside the try so the catch can log them; fileName stays null until the dialog
        // returns a name.
        string? fileName = null;
        List<uint>? systemIds = null;
        try
        {
            Log.LogDebug("Preparing to save Training File...");

            // If relevant, ensure project is saved so that current state is in the project file
            if (Project.NeedToSaveProject())
            {
                Log.LogDebug("Saving project");
                Project.SaveProject(false, true);
                Log.LogDebug("Project saved");
            }

            Log.LogDebug("Getting system ids...");
            // Materialized into a List so Count can be checked and the same ids handed on to the
            // traverser.
            systemIds = [.. Project.Fetch().AllProcessorSystems.Select(system => system.Id)];
            Log.LogDebug("System ids: [{SystemIds}]", systemIds);

            // Ensure we have at least one processor
            if (systemIds.Count == 0)
            {
                Log.LogError("No system ids found to save");
                MessageDialogService.ShowInformation(I18NReader.TrainingFileSaveNoProcMessage());
                return;
            }

            // Only a single processor can be saved to a Training File (zip)
            if (systemIds.Count > 1)
            {
                Log.LogError("Multiple system ids found: {SystemIds}", systemIds);
                MessageDialogService.ShowInformation(I18NReader.TrainingFileSaveMultiProcMessage(systemIds.Count));
                return;
            }

            var projectName = Project.Instance.Name;
            // A false result covers both a cancelled and a closed dialog, so nothing is written
            // and no message is shown.
            if (!PromptForFilename(projectName, ".BelridorTraining.zip", out fileName))
            {
                Log.LogDebug("Training File save dialog cancelled by user");
                return;
            }

            Log.LogInformation("Saving Training File as {FileName}...", fileName);
            CreateTrainingZipFile(fileName, projectName, systemIds);
            Log.LogInformation("Training File for {SystemIds} saved as {FileName}", systemIds, fileName);

            // Only the file part of the chosen path is shown, for example
            // "Home.BelridorTraining.zip" without its folder.
            MessageDialogService.ShowInformation(I18NReader.TrainingFileSaveSuccessMessage() + ": " + Path.GetFileName(fileName));
        }
        catch (Exception e)
        {
            Log.LogError(e, "Error saving Training File for {SystemIds} as {FileName}", systemIds, fileName);
            // The error text holds the localized message, the file name, and on a second line the
            // exception type name and message.
            MessageDialogService.ShowError($"{I18NReader.TrainingFileSaveErrorMessage()}: {Path.GetFileName(fileName)}\r\n{e.GetType().Name}: {e.Message}");
        }
    }

    private static void CreateTrainingZipFile(string fileName, string projectName, List<uint> systemIds)
    {
        Log.LogDebug("Creating zip {ZipFile}...", fileName);
        // FileMode.Create truncates an existing file, which the dialog's overwrite prompt has
        // already confirmed; the using declarations dispose the archive before the stream, so the
        // archive is finished while the stream is still open.
        using var fileStream = new FileStream(fileName, FileMode.Create);
        using ZipArchive zip = new(fileStream, ZipArchiveMode.Create);
        AddSqliteFileToZip(zip, projectName, systemIds);
        AddProjectFileToZip(zip, projectName);

        Log.LogDebug("Zip entries added");
    }

    private static void AddSqliteFileToZip(ZipArchive zip, string projectName, List<uint> systemIds)
    {
        string entryName = projectName + ".sqlite";
        CreateFileInZip(zip, entryName, (string tempFileName) =>
        {
            Log.LogDebug("Creating traverser");
            TransferStatusObject transferStatusObject = new();
            ProcessorTransferFileTraverser traverser = new(transferStatusObject);

            Log.LogDebug("Traversing into temp file {TempFile}...", tempFileName);
            // Every id writes through a SQLiteProcessorSystemDataFile bound to the same temp file;
            // with one id enforced above, exactly one system lands in it, and
            // CancellationToken.None means the traversal cannot be cancelled.
            traverser.Traverse(systemIds, CancellationToken.None,
                (uint systemId) => new SQLiteProcessorSystemDataFile(systemId, tempFileName));
            Log.LogInformation("Traversal completed for {SystemIds}", systemIds);
        });
    }

    private static void AddProjectFileToZip(ZipArchive zip, string projectName)
    {
        string fileExtension = GulliverConfiguration.Instance.SaveFileExtension;
        // A project named "Home" gives "Home" plus the configured save extension, matching the
        // name of the SQLite entry.
        string entryName = projectName + fileExtension;
        CreateFileInZip(zip, entryName, (string tempFileName) =>
        {
            Log.LogDebug("Exporting project file to {TempFile}...", tempFileName);
            Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO.ProjectFileManager.ExportProject(tempFileName);
            Log.LogDebug("Project file exported to {TempFile}.", tempFileName);
        });
    }

    private static void CreateFileInZip(ZipArchive zip, string fileName, Action<string> createFile)
    {
        // The temp file takes the entry's extension, so writers see the same file type, and the
        // using scope keeps it until the entry is copied.
        using var tempFile = new TempFile(Path.GetExtension(fileName));
        createFile(tempFile.FileName);
        Log.LogDebug("Adding {Entry} to zip from {TempFile}", fileName, tempFile.FileName);
        // Runs only after the callback has finished writing, so the entry holds the complete file.
        zip.CreateEntryFromFile(tempFile.FileName, fileName);
    }

    private bool PromptForFilename(string baseName, string defaultExt, [MaybeNullWhen(false)] out string fileName)
    {
        // These settings are reapplied on every prompt because the service instance is shared and
        // keeps its last values.
        SaveFileService.OverwritePrompt = true;
        SaveFileService.DefaultExt = defaultExt;
        SaveFileService.FileName = baseName;
        SaveFileService.Filter = "Training Files(*.BelridorTraining.zip)|*.BelridorTraining.zip";

        var dialogResult = SaveFileService.ShowDialog(false, defaultExt, true);
        // ShowDialog returns a nullable bool, so both null and false count as a cancel.
        if (dialogResult != true)
        {
            fileName = null;
            return false;
        }

        fileName = SaveFileService.FileName;
        return true;
    }
}
