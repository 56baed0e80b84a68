/*
 * Builds the report view around its view model and, when constructed, puts the given title block
 * composer into the LoopLayoutTitleBlockRegion.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutReportViewComposer : CompositeViewComposer<ShadeDriveLayoutReportView>
    {
        #region Constructor

        public ShadeDriveLayoutReportViewComposer(ShadeDriveLayoutReportViewModel reportViewModel, ShadeDriveLayoutTitleBlockViewComposer titleBlockViewComposer)
            : base(reportViewModel)
        {
            this.AddViewComposerToRegion(RegionNames.LoopLayoutTitleBlockRegion, titleBlockViewComposer);
        }
        #endregion
    }
}
