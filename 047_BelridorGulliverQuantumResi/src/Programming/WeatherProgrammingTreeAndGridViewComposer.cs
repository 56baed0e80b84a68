/*
 * Wires the weather-programming assignment tree and preset grid into the shared tree-and-grid
 * composer, and gives each child composer a name that is specific to weather.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Represents the view composer for WeatherProgramming assignment tree and grid view
    /// </summary>
    public class WeatherProgrammingTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<
            WeatherProgrammingPresetAssignmentGridViewModel,
            PresetAssignmentGridView>
    {
        #region Constructor
        /// <summary>Creates an instance of WeatherProgrammingTreeAndGridViewComposer</summary>
        /// <param name="presetAssignmentTreeAndGridViewModel">The PresetAssignmentTreeAndGridViewModel</param>
        /// <param name="assignableObjectTreeViewComposer">The view composer for assignable object tree view</param>
        /// <param name="presetAssignmentGridViewComposer">The view composer for Preset assignment grid view</param>
        public WeatherProgrammingTreeAndGridViewComposer(
            PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
            WeatherProgrammingAsssignableObjectTreeViewComposer assignableObjectTreeViewComposer,
            ViewComposer<WeatherProgrammingPresetAssignmentGridViewModel, PresetAssignmentGridView> presetAssignmentGridViewComposer)
            : base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            // Replaces the name the assignable tree composer set in its own constructor; that
            // composer's CreateView looks up its view by this name.
            assignableObjectTreeViewComposer.ViewName = "WeatherProgrammingAssignableObjectTreeView";
            // The grid composer is a generic ViewComposer, so this name is what tells its view
            // apart from the preset grids of other features.
            presetAssignmentGridViewComposer.ViewName = "WeatherProgrammingPresetAssignmentGridView";
        }
        #endregion
    }
}
