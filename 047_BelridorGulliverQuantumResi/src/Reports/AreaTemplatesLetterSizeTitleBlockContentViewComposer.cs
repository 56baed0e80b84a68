/*
 * Chooses and hosts the inner content of the letter-size title block, placing either a
 * general-notes view or a floor-plan view in LoopLayoutLetterSizeContentRegion. The choice depends
 * on whether the shared view data singleton has a selected graphical floor plan. LoadContent runs
 * in three cases: when a composer of this type reports itself initialized, when a visible report
 * is about to refresh, and when the shared data raises ReLoadViewOnFloorChange. Destroy detaches
 * both the singleton handler and the messenger subscriptions.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.ComponentModel;

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    /// <summary>View composer for report title block content - [ Inner Most ]</summary>
    public class AreaTemplatesLetterSizeTitleBlockContentViewComposer : CompositeViewComposer<AreaTemplatesLetterSizeTitleBlockContentView>
    {
        #region Member Variable(s)

        /// <summary>Active View Composer for underlying content</summary>
        private ViewComposer activeViewComposer;

        #endregion

        #region Constructor(s)
        /// <summary>Initializes a new instance of the AreaTemplatesLetterSizeTitleBlockContentViewComposer class.</summary>
        /// <param name="titleBlockViewModel">view model to be used.</param>
        public AreaTemplatesLetterSizeTitleBlockContentViewComposer(AreaTemplatesTitleBlockViewModel titleBlockViewModel)
            : base(titleBlockViewModel)
        {
            this.ViewName = "AreaTemplatesLetterSizeTitleBlockContentView";
            // The singleton's event keeps a reference to this composer until the handler is
            // removed, so this subscription must stay paired with the removal in Destroy.
            Singleton<GraphicalAreaTemplatesCommonDataForView>.Instance.PropertyChanged += this.ReportViewCommonData_PropertyChanged;
        }
        #endregion

        #region Event Subscription(s)
        /// <summary>Configure event subscription(s)</summary>
        protected override void ConfigureEventSubscriptions()
        {
            // base implementation is called first
            base.ConfigureEventSubscriptions();

            // Subscribe to title block view composer loaded event
            this.EventMessenger.SubscribeToEvent<ComposerInitializedEvent, UIEventArgs<ViewComposer>>(
                this, this.OnTitleBlockViewComposerLoaded, null, false);

            // Subscribe to pre-refresh report event
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, this.OnPreReportRefresh, UICommunicationType.PreRefreshReport,
              args => args.UIContext == QuantumResiUIContext.GraphicalAreaTemplatesReport && args.Data as ReportOption != null, false);
        }
        #endregion

        #region Destroy
        /// <summary>Destroy this instance.</summary>
        public override void Destroy()
        {
            base.Destroy();

            Singleton<GraphicalAreaTemplatesCommonDataForView>.Instance.PropertyChanged -= this.ReportViewCommonData_PropertyChanged;
            // Drops the initialized and pre-refresh subscriptions made in
            // ConfigureEventSubscriptions.
            this.EventMessenger.UnsubscribeAll(this);
        }

        #endregion

        #region Event Handler(s)/Subscriber(s)

        /// <summary>Initialize title block view composer</summary>
        private void OnTitleBlockViewComposerLoaded(UIEventArgs<ViewComposer> eventArgs)
        {
            // The initialized event is raised for many composers, and content loads only when its
            // payload is of this composer's type, so other composers starting up do not rebuild
            // this region.
            if (eventArgs.Data is AreaTemplatesLetterSizeTitleBlockContentViewComposer)
            {
                this.LoadContent();
            }
        }

        /// <summary>Method will be used to execute before refreshing report.</summary>
        /// <param name="eventArgs">The report event args.</param>
        private void OnPreReportRefresh(UICommunicationEventArgs eventArgs)
        {
            // The subscription filter already requires Data to be a ReportOption, so this cast is
            // not null here. A hidden report is skipped and keeps its current content.
            var reportOption = eventArgs.Data as ReportOption;
            if (reportOption.IsReportVisible) { this.LoadContent(); }
        }

        /// <summary>
        ///   Load Content method
        /// </summary>
        private void LoadContent()
        {
            if (Singleton<GraphicalAreaTemplatesCommonDataForView>.Instance.SelectedGraphicalFloorPlan == null)
            {
                // The check compares by view name, so repeated calls with no floor plan keep the
                // existing notes composer. For example, the first call finds the field null and
                // creates the composer, and a second call finds the name equal and does nothing.
                if (this.activeViewComposer == null || this.activeViewComposer.ViewName != "AreaTemplatesLetterSizeGeneralNotesContentView")
                {
                    // Old views leave the region before the new composer is created in it, so the
                    // region does not hold notes and floor-plan content together.
                    this.DestroyViewsInRegion("LoopLayoutLetterSizeContentRegion");

                    this.activeViewComposer =
                              this.CreateViewComposer<AreaTemplatesTitleBlockViewModel, AreaTemplatesLetterSizeGeneralNotesContentView>(
                                  "LoopLayoutLetterSizeContentRegion");

                    // The name is assigned here because later calls compare against this exact
                    // string to decide whether to rebuild.
                    this.activeViewComposer.ViewName = "AreaTemplatesLetterSizeGeneralNotesContentView";
                }
                // Returning keeps the floor-plan branch below from replacing the notes view just
                // created.
                return;
            }

            // With a floor plan selected, the notes view, or no view, is replaced by the
            // floor-plan content composer. An active composer whose ViewName already reads
            // AreaTemplatesLetterSizeFloorPlanContentView is kept.
            if (this.activeViewComposer == null || this.activeViewComposer.ViewName != "AreaTemplatesLetterSizeFloorPlanContentView")
            {
                this.DestroyViewsInRegion("LoopLayoutLetterSizeContentRegion");


                this.activeViewComposer =
                          this.CreateViewComposer<AreaTemplatesLetterSizeFloorPlanContentViewComposer>(
                              "LoopLayoutLetterSizeContentRegion");
            }
        }

        /// <summary>ReportViewCommonData_PropertyChanged occured</summary>
        private void ReportViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this property name triggers a reload, and every other change on the shared data
            // is ignored.
            if (e.PropertyName == "ReLoadViewOnFloorChange")
            {
                this.LoadContent();
            }
        }
        #endregion
    }
}
