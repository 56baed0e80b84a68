/*
 * Builds the main application content as a set of tabs, each tied to a region and, for most tabs,
 * to an action-selector view in a second region. Subclasses call RegisterStandardTabs or the
 * individual RegisterStandard*Tab methods, which go through RegisterActionSelectorTab or
 * RegisterTab and hand a callback to RegisterTabbedRegion. Once tab-select events are registered,
 * a BeforeObjectSelectionEvent carrying an ApplicationMainTab in the application context leads to
 * OnTabSelected. When IsEagerUnload is true, an ObjectDeSelectedEvent unloads that tab. Both
 * handlers show a wait cursor while they run.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Diagnostics;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public abstract class ClassicContentViewComposer : TabSelectCompositeViewComposer<ClassicContentView, ApplicationMainTab>
    {
        /// <summary>
        /// Gets whether or not to eager-unload the selected <see cref="ApplicationMainTab"/>
        /// </summary>
        protected virtual bool IsEagerUnload { get { return false; } }

        /// <summary>
        /// Only Programming and Activate content is eager-loaded; Design, Transfer, Diagnostics and
        /// any other content fall through to false.
        /// </summary>
        protected override bool IsEagerLoad(TabbedContent content)
        {
            if (content is TabbedContent<ProgrammingViewComposer>)
            {
                return true;
            }

            if (content is TabbedContent<ActivateViewComposer>)
            {
                return true;
            }

            return false;
        }

        protected ClassicContentViewComposer(ClassicContentViewModel contentViewModel) :
            base(contentViewModel)
        {
        }

        protected void RegisterTab<TViewComposer>(ApplicationMainTab mainTab)
            where TViewComposer : ViewComposer
        {
            // The lambda runs against the region named by mainTab.Region and registers
            // TViewComposer there, keyed by mainTab.
            RegisterTabbedRegion(mainTab.Region, region =>
            {
                region.RegisterTab<TViewComposer>(mainTab);
            });
        }

        /// <summary>
        /// Registers the content composer in the tab's own region, then the selector in
        /// selectorRegion under the same mainTab, so both are bound to one tab. For Design:
        /// DesignViewComposer goes in ApplicationMainTab.Design.Region, and
        /// DesignActionSelectorViewModel with ActionSelectorView is named "DesignActionSelector" in
        /// "DesignActionSelectorRegion".
        /// </summary>
        protected void RegisterActionSelectorTab<TViewComposer, TAction, TView, TSelectorVM>(ApplicationMainTab mainTab, String selectorRegion, String selectorViewName)
            where TViewComposer : ActionSelectCompositeViewComposer<TView, TAction>
            where TAction : ActionSelectorTypeEnum
            where TView : IView
            where TSelectorVM : ActionSelectorViewModel<TAction>
        {
            RegisterTab<TViewComposer>(mainTab);
            RegisterTabbedRegion(selectorRegion, region =>
            {
                region.RegisterTab<TSelectorVM, ActionSelectorView>(mainTab, selectorViewName);
            });
        }

        /// <summary>
        /// Registers all five tabs in this order; a subclass that wants only some of them can call
        /// the individual methods instead.
        /// </summary>
        protected void RegisterStandardTabs()
        {
            RegisterStandardDesignTab();
            RegisterStandardProgrammingTab();
            RegisterStandardActivateTab();
            RegisterStandardTransferTab();
            RegisterStandardDiagnosticsTab();
        }

        protected void RegisterStandardDesignTab()
        {
            RegisterActionSelectorTab<DesignViewComposer, DesignAction, DesignView, DesignActionSelectorViewModel>(
                ApplicationMainTab.Design, "DesignActionSelectorRegion", "DesignActionSelector");
        }

        protected void RegisterStandardProgrammingTab()
        {
            RegisterActionSelectorTab<ProgrammingViewComposer, ProgramAction, ProgrammingView, ProgramActionSelectorViewModel>(
                ApplicationMainTab.Program, "ProgramActionSelectorRegion", "ProgramActionSelector");
        }

        protected void RegisterStandardActivateTab()
        {
            RegisterActionSelectorTab<ActivateViewComposer, ActivateAction, ActivateView, ActivateActionSelectorViewModel>(
                ApplicationMainTab.Activate, "ActivateActionSelectorRegion", "ActivateActionSelector");
        }

        protected void RegisterStandardTransferTab()
        {
            // Transfer has no action selector, so only its content composer is registered.
            RegisterTab<TransferViewComposer>(ApplicationMainTab.Transfer);
        }

        protected void RegisterStandardDiagnosticsTab()
        {
            // Diagnostics uses the generic ActionSelectorViewModel<DiagnosticsAction> directly
            // instead of a dedicated selector view model.
            RegisterActionSelectorTab<DiagnosticsViewComposer, DiagnosticsAction, DiagnosticsView, ActionSelectorViewModel<DiagnosticsAction>>(
                ApplicationMainTab.Diagnostics, "DiagnosticsActionSelectorRegion", "DiagnosticsActionSelectorView");
        }

        protected override void RegisterTabSelectEvents()
        {
            // The filter passes only application-context events whose data is an
            // ApplicationMainTab.
            EventMessenger.SubscribeToEvent<BeforeObjectSelectionEvent, UIEventArgs>(this, OnApplicationMainTabSelected,
              args => (args.UIContext == UIContext.Application && args.Data is ApplicationMainTab),
              false);

            // Deselection is watched only in eager-unload mode; otherwise leaving a tab keeps its
            // loaded content.
            if (IsEagerUnload)
            {
                EventMessenger.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(this, OnApplicationMainTabDeselected,
                    args => (args.UIContext == UIContext.Application && args.Data is ApplicationMainTab),
                    false);
            }
        }

        protected override void UnregisterTabSelectEvents()
        {
            this.EventMessenger.UnsubscribeToEvent<BeforeObjectSelectionEvent, UIEventArgs>(this);
            if (IsEagerUnload)
            {
                this.EventMessenger.UnsubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(this);
            }
        }

        /// <summary>
        /// The cast repeats the subscription filter, so a null or non-tab payload is simply
        /// skipped. The finally block restores the cursor even if OnTabSelected throws.
        /// </summary>
        private void OnApplicationMainTabSelected(UIEventArgs args)
        {
            try
            {
                UtilityFunctions.SetWaitCursor();
                ApplicationMainTab mainTab = args.Data as ApplicationMainTab;
                if (mainTab != null)
                {
                    OnTabSelected(mainTab);
                }
            }
            finally
            {
                UtilityFunctions.SetDefaultCursor();
            }
        }

        /// <summary>
        /// Mirrors the selection handler, but calls UnloadTab on the tab being left.
        /// </summary>
        private void OnApplicationMainTabDeselected(UIEventArgs args)
        {
            try
            {
                UtilityFunctions.SetWaitCursor();
                ApplicationMainTab mainTab = args.Data as ApplicationMainTab;
                if (mainTab != null)
                {
                    UnloadTab(mainTab);
                }
            }
            finally
            {
                UtilityFunctions.SetDefaultCursor();
            }

        }
    }
}
