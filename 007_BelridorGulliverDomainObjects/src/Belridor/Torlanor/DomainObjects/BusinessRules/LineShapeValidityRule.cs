/*
 * Declares a rule class with only a public parameterless constructor and no validation of its own.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class LineShapeValidityRule
    {
        public LineShapeValidityRule() { }
    }
}
