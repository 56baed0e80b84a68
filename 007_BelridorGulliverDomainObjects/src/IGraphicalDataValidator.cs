/*
 * Checks an IGraphicalData instance and returns a GraphicalDataValidationResult.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IGraphicalDataValidator
    {
        GraphicalDataValidationResult Validate(IGraphicalData graphicalData);
    }
}
