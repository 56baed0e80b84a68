/*
 * Holds one process-wide cancel flag that one thread sets while the merge loops poll it from
 * another. Every read and write goes through the same lock, so a value written on one thread is
 * seen by later reads on another.
 */
namespace  Belridor.DatabaseMerge.Merge.Cancel
{
    /// <summary>
    /// This class wraps up variables used for canceling the operation, in the worker thread.
    /// The critical section code lock is ensured before memory access.
    /// </summary>
    public static class SafeCanceler
    {
        /// <summary>
        /// The flag stays as set until something assigns false again; the merge and prerequisite
        /// loops only read it.
        /// </summary>
        static bool isCancelRequested = false;
        static readonly object _cancelLock = new object();

        /// <summary>
        /// Gets or sets a value indicating whether Cancel.
        /// </summary>
        /// <value>Returns true or false values indicating cancel status.</value>
        public static bool Cancel
        {
            get
            {
                bool value;
                lock (_cancelLock)
                {
                    value = isCancelRequested;
                }
                return value;
            }
            set
            {
                lock (_cancelLock)
                {
                    isCancelRequested = value;
                }
            }
        }
    }
}
