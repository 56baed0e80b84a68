/*
 * Outcome of an activity task, with Unknown as the zero default and Warning kept separate from
 * Failed.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum ActivityTaskStatus
    {
        Unknown,
        InProgress,
        Succeeded,
        Failed,
        Cancelled,
        Warning,
        // members named by 047, written here; numbers not in the first commit
        NoStatus = 6
    }
}
