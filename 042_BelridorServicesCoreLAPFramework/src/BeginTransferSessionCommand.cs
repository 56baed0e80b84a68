/*
 * Shapes the begin-transfer command. Only one of destination or download source is filled by the
 * shown builders.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class BeginTransferSessionCommand : LeapCommand
    {
        public BeginTransferSessionParameters BeginTransferSessionParameters { get; set; }
    }

    public class BeginTransferSessionParameters
    {
        public FileParametersBase FilePackageDestination { get; set; }
        public FileParametersBase DownloadFrom { get; set; }
    }
}
