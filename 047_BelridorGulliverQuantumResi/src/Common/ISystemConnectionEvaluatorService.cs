/*
 * A single check: Validate takes no input and reports the evaluation as a bool.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Factors the strategy for evaluating if system connections are all correct.
    /// </summary>
    public interface ISystemConnectionEvaluatorService
    {
        bool Validate();
    }
}
