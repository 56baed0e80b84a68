/*
 * Adds an extension that is true for any TrimOperations value other than NoTrimOperation.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public static class TrimOperationsExtensionMethod
    {
        public static bool IsTrimOperationInProgress(this TrimOperations trimOperations)
        {
            return (trimOperations != TrimOperations.NoTrimOperation);
        }
    }
}
