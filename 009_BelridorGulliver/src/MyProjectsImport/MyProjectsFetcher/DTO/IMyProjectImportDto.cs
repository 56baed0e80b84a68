/*
 * Common shape of fetched import DTOs: name, UID and href, plus a Validate self-check.
 */
namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    internal interface IMyProjectImportDto
    {
        // properties
        string Name { get; set; }
        string UID { get; set; }
        string Href { get; set; }

        bool Validate();
    }
}
