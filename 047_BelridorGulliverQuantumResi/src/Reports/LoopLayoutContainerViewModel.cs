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
using Belridor.Gulliver.FloorPlan.PrintAndExport;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.UI.MessageView;
using Belridor.Gulliver.DomainObjects.GulliverMergeLibWrapperObject.Constant;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.Feature;
using Belridor.Gulliver.FloorPlan.FloorPlanExport;
using Belridor.Gulliver.UIFramework.WpfCore.Popup;
using Belridor.Gulliver.DomainObjects.SchematicDrawing;
using Belridor.Gulliver.Infrastructure.Service;
using Belridor.Gulliver.InfoObjects.ComponentInfo;
using Belridor.Gulliver.ViewModels;
using Belridor.Gulliver.Infrastructure.EventArgs;
using Belridor.Gulliver.DomainObjects.GulliverMergeLibWrapperObject;
using Belridor.Gulliver.DomainObjects.GulliverMergeLibWrapperObject.MergeProjectManager;
using Belridor.Gulliver.DomainObjects.OCRManager;
using Belridor.Gulliver.Infrastructure.Logging;
using Belridor.Gulliver.Infrastructure.OperationManager;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.CalendarService;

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
