/*
 * An abstract composer that builds the report container view from its view model. It places the
 * given report view composer in the region named ReportRegion, so concrete subclasses only choose
 * which report goes into the container.
 */
using System.Windows.Controls;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class ReportContainerViewComposer : CompositeViewComposer<ReportContainerView>
    {
        public ReportContainerViewComposer(ReportContainerViewModel reportContainerViewModel, ReportViewComposer reportViewComposer)
            : base(reportContainerViewModel)
        {
            // The region name must match the one the container view expects, or the report is not
            // shown.
            AddViewComposerToRegion("ReportRegion", reportViewComposer);
        }
    }
}
