/*
 * Zip provider choice; Default aliases DotNetZip (1), and 0 has no name.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration
{
public enum ZipProviderType
{
    DotNetZip = 1,
    Default = DotNetZip
}
}
