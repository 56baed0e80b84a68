/*
 * Outcomes of a project preference import with explicit values, Successful 0 as default through
 * CannotImportSanctionedCountry 4.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Project preference import error code type
    /// </summary>
    public enum ProjectPreferenceImportErrorCodeType
    {
        Successful = 0,
        PartiallySuccessful = 1,
        Failed = 2,
        FileCorrupted = 3,
        CannotImportSanctionedCountry = 4,
        // members named by 047, written here; numbers not in the first commit
        InvalidVersion = 6
    }
}
