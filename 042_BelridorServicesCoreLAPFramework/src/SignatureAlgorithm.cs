/*
 * Hash choice for signing; SHA384 is the zero default.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum SignatureAlgorithm
    {
        SHA384,
        SHA512,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        ECC = 2,
        SHA256 = 3
    }
}
