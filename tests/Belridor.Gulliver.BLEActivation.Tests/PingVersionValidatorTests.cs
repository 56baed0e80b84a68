using Xunit;

namespace Belridor.Gulliver.BLEActivation.Tests
{
    // A ping whose version is no version text (BleapVersionDataValidator).
    [Collection("Configured")]
    public class PingVersionValidatorTests
    {
        [Fact]
        public void APingVersionThatIsNoVersionIsRefusedByTheVersionValidator()
        {
            // A whole-number LEAPVersion reads back as "2", which no Version parses.
            string answer = "{\"CommuniqueType\":\"ReadResponse\",\"Header\":{\"MessageBodyType\":\"OnePingResponse\",\"StatusCode\":\"200 OK\",\"Url\":\"/server/status/ping\"},"
                + "\"Body\":{\"PingResponse\":{\"LEAPVersion\":2}}}";

            var error = Assert.Throws<BleapException>(() => new BleapDataConfigurator().MergeData(answer));

            Assert.Contains("MSG_BLEAP_IMPORT_VALIDATION_FAILED", error.Message);
        }
    }
}
