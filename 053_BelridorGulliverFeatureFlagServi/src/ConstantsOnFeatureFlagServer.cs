/*
 * Collects the product type strings the cloud flag service returns, so code comparing data it
 * receives can use these names. Being const, each value is compiled into its callers, which must
 * be rebuilt when a value changes.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider;

/// <summary>
/// This class has all constants which are configured on cloudbees feature flag service. All string hard coding
/// on data received from feature flag service should be removed all all such data should refer constants here.
/// </summary>
public static class ConstantsOnFeatureFlagServer
{
    #region String returned by FFS for suported product type

    public const string RadioRA2ProductTypeName = "RadioRA3";
    public const string HWProductTypeName = "Homeworks";
    public const string StandAloneQSProductTypeName = "Belridor Designer+";
    public const string QuantumProductTypeName = "Athena";
    public const string MyRoomProductTypeName = "MyRoom";
    #endregion
}
