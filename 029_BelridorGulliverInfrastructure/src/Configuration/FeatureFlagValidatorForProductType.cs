/*
 * Answers whether particular features are available by combining the configured product type with
 * feature flags. Every check reads the current configuration and flag state on each call, and
 * nothing is cached.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    public static class FeatureFlagValidatorForProductType
    {
        /// <summary>
        /// Is DALI emergency test supported or not
        /// </summary>
        /// <returns>true if Supported</returns>
        public static bool IsDaliEmergencyTestSupported()
        {
            // Both conditions must hold: product type Quantum and the IsDaliEmergencyTestEnabled
            // flag. On other product types the flag is never read, because && stops early.
            return GulliverConfiguration.Instance.ProductType == ProductType.Quantum && FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.IsDaliEmergencyTestEnabled);
        }

        /// <summary>
        /// Is Diagnose loads feature enabled or not
        /// </summary>
        /// <returns>true if Supported</returns>
        public static bool IsDiagnoseLoadsSupported()
        {
            return FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.DiagnoseLoadController);
        }

        /// <summary>
        /// Is phantom keypad device
        /// </summary>
        /// <returns>true if Supported</returns>
        public static bool IsPhantomKeypadSupported()
        {
            return FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.IsPhantomKeypadAvailable);
        }

        /// <summary>
        /// Is Device Name read only
        /// </summary>
        /// <returns>true if Supported</returns>
        public static bool IsDeviceNameReadOnly()
        {
            // The flag is inverted: enabling AllowDeviceNameEditing makes this return false.
            return !FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.AllowDeviceNameEditing);
        }

        /// <summary>
        /// Is Network Diagnostics supported?
        /// </summary>
        /// <returns>True if supported else false</returns>
        public static bool IsNetworkDiagnosticsSupported()
        {
            // The product type is checked first, and the flag is read only for the types
            // IsQuantumOrMyRoomOrHWQSOrRadioRa3 accepts.
            return GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3() && FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.EnableNetworkDiagnosticsTool);
        }
    }
}
