/*
 * Keeps the diagnostics side tree's selected area in step with the Diagnostics main tab and the
 * chosen diagnostics action. Tab and action events update two flags. When the tab is open, the
 * action is individual load diagnosis and the view is initialised, the first non-template leaf
 * under the current root is selected and its ancestors are expanded. Setting SelectedArea
 * publishes deselect and select events and flips the per-context IsSelected flags.
 */
using System.Collections;
using System.Linq;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsIdentifyLoadsLeftViewModel : TreeViewModel
    {
        #region Fields

        private AreaModelView selectedArea;

        private bool isDiagnosticsTabSelected;
        private DiagnosticsAction currentDiagnosticsAction;
        #endregion

        #region Methods
        #region Properties

        public AreaModelView SelectedArea
        {
            get => selectedArea;
            // The old area is deselected and its event published before the field is replaced, so
            // listeners see deselect then select; assigning the current area does nothing.
            protected set
            {
                if (value != selectedArea)
                {
                    if (selectedArea != null)
                    {
                        UIEventArgs uiEventArgs = new UIEventArgs(UIContext, selectedArea);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);
                        selectedArea.IsSelected[UIContext] = false;
                    }
                    selectedArea = value;
                    if (selectedArea != null)
                    {
                        UIEventArgs uiEventArgs = new UIEventArgs(UIContext, selectedArea);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                        selectedArea.IsSelected[UIContext] = true;
                    }
                    RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }

        /// <summary>
        /// The tree shows the instance and non-templated areas of whichever root area is selected
        /// application-wide.
        /// </summary>
        public override ICollection SourceCollection => ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.InstanceAndNonTemplatedAreaCollection;
        #endregion
        protected override void ConfigureEventSubscriptions()
        {
            // The filters pass only Application-context events whose data is the Diagnostics main
            // tab; other tabs are ignored.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnDiagnosticsTabSelected, args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab && (ApplicationMainTab)args.Data == ApplicationMainTab.Diagnostics);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnDiagnosticsTabDeSelected, args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab && (ApplicationMainTab)args.Data == ApplicationMainTab.Diagnostics);
            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
        }

        private void SelectFirstLeafAreaIfCurrentViewInitialised()
        {
            if (Initialized)
            {
                SelectFirstLeafArea();
            }
        }

        private void SelectFirstLeafArea()
        {
            // An existing leaf selection is kept, while a null or non-leaf one is replaced; if no
            // non-template leaf exists, SelectedArea becomes null.
            if (SelectedArea == null || (SelectedArea != null && !SelectedArea.IsLeaf))
            {
                AreaModelView rootArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                SelectedArea = rootArea.GetAllLeafAreas(false).FirstOrDefault(area => !area.IsTemplateArea);
            }

            // Ensure all parent areas are expanded until first leaf area.
            if (SelectedArea != null)
            {
                ExpandAllParentAreas(SelectedArea);
            }
        }

        private void ExpandAllParentAreas(AreaModelView areaModelView)
        {
            // Climbs ParentModelView until it is no longer an AreaModelView, expanding each
            // ancestor in this UIContext; the area itself is not expanded.
            AreaModelView parentAreaModelView = areaModelView.ParentModelView as AreaModelView;
            if (parentAreaModelView != null)
            {
                parentAreaModelView.IsExpanded[UIContext] = true;
                ExpandAllParentAreas(parentAreaModelView);
            }
        }


        private void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            isDiagnosticsTabSelected = true;
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseIndividualLoads)
            {
                SelectFirstLeafAreaIfCurrentViewInitialised();
            }
        }

        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            // This check runs before the new action is stored, so it selects only while the tab is
            // already open; if the tab opens later, OnDiagnosticsTabSelected reads the stored
            // action instead.
            if (eventArgs.Data != null && isDiagnosticsTabSelected && eventArgs.Data == DiagnosticsAction.DiagnoseIndividualLoads)
            {
                SelectFirstLeafAreaIfCurrentViewInitialised();
            }
            currentDiagnosticsAction = eventArgs.Data;
        }

        private void OnDiagnosticsTabDeSelected(UIEventArgs args)
        {
            isDiagnosticsTabSelected = false;
            // Clearing through the setter publishes the deselect event and clears IsSelected; on
            // the next opening SelectFirstLeafArea sees null and picks the first leaf again.
            SelectedArea = null;
        }
    }
    #endregion
}
