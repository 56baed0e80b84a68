/*
 * Builds the HWQS variant of the project properties dialog on top of the common composer. The base
 * constructor runs first and wires location, options, default colour and device preferences. This
 * constructor then names the My Room view and adds loads, programming, My Room, report, legacy
 * support, day/night mode and circuit selector panel preferences to their regions, in the order
 * written.
 */
using Belridor.Gulliver.QuantumResi.ProjectWizard;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public class HWQSProjectPropertiesViewComposer : ProjectPropertiesViewComposer
    {
        /// <summary>
        /// Twelve arguments are received, but only the view model and four composers are handed to
        /// the base. The remaining seven composers are placed into regions below.
        /// </summary>
        public HWQSProjectPropertiesViewComposer(ProjectPropertiesViewModel projectPropertiesViewModel,
                                                 ProjectLocationViewComposer projectLocationViewComposer,
                                                 ProjectOptionsViewComposer projectOptionsViewComposer,
                                                 MyRoomPropertiesViewComposer myRoomPropertiesViewComposer,
                                                 DefautColorSelectionViewComposer defaultColorSelectionViewComposer,
                                                 ProgrammingPreferencesViewComposer programmingPreferencesViewComposer,
                                                 DevicePreferencesViewComposer devicePreferencesViewComposer,
                                                 ReportPreferencesViewComposer reportPreferencesViewComposer,
                                                 LoadPreferenceViewComposer loadPreferenceViewComposer,
                                                 ViewComposer<CircuitSelectorPanelPreferencesViewModel, CircuitSelectorPanelPreferencesView> circuitSelectorPanelPreferencesViewComposer,
                                                 LegacySupportPreferencesViewComposer legacySupportPreferenceViewComposer,
                                                 DayNightModeSettingsViewComposer dayNightModeSettingsViewComposer)
                                                 : base(projectPropertiesViewModel, projectLocationViewComposer, projectOptionsViewComposer, defaultColorSelectionViewComposer, devicePreferencesViewComposer)
        {
            // Set View Name.
            myRoomPropertiesViewComposer.ViewName = "MyRoomPropertiesView";

            // Add View Composers.           
            AddViewComposerToRegion("LoadsPreferencesRegion", true, loadPreferenceViewComposer);            
            AddViewComposerToRegion("ProgrammingPreferencesRegion", true, programmingPreferencesViewComposer);            
            // The My Room composer receives its view name before it is added to its region, just
            // as the base names its own composers before adding them.
            AddViewComposerToRegion("MyRoomPropertiesRegion", true, myRoomPropertiesViewComposer);
            AddViewComposerToRegion("ReportPreferencesRegion", true,reportPreferencesViewComposer);
            AddViewComposerToRegion("LegacySupportPreferencesRegion", true, legacySupportPreferenceViewComposer);   
            // Day/night mode settings use the overload without the boolean argument, unlike every
            // other region added in this constructor.
            AddViewComposerToRegion("DayNightModeSettingsRegion", dayNightModeSettingsViewComposer);
            // The circuit selector panel composer is typed as a generic ViewComposer of its view
            // model and view, not as a dedicated composer class.
            AddViewComposerToRegion("CircuitSelectorPanelsPreferencesRegion", true, circuitSelectorPanelPreferencesViewComposer);
        }
    }
}
