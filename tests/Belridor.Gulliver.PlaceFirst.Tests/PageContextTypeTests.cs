using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
using Xunit;

namespace Belridor.Gulliver.PlaceFirst.Tests;

/// <summary>
/// The context the program hands the place-first page (PlaceFirstPwaContext sends type SetContext with a
/// SetContextDto) is read back by its type alone: the converter finds the payload class whose attribute names it.
/// </summary>
public class PageContextTypeTests
{
    [Fact]
    public void The_page_context_is_read_as_the_class_its_type_names()
    {
        string context = JsonConvert.SerializeObject(new PlaceFirstMessageDto
        {
            ID = "5",
            MessageType = PlaceFirstMessageTypeEnum.SetContext.ToString(),
            Payload = new SetContextDto { Tool = "Designer", IsOffline = true },
        });

        Assert.True(PlaceFirstMessageDto.TryParse(context, out var dto));
        var payload = Assert.IsType<SetContextDto>(dto!.Payload);
        Assert.Equal(("Designer", true), (payload.Tool, payload.IsOffline));
    }
}
