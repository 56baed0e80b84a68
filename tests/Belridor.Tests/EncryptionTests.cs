/*
 * Checks two encryption helpers. AdvancedEncryptionStandard must round trip text with one key and
 * IV and refuse empty or null inputs, naming the parameter. EncryptionAlgorithm.EncryptData turns
 * text into a code drawn from a fixed character set, depending on letter case and a flag.
 */
using System.Text;
using Belridor.Gulliver.EncryptionAlgorithms;
using EncryptionLibrary;
using Xunit;

namespace Belridor.Tests;

public class AdvancedEncryptionStandardTests
{
    /// <summary>
    /// The key and IV are fixed 16-byte sequences, so every run encrypts the same way.
    /// </summary>
    private static readonly byte[] Key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
    private static readonly byte[] IV = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();

    [Fact]
    public void EncryptThenDecryptWithTheSameKeyAndIVGivesBackTheText()
    {
        byte[] cipher = AdvancedEncryptionStandard.Encrypt(Encoding.UTF8.GetBytes("Processor 1 ready"), Key, IV);

        // 17 bytes of text take two 16-byte CBC blocks once PKCS7 padding is added.
        Assert.Equal(32, cipher.Length);
        // Decrypt returns a string, so the round trip compares text directly.
        Assert.Equal("Processor 1 ready", AdvancedEncryptionStandard.Decrypt(cipher, Key, IV));
    }

    [Fact]
    public void EmptyDataKeyOrIVIsRefusedByName()
    {
        byte[] data = { 1, 2, 3 };
        // An empty array throws ArgumentNullException just as a null one does, and ParamName tells
        // which argument was refused.
        Assert.Equal("plainTextData", Assert.Throws<ArgumentNullException>(() => AdvancedEncryptionStandard.Encrypt(Array.Empty<byte>(), Key, IV)).ParamName);
        Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => AdvancedEncryptionStandard.Encrypt(data, null, IV)).ParamName);
        Assert.Equal("iv", Assert.Throws<ArgumentNullException>(() => AdvancedEncryptionStandard.Decrypt(data, Key, Array.Empty<byte>())).ParamName);
    }
}

public class EncryptionAlgorithmTests
{
    /// <summary>
    /// Used only to check that every output character belongs to this set.
    /// </summary>
    private const string Alphabet = "N7HVL3F5ZREPX4OUQ6JBKD1T02WM9ISGCY8A";

    [Fact]
    public void ShortInputIsUpperCasedAndPaddedToSixteenAlphabetCharacters()
    {
        // The input is shorter than sixteen characters; both calls pass true so only the letter
        // case differs.
        string code = EncryptionAlgorithm.EncryptData("ab12", true);

        Assert.Equal(16, code.Length);
        Assert.All(code, c => Assert.Contains(c, Alphabet));
        // Lower and upper case give the same code, so the input is upper-cased before encoding.
        Assert.Equal(code, EncryptionAlgorithm.EncryptData("AB12", true));
    }

    [Fact]
    public void LongInputGivesOneCharacterEachAndTheFlagAddsTheThirdTerm()
    {
        // 'A' is 65, 65 % 36 = 29: key[0] 'N' (78) + key[29] 'I' (73) = 151 % 36 = 7, key[7] is '5';
        // with the third term key[(29 + 73) % 36] 'S' (83) the sum 234 % 36 = 18 gives 'J'.
        string input = "A23456789012345678";

        // At eighteen characters the code is exactly as long as the input, with no padding to
        // sixteen.
        Assert.Equal(input.Length, EncryptionAlgorithm.EncryptData(input, false).Length);
        Assert.Equal('5', EncryptionAlgorithm.EncryptData(input, false)[0]);
        Assert.Equal('J', EncryptionAlgorithm.EncryptData(input, true)[0]);
    }
}
