/*
 * The Quantum variant of the project properties composer, which the Quantum application context registers over
 * ProjectPropertiesViewComposer: the first commit gives it nothing of its own, so it composes the common regions
 * (location, options, default colour and device preferences) as the base does.
 */
using Belridor.Gulliver.QuantumResi.ProjectWizard;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public class QuantumProjectPropertiesViewComposer : ProjectPropertiesViewComposer
    {
        public QuantumProjectPropertiesViewComposer(ProjectPropertiesViewModel projectPropertiesViewModel,
                                                    ProjectLocationViewComposer projectLocationViewComposer,
                                                    ProjectOptionsViewComposer projectOptionsViewComposer,
                                                    DefautColorSelectionViewComposer defaultColorSelectionViewComposer,
                                                    DevicePreferencesViewComposer devicePreferencesViewComposer)
            : base(projectPropertiesViewModel, projectLocationViewComposer, projectOptionsViewComposer, defaultColorSelectionViewComposer, devicePreferencesViewComposer)
        {
        }
    }
}
