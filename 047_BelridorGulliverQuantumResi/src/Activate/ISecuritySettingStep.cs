/*
 * Mirrors IActivationStep for security settings. CanExecute tests a processor, and Execute runs
 * the step with cancellation, yielding a ProcessorSecurityStatus instead of a ProcessorStatus.
 */
using System;
using System.Threading.Tasks;
using Belridor.Gulliver.ModelViews;
using System.Threading;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface ISecuritySettingStep : IDisposable
    {
        bool CanExecute(ProcessorModelView processor);

        Task<ProcessorSecurityStatus> Execute(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource);
    }
}
