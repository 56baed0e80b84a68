/*
 * Reasons a device reports itself busy, each one except MaxValue tied to a localized I18NString
 * entry through I18NInformation. MaxValue is 255, the largest byte value, and has no message
 * attached.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

/// <summary>
/// Command Types are used to indicate device Busy status
/// to the Professional Designer application.
/// </summary>

public enum BusyDescriptions
{
    [I18N.I18NInformation((int)I18N.I18NString.InitiatingRandomConnectionDelay_11834)]
    WaitingForRandomization = 0,
    [I18N.I18NInformation((int)I18N.I18NString.DefendingAddressingMode_11835)]
    WaitingForAddressModeDefense = 1,
    [I18N.I18NInformation((int)I18N.I18NString.DefendingSubnet_11836)]
    WaitingForSubnetDefense = 2,
    [I18N.I18NInformation((int)I18N.I18NString.ProcessorInNDPDeviceDiscoveryMode_20146)]
    WaitingForDeviceDiscovery = 3,
    MaxValue = 255
}
