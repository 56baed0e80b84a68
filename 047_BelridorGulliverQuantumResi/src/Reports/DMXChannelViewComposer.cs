/*
 * Puts the DMX channel parameter panel into the container's ReportParameterRegion. It gives both
 * the container and the inner report view the same view name, so the report area and its
 * parameters are composed together under one view.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The Residential DMX Channel Report ViewComposer class
    /// </summary>
    public class DMXChannelViewComposer : ReportContainerViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DMXChannelViewComposer"/> class
        /// </summary>
        public DMXChannelViewComposer(DMXChannelViewModel dmxChannelViewModel,
                                      ViewComposer<DMXChannelReportParametersViewModel, DMXChannelReportParametersView> dmxChannelReportParametersViewComposer,
                                      ReportViewComposer reportViewComposer)
            : base(dmxChannelViewModel, reportViewComposer)
        {
            // The region name must match the region the container's view defines, or the parameter
            // panel has nowhere to appear.
            this.AddViewComposerToRegion("ReportParameterRegion", dmxChannelReportParametersViewComposer);
            reportViewComposer.ViewName = "DMXChannelReportView";
            this.ViewName = "DMXChannelReportView";
        }
    }
}
