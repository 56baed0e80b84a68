using System;
using System.IO;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Belridor.Gulliver.BLEActivation.Tests
{
    [Collection("Configured")]
    public class ActivationFileTests
    {
        // One message of the activation tool's answer, as the importer reads it: a JSON object a line.
        static string Message(string bodyType, string body) =>
            $"{{\"CommuniqueType\":\"ReadResponse\",\"Header\":{{\"MessageBodyType\":\"{bodyType}\",\"StatusCode\":\"200 OK\",\"Url\":\"/project\"}},\"Body\":{body}}}";

        [Fact]
        public void ImportedAnswerForAnotherProductIsRefusedByTheProjectValidator()
        {
            // The tool answered for a project of another product: the project validator refuses the whole file
            // before anything is merged into the design.
            string file = Path.Combine(Path.GetTempPath(), $"bleap-answer-{Guid.NewGuid():N}.json");
            File.WriteAllText(file, string.Join("\n",
                Message("OneProjectDefinition", "{\"Project\":{\"href\":\"/project/3f2504e0-4f89-11d3-9a0c-0305e82c3301\",\"ProductType\":\"Belridor Lighting Project\",\"Name\":\"Lobby\"}}"),
                Message("OnePingResponse", "{\"PingResponse\":{\"LEAPVersion\":1.109}}")));
            try
            {
                var error = Assert.Throws<BleapException>(() => new BleapDataConfigurator().Import(file));
                Assert.Equal(BleapBusinessRunErrorCode.ProductMismatch, error.BleapErrorCode);
                Assert.Equal("Belridor Lighting Project", error.BleapFileValue);
            }
            finally
            {
                File.Delete(file);
            }

            // An answer from an older tool (its ping carries another file version) is refused by the version validator.
            var old = Assert.Throws<BleapException>(() => new BleapDataConfigurator().MergeData(
                Message("OnePingResponse", "{\"PingResponse\":{\"LEAPVersion\":1.1}}")));
            Assert.Equal(BleapBusinessRunErrorCode.None, old.BleapErrorCode);
            Assert.Contains("IMPORT_OLD_AUTHENTICATION_FILE_FAILED", old.Message);
        }

        [Fact]
        public void AnswerThatIsEmptyOrNotJsonIsRefused()
        {
            var configurator = new BleapDataConfigurator();
            var empty = Assert.Throws<BleapException>(() => configurator.MergeData("\n\n"));
            var garbled = Assert.Throws<BleapException>(() => configurator.MergeData("{\"Header\": [1, 2"));
            Assert.NotEqual(empty.Message, garbled.Message);
            // A file that cannot be read is refused with the reader's own message.
            var missing = Assert.Throws<BleapException>(() => configurator.Import(Path.Combine(Path.GetTempPath(), "no-such-answer.json")));
            Assert.IsAssignableFrom<IOException>(missing.InnerException);
        }

        [Fact]
        public void ExportZipsTheDataWithThePasswordAndStopsAtThePlaceholderKey()
        {
            string json = Message("OnePingResponse", "{}");
            // The password-protected zip (AES-128) that the outer encryption would wrap: only the password opens it.
            var zipEncrypt = typeof(BleapEncryption).GetMethod("zipEncrypt", BindingFlags.NonPublic | BindingFlags.Static)!;
            byte[] zipped = (byte[])zipEncrypt.Invoke(null, new object[] { Encoding.UTF8.GetBytes(json), "s3cret" })!;
            using (var zip = new ZipFile(new MemoryStream(zipped)) { Password = "s3cret" })
            {
                ZipEntry entry = zip.GetEntry("data.bleap");
                Assert.True(entry.IsCrypted);
                using var reader = new StreamReader(zip.GetInputStream(entry));
                Assert.Equal(json, reader.ReadToEnd());
            }
            using (var zip = new ZipFile(new MemoryStream(zipped)) { Password = "wrong" })
            {
                Assert.ThrowsAny<Exception>(() => new StreamReader(zip.GetInputStream(zip.GetEntry("data.bleap"))).ReadToEnd());
            }

            // No password is refused; with one, the outer AES stops at the key, which the first commit leaves as a placeholder.
            Assert.Throws<ArgumentException>(() => BleapEncryption.BleapEncrypt(json, ""));
            Assert.Throws<FormatException>(() => BleapEncryption.BleapEncrypt(json, "s3cret"));
        }
    }
}
