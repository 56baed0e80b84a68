/*
 * Builds the programming preferences view and places the nightlight settings view, driven by
 * NighlightSettingsViewModel, into its NightlightSettingsRegion; the child composer is named
 * before it is added to the region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public class ProgrammingPreferencesViewComposer : CompositeViewComposer<ProgrammingPreferencesView>
    {
        public ProgrammingPreferencesViewComposer(ProgrammingPreferencesViewModel programmingPreferencesViewModel, ViewComposer<NighlightSettingsViewModel, NightlightSettingsView> nightlightSettingsViewComposer) : base(programmingPreferencesViewModel)
        {
            //  Name of the view
            nightlightSettingsViewComposer.ViewName = "NightlightSettingsView";

            // Combined Region able to hold multiple contents
            AddViewComposerToRegion("NightlightSettingsRegion", nightlightSettingsViewComposer);
        }
    }
}
