/*
 * Base for compile steps: subclasses supply the before- and after-compile hooks.
 * ProgressStepChanged forwards step number, total and description to ProgressStepChangedCallBack,
 * and does nothing while no callback is set.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework;

public abstract class CompilerProcessorBase : ICompilerProcessor
{
    public abstract void OnBeforeCompile();

    public abstract void OnAfterCompile();

    public void ProgressStepChanged(int currentStep, int totalCount, string stepProgressDescription)
    {
        if (ProgressStepChangedCallBack != null)
        {
            ProgressStepChangedCallBack(currentStep, totalCount, stepProgressDescription);
        }
    }

    public virtual string Description => string.Empty;

    public ProgressStepChangedDelegate? ProgressStepChangedCallBack { get; set; }
}
