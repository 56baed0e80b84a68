/*
 * Keeps a project file from being open in two running instances at once by holding a named system
 * mutex built from the file path. CanAccessFile probes first: it scans other processes' window
 * titles, then briefly takes and drops the mutex. OnProjectOpen, OnProjectSave and
 * OnProjectConverted move the held mutex to the given path, and OnProjectClose or
 * OnApplicationClose drop it. At most one mutex is held, in the mutex field. Acquire and release
 * both go through RunOnUIThread, which must be set first; while it is null nothing is locked and
 * CanAccessFile and ReleaseLock return false.
 */
namespace Belridor.Gulliver.Infrastructure
{
    using Belridor.Gulliver.CoreInfrastructure;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// This is a project file access manager, which can check status of active project and return the request response
    /// </summary>      
    public class ProjectFileAccessProvider : Singleton<ProjectFileAccessProvider>
    {
        /// <summary>
        /// Mutex handler to synchronize control access among the multiple applications
        /// </summary>
        Mutex mutex = null;

        /// <summary>
        /// Delegate: used to execute code on UI application main thread
        /// </summary>
        public Action<Action> RunOnUIThread { private get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        private ProjectFileAccessProvider()
        {
        }

        /// <summary>
        /// Check whether file is being used by other process or not
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns>True if file has right to access, otherwise returns false</returns>
        public bool CanAccessFile(string filePath)
        {
            Process currentProcess = Process.GetCurrentProcess();
            // Another process has the file open if its main window title contains the path and the
            // title's extension, with any '*' removed, equals the file's extension. Example: for
            // C:\P\a.xyz, a title ending in C:\P\a.xyz* gives .xyz*, then .xyz, which is a match.
            if (Process.GetProcesses().Any(p => p != currentProcess && p.MainWindowTitle.Contains(filePath) && Path.GetExtension(filePath) == Path.GetExtension(p.MainWindowTitle).Replace("*", string.Empty)))
            {
                return false;
            }

            // Also catches holders whose window title does not show the path: if any process holds
            // this path's mutex, the 1 ms wait fails.
            Mutex heldMutex = mutex;
            bool isLockFileAcquired = GetLock(filePath);
            if (!isLockFileAcquired)
            {
                mutex = heldMutex;
                return false;
            }

            // The probe only tests availability and drops the mutex it just took, so the caller
            // still has to call OnProjectOpen to hold it.
            ReleaseLock();
            mutex = heldMutex;

            return true;
        }

        /// <summary>
        /// Protect file path when file gets opened
        /// </summary>
        /// <param name="filePath">File path</param>
        public void OnProjectOpen(string filePath)
        {
            LockFileInternal(filePath);
        }

        /// <summary>
        /// Protect file path when file gets saved
        /// </summary>
        /// <param name="filePath">File path</param>
        public void OnProjectSave(string filePath)
        {
            LockFileInternal(filePath);
        }

        /// <summary>
        /// Protect file path when file gets converted
        /// </summary>
        /// <param name="filePath">File path</param>
        public void OnProjectConverted(string filePath)
        {
            LockFileInternal(filePath);
        }

        /// <summary>
        /// Release file path when file gets closed
        /// </summary>
        public void OnProjectClose()
        {
            ReleaseLock();
        }

        /// <summary>
        /// Release file path when application gets closed
        /// </summary>
        public void OnApplicationClose()
        {
            ReleaseLock();
        }

        /// <summary>
        /// Release old file path and acquire new one onto new project file
        /// </summary>
        /// <param name="filePath">New file path</param>
        private void LockFileInternal(string filePath)
        {
            // Dropping the previous file's mutex first keeps at most one held. The result of
            // GetLock is ignored, so if it fails no file is locked afterwards.
            ReleaseLock();
            GetLock(filePath);
        }

        /// <summary>
        /// Create a lock file for project file and acquire it
        /// </summary>
        /// <param name="filePath">File path</param>
        private bool GetLock(string filePath)
        {
            // The field is set before the wait so that a later ReleaseLock targets this file's
            // mutex.
            mutex = GetMutexForFile(filePath);
            bool isLockFileAcquired = AcquireWaitHandle(mutex);
            if (!isLockFileAcquired)
            {
                // Clearing the field on failure stops ReleaseLock from calling ReleaseMutex on a
                // mutex this thread does not own, which throws.
                mutex.Close();
                mutex = null;
            }

            return isLockFileAcquired;
        }

        /// <summary>
        /// Release mutex handler to make accessable other processes
        /// </summary>
        public bool ReleaseLock()
        {
            bool lockReleased = false;
            if (RunOnUIThread != null)
            {
                // Release runs through the same delegate as acquire because a mutex can only be
                // released by the thread that owns it.
                RunOnUIThread.Invoke(() =>
                {
                    if (mutex != null)
                    {
                        mutex.ReleaseMutex();
                        mutex.Close();
                        mutex = null;

                        lockReleased = true;
                    }
                });
            }

            // False when nothing was held or RunOnUIThread is unset. The flag is only meaningful
            // if RunOnUIThread runs the action before it returns.
            return lockReleased;
        }

        /// <summary>
        /// Create mutex instance for project file
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns>Mutex object</returns>
        private Mutex GetMutexForFile(string filePath)
        {
            // A backslash in a mutex name is read as a namespace prefix separator, so backslashes
            // become forward slashes; C:\P\a.xyz becomes C:/P/a.xyz. Names are matched exactly as
            // written, so two spellings of one path get different mutexes.
            string mutexName = filePath.Replace('\\', '/');
            // With initiallyOwned false, opening or creating the named mutex does not take it;
            // only the wait does.
            return new Mutex(false, mutexName);
        }

        /// <summary>
        /// Acquire mutex object
        /// </summary>
        /// <param name="mutex">Mutex object</param>
        /// <returns>True if handle gets acquired successfully, otherwise returns false</returns>
        private bool AcquireWaitHandle(Mutex mutex)
        {
            bool handleAcquired = false;
            if (RunOnUIThread != null)
            {
                RunOnUIThread.Invoke(() =>
                {
                    try
                    {
                        // A 1 ms wait makes a mutex held elsewhere fail almost at once instead of
                        // blocking the UI thread.
                        handleAcquired = mutex.WaitOne(1);
                    }
                    catch (AbandonedMutexException)
                    {
                        //aquire lock again: as someone aquired it but discontinued without releasig it
                        handleAcquired = true;
                    }
                });
            }

            // False if RunOnUIThread is unset. An abandoned mutex counts as acquired because the
            // wait gives ownership to this thread even though it throws.
            return handleAcquired;
        }
    }
}
