/*
 * Checks whole-file encryption of support files and the metadata index written beside them. Each
 * test instance gets its own temporary folder, deleted in Dispose, and WriteSupportFile puts a
 * 100-character file there. The encrypter takes an RSA public key, a source path and an output
 * path. After EncryptFile its Key holds the RSA-wrapped AES key and IV holds the AES IV, both as
 * Base64. One test decrypts with a newly made RSA pair to show the output round trips; another
 * writes a SecurityMetaDataCollection and reads the JSON back.
 */
using System.Security.Cryptography;
using System.Text;
using Belridor.SupportFileEncryption.Common;
using Belridor.SupportFileEncryption.FileEncryption;
using Belridor.SupportFileEncryption.FileEncryption.MetaData;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Belridor.SupportFileEncryption.Tests;

public class FileEncrypterTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so every test gets its own folder and does
    /// not see another test's files.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("file-encrypter-").FullName;

    /// <summary>
    /// Deletes recursively, including the out subfolder the first test writes into.
    /// </summary>
    public void Dispose() => Directory.Delete(folder, true);

    private string WriteSupportFile()
    {
        string path = Path.Combine(folder, "support.log");
        // 100 'x' characters are 100 bytes, the size the padding and decrypt checks depend on.
        File.WriteAllText(path, new string('x', 100));
        return path;
    }

    [Fact]
    public void EncryptFileWithTheEmbeddedKeyWritesBase64AndAWrappedKey()
    {
        // The out subfolder is never created by the test, so the encrypter must be able to write
        // where that folder does not exist yet.
        string output = Path.Combine(folder, "out", "support.log.enc");
        IFileEncrypter encrypter = new FileEncrypter(PublicKeyLoader.PublicKey, WriteSupportFile(), output);

        // Before EncryptFile runs, the wrapped key is empty.
        Assert.Equal("", encrypter.Key);
        encrypter.EncryptFile();

        // 100 bytes pad to 112 cipher bytes, which are 152 Base64 characters.
        Assert.Equal(112, Convert.FromBase64String(File.ReadAllText(output)).Length);
        // The embedded 2048-bit key wraps the AES key into 256 bytes.
        Assert.Equal(256, Convert.FromBase64String(encrypter.Key).Length);
        // The IV is 16 bytes, one AES block.
        Assert.Equal(16, Convert.FromBase64String(encrypter.IV).Length);
    }

    [Fact]
    public void WhatIsWrittenDecryptsBackWithThePrivateHalfOfTheKey()
    {
        using RSA rsa = RSA.Create(2048);
        string output = Path.Combine(folder, "support.log.enc");
        // ExportParameters(false) hands the encrypter only the public half; the private half stays
        // in rsa for the decryption below.
        var encrypter = new FileEncrypter(rsa.ExportParameters(false), WriteSupportFile(), output);
        encrypter.EncryptFile();

        // The wrapped key unwraps to Base64 text of the AES key.
        byte[] keyText = rsa.Decrypt(Convert.FromBase64String(encrypter.Key), RSAEncryptionPadding.Pkcs1);
        using Aes aes = Aes.Create();
        aes.Key = Convert.FromBase64String(Encoding.ASCII.GetString(keyText));
        // DecryptCbc removes PKCS7 padding by default, turning the 112 cipher bytes back into 100.
        byte[] plain = aes.DecryptCbc(Convert.FromBase64String(File.ReadAllText(output)), Convert.FromBase64String(encrypter.IV));

        Assert.Equal(new string('x', 100), Encoding.UTF8.GetString(plain));
    }

    [Fact]
    public void TheIndexHoldsEachNamedEntryUnderEncDict()
    {
        var collection = new SecurityMetaDataCollection();
        collection.AddSecurityMetaData(new SecurityMetaData { Filename = "support.log.enc", OriginalName = "support.log", IV = "iv", Key = "key", Type = FileEncryptionType.WholeFile });
        // An entry without a file name is skipped.
        collection.AddSecurityMetaData(new SecurityMetaData { OriginalName = "unnamed.log" });
        // Write takes a folder and creates SecurityMetaData.json in it.
        collection.Write(folder);

        JObject index = JObject.Parse(File.ReadAllText(Path.Combine(folder, "SecurityMetaData.json")));
        // Only the named entry appears under ENC_DICT, keyed by its Filename.
        JProperty named = Assert.Single(((JObject)index["ENC_DICT"]).Properties());
        Assert.Equal("support.log.enc", named.Name);
        JObject entry = (JObject)named.Value;
        // The member order is checked exactly, and Filename is not repeated inside the entry,
        // since it is already the key.
        Assert.Equal(new[] { "Type", "IV", "Key", "OriginalName" }, entry.Properties().Select(p => p.Name));
        // Type is written as the enum's integer value.
        Assert.Equal((int)FileEncryptionType.WholeFile, (int)entry["Type"]);
    }
}
