/*
 * Identifies an item in a where-used lookup by its id and scope type.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public interface IWhereUsable
    {
        uint Id { get; }
        WhereUsedScopeType ScopeType { get; }
    }
}
