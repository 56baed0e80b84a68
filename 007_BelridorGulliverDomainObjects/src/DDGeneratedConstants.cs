/*
 * Written for the build: SwitchLegGroup takes the name of its ObjectActivationState property from a
 * generated constants table that the first commit declares nowhere. It is written in its plainest
 * working form: the property name equal to itself, as GraphicalSheet and the other pieces write it.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class DDGeneratedConstants
    {
        internal static class PropertyName
        {
            internal const string ObjectActivationState = "ObjectActivationState";
        }
    }
}
