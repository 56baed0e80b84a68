/*
 * Written for the build: the connection providers declare these three kinds of IConnectionProvider
 * (link, output and input connections), but the first commit declares them nowhere. The factories
 * hand them out as IConnectionProvider, so each kind adds no member of its own.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>Finds the link connections of a domain object.</summary>
    public interface ILinkConnectionProvider : IConnectionProvider
    {
    }

    /// <summary>Finds the output connections of a domain object.</summary>
    public interface IOutputConnectionProvider : IConnectionProvider
    {
    }

    /// <summary>Finds the input connections of a domain object.</summary>
    public interface IInputConnectionProvider : IConnectionProvider
    {
    }
}
