/*
 * Maps an operator side to the one-letter code both validation providers send, L or R; any other
 * side gives an empty string.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    internal static class OperatorSideTypeExtenstionMethods
    {
        internal static string GetValueForShadeValidation(this OperatorSideType operatorSide)
        {
            switch (operatorSide)
            {
                case OperatorSideType.Left:
                    return "L";
                case OperatorSideType.Right:
                    return "R";
            }
            return string.Empty;
        }
    }
}
