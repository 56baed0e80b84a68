/*
 * One request item for fetching a personalization's engraving data; PStoreService posts a list of
 * these.
 */
namespace Belridor.Gulliver.Engraving;

public class  EngravingInfoRequestDto
{
    public string? Personalization_ID { get; set; }
}
