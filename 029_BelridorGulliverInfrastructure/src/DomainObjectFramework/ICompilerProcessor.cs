/*
 * Contract for one compile step: it has hooks run before and after compiling, a settable callback
 * for progress changes, and a description that names the step.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public interface ICompilerProcessor
    {
        void OnBeforeCompile();
        void OnAfterCompile();
        ProgressStepChangedDelegate ProgressStepChangedCallBack { get; set; }

        string Description { get; }
    }
}
