/*
 * Builds the IR preset screen. The base composite composer gets the IRPresetViewModel, and the
 * tree and grid child composers are attached to the two regions that IRPresetView.xaml places side
 * by side.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// IR Preset View Composer
    /// </summary>
    public class IRPresetViewComposer : CompositeViewComposer<IRPresetView>
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public IRPresetViewComposer(
            IRPresetViewModel infraredPresetViewModel,
            ViewComposer<IRPresetTreeViewModel, IRPresetTreeView> infraredPresetTreeViewComposer,
            ViewComposer<IRPresetGridViewModel, IRPresetGridView> infraredPresetGridViewComposer)

            : base(infraredPresetViewModel)
        {
            // These region names must match the RegionName values on the two ContentControls in
            // IRPresetView.xaml.
            this.AddViewComposerToRegion("IRPresetTreeRegion", infraredPresetTreeViewComposer);
            this.AddViewComposerToRegion("IRPresetGridRegion", infraredPresetGridViewComposer);

            infraredPresetTreeViewComposer.ViewName = "IRPresetTreeView";
            infraredPresetGridViewComposer.ViewName = "IRPresetGridView";
        }
    }
}
