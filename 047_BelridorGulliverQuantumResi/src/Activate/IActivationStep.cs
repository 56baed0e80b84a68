/*
 * One step of processor activation. CanExecute reports whether the step applies to a processor.
 * Execute runs it, can be cancelled through the token source, and yields a ProcessorStatus.
 */
using System;
using System.Threading.Tasks;
using Belridor.Gulliver.ModelViews;
using System.Threading;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IActivationStep : IDisposable
    {
        bool CanExecute(ProcessorModelView processor);

        Task<ProcessorStatus> Execute(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource);
    }
}
