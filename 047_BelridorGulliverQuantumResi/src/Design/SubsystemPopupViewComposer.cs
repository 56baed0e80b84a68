/*
 * Composes the subsystem popup from its view model and two child composers. The selector tree
 * composer goes into the selector tree region and the details composer into the details region.
 * Each child's ViewName is set to the type name of the view it produces.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// To Compose ViewModel for Subsystem UI
    /// </summary>
    public class SubsystemPopupViewComposer : CompositeViewComposer<SubsystemPopupView>
    {
        /// <summary>
        /// All three dependencies arrive through the constructor, and the popup view model is
        /// handed to the base composite composer.
        /// </summary>
        public SubsystemPopupViewComposer(SubsystemPopupViewModel SubsystemPopupViewModel,
                                          SubsystemLeftViewComposer SubsystemLeftViewComposer,
                                          SubsystemDetailsViewComposer SubsystemDetailsViewComposer)
            : base(SubsystemPopupViewModel)
        {
            //Subsystem Left
            AddViewComposerToRegion(QuantumResiRegionNames.SubsystemSelectorTreeViewRegion, SubsystemLeftViewComposer);
            SubsystemLeftViewComposer.ViewName = typeof(SubsystemLeftView).Name;

            //Subsystem Details
            AddViewComposerToRegion(QuantumResiRegionNames.SubsystemDetailsRegion, SubsystemDetailsViewComposer);
            SubsystemDetailsViewComposer.ViewName = typeof(SubsystemDetailsView).Name;
        }
    }
}
