using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    [BelridorLogging]
    public partial class ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessor : IApplyLoobKeyAndMasterDeviceListProcessorStep
    {
    }
}
