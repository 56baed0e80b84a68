namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Progress step changed delegate for going to next step.
    /// </summary>
    /// <param name="currentStep">Current progress step .</param>
    /// <param name="totalSteps">Total number of steps.</param>
    /// <param name="stepProgressDescription">current step progress description</param>
    public delegate void ProgressStepChangedDelegate(int currentStep, int totalSteps, string stepProgressDescription);
}
