/*
 * Keeps a user principal and a timestamp as plain strings that can only be set at creation.
 */
namespace Belridor.Services.Core.LAPFramework.Common;

public class UnverifiedMetadata
{
    public string UnverifiedUserPrincipal { get; init; }

    public string UnverifiedTimestamp { get; init; }
}
