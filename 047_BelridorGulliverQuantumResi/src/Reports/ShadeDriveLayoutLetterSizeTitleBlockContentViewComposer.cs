/*
 * Chooses what fills the letter-size content region under the title block: general notes when the
 * shared view data has no selected floor plan, and the floor plan composer otherwise. LoadContent
 * runs in three cases: when a composer of this type reports it is initialized, before a visible
 * shade drive layout report refreshes, and when the shared data signals a floor change. Region
 * views are destroyed and rebuilt only when the wanted kind differs from the one held in
 * activeViewComposer. Destroy detaches the handler from the singleton, which would otherwise keep
 * this composer referenced.
 */
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutLetterSizeTitleBlockContentViewComposer : CompositeViewComposer<ShadeDriveLayoutLetterSizeTitleBlockContentView>
    {
        #region Fields

        /// <summary>
        /// The one child composer now in the content region; LoadContent reads its ViewName to tell
        /// which kind is showing.
        /// </summary>
        private ViewComposer activeViewComposer;

        #endregion

        #region Constructor

        public ShadeDriveLayoutLetterSizeTitleBlockContentViewComposer(ShadeDriveLayoutTitleBlockViewModel titleBlockViewModel)
            : base(titleBlockViewModel)
        {
            this.ViewName = nameof(ShadeDriveLayoutLetterSizeTitleBlockContentView);
            // Removed again in Destroy. A new delegate over the same method matches the one added
            // here, so that removal works.
            Singleton<ShadeDriveLayoutCommonDataForView>.Instance.PropertyChanged += new PropertyChangedEventHandler(ReportViewCommonData_PropertyChanged);
        }

        #endregion

        #region Overrides

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // No filter is given, so every composer that finishes initializing arrives here; the
            // handler acts only on composers of this type.
            EventMessenger.SubscribeToEvent<ComposerInitializedEvent, UIEventArgs<ViewComposer>>(this, this.OnTitleBlockViewComposerLoaded, null);
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, this.OnPreReportRefresh, UICommunicationType.PreRefreshReport, (args) => args.UIContext == QuantumResiUIContext.ShadeDriveLayoutReport);
        }

        public override void Destroy()
        {
            base.Destroy();
            Singleton<ShadeDriveLayoutCommonDataForView>.Instance.PropertyChanged -= new PropertyChangedEventHandler(ReportViewCommonData_PropertyChanged);
            this.EventMessenger.UnsubscribeAll(this);
        }
        #endregion

        #region Private Helpers

        private void OnTitleBlockViewComposerLoaded(UIEventArgs<ViewComposer> eventArgs)
        {
            if (eventArgs.Data is ShadeDriveLayoutLetterSizeTitleBlockContentViewComposer)
            {
                LoadContent();
            }
        }

        private void OnPreReportRefresh(UICommunicationEventArgs eventArgs)
        {
            ReportOption reportOption = eventArgs.Data as ReportOption;
            // Skips refreshes for hidden reports and for messages whose data is not a
            // ReportOption.
            if (reportOption != null && reportOption.IsReportVisible)
            {
                this.LoadContent();
            }
        }

        private void LoadContent()
        {
            if (Singleton<ShadeDriveLayoutCommonDataForView>.Instance.SelectedGraphicalFloorPlan == null)
            {
                // Rebuilds only when nothing is shown yet or the floor plan content is shown, so
                // repeated loads with no floor keep the existing notes view.
                if (this.activeViewComposer == null || this.activeViewComposer?.ViewName != nameof(ShadeDriveLayoutLetterSizeGeneralNotesContentView))
                {
                    this.DestroyViewsInRegion(RegionNames.LoopLayoutLetterSizeContentRegion);
                    this.activeViewComposer = CreateViewComposer<ShadeDriveLayoutTitleBlockViewModel, ShadeDriveLayoutLetterSizeGeneralNotesContentView>(RegionNames.LoopLayoutLetterSizeContentRegion);
                    // Set by hand because the check above compares against this name on the next
                    // load.
                    this.activeViewComposer.ViewName = nameof(ShadeDriveLayoutLetterSizeGeneralNotesContentView);
                }
                return;
            }

            // With a floor selected, the same rule applies: swap the region only when the floor
            // plan content is not already there.
            if (this.activeViewComposer == null || this.activeViewComposer?.ViewName != nameof(ShadeDriveLayoutLetterSizeFloorPlanContentView))
            {
                this.DestroyViewsInRegion(RegionNames.LoopLayoutLetterSizeContentRegion);
                this.activeViewComposer = CreateViewComposer<ShadeDriveLayoutLetterSizeFloorPlanContentViewComposer>(RegionNames.LoopLayoutLetterSizeContentRegion);
            }

        }

        /// <summary>
        /// Reloads the content when the selected floor changes.
        /// </summary>
        private void ReportViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ReLoadViewOnFloorChange")
            {
                LoadContent();
            }
        }
        #endregion
    }
}
