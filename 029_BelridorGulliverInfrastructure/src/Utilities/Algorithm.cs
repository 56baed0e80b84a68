/*
 * The hash algorithms that Crypto's salted hashes (Encrypt, VerifyHash) take: the first commit names
 * Algorithm.SHA1 to SHA512 but holds no declaration of the enum.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public enum Algorithm
    {
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }
}
