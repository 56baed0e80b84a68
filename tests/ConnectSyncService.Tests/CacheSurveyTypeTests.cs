using Belridor.Gulliver.ConnectSyncService.GuiCommunication;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
using Xunit;

namespace ConnectSyncService.Tests;

/// <summary>
/// The connect-sync service's cache survey (PlaceFirstCacheService.GetCacheContents) answers under the type
/// its payload class carries, so a reader that goes by the type alone finds the survey.
/// </summary>
public class CacheSurveyTypeTests : IClassFixture<SignedInService>
{
    public CacheSurveyTypeTests(SignedInService service)
    {
        PlaceFirstUtilities.IsInTestMode = true;
    }

    [Fact]
    public void The_cache_survey_reply_is_read_as_the_class_its_type_names()
    {
        string reply = MessageProcessingService.ProcessReceivedMessage(JsonConvert.SerializeObject(new PlaceFirstMessageDto
        {
            ID = "4", MessageType = "GetCacheContentsRequest", Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat),
        }));

        Assert.True(PlaceFirstMessageDto.TryParse(reply, out PlaceFirstMessageDto? survey), reply);
        Assert.Equal(("4", nameof(PlaceFirstMessageTypeEnum.GetCacheContentsResponse)), (survey!.ID, survey.MessageType));
        Assert.IsType<GetCacheContentsResponseDto>(survey.Payload);
    }
}
