/*
 * Absent from the first commit; written from its callers: the processors of one system, addressed
 * all at once (receiver 255, for which the topology expects a reply from each responding processor).
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Proxy
{
    public class SystemProxy : EmbeddedProxy
    {
        public SystemProxy(ushort systemId) : base(byte.MaxValue, systemId)
        {
        }
    }
}
