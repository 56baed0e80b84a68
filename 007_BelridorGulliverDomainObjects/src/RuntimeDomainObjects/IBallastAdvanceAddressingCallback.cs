/*
 * Adds two responses to the basic addressing callback: a raw query result, and the outcome of
 * resolving one duplicate ballast address.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Ballast Advance Addressing Callback Interface
    /// </summary>
    public interface IBallastAdvanceAddressingCallback : IBallastAddressingCallback
    {
        void ProcessQueryBallastResponse(ushort data);
        /// <summary>
        /// Reports a ballast's long and short address together with the command's status.
        /// </summary>
        void ProcessResolveDuplicateAddressesResponse(uint longAddress, ushort shortAddress, DuplicateBallastAddressResponseCommand.CommandStatus status);
    }
}
