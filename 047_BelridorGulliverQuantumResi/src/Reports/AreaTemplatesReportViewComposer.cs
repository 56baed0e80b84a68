/*
 * Builds the outermost report composer around its view model and places the injected title block
 * composer into LoopLayoutTitleBlockRegion, which starts the nested title block and content
 * composition.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>View ViewComposer for AreaTemplates Report - [ Outer Most ]</summary>
    public class AreaTemplatesReportViewComposer : CompositeViewComposer<AreaTemplatesReportView>
    {
        public AreaTemplatesReportViewComposer(AreaTemplatesReportViewModel reportViewModel,
                                             AreaTemplatesTitleBlockViewComposer titleBlockViewComposer)
            : base(reportViewModel)
        {
            this.AddViewComposerToRegion("LoopLayoutTitleBlockRegion", titleBlockViewComposer);
        }
    }
}
