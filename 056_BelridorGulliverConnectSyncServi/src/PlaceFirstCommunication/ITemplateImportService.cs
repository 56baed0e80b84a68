/*
 * Contract for template import, with one call for all templates and one for a single template;
 * both take a message and return one.
 */
using Belridor.Gulliver.PlaceFirst;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    public interface ITemplateImportService
    {
        PlaceFirstMessageDto GetTemplatesInfo(PlaceFirstMessageDto importDto);
        PlaceFirstMessageDto GetTemplateInfo(PlaceFirstMessageDto importDto);
    }
}
