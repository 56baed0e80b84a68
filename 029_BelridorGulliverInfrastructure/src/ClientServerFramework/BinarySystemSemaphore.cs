/*
 * Opens a named semaphore shared between processes, or creates it with one free slot and a maximum
 * of one, so it acts as a cross-process lock.
 */
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    /// <summary>
    /// This provides a system based cross process semaphore implementation which can be used for cross process synchonization.
    /// </summary>
    public class BinarySystemSemaphore
    {
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, Semaphore> processSemaphores = new();

        public static Semaphore GetSemaphore(string semaphoreName)
        {
            // Named semaphores exist on Windows only; elsewhere one semaphore per name serves this process.
            if (!OperatingSystem.IsWindows())
            {
                return processSemaphores.GetOrAdd(semaphoreName, _ => new Semaphore(1, 1));
            }

            Semaphore semaphore = null;

            try
            {
                semaphore = Semaphore.OpenExisting(semaphoreName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                bool createdNew = false;
                // If another process creates the semaphore between OpenExisting and this line, the
                // constructor opens that one instead. createdNew is then false, and the count
                // stays as that process left it.
                semaphore = new Semaphore(1, 1, semaphoreName, out createdNew);
            }

            return semaphore;
        }
    }
}
