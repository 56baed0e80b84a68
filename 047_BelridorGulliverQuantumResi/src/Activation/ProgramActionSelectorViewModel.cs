/*
 * Supplies the list of programming actions shown for the current project and keeps it current.
 * Each read of ActionOptions starts from every action for the current product, drops those the
 * project cannot use, moves SelectedAction to a fallback when its action is gone, and groups the
 * result by header. Opening the Program tab or a ToggleMyRoomPrimeTransfer message raises a change
 * notification, so bindings read the list again.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Activation
{
	/// <summary>
	/// Builds the filtered, grouped action list for the Program tab and keeps the selected action
	/// valid against it.
	/// </summary>
	public class ProgramActionSelectorViewModel : ActionSelectorViewModel<ProgramAction>
	{
		#region Public Properties

		/// <summary>
		/// A new list is built on every read, and a read may also change SelectedAction. A binding
		/// therefore only sees current options after RefreshActionOptions raises the change.
		/// </summary>
		public override IList<ProgramAction> ActionOptions
        {
            get
            {
                var actionOptions = TypeSafeEnum.GetValuesForCurrentProduct<ProgramAction>();
                if (!ApplicationViewModel.Instance.SelectedRootAreaParentModelView.IsDaylightingSensorProject())
                {
                    actionOptions.Remove(ProgramAction.ProgramDaylightingSensors);
                }
                // Only the first domain is checked. With no leaf areas, All returns true, so the
                // shade action is removed.
                if (Project.Fetch().GetDomains()[0].RootArea.GetAllLeafAreas(false).All(a => a.ObservableShadeGroups.Count == 0))
                {
                    actionOptions.Remove(ProgramAction.ProgramHyperion);
                }
                // Doors are offered only when the feature flag is on and at least one leaf area
                // has a door. TrueForAll on an empty list is also true.
                if (!FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.QuantumResiDoors) || Project.Fetch().GetDomains()[0].RootArea.GetAllLeafAreas(false).TrueForAll(a => a.ObservableDoors.Count == 0))
                {
                    actionOptions.Remove(ProgramAction.ProgramDoor);
                }
                if(!ProjectModelView.GetInstance.SelectedDomainModelView.IsEmergencyLoadPresent)
				{
                    actionOptions.Remove(ProgramAction.ProgramDaliTimeClocks);
                }

                // In live edit of a templated system, only template-supported actions stay. The
                // selection is reset to DefineSharedScene on every read, and the fallback and
                // preference checks below are skipped.
                if (ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit)
                {
                    // Filter action options that are supported by template system.
                    actionOptions = actionOptions.Where(action => action.IsSupportedInTemplateSystemEditLive()).ToList();

                    SelectedAction = ProgramAction.DefineSharedScene;
                    
                }
                else
                {
                    // Each removed action that was selected falls back to ProgramDevices. For
                    // example, a selected ProgramHyperion in a project with no shade groups
                    // becomes ProgramDevices.
                    if (SelectedAction == ProgramAction.ProgramHyperion && !actionOptions.Contains(SelectedAction))
                    {
                        SelectedAction = ProgramAction.ProgramDevices;
                    }
                    if (SelectedAction == ProgramAction.ProgramDaylightingSensors && !actionOptions.Contains(SelectedAction))
                    {
                        SelectedAction = ProgramAction.ProgramDevices;
                    }
                    if (SelectedAction == ProgramAction.ProgramDaliTimeClocks && !actionOptions.Contains(SelectedAction))
                    {
                        SelectedAction = ProgramAction.ProgramDevices;
                    }
                    if (SelectedAction == ProgramAction.ProgramDoor && !actionOptions.Contains(SelectedAction))
                    {
                        SelectedAction = ProgramAction.ProgramDevices;
                    }
                    // Cloud integration stays in the list but is deselected when the first
                    // processor system has no Connect bridge. With no processor systems, the
                    // selection is left as is.
                    if (SelectedAction == ProgramAction.ProgramCloudIntegration && ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.Count > 0 &&
                        ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0].AssignedConnectBridge == null)
                    {
                        SelectedAction = ProgramAction.ProgramDevices;
                    }

                    PreferenceDomainObjectBase preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.IsolatedSceneTakeoverToggle);
                    // A missing preference counts as off, so the GPD action is hidden unless the
                    // toggle is stored as true.
                    if (preference == null || !(bool)preference.PreferenceValue)
                    {
                        actionOptions.Remove(ProgramAction.ProgramGPD);
                        if (SelectedAction == ProgramAction.ProgramGPD)
                        {
                            SelectedAction = ProgramAction.ProgramDevices;
                        }
                    }
                }


                // Grouping is applied to the default view of the new list by each action's Header.
                // If no view is returned, the list is shown ungrouped.
                ICollectionView collectionView = CollectionViewSource.GetDefaultView(actionOptions);
                if (collectionView != null)
                    collectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ProgramAction.Header)));


                return actionOptions;
            }
        }

		#endregion    

		#region Private / Protected

		/// <summary>
		/// Base subscriptions are set up first, then the two refresh triggers are added.
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();

			// Refreshes only for application-level selection of the Program main tab.
			SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
				RefreshActionOptions,
				args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab && (ApplicationMainTab)args.Data == ApplicationMainTab.Program);

			SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshActionOptions, QuantumResiUICommunicationType.ToggleMyRoomPrimeTransfer);

		}

		/// <summary>
		/// The event arguments are ignored. Raising the change makes the binding call the
		/// ActionOptions getter again.
		/// </summary>
		private void RefreshActionOptions(UIEventArgs args)
		{
			RaisePropertyChangedEvent(nameof(ActionOptions));
		}
		#endregion
	}
}
