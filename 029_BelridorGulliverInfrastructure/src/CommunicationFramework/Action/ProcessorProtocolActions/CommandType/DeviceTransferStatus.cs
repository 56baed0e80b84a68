/*
 * Two-state result of a device transfer, in which Fail is 0 and so the default value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public enum DeviceTransferStatus
    {
        Fail,
        Success        
    }
}
