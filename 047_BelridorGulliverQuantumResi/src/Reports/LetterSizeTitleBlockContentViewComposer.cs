/*
 * Chooses what fills the letter-size title block's content region: general notes when the shared
 * report data has no selected floor plan, otherwise a floor plan composer. Content is loaded after
 * a composer of this type reports it was initialized, before a refresh of a visible loop layout
 * report, and when the shared data announces a floor change. The shared singleton's event is
 * hooked in the constructor and unhooked in Destroy. The current child composer is tracked so that
 * an unchanged mode is not rebuilt.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LetterSizeTitleBlockContentViewComposer : CompositeViewComposer<LetterSizeTitleBlockContentView>
    {
        /// <summary>
        /// Child composer now in the content region; its ViewName tells LoadContent which mode is
        /// showing, and null means nothing has been loaded yet.
        /// </summary>
        private ViewComposer activeViewComposer;
        public LetterSizeTitleBlockContentViewComposer(LoopLayoutTitleBlockViewModel loopLayoutTitleBlockViewModel)
            : base(loopLayoutTitleBlockViewModel)
        {
            this.ViewName = "LetterSizeTitleBlockContentView";
            Singleton<LoopLayoutReportCommonDataForView>.Instance.PropertyChanged += new PropertyChangedEventHandler(this.ReportViewCommonData_PropertyChanged);
        }
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            this.EventMessenger.SubscribeToEvent<ComposerInitializedEvent, UIEventArgs<ViewComposer>>(this, new Action<UIEventArgs<ViewComposer>>(this.OnLoopLayoutTitleBlockViewComposerLoaded), null, false);
            // The filter passes only loop layout report events whose Data is a ReportOption, which
            // is what lets OnLoopLayoutPreReportRefresh cast Data without failing.
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, new Action<UICommunicationEventArgs>(this.OnLoopLayoutPreReportRefresh), UICommunicationType.PreRefreshReport, (UICommunicationEventArgs args) => args.UIContext == QuantumResiUIContext.LoopLayoutReport && args.Data is ReportOption, false);
        }
        public override void Destroy()
        {
            base.Destroy();
            // A new delegate still removes the handler because delegates compare by target and
            // method; without this the singleton keeps the composer reachable and reloading.
            Singleton<LoopLayoutReportCommonDataForView>.Instance.PropertyChanged -= new PropertyChangedEventHandler(this.ReportViewCommonData_PropertyChanged);
            this.EventMessenger.UnsubscribeAll(this);
        }
        private void OnLoopLayoutTitleBlockViewComposerLoaded(UIEventArgs<ViewComposer> eventArgs)
        {
            if (eventArgs.Data is LetterSizeTitleBlockContentViewComposer)
            {
                this.LoadContent();
            }
        }
        private void OnLoopLayoutPreReportRefresh(UICommunicationEventArgs eventArgs)
        {
            if (((ReportOption)eventArgs.Data).IsReportVisible)
            {
                this.LoadContent();
            }
        }
        private void LoadContent()
        {
            if (Singleton<LoopLayoutReportCommonDataForView>.Instance.SelectedGraphicalFloorPlan == null)
            {
                // The view is rebuilt only when the mode changes: the region is cleared before the
                // new composer is created, and repeated calls with the same selection leave the
                // current view alone.
                if (this.activeViewComposer == null || this.activeViewComposer.ViewName != "LetterSizeGeneralNotesContentView")
                {
                    this.DestroyViewsInRegion("LoopLayoutLetterSizeContentRegion");
                    this.activeViewComposer = this.CreateViewComposer<LoopLayoutTitleBlockViewModel, LetterSizeGeneralNotesContentView>("LoopLayoutLetterSizeContentRegion", null);
                    // Set here so the next LoadContent call recognises the general notes mode and
                    // skips rebuilding it.
                    this.activeViewComposer.ViewName = "LetterSizeGeneralNotesContentView";
                    return;
                }
            }
            else if (this.activeViewComposer == null || this.activeViewComposer.ViewName != "LetterSizeFloorPlanContentView")
            {
                this.DestroyViewsInRegion("LoopLayoutLetterSizeContentRegion");
                this.activeViewComposer = this.CreateViewComposer<LetterSizeFloorPlanContentViewComposer>("LoopLayoutLetterSizeContentRegion");
                return;
            }
        }
        private void ReportViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ReLoadViewOnFloorChange")
            {
                this.LoadContent();
            }
        }
    }
}
