/*
 * Builds the activation actions offered for the current product. It starts from every
 * ActivateAction value for the product, removes those the selected project has nothing to act on,
 * and then applies a feature flag. If the selected action was one of the project-dependent ones
 * and has been removed, the selection falls back to ActivateProcessors. Selecting the Activate
 * main tab raises a change for ActionOptions so bound views read the options again. It also
 * reloads the processor system map when processors are the selected action.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    public class ActivateActionSelectorViewModel : ActionSelectorViewModel<ActivateAction>
    {
        public override IList<ActivateAction> ActionOptions
        {
            get
            {
                // Every read recomputes the options from the project and the configuration, and it
                // may change SelectedAction as a side effect.
                IList<ActivateAction> activateActions = TypeSafeEnum.GetValuesForCurrentProduct<ActivateAction>();
                if (!ApplicationViewModel.Instance.SelectedRootAreaParentModelView.IsQSMInProject())
                {
                    activateActions.Remove(ActivateAction.ActivateQSMDevices);
                }

                if (!ApplicationViewModel.Instance.SelectedRootAreaParentModelView.IsBallastInProject())
                {
                    activateActions.Remove(ActivateAction.ActivateBallasts);
                }
                if (!ApplicationViewModel.Instance.SelectedRootAreaParentModelView.IsDaylightingAreaInProject())
                {
                    activateActions.Remove(ActivateAction.Daylighting);
                }
                if (!ApplicationViewModel.Instance.IsPegasusLinkInProject)
                {
                    activateActions.Remove(ActivateAction.ActivateOblaniaDevices);
                }
                // The combined action stays only when at least one of the two link kinds is in the
                // project.
                if (!ApplicationViewModel.Instance.IsPegasusLinkInProject && !ApplicationViewModel.Instance.IsCcaLinkInProject)
                {
                    activateActions.Remove(ActivateAction.ActivateCcaAndCcxDevices);
                }
                // Only the five project-dependent actions are checked, and this happens before the
                // feature-flag step, so removals made by that step do not reset SelectedAction.
                if (SelectedAction == ActivateAction.ActivateQSMDevices ||
                    SelectedAction == ActivateAction.ActivateBallasts ||
                    SelectedAction == ActivateAction.Daylighting ||
                    SelectedAction == ActivateAction.ActivateOblaniaDevices ||
                    SelectedAction == ActivateAction.ActivateCcaAndCcxDevices)
                {
                    if (!activateActions.Contains(SelectedAction))
                    {
                        SelectedAction = ActivateAction.ActivateProcessors;
                    }
                }
                // With the flag on, ActivateOblaniaDevices is always removed, and RadioRa3 products
                // also lose ActivateDevices. With it off, ActivateCcaAndCcxDevices is always
                // removed.
                if (FeatureFlagType.NewCcaCcxDeviceActivationScreen.IsFeatureFlagEnabled())
                {
                    activateActions.Remove(ActivateAction.ActivateOblaniaDevices);
                    if(GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                    {
                        activateActions.Remove(ActivateAction.ActivateDevices);
                    }
                }
                else
                {
                    activateActions.Remove(ActivateAction.ActivateCcaAndCcxDevices);
                }
                return activateActions;
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter accepts only application-context selections whose data is the Activate
            // main tab; other tabs and contexts are ignored.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnActivateTabSelected,
                args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab && (ApplicationMainTab)args.Data == ApplicationMainTab.Activate,
                false);
        }

        private void OnActivateTabSelected(UIEventArgs args)
        {
            // Raising this change makes bound views read ActionOptions again, which rebuilds the
            // list against the current project.
            RaisePropertyChangedEvent(nameof(ActionOptions));
            if (SelectedAction == ActivateAction.ActivateProcessors)
            {
                // The processor system map is reloaded only when ActivateProcessors is the
                // selected action.
                ModelViews.CommunicationHelper.ReloadProcessorSystemMap();
            }
        }
    }
}
