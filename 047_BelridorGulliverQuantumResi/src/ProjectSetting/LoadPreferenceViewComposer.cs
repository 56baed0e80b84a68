/*
 * Pairs the load preference view model with its view. The constructor hands the view model to the
 * ViewComposer base, and CreateView resolves a LoadPreferencesView instance through the service
 * locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Responsible for associating <see cref="LoadPreferenceViewModel" /> to UI.
    /// </summary>
    public class LoadPreferenceViewComposer : ViewComposer
    {
        /// <summary>
        /// Constructor for <see cref="LoadPreferenceViewComposer" />
        /// </summary>
        /// <param name="loadPreferenceViewModel">Load preference view model</param>
        public LoadPreferenceViewComposer(LoadPreferenceViewModel loadPreferenceViewModel)
               : base(loadPreferenceViewModel)
        {
        }

        /// <summary>
        /// Overriden <see ref ="ViewComposer.CreateView"/>
        /// </summary>
        /// <returns>View</returns>
        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(LoadPreferencesView));
        }
    }
}
