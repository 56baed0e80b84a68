/*
 * Assembles the common project properties dialog around ProjectPropertiesViewModel. It gives the
 * location, options and default colour composers their view names, places them and the device
 * preferences composer into named regions, and registers the currency-change view as a popup. The
 * HWQS composer calls this constructor first and then adds its own regions, so these regions are
 * filled before its regions.
 */
using Belridor.Gulliver.QuantumResi.ChangeCurrencyCode;
using Belridor.Gulliver.QuantumResi.ProjectWizard;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// The composer for the project properties view.
    /// </summary>
    public class ProjectPropertiesViewComposer : CompositeViewComposer<ProjectPropertiesView>
    {
        /// <summary>
        /// Initializes a new instance of the ProjectPropertiesViewComposer class.
        /// </summary>
        /// <param name="projectPropertiesViewModel">The ProjectPropertiesViewModel instance.</param>
        /// <param name="projectLocationViewComposer">The ProjectLocationViewComposer instance.</param>
        /// <param name="projectOptionsViewComposer">The ProjectOptionsViewComposer instance.</param>
        /// <param name="defaultColorSelectionViewComposer">The DefaultColorSelectionViewComposer instance.</param>
        /// <param name="devicePreferencesViewComposer">The DevicePreferencesViewComposer instance.</param>
        public ProjectPropertiesViewComposer(ProjectPropertiesViewModel projectPropertiesViewModel,
                                             ProjectLocationViewComposer projectLocationViewComposer, 
                                             ProjectOptionsViewComposer projectOptionsViewComposer,
                                             DefautColorSelectionViewComposer defaultColorSelectionViewComposer,
                                             DevicePreferencesViewComposer devicePreferencesViewComposer)
            : base(projectPropertiesViewModel)
        {
            //Set ViewName of composers
            projectLocationViewComposer.ViewName = "ProjectLocationPropertiesView";
            projectOptionsViewComposer.ViewName = "ProjectOptionsPropertiesView";
            defaultColorSelectionViewComposer.ViewName = "ProjectDefaultColorView";
            
            // Add View Composers.
            AddViewComposerToRegion("LocationPropertiesRegion", projectLocationViewComposer);
            // Location and options use the overload without the boolean argument, while default
            // colour and device preferences pass true.
            AddViewComposerToRegion("ProjectOptionPropertiesRegion", projectOptionsViewComposer);
            AddViewComposerToRegion("DefaultColorPropertiesRegion", true, defaultColorSelectionViewComposer);
            AddViewComposerToRegion("DevicePreferencesRegion", true, devicePreferencesViewComposer);

            // The currency-change composer is registered under the popup name
            // ChangeCurrencyCodeView instead of being added to a region.
            this.RegisterViewAsPopUp<ChangeCurrencyCodeViewComposer>("ChangeCurrencyCodeView");
        }
    }
}
