/*
 * Gives callers the IFixtureControllerCalculator without binding them to its implementation.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IFixtureControllerCalculatorResolver
    {
        IFixtureControllerCalculator ResolveFixtureControllerCalculator();
    }
}
