/*
 * Absent from the first commit; written from its callers: one processor of one system.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Proxy
{
    public class ProcessorProxy : EmbeddedProxy
    {
        public ProcessorProxy(byte processorId, ushort systemId) : base(processorId, systemId)
        {
        }
    }
}
