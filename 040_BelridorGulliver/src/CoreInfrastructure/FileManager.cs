/*
 * Wraps single-file operations with logging and permission repair. TryDelete tries a delete and,
 * on any failure, grants the current Windows user Full Control through
 * SetFullPermissionToCurrentUser before one more attempt; GetOwner supplies the owner name for the
 * log when access is denied. The Copy overloads send IOExceptions through WrapIOException, which
 * turns one specific HResult into a BelridorException and lets every other one rethrow unchanged.
 * GetNextAvailableFileName picks a free name by appending a counter.
 */
using System;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Belridor.Gulliver.CoreInfrastructure
{
    /// <summary>
    /// This class defines managing of file copy operations. This class will encapsulate managing of single file operations.
    /// </summary>
    [BelridorLoggingAttribute]
    public static partial class FileManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        public static void TryDelete(string path)
        {
            // TryDeletePrivate returns false for any exception, not only access errors, so the
            // permission change is tried after every failure; the second attempt's result is
            // ignored and its failures are only logged.
            if (!TryDeletePrivate(path))
            {
                SetFullPermissionToCurrentUser(path);
                TryDeletePrivate(path);
            }
        }

        /// <summary>
        /// Set Full control permissions to Current User.
        /// </summary>
        /// <param name="fileName"></param>
        public static void SetFullPermissionToCurrentUser(string fileName)
        {
            string currentUser = string.Empty;

            try
            {
                using (WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent())
                {
                    currentUser = currentIdentity.Name;
                }
                bool hasFullControlPermission = false;

                FileInfo fileInfo = new FileInfo(fileName);
                FileSecurity fileSecurity = fileInfo.GetAccessControl();
                // Rules are read with explicit and inherited entries as account names so they can
                // be compared with the current identity's name; the comparison is case-sensitive
                // and needs rights equal to exactly FullControl.
                foreach (FileSystemAccessRule fileAccess in fileSecurity.GetAccessRules(true, true, typeof(NTAccount))) 
                {
                    // If current user is present and Permission is Full Control,
                    // no need to set Full control permission
                    if (fileAccess.IdentityReference.Value.Equals(currentUser) 
                        && fileAccess.FileSystemRights == FileSystemRights.FullControl)
                    {
                        hasFullControlPermission = true;
                        break;
                    }
                }

                // Adding an Allow rule and writing the whole security descriptor back is skipped
                // when a matching rule already exists.
                if (!hasFullControlPermission)
                {                
                    // Adding full control permission to security rules for current user
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(
                        currentUser,
                        FileSystemRights.FullControl,
                        AccessControlType.Allow));

                    // Setting new security rules to file
                    fileInfo.SetAccessControl(fileSecurity);
                }

            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                // Every failure is logged and swallowed, with an extra entry naming user, file and
                // a localized message for access-denied errors, so callers cannot tell whether the
                // rule was applied.
                if (ex is UnauthorizedAccessException)
                {
                    var msg = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ErrorCannotOpenFileMessage);
                    Log.LogError(
                        "Error setting Full control permission to user: {CurrentUser} on {FileName} : {ErrorMessage}",
                        currentUser,
                        fileName,
                        msg);
                }
            }
        }

        /// <summary>
        /// Gets the next available file name if file with given "fileName" exists in directory.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="directory"></param>
        /// <returns></returns>
        public static string GetNextAvailableFileName(string fileName, string directory)
        {
            string file = Path.GetFileNameWithoutExtension(fileName);
            string extension = Path.GetExtension(fileName);
            int index = 1;

            // Each counter value goes on the original stem, so with report.txt and report(1).txt
            // present the result is report(2).txt, not report(1)(1).txt; only the name is
            // returned, not the full path.
            while (File.Exists(Path.Combine(directory, fileName)))
            {
                fileName = string.Format("{0}({1}){2}", file, index++, extension);
            }

            return fileName;
        }

        /// <summary>
        /// Wrapper around System IO method.
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        public static void Copy(string sourceFileName, string destFileName)
        {
            try
            {
                File.Copy(sourceFileName, destFileName);
            }
            catch (IOException ioException)
            {
                WrapIOException(ioException);
                // Reached only when WrapIOException returns normally; the bare throw keeps the
                // original stack trace. This overload does not overwrite, so an existing
                // destination raises an IOException.
                throw;
            }
        }

        /// <summary>
        /// Wrapper around System IO method.
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destFileName"></param>
        /// <param name="overwrite"></param>
        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            try
            {
                File.Copy(sourceFileName, destFileName, overwrite);
            }
            catch (IOException ioException)
            {
                WrapIOException(ioException);
                throw;
            }
        }

        /// <summary>
        /// Rethrowing IOException
        /// </summary>
        /// <param name="ioException"></param>
        private static void WrapIOException(IOException ioException)
        {
            // When this HResult matches, the BelridorException leaves the caller's catch block at
            // once, so the caller's throw statement is skipped; any other IOException returns here
            // and the caller rethrows it.
            if (ioException.HResult == -2147024579)
            {
                Log.LogError(ioException);
                throw new BelridorException(I18NStringKey.ErrorFileAlreadyInUse, ioException.HResult, ioException,
                                            ExceptionSeverity.ApplicationFatal);
            }
        }

        /// <summary>
        /// Attempts to delete the specified file, doing nothing on rights error.
        /// Used to clean up file artifacts in the standard location until the
        /// HIM file refactoring is complete. Note that all other exceptions are
        /// still reported.
        /// </summary>
        /// <param name="path">Full path of file to delete.</param>
        /// <returns>Returns true if the file is deleted; otherwise false</returns>
        private static bool TryDeletePrivate(string path)
        {
            bool retVal = false;

            try
            {
                // File.Delete does not throw for a missing file, so a path that is already gone
                // counts as deleted.
                File.Delete(path);
                retVal = true;
            }
            catch (UnauthorizedAccessException e)
            {
                Log.LogError(e, "Exception while deleting file: {Path}, UnauthorizedAccessException", path);
                Log.LogInformation("Current owner of {Path}: {Owner}", path, GetOwner(path));
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }

            return retVal;
        }

        public static string GetOwner(string path)
        {
            try
            {
                var fileInfo = new FileInfo(path);
                var fileSecurity = fileInfo.GetAccessControl();
                var owner = fileSecurity.GetOwner(typeof(NTAccount));

                // Returns the owner's account name, or an empty string when the owner is null or
                // reading the security descriptor fails.
                return owner?.Value ?? string.Empty;
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }

            return string.Empty;
        }
    }

}
