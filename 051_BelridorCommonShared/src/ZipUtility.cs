/*
 * Manages a working folder named baseDirectory under TEMP. GetFilesFromZip replaces it with an
 * archive's extracted contents, SaveFile writes single files into it, and GetZipFromFiles packs it
 * into an archive in TEMP and then deletes it, so packing comes last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.IO.Compression;

namespace Belridor.Common.Shared
{
    public class ZipUtility
    {
        public IEnumerable<string> GetFilesFromZip(string filename, string baseDirectory)
        {
            var files = new List<string>();
            using (var readStream = File.OpenRead(filename))
            {
                readStream.Seek(0, SeekOrigin.Begin);
                var extractPath = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), baseDirectory);

                // Clearing any earlier folder first matters because ExtractToDirectory throws when
                // a file it would write already exists.
                if (Directory.Exists(extractPath))
                {
                    Directory.Delete(extractPath, true);
                }

                using (var zip = new ZipArchive(readStream, ZipArchiveMode.Read))
                {
                    zip.ExtractToDirectory(extractPath);
                    // Full paths of all extracted files, nested ones included; the folder stays
                    // for later packing.
                    return Directory.GetFiles(extractPath, "*", SearchOption.AllDirectories);
                }
            }
        }

        /// <summary>
        /// Yields lowercase hex, two characters per byte, so an MD5 digest becomes 32 characters;
        /// byte 10 gives "0a".
        /// </summary>
        private string GetMd5Hash(MD5 md5Hash, string input)
        {
            // Convert the input string to a byte array and compute the hash. 
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes 
            // and create a string.
            var sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data  
            // and format each one as a hexadecimal string. 
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        public void SaveFile(string baseDirectory, string filename, Stream fileStream)
        {
            var directory = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), baseDirectory);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var rootPath = Path.GetFullPath(directory);
            // The trailing separator stops a sibling such as "C:\Temp\job2" from passing the
            // prefix test for root "C:\Temp\job".
            if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                rootPath += Path.DirectorySeparatorChar;
            }

            // GetFullPath resolves ".." segments, and an absolute filename replaces directory in
            // Path.Combine, so both land outside rootPath and are rejected below.
            var combinePath = Path.GetFullPath(Path.Combine(directory, filename));
            if (!combinePath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The file name must refer to a file inside the base directory.", "filename");
            }

            using (var output = File.Create(combinePath))
            {
                fileStream.CopyTo(output);
                output.Flush();
            }
        }

        public string GetZipFromFiles(string baseDirectory, string fileName)
        {
            var extractPath = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), baseDirectory);
            var zipPath = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), fileName);

            // A leftover archive is removed because CreateFromDirectory throws when the
            // destination already exists.
            if(File.Exists(zipPath))
            {
                File.Delete(zipPath);
            }

            ZipFile.CreateFromDirectory(extractPath, zipPath);
            // After this the folder is gone, so calling again without refilling it fails.
            Directory.Delete(extractPath, true);

            return zipPath;
        }
    }
}
