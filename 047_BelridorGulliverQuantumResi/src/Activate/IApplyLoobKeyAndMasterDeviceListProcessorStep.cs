/*
 * A security-setting step that also exposes its two parts separately. UpdateLoobkey reports
 * success as a bool, and UpdateMasterDeviceList returns the processor's LeapCommandResponseStatus.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IApplyLoobKeyAndMasterDeviceListProcessorStep : ISecuritySettingStep
    {
        Task<bool> UpdateLoobkey(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource);

        Task<LeapCommandResponseStatus> UpdateMasterDeviceList(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource);
    }
}
