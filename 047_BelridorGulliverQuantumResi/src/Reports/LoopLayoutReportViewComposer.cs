/*
 * Joins the loop layout report view to its view model and puts the title block composer into the
 * view's "LoopLayoutTitleBlockRegion".
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Loop layout View Composer for Loop layout report view binding with view.
    /// </summary>
    public class LoopLayoutReportViewComposer : CompositeViewComposer<LoopLayoutReportView>
    {
        #region Constructors

        /// <summary>
        /// Both arguments are supplied by the caller, and the title block composer becomes a child
        /// of this composite.
        /// </summary>
        public LoopLayoutReportViewComposer(LoopLayoutReportViewModel loopLayoutReportViewModel,
                                            LoopLayoutTitleBlockViewComposer loopLayoutTitleBlockViewComposer)
            : base(loopLayoutReportViewModel)
        {
            // The region name has to match the region the view declares for the title block.
            AddViewComposerToRegion("LoopLayoutTitleBlockRegion", loopLayoutTitleBlockViewComposer);
        }

        #endregion
    }
}
