/*
 * Hosts the outer title block and decides which size of title block content fills
 * LoopLayoutTitleBlockContentRegion. Each pre-refresh message for this report that carries a
 * visible ReportOption runs LoadContent, which reads the selected page type from the shared layout
 * data. D-sheet floor plan and D-sheet with notes get the D-size content composer, and every other
 * type gets the letter-size one. The active composer is tracked so that a refresh with an
 * unchanged size leaves existing content in place.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    /// <summary>View composer for report title block - [ Outer Most ]</summary>
    public class AreaTemplatesTitleBlockViewComposer : CompositeViewComposer<AreaTemplatesTitleBlockView>
    {
        #region Member Variable(s)

        /// <summary>Active View Composer for underlying content</summary>
        private ViewComposer activeViewComposer;

        #endregion

        #region Constructor(s)

        /// <summary>Initializes a new instance of the AreaTemplatesTitleBlockViewComposer class.</summary>
        /// <param name="titleBlockViewModel">view model to be used.</param>
        public AreaTemplatesTitleBlockViewComposer(AreaTemplatesTitleBlockViewModel titleBlockViewModel)
            : base(titleBlockViewModel)
        {
        }

        #endregion

        #region Event Subscription(s)
        /// <summary>Configure event subscription(s)</summary>
        protected override void ConfigureEventSubscriptions()
        {
            // base implementation is called first
            base.ConfigureEventSubscriptions();

            // Subscribe to pre-refresh report event
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this, this.OnGraphicalAreaTemplatesPreReportRefresh, UICommunicationType.PreRefreshReport,
                args => args.UIContext == QuantumResiUIContext.GraphicalAreaTemplatesReport, false);

        }
        #endregion

        #region Destroy

        /// <summary>Destroy this instance.</summary>
        public override void Destroy()
        {
            base.Destroy();
            // Removes the pre-refresh subscription made in ConfigureEventSubscriptions.
            this.EventMessenger.UnsubscribeAll(this);
        }
        #endregion

        #region Graphical reportData
        /// <summary>Gets Graphical report data.</summary> 
        private IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            // The shared singleton is read on every access, so LoadContent sees the page selected
            // at the time it runs.
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }

        #endregion

        #region Event Handler(s)/Subscriber(s)

        /// <summary>Executes before refreshing report.</summary>
        /// <param name="eventArgs">The report event args.</param>
        private void OnGraphicalAreaTemplatesPreReportRefresh(UICommunicationEventArgs eventArgs)
        {
            // The subscription filter checks only the context, so this handler tests for a
            // ReportOption itself, and a missing option or a hidden report leaves the content
            // unchanged.
            var reportOption = eventArgs.Data as ReportOption;
            if (reportOption != null && reportOption.IsReportVisible) { this.LoadContent(); }
        }

        /// <summary>
        ///   Load Content method
        /// </summary>
        private void LoadContent()
        {
            // Both D-sheet page types share one content composer. For example, switching from
            // DSheetFloorPlan to DSheetWithNotes while the active ViewName already equals
            // AreaTemplatesDSizeTitleBlockContentView rebuilds nothing.
            if (this.GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.DSheetFloorPlan ||
                this.GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.DSheetWithNotes)
            {
                if (this.activeViewComposer == null || this.activeViewComposer.ViewName != "AreaTemplatesDSizeTitleBlockContentView")
                {
                    // The region is cleared before the new composer is created, so letter-size and
                    // D-size content are not hosted together.
                    this.DestroyViewsInRegion("LoopLayoutTitleBlockContentRegion");

                    this.activeViewComposer =
                              this.CreateViewComposer<AreaTemplatesDSizeTitleBlockContentViewComposer>("LoopLayoutTitleBlockContentRegion");
                }
                // Returning keeps the letter-size branch below from replacing the D-size content.
                return;
            }

            // Every other page type, general notes included, gets letter-size content, which in
            // turn picks between the notes view and the floor-plan view.
            if (this.activeViewComposer == null || this.activeViewComposer.ViewName != "AreaTemplatesLetterSizeTitleBlockContentView")
            {
                this.DestroyViewsInRegion("LoopLayoutTitleBlockContentRegion");

                this.activeViewComposer =
                          this.CreateViewComposer<AreaTemplatesLetterSizeTitleBlockContentViewComposer>("LoopLayoutTitleBlockContentRegion");
            }
        }
        #endregion
    }
}
