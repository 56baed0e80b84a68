using Belridor.Services.Core.LAPFramework;
using Xunit;

namespace Belridor.Services.Core.LAPFramework.Tests;

/// <summary>
/// The reply rules the request jobs rest on: a reply counts as valid on a 1xx or 2xx status only,
/// and typed replies add their own status checks on top.
/// </summary>
public class LeapResponseTests
{
    [Theory]
    [InlineData("200 OK", true)]
    [InlineData("102 Processing", true)]
    [InlineData("404 NotFound", false)]
    public void ReplyIsValidOnlyOnSuccessStatus(string status, bool valid)
    {
        var response = JsonParsingHelper.Deserialize<LeapCommandResponse>(
            $"{{\"CommuniqueType\":\"ReadResponse\",\"Header\":{{\"StatusCode\":\"{status}\",\"Url\":\"/server/status/ping\"}}}}");

        Assert.Equal(valid, response.IsValid());
    }

    [Fact]
    public void PingReplyNeedsOkAndCarriesTheLeapVersion()
    {
        var ok = JsonParsingHelper.Deserialize<PingCommandResponse>(
            "{\"Header\":{\"StatusCode\":\"200 OK\",\"Url\":\"/server/status/ping\"},\"Body\":{\"PingResponse\":{\"LEAPVersion\":1.23}}}");
        var accepted = JsonParsingHelper.Deserialize<PingCommandResponse>(
            "{\"Header\":{\"StatusCode\":\"202 Accepted\",\"Url\":\"/server/status/ping\"}}");

        Assert.True(ok.IsValid());
        Assert.Equal(1.23f, ok.Body.PingResponse.LEAPVersion);
        Assert.False(accepted.IsValid());
    }
}
