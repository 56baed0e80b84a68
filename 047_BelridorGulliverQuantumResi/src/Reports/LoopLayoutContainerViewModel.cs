/*
 * Gives the loop-layout report container its own view model type, which
 * LoopLayoutContainerViewComposer takes as its constructor argument; all of its behaviour comes
 * from ReportContainerViewModel.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure;
using Autofac;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoopLayoutContainerViewModel : ReportContainerViewModel
    {
        /// <summary>
        /// Adds no setup of its own; construction is left entirely to the base class.
        /// </summary>
        public LoopLayoutContainerViewModel()
            : base() { }

    }
}
