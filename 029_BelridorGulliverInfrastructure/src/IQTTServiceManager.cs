/*
 * Service contract that extends IMonitorService with string handshake and ping calls and a BOM
 * revision call returning ProjectPriceDto.
 */
using System.ServiceModel;
using Belridor.Gulliver.Infrastructure.Services;

namespace Belridor.Gulliver.Infrastructure
{
    public interface IQTTServiceManager : IMonitorService
    {
        string HandShake(string handshakePacket);
        string PingMe(string data);
        ProjectPriceDto GenerateBOMRevision(ProjectBOMDto projectBomDto);
    }
}
