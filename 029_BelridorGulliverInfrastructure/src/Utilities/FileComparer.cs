/*
 * Compares two files by the MD5 hash of their full contents, both as an ordering comparer and as
 * an equality comparer, and opens both files for reading on every call.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class FileComparer : IComparer<FileInfo>, IEqualityComparer<FileInfo>
    {
        // Compare uses the md5 hash of the files to decide whether they are identical
        public int Compare(FileInfo sourceFile, FileInfo targetFile)
        {
            // Calculate hash for each file
            using (var hashCalculator = MD5.Create())
            // Returns 0 for identical content and 1 otherwise, never a negative value; the using
            // blocks close both streams even if hashing throws.
            using (var sourceFileStream = sourceFile.OpenRead())
            using (var targetFileStream = targetFile.OpenRead())
            {
                byte[] sourceHash = hashCalculator.ComputeHash(sourceFileStream);
                byte[] targetHash = hashCalculator.ComputeHash(targetFileStream);

                // Compare hashes from resulting hash codes
                return !sourceHash.SequenceEqual(targetHash) ? 1 : 0;
            }
        }

        // Equals uses the md5 hash of the files to decide whether they are identical
        public bool Equals(FileInfo sourceFile, FileInfo targetFile)
        {
            // Calculate hash for each file
            using (var sourceFileStream = sourceFile.OpenRead())
            using (var targetFileStream = targetFile.OpenRead())
            // Each call creates its own MD5 instance, so calls on different threads share no
            // hashing state.
            using (var hashCalculator = MD5.Create())
            {
                byte[] sourceHash = hashCalculator.ComputeHash(sourceFileStream);
                byte[] targetHash = hashCalculator.ComputeHash(targetFileStream);

                // Compare hashes from resulting hash codes
                bool samecontent = sourceHash.SequenceEqual(targetHash);

                // Close filestreams to release file locks.
                sourceFileStream.Close();
                targetFileStream.Close();

                return samecontent;
            }
        }

        /// <summary>
        /// Hashes name plus length only, without reading either file; two files named a.txt of 120
        /// bytes get the same code, and Equals then settles the match by content.
        /// </summary>
        public int GetHashCode(FileInfo obj) => $"{obj.Name}{obj.Length}".GetHashCode();
    }
}
