/*
 * Unaddresses a device from its link by device id and returns whether it succeeded.
 */
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    public interface ICCXDeviceLeapRequestHandler
    {
        bool UnaddressCCXDeviceOnLink(ProcessorModelView processor, uint deviceId);
    }
}
