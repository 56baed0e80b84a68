/*
 * Source of a calculated value: Direct 0, FromParent 1, FromChild 2.
 */
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.Alerts.Wrappers
{
    public enum CalculationType
    {
        Direct,
        FromParent,
        FromChild
    }
}
