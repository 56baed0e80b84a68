/*
 * Draws random BigInteger values for certificate serial numbers, repeating the draw until the
 * value is strictly positive.
 */
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;

/// <summary> common certificate helper class</summary>
internal static class X509CertificateUtilities
{
    /// <summary> Gets the random better.</summary>
    /// <param name="sizeInBits"> The size in bits.</param>
    /// <returns>The random BigInteger .</returns>
    internal static BigInteger GetRandomPositiveValueBigInteger(int sizeInBits)
    {
        // The value has at most sizeInBits bits, so 10 bits give at most 1023.
        BigInteger bigIntegerValue = new BigInteger(sizeInBits, new SecureRandom());
        bool isValidBigIntegerValue = VerifyBigIntegerIsPositive(bigIntegerValue);

        // Loops until the check passes, so zero is never returned; with 10 bits, the result lies
        // in 1 to 1023.
        while (!isValidBigIntegerValue)
        {
            // Generating BigInteger again as the value generate got negative value
            bigIntegerValue = new BigInteger(sizeInBits, new SecureRandom());
            isValidBigIntegerValue = VerifyBigIntegerIsPositive(bigIntegerValue);
        }

        return bigIntegerValue;
    }

    /// <summary> Verifies the BigInteger is a positive.</summary>
    /// <param name="bigIntegerValue">The big integer value.</param>
    /// <returns><c>true</c> if positive value, otherwise <c>false</c>.</returns>
    internal static bool VerifyBigIntegerIsPositive(BigInteger bigIntegerValue)
    {
        // Null counts as not positive, and so does zero.
        return bigIntegerValue != null && (bigIntegerValue.CompareTo(BigInteger.Zero) > 0);
    }
}
