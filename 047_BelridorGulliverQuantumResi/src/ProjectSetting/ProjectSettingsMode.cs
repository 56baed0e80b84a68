/*
 * Which settings the project wizard and the project-properties pages edit: the open project's, those new projects
 * start with, those of an imported project, the room-selection template's, or the global ones.
 */
namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public enum ProjectSettingsMode
    {
        CurrentProjectSettings,
        NewProjectSettings,
        ImportedProjectSettings,
        RoomSelectionTemplateSettings,
        GlobalSettings
    }
}
