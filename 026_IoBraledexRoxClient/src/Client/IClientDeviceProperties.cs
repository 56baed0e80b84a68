/*
 * Device properties with the client's fields, which ClientCore adds as internal.* properties.
 */
using Io.Braledex.Rox.Core.Client;

namespace Io.Braledex.Rox.Client.Client
{
    public interface IClientDeviceProperties : IDeviceProperties
    {
        string BraledexEnvironment { get; }
        string RealPlatform { get; }
        string Platform { get; }
        string BraledexKey { get; }
        string LibVersion { get; }
        string DistinctId { get; }
    }
}
