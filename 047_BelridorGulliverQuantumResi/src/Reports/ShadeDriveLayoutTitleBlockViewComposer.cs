/*
 * Composes the on-screen shade drive title block and swaps its content view to match the selected
 * page format. Before each visible report refresh, it checks whether the page type is one of the
 * two D-size formats. If the composer in the title block content region isn't already the matching
 * one, it destroys that region's views and creates the D-size or letter-size content composer.
 * Because the current child is tracked, repeated refreshes with an unchanged format keep the
 * existing view. Destroy also drops every event subscription held by this composer.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutTitleBlockViewComposer : CompositeViewComposer<ShadeDriveLayoutTitleBlockView>
    {
        #region Overrides of ViewComposer

        /// <summary>
        /// Null until the first visible refresh; its ViewName tells which content variant is
        /// loaded.
        /// </summary>
        private ViewComposer activeViewComposer;

        public ShadeDriveLayoutTitleBlockViewComposer(ShadeDriveLayoutTitleBlockViewModel titleBlockViewModel)
            : base(titleBlockViewModel)
        {
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            EventMessenger.SubscribeToUICommunicationEvent(this, OnShadeDriveLayoutPreReportRefresh,
                UICommunicationType.PreRefreshReport,
                args => args.UIContext == QuantumResiUIContext.ShadeDriveLayoutReport);
        }

        public override void Destroy()
        {
            base.Destroy();
            EventMessenger.UnsubscribeAll(this);
        }

        #endregion

        #region Private Members

        private IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get
            {
                return Singleton<ShadeDriveLayoutReportData>.Instance;
            }
        }

        #endregion

        #region Event Handlers

        private void OnShadeDriveLayoutPreReportRefresh(UICommunicationEventArgs eventArgs)
        {
            var reportOptions = eventArgs.Data as ReportOption;
            // Hidden reports, and events whose payload is not a ReportOption, leave the content
            // untouched.
            if (reportOptions != null && reportOptions.IsReportVisible)
            {
                LoadContent();
            }
        }

        #endregion

        #region Private Methods

        private void LoadContent()
        {
            // Every page type other than DSizeFormat1 and DSizeFormat2 gets the letter-size
            // content, Best_Fit included.
            if ((GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.DSizeFormat1) ||
                (GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.DSizeFormat2))
            {
                if (activeViewComposer == null || activeViewComposer.ViewName != "ShadeDriveLayoutDSizeTitleBlockContentView")
                {
                    // Old views are destroyed first, so the region holds only one content view at
                    // a time.
                    this.DestroyViewsInRegion("LoopLayoutTitleBlockContentRegion");
                    activeViewComposer = CreateViewComposer<ShadeDriveLayoutDSizeTitleBlockContentViewComposer>("LoopLayoutTitleBlockContentRegion");
                }
            }
            else
            {
                if (activeViewComposer == null || activeViewComposer.ViewName != "ShadeDriveLayoutLetterSizeTitleBlockContentView")
                {
                    this.DestroyViewsInRegion("LoopLayoutTitleBlockContentRegion");
                    activeViewComposer = CreateViewComposer<ShadeDriveLayoutLetterSizeTitleBlockContentViewComposer>("LoopLayoutTitleBlockContentRegion");
                }
            }
        }
        #endregion
    }
}
