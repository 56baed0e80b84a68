/*
 * Declares the contract for zip work: extracting every entry or only the first, compressing a file
 * path into an archive, checking whether an archive is valid, and clearing a directory. The
 * progress variants report through a callback that receives ZipProgressEventArgs.
 */
using System;

namespace Belridor.Gulliver.Infrastructure
{
    public interface IZipService
    {
        void UnZip(string zipFilePath, string targetDirectory);
        void UnZipWithProgressBar(string zipFilePath, string targetDirectory, Action<ZipProgressEventArgs> progressCallback);
        void ExtractFirstFileEntry(string zipFilePath, string extractionPath);
        void Zip(string filePath, string targetZipFile, bool overwriteExistingFile = false, string logPrefix = null);
        void ZipWithProgressBar(string filePath, string targetZipFile, Action<ZipProgressEventArgs> progressCallback);
        void ZipSingleFile(string filePath, string targetZipFile, Action<ZipProgressEventArgs> progressCallback);
        bool IsZipValid(string path);
        void CleanDirectory(string path, string logMessagePrefix);
    }
}
