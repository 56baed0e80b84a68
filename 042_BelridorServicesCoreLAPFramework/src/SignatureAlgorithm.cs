/*
 * Hash choice for signing; SHA384 is the zero default.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum SignatureAlgorithm
    {
        SHA384,
        SHA512
    }
}
