/*
 * Fills the preview title block's content region with a D-size or a letter-size title block, based
 * on the page type in the preview data singleton. Nothing is loaded at construction. The work
 * happens when a PreRefreshReport event for the loop layout report context carries a visible
 * ReportOption. The composer currently in the region is cached, and it is replaced only when the
 * needed kind changes. Destroy drops every event subscription this composer made.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// LoopLayout TitleBlock Blob ViewComposer for LoopLayoutTitleBlockView binding with view.
    /// </summary>
    public class LoopLayoutTitleBlockViewComposer : CompositeViewComposer<LoopLayoutTitleBlockView>
    {
        /// <summary>
        /// Null until the first load; afterwards it is compared by ViewName to decide whether the
        /// region must be rebuilt.
        /// </summary>
        private ViewComposer activeViewComposer;

        public LoopLayoutTitleBlockViewComposer(LoopLayoutTitleBlockViewModel loopLayoutTitleBlockViewModel)
            : base(loopLayoutTitleBlockViewModel)
        { }

        protected override void ConfigureEventSubscriptions()
        {
            // Adds the pre-refresh subscription to those the base sets up; events for other UI
            // contexts are filtered out.
            base.ConfigureEventSubscriptions();

            //Event Handling of PreRefreshReport
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnLoopLayoutPreReportRefresh,
                UICommunicationType.PreRefreshReport,
                args => (args.UIContext == QuantumResiUIContext.LoopLayoutReport));
        }

        /// <summary>
        /// Called when [Destroy].
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            // Unsubscribing after the base destroy means the messenger no longer calls back into a
            // composer whose views are gone.
            EventMessenger.UnsubscribeAll(this); // Release all event registration at OnDestroy()
        }

        #region Private methods

        private IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<LoopLayoutReportDataForView>.Instance;

        /// <summary>
        /// Called before the loop layout report is refreshed.
        /// Loads the title block content when the report is visible.
        /// </summary>
        private void OnLoopLayoutPreReportRefresh(UICommunicationEventArgs eventArgs)
        {
            // If Data is not a ReportOption the cast gives null and nothing is loaded; a hidden
            // report is skipped too.
            ReportOption reportOption = eventArgs.Data as ReportOption;
            if (reportOption != null && reportOption.IsReportVisible)
            {
                LoadContent();

                // The usage event is logged only when content was loaded.
                DaldeVoUtilities.LogAppCenterEvent("System layout report generated");
            }
        }

        /// <summary>
        /// Loads the content
        /// </summary>
        private void LoadContent()
        {
            // EPortrait and DPortrait both use the D-size title block, and every other page type
            // uses the letter-size one. For example, going from Letter to DPortrait finds
            // the cached ViewName "LetterSizeTitleBlockContentView", so the region is rebuilt. A
            // second DPortrait refresh finds a match and does nothing.
            if (GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == InfoObjects.ReferenceInfo.FloorPlanReportPageType.EPortrait
                || GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == InfoObjects.ReferenceInfo.FloorPlanReportPageType.DPortrait)
            {
                if (activeViewComposer == null || activeViewComposer.ViewName != "DSizeTitleBlockContentView")
                {
                    // The old views are removed first, so the region never holds both title block
                    // kinds.
                    DestroyViewsInRegion("LoopLayoutTitleBlockContentRegion");
                    activeViewComposer = CreateViewComposer<DSizeTitleBlockContentViewComposer>(
                        "LoopLayoutTitleBlockContentRegion");
                }
            }
            else
            {
                if (activeViewComposer == null || activeViewComposer.ViewName != "LetterSizeTitleBlockContentView")
                {
                    DestroyViewsInRegion("LoopLayoutTitleBlockContentRegion");
                    // Matches the D-size branch: the region is rebuilt only when the cached
                    // composer is missing or is not the letter-size one.
                    activeViewComposer = CreateViewComposer<LetterSizeTitleBlockContentViewComposer>(
                        "LoopLayoutTitleBlockContentRegion");
                }
            }
        }

        #endregion
    }
}
