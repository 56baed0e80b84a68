/*
 * Composes the graphical area templates report screen inside a ReportContainerView bound to the
 * container view model. The area templates report view goes into ReportRegion and the graphical
 * parameters panel into ReportParameterRegion. The composed view is identified by the name
 * GraphicalAreaTemplatesReportContainerView.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// GraphicalAreaTemplates view composer
    /// </summary>
    public class GraphicalAreaTemplatesContainerViewComposer : CompositeViewComposer<ReportContainerView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalAreaTemplatesContainerViewComposer" /> class.
        /// </summary>
        /// <param name="layoutViewModel">The graphical area templates report container view model.</param>
        /// <param name="reportViewComposer">The area templates report view composer.</param>
        /// <param name="graphicalAreaTemplatesdParametersViewComposer">The graphical AreaTemplates report parameters view composer.</param>
        public GraphicalAreaTemplatesContainerViewComposer(
            GraphicalAreaTemplatesContainerViewModel layoutViewModel,
            AreaTemplatesReportViewComposer reportViewComposer,
            ViewComposer<GraphicalAreaTemplatesParametersViewModel, GraphicalAreaTemplatesParametersView> graphicalAreaTemplatesdParametersViewComposer)
            : base(layoutViewModel)
        {
            AddViewComposerToRegion("ReportRegion", reportViewComposer);
            AddViewComposerToRegion("ReportParameterRegion", graphicalAreaTemplatesdParametersViewComposer);
            ViewName = "GraphicalAreaTemplatesReportContainerView";
        }
    }
}
