/*
 * Zips and unzips with System.IO.Compression. It offers whole-directory and single-file variants,
 * some of which report progress through ZipProgressEventArgs callbacks. Every public zip and unzip
 * method turns any failure into a ZipException that keeps the original as its inner exception. The
 * per-entry extraction path checks each destination with EnsureInsideDirectory before writing, so
 * an entry that resolves outside the target directory aborts the run. CleanDirectory and the
 * delete helper only log their failures and never throw.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic.FileIO;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure
{
    [BelridorLogging]
    public class ZipUnzipService : IZipService
    {
        public void UnZip(string zipFilePath, string targetDirectory)
        {
            try
            {
                // Extracts without overwriting, so an entry whose file already exists in the
                // target makes this throw, and the error is rethrown as ZipException.
                ZipFile.ExtractToDirectory(zipFilePath, targetDirectory);
            }
            catch (Exception e)
            {
                throw new ZipException(e.Message, e);
            }
        }


        public void UnZipWithProgressBar(string zipFilePath, string targetDirectory, Action<ZipProgressEventArgs> progressCallback)
        {
            try
            {
                using (FileStream fileStream = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read))
                using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
                {
                    // Directory entries are counted too, so progress is per entry, not per file;
                    // three files and one folder entry report 1/4 through 4/4.
                    var totalFiles = archive.Entries.Count;
                    var filesExtracted = 0;

                    foreach (var entry in archive.Entries)
                    {
                        var relativePath = Path.GetDirectoryName(entry.FullName);
                        // An entry like a.txt has no directory part and is written straight into
                        // the target; an entry like docs/a.txt goes through the subdirectory path,
                        // which also creates the folder.
                        if (string.IsNullOrEmpty(relativePath))
                        {
                            // Entry is at the root of the archive
                            var entryDestinationPath = Path.Combine(targetDirectory, entry.Name);
                            // Root entries are checked against the target before writing, just as
                            // subdirectory entries are.
                            EnsureInsideDirectory(targetDirectory, entryDestinationPath, entry.FullName);
                            ExtractZipEntry(entry, entryDestinationPath);
                        }
                        else
                        {
                            // Entry is within a subdirectory
                            ExtractZipEntryWithDirectory(entry, targetDirectory, relativePath);
                        }

                        filesExtracted++;
                        // The name reported is the entry's file name only, which is empty for
                        // directory entries.
                        progressCallback?.Invoke(new ZipProgressEventArgs(entry.Name, filesExtracted, totalFiles));
                    }
                }
            }
            catch (Exception e)
            {
                throw new ZipException(e.Message, e);
            }
        }

        public void ExtractFirstFileEntry(string zipFilePath, string extractionPath)
        {
            try
            {
                // The old file is removed first, so if the archive holds no file entry, the method
                // ends with no file at extractionPath.
                if (File.Exists(extractionPath))
                {
                    File.Delete(extractionPath);
                }

                using (FileStream fileStream = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read))
                using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
                {
                    // Takes the first entry whose name does not end in a separator, that is the
                    // first file in archive order.
                    var fileEntry = archive.Entries.FirstOrDefault(IsFile);
                    if (fileEntry != null)
                    {
                        ExtractZipEntry(fileEntry, extractionPath);
                    }
                }
            }
            catch (Exception e)
            {
                throw new ZipException(e.Message, e);
            }
        }

        public void Zip(string filePath, string targetZipFile, bool overwriteExistingFile = false, string logPrefix = null)
        {
            try
            {
                // The delete only logs its errors; if the old file survives, CreateFromDirectory
                // throws because the target exists, and that becomes a ZipException.
                if (overwriteExistingFile)
                {
                    DeleteExistingFile(targetZipFile, logPrefix);
                }
                ZipFile.CreateFromDirectory(filePath, targetZipFile);
            }
            catch (Exception e)
            {
                throw new ZipException(e.Message, e);
            }
        }

        public void ZipWithProgressBar(string filePath, string targetZipFile, Action<ZipProgressEventArgs> progressCallback)
        {
            try
            {
                // All files under the source are gathered first so the total is known before the
                // first callback; empty directories get no entry.
                string[] files = Directory.GetFiles(filePath, "*", System.IO.SearchOption.AllDirectories);
                var totalFiles = files.Length;
                var filesZipped = 0;

                using (FileStream zipToCreate = new FileStream(targetZipFile, FileMode.Create))
                using (var archive = new ZipArchive(zipToCreate, ZipArchiveMode.Create))
                {
                    foreach (var file in files)
                    {
                        // Entry names are relative to the source root; for source C:\src the file
                        // C:\src\a\b.txt becomes entry a\b.txt.
                        var entryPath = Path.GetRelativePath(filePath, file);
                        var entry = archive.CreateEntry(entryPath, CompressionLevel.Optimal);
                        using (var entryStream = entry.Open())
                        using (var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                        {
                            fileStream.CopyTo(entryStream);
                        }


                        filesZipped++;
                        // Reports the full source path of the file just added, with the count of
                        // files done so far.
                        progressCallback?.Invoke(new ZipProgressEventArgs(file, filesZipped, totalFiles));

                    }
                }
            }
            catch (Exception e)
            {
                throw new ZipException(e.Message, e);
            }
        }

        public void ZipSingleFile(string filePath, string targetZipFile, Action<ZipProgressEventArgs> progressCallback)
        {
            // Read before the try block, so a missing source file throws FileNotFoundException
            // rather than ZipException.
            long fileSize = new FileInfo(filePath).Length;
            byte[] buffer = new byte[8192];

            long totalBytesRead = 0;

            try
            {
                using (FileStream zipToCreate = new FileStream(targetZipFile, FileMode.Create))
                using (var archive = new ZipArchive(zipToCreate, ZipArchiveMode.Create))
                {
                    // The entry is named after the file name alone, so the archive holds no folder
                    // structure.
                    using (Stream entryStream = archive.CreateEntry(Path.GetFileName(filePath)).Open())
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        int bytesRead;

                        while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            entryStream.Write(buffer, 0, bytesRead);
                            totalBytesRead += bytesRead;

                            // Called after every 8192-byte chunk; a 20000-byte file reports 8192,
                            // 16384 and then 20000 of 20000. An empty file produces no callback.
                            progressCallback?.Invoke(new ZipProgressEventArgs(Path.GetFileName(filePath), totalBytesRead, fileSize));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new ZipException(e.Message, e);
            }
        }

        public bool IsZipValid(string path)
        {
            try
            {
                // Opening the archive and reading its entry list is the whole test.
                using var ignored = ZipFile.OpenRead(path);
                var ignored1 = ignored.Entries;
                return true;
            }
            catch (InvalidDataException)
            {
                // Only InvalidDataException means invalid; other errors, such as a missing file,
                // still propagate to the caller.
                return false;
            }
        }

        public void CleanDirectory(string path, string logMessagePrefix)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    // Recursive delete; failures, for example a file held open, are logged, not
                    // thrown.
                    Directory.Delete(path, true);
                    Log.LogInformation("{LogMessagePrefix} | Directory cleaned successfully from {Path}", logMessagePrefix, path);
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "{LogMessagePrefix} | Unable to clean directory at path: {Path}", logMessagePrefix, path);
            }
        }

        private static bool IsDirectory(ZipArchiveEntry zipArchiveEntry)
        {
            // An entry counts as a directory when its full name ends with either separator
            // character, so both a/ and a\ qualify.
            return zipArchiveEntry.FullName.Length > 0 
                   && (zipArchiveEntry.FullName.EndsWith(Path.DirectorySeparatorChar) || zipArchiveEntry.FullName.EndsWith(Path.AltDirectorySeparatorChar));
        }

        private static bool IsFile(ZipArchiveEntry zipArchiveEntry)
        {
            return !IsDirectory(zipArchiveEntry);
        }

        private static void DeleteExistingFile(string filePath, string logPrefix)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    Log.LogInformation("{LogPrefix} | File {FilePath} exists already. Deleting it.", logPrefix, filePath);
                    // Sends the file to the recycle bin, with only error dialogs shown, instead of
                    // deleting it permanently.
                    // Elsewhere than on Windows there is no recycle bin: the file is deleted.
                    if (OperatingSystem.IsWindows()) FileSystem.DeleteFile(filePath, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin); else File.Delete(filePath);
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "{LogPrefix} | An error occurred while deleting file: {FilePath}", logPrefix, filePath);
            }
        }

        private void ExtractZipEntry(ZipArchiveEntry entry, string targetPath)
        {
            using (var entryStream = entry.Open ())
            using (var fileStream = new FileStream(targetPath, FileMode.Create))
            {
                entryStream.CopyTo(fileStream);
            }
        }

        private void ExtractZipEntryWithDirectory(ZipArchiveEntry entry, string targetDirectory, string relativePath)
        {
            var targetEntryDirectoryPath = Path.Combine(targetDirectory, relativePath);
            EnsureInsideDirectory(targetDirectory, targetEntryDirectoryPath, entry.FullName);
            // Created even for directory entries, so empty folders in the archive are reproduced
            // before the early return.
            Directory.CreateDirectory(targetEntryDirectoryPath);

            if (IsDirectory(entry))
            {
                return;
            }

            var targetFilePath = Path.Combine(targetEntryDirectoryPath, entry.Name);
            // The file path is checked separately from its folder because the entry name is
            // appended after the folder check.
            EnsureInsideDirectory(targetDirectory, targetFilePath, entry.FullName);
            ExtractZipEntry(entry, targetFilePath);
        }

        private static void EnsureInsideDirectory(string targetDirectory, string path, string entryName)
        {
            // An empty target means the current directory, and relative paths are then combined
            // onto it before comparison.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(targetDirectory) ? "." : targetDirectory);
            var fullPath = Path.GetFullPath(string.IsNullOrEmpty(targetDirectory) ? Path.Combine(basePath, path) : path);
            // The trailing separator stops a sibling folder from matching: base C:\out must not
            // accept C:\out2\x.txt, only C:\out\... or C:\out itself.
            var basePrefix = Path.EndsInDirectorySeparator(basePath) ? basePath : basePath + Path.DirectorySeparatorChar;
            // The comparison ignores case; any path that resolves elsewhere, such as
            // target\..\x.txt, throws IOException.
            if (!string.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase)
                && !fullPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException($"Entry '{entryName}' is outside of the target directory.");
            }
        }

        private static ILogger<ZipUnzipService> Log => BelridorLogging<ZipUnzipService>.Log;
    }
}
