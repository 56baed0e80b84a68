/*
 * Hashes text with SHA-256 and checks hashes, and the resolver that hands out the generator. Absent
 * from the first commit; written from SHA256HashGenerator and SingletonSHA256HashGeneratorResolver,
 * which implement them.
 */
using System.Text;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public interface ISHA256HashGenerator
    {
        string GetHashValue(string message);

        string GetHashValue(string message, Encoding encoding);

        string GenerateSalt();

        bool VerifyHash(string expectedHash, string newValue);
    }

    public interface ISHA256HashGeneratorResolver
    {
        ISHA256HashGenerator ResolveSHA256HashGenerator();
    }
}
