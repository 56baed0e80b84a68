/*
 * Written for the build: ValidateIntegrationDeviceConnectionTypeRule and ValidateKeypadEcpAndRisEcpAddress name
 * the properties they validate through this table, which the first commit declares nowhere. Each value is the
 * member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    public static class DBFieldNames
    {
        public const string IntegrationDeviceConnectionType = "IntegrationDeviceConnectionType";
        public const string KeypadEcpAddress = "KeypadEcpAddress";
        public const string RisEcpAddress = "RisEcpAddress";
    }
}
