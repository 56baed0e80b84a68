/*
 * Contract for a request whose Fetch returns a sequence of project import DTOs.
 */
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    internal interface IMyProjectsRequest
    {
        // methods
        IEnumerable<IMyProjectImportDto> Fetch();
    }
}
