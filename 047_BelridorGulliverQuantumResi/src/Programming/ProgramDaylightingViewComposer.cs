/*
 * Builds the daylighting programming screen for the Quantum product type by attaching three child
 * view composers to named regions of ProgramDaylightingView. The external sensor selection, the
 * external sensor load assignment tree and the in-fixture daylighting tree each go into their own
 * region. The region name strings have to match the names the composed view registers, or a child
 * is not placed. Each child also gets a fixed view name.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Represents the ProgramDaylightingView ViewComposer
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] {ProductType.Quantum})]
    public class ProgramDaylightingViewComposer : CompositeViewComposer<ProgramDaylightingView>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramDaylightingViewComposer"/> class.
        /// </summary>
        /// <param name="programDaylightingViewModel">The program daylighting View model.</param>
        /// <param name="externalSensorSelectionViewComposer">The external sensor selection View composer.</param>
        /// <param name="externalSensorDaylightingLoadAssignmentTreeViewComposer">The external sensor daylighting load assignment tree View composer.</param>
        /// <param name="inFixtureDaylightingViewComposer">The in Fixture Daylighting ViewComposer</param>
        public ProgramDaylightingViewComposer(ProgramDaylightingViewModel programDaylightingViewModel,
            ViewComposer<ExternalSensorDaylightingSensorSelectionViewModel, ExternalSensorDaylightingSensorSelection> externalSensorSelectionViewComposer,
            ViewComposer<ExternalSensorDaylightingLoadAssignmentTreeViewModel, ExternalSensorDaylightingLoadAssignmentTree> externalSensorDaylightingLoadAssignmentTreeViewComposer,
            ViewComposer<InFixtureDaylightingTreeViewModel, InFixtureDaylightingTreeView> inFixtureDaylightingViewComposer) : base(programDaylightingViewModel)
        {
            // Composers are added to regions before their view names are set; the base class
            // receives the screen's view model.
            AddViewComposerToRegion("DaylightSensorLoadSelectionRegion",
                externalSensorDaylightingLoadAssignmentTreeViewComposer);
            AddViewComposerToRegion("DaylightSensorSelectionRegion", 
                externalSensorSelectionViewComposer);
            AddViewComposerToRegion("InfixtureDaylightingRegion", inFixtureDaylightingViewComposer);

            // These names match the class names of the child views.
            externalSensorSelectionViewComposer.ViewName = "ExternalSensorDaylightingSensorSelection";
            externalSensorDaylightingLoadAssignmentTreeViewComposer.ViewName = "ExternalSensorDaylightingLoadAssignmentTree";
            inFixtureDaylightingViewComposer.ViewName = "InFixtureDaylightingTreeView";
        }
        #endregion 
    }
}
