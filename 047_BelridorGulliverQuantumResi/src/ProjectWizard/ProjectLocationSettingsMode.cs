/*
 * How a project's location is set (stored as the ProjectLocationSettings preference): typed in, taken from this
 * computer's location, or not given.
 */
namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    public enum ProjectLocationSettingsMode
    {
        SpecifyProjectLocation,
        AutoSelectFromComputerLocation,
        DoNotSpecifyProjectLocation
    }
}
