/*
 * Commands on connected processor systems: activation, discovery, adding and removing, restarts,
 * and authentication.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    public enum SystemCommandType
    {
        Unknown = 0,
        ActivateProcessorSystems = 1,
        AddSubsystemsToChildGatewayInfo = 2,
        DeactivateProcessorSystems = 3,
        DiscoverSubsystem = 4,
        GetAllActivatedProcessorSystems = 5,
        RestartServiceManager = 6,
        RequestSunriseSunsetTimes = 7,
        StopDiscovery = 8,
        AddSystems = 9,
        RemoveSystems = 10,
        VerifySystemConnection = 11,
        /// <summary>
        /// StartDiscovery is 12 while StopDiscovery is 8, so start and stop pairs are not adjacent
        /// and must be matched by name.
        /// </summary>
        StartDiscovery = 12,
        RestartCompositeService = 13,
        AuthenticateHubs = 14,
        GetSecuritySuspendedSystems = 15,
        AddSystemWithAuthenticationInfo = 16,
        RefreshAuthenticationToken = 17
    }
}
