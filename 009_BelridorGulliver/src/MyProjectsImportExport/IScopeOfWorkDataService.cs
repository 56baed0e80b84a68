/*
 * Builds the scope of work DTO for an existing project number.
 */
namespace Belridor.Gulliver.MyProjectsImportExport
{
    public interface IScopeOfWorkDataService
    {
        ScopeOfWorkDto GetScopeOfWorkDto(string existingProjectNumber);
    }
}
