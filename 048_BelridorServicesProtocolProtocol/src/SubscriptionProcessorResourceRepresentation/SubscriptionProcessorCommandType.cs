/*
 * Commands that create or delete a subscription processor; zero is Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SubscriptionProcessorResourceRepresentation
{
    public enum SubscriptionProcessorCommandType
    {
        Unknown = 0,
        Create = 1,
        Delete = 2
    }
}
