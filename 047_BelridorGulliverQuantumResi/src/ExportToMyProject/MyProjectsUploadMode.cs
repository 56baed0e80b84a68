/*
 * Whether an export to My Projects goes to the project it came from or to another one (written
 * from its callers; the first commit lacks it).
 */
namespace Belridor.Gulliver.QuantumResi.ExportToMyProject;

public enum MyProjectsUploadMode
{
    UploadToExistingProject = 0,
    UploadToDifferentProject = 1,
}
