/*
 * Holds a string-format extension used to fill URL templates and a helper that hashes a file's
 * bytes with MD5.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    public static partial class UtilityFuntions
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Wraps string.Format, so a template with more placeholders than supplied arguments throws
        /// FormatException.
        /// </summary>
        public static string Format(this string value, params object[] args)
        {
            return string.Format(value, args);
        }

        /// <summary>
        /// Returns uppercase hex byte pairs joined by hyphens, 47 characters for the 16-byte
        /// digest. A null, empty or missing path, or any read error, gives an empty string, and
        /// errors are logged instead of thrown.
        /// </summary>
        public static string GetMD5HashFromFile(string path)
        {
            string md5Hash = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    using var md5 = MD5.Create();
                    md5Hash = BitConverter.ToString(md5.ComputeHash(stream));
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while getting MD5Hash for the File {FilePath}", path);
            }

            return md5Hash;
        }
    }
}
