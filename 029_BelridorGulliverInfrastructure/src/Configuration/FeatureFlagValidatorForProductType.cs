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
            // Both conditions must hold: product type Quantum and the DALI_EMERGENCY_TEST_ENABLE
            // flag. On other product types the flag is never read, because && stops early.
            return GulliverConfiguration.Instance.ProductType == ProductType.Quantum && FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.DALI_EMERGENCY_TEST_ENABLE);
        }

        /// <summary>
        /// Is Diagnose loads feature enabled or not
        /// </summary>
        /// <returns>true if Supported</returns>
        public static bool IsDiagnoseLoadsSupported()
        {
            return FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.DALI_DIAGNOSE);
        }

        /// <summary>
        /// Is phantom keypad device
        /// </summary>
        /// <returns>true if Supported</returns>
        public static bool IsPhantomKeypadSupported()
        {
            return FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.PHANTOM_KEYPADS);
        }

        /// <summary>
        /// Is Device Name read only
        /// </summary>
        /// <returns>true if Supported</returns>
        public static bool IsDeviceNameReadOnly()
        {
            // The flag is inverted: enabling DEVICE_NAME_EDITABLE makes this return false.
            return !FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.DEVICE_NAME_EDITABLE);
        }

        /// <summary>
        /// Is Network Diagnostics supported?
        /// </summary>
        /// <returns>True if supported else false</returns>
        public static bool IsNetworkDiagnosticsSupported()
        {
            // The product type is checked first, and the flag is read only for the types
            // IsQuantumOrMyRoomOrHWQSOrRadioRa3 accepts.
            return GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3() && FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.NETWORK_DIAGNOSTICS);
        }
    }
}
