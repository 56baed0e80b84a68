/*
 * Registers the shell's handlers for screen-wide notifications. Each call pairs a handler with a
 * message type and, where given, a predicate on the event arguments, so the handler runs only for
 * matching contexts or payload shapes. Most registrations go through
 * SubscribeToUICommunicationEvent, keyed by a UICommunicationType value. Product-specific values
 * from QuantumResiUICommunicationType are cast to UICommunicationType so that both enumerations
 * share that one subscription path. A few registrations use SubscribeToEvent with typed event
 * classes instead, and the base configuration always runs before any of these.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;

using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.ProcessorTransfer;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Main;

public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
{
    /// <summary>
    /// Overrides the base hook. Every handler is passed as a method group, so each runs on this
    /// ShellViewModel instance and can use its state. A handler subscribed here only runs if its
    /// predicate accepts the event arguments.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        // Runs first so the base class's own subscriptions exist alongside these. Dropping this
        // call would silently lose every notification the base class listens for.
        base.ConfigureEventSubscriptions();

        // Accepts FloorPlanImageChanged only when it comes from the FloorPlan context. The same
        // message raised from any other context never reaches OnFloorPlanImageChanged.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnFloorPlanImageChanged,
            (UICommunicationType)QuantumResiUICommunicationType.FloorPlanImageChanged,
            args => args.UIContext == QuantumResiUIContext.FloorPlan);

        #region Status List
        // Passes only Transfer-context events whose Data is a TransferState or a List<object>.
        // OnTransferStateEvent must therefore handle both payload shapes. Any other Data type is
        // dropped before the handler runs.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnTransferStateEvent,
                    (UICommunicationType)QuantumResiUICommunicationType.TransferEvents,
                    args => args.UIContext == UIContext.Transfer
                    && (args.Data is TransferState || args.Data is List<object>));
        // The type test comes before the casts, so a payload that is not an ActivationState stops
        // the check before any unboxing cast could throw. Only the five listed states pass. An
        // ActivationState value missing from the list is ignored, so a new state that the shell
        // must react to has to be added here.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
        OnActivationStateEvent,
        (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents,
        args => args.Data is ActivationState && ((ActivationState)args.Data == ActivationState.AddressingModeExited
        || (ActivationState)args.Data == ActivationState.InitiateActivationVerification
        || (ActivationState)args.Data == ActivationState.ExitActivationVerification
        || (ActivationState)args.Data == ActivationState.ProcessorActivationStateChanging
        || (ActivationState)args.Data == ActivationState.ProcessorActivationStateChanged));

        // Has no predicate, so every AfterEnteringAddressingMode message reaches
        // OnAddressingModeEntered, whatever its context or data.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
        OnAddressingModeEntered,
        (UICommunicationType)QuantumResiUICommunicationType.AfterEnteringAddressingMode);

        #endregion

        // Has no predicate, so OnSaveProject runs for every SaveProject message, whatever context
        // raised it.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnSaveProject,
            UICommunicationType.SaveProject);

        // The same handler name is registered for both DesignAction and ProgramAction selector
        // changes. NavigationActionChanged must therefore accept both UIEventArgs<DesignAction>
        // and UIEventArgs<ProgramAction>.
        SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(
    NavigationActionChanged);
        SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
        NavigationActionChanged);
        // Reuses the deselection event to track main-tab changes. Only Application-context events
        // whose Data is an ApplicationMainTab reach OnApplicationMainTabChanged.
        SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                          OnApplicationMainTabChanged, args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnOpenProjectDatabaseRequestFromDialog,
            UICommunicationType.CloseDialogAndOpenProjectDatabase);

        // Accepts the reset only from the ProjectWizard context, which makes it the counterpart of
        // the WizardFinished subscription further down.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
               ProjectWizardCanceled,
               UICommunicationType.ProjectWizardReset,
               args =>
                   args.UIContext == QuantumResiUIContext.ProjectWizard);

        // Works together with the CustomerSupportFile subscription below. Saving for a support
        // file and creating that file arrive as separate messages, each with its own handler.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
           SaveProjectForSupportFile,
           (UICommunicationType)QuantumResiUICommunicationType.ProjectSaveForSupportFile);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(
           CreateCustomerSupportFile,
           (UICommunicationType)QuantumResiUICommunicationType.CustomerSupportFile);

        // Maps the ClearClipboard message to OnClipboardDataChanged with no filter.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnClipboardDataChanged,
            UICommunicationType.ClearClipboard);

        // Listens to general selection events but keeps only those whose Data is an EditOption.
        // Any other selection is ignored here.
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnEditOptionsChange,
            args => args.Data is EditOption);

        // Has no predicate, so every DatabaseExtractionComplete message reaches
        // OnDatabaseExtractionComplete.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnDatabaseExtractionComplete,
                    (UICommunicationType)QuantumResiUICommunicationType.DatabaseExtractionComplete);
        // Login success and failure come in as two separate message types, each with its own
        // handler. No predicate is needed to tell them apart.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnLoginSuccessful,
                    (UICommunicationType)QuantumResiUICommunicationType.LoginSuccessful);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnLoginUnsuccessful,
                    (UICommunicationType)QuantumResiUICommunicationType.LoginUnsuccessful);

        // Has no predicate, so every OpenOfflineServerModeProject message reaches
        // OnOpenOfflineServerModeProject.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                   OnOpenOfflineServerModeProject,
                       (UICommunicationType)QuantumResiUICommunicationType.OpenOfflineServerModeProject);
        // Has no predicate, so every OnProductTypeSet message reaches the OnProductTypeSet
        // handler.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                  OnProductTypeSet,
                      (UICommunicationType)QuantumResiUICommunicationType.OnProductTypeSet);
        // Uses a typed event whose arguments carry a string payload, which PopupLoaded receives.
        SubscribeToEvent<PopupInitializedEvent, UIEventArgs<string>>(PopupLoaded);

        // Processor status changes count only when raised from the Activate context. The same
        // message from any other context is dropped.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                    OnProcessorStatusChange,
                        (UICommunicationType)QuantumResiUICommunicationType.ProcessorStatusChanged,
                        args => args.UIContext == UIContext.Activate);

        // Has no predicate, so every ViewTransitionComplete message reaches
        // OnViewTransitionComplete.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnViewTransitionComplete,
                    (UICommunicationType)QuantumResiUICommunicationType.ViewTransitionComplete);
        // Paired with the ProjectWizardReset subscription above. Both require the ProjectWizard
        // context, so finishing or resetting any other wizard does not reach these handlers.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
           OnFinishFromProjectWizard,
           (UICommunicationType)QuantumResiUICommunicationType.WizardFinished,
           args => args.UIContext == QuantumResiUIContext.ProjectWizard);
        // Has no predicate, so every CancelClosingDialog message reaches CancleClosingMainWindow.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                   CancleClosingMainWindow,
                   UICommunicationType.CancelClosingDialog);
        // Has no predicate, so every BACnetReportEnabled message reaches OnBACnetReportEnabled.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                   OnBACnetReportEnabled,
                   (UICommunicationType)QuantumResiUICommunicationType.BACnetReportEnabled);
        // A restart request is accepted from exactly two contexts, ProjectProperties and
        // ActivateDevices. A Restart message raised from any other context never reaches
        // OnApplicationRestart.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
           OnApplicationRestart,
           (UICommunicationType)QuantumResiUICommunicationType.Restart, args => args.UIContext == QuantumResiUIContext.ProjectProperties || args.UIContext == QuantumResiUIContext.ActivateDevices);

        // Has no predicate, so every Logout message reaches OnLogOut.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
              OnLogOut,
              UICommunicationType.Logout);

        // Has no predicate, so every CloseUserProfilePopUp message reaches CloseUserProfile.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            CloseUserProfile,
            (UICommunicationType)QuantumResiUICommunicationType.CloseUserProfilePopUp);

        // Has no predicate, so every CloseProjectRequested message reaches CloseProject.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            CloseProject,
            UICommunicationType.CloseProjectRequested);

        // Has no predicate, so every ShowFlexibleBacnetConversionMessage reaches
        // ShowFlexibleBacnetConversion.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            ShowFlexibleBacnetConversion,
            (UICommunicationType)QuantumResiUICommunicationType.ShowFlexibleBacnetConversionMessage);

        // Has no predicate, so every SaveProjectToTempLocation message reaches the handler of the
        // same name.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
           SaveProjectToTempLocation,
           UICommunicationType.SaveProjectToTempLocation);

        // Passes a null predicate explicitly so that a fourth argument, true, can follow. Several
        // later subscriptions use the same pattern.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnUpdateAvailableReportList,
            UICommunicationType.UpdateAvailableReportList, null, true);

        // Like the report-list subscription, this passes a null predicate followed by true.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                   ConvertDatabaseToHydra,
                   UICommunicationType.ConvertDatabaseToHydraUserConfirmation, null, true);

        // Admits only an object[] of exactly two items, a bool then an int. For example, {true, 3}
        // passes, while {true, "3"} or a three-item array is rejected. The handler can therefore
        // rely on both types and the length.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            SetDeviceAutoFirmwareUpgradeSchedule,
            UICommunicationType.SetDeviceAutoFirmwareUpgradeSchedule,
            args => args.Data is object[] data && data.Length == 2 && data[0] is bool && data[1] is int, true);

        // Has no predicate, so every OpenProject message reaches OpenProjectFile.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OpenProjectFile,
            UICommunicationType.OpenProject);

        // Passes a null predicate followed by true, like the report-list subscription.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                      OnPrivacySettingsSaved,
                      (UICommunicationType)QuantumResiUICommunicationType.PrivacySettingsSaved, null, true);
        
        // The SwitchApplicationView message is handled by OnProjectModeSwitched with no filter.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnProjectModeSwitched,
            (UICommunicationType)QuantumResiUICommunicationType.SwitchApplicationView);
        // Passes only messages whose Data is a SaveAsNewDesignOptionParams, so the handler
        // receives that parameter type.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnSaveAsNewDesignOption,
            UICommunicationType.SaveAsNewDesignOption, args => args.Data is SaveAsNewDesignOptionParams);

        // Has no predicate, so every SaveAsProject message reaches SaveAsProjectFile.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            SaveAsProjectFile,
            UICommunicationType.SaveAsProject);

        // Has no predicate, so every CreateNewProjectInPlaceFirst message reaches
        // OnNewProjectRequestFromPlaceMFE.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnNewProjectRequestFromPlaceMFE,
            UICommunicationType.CreateNewProjectInPlaceFirst);

        // The ResetSystemType message is handled by OnUpdateSystemType with no filter.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                    OnUpdateSystemType,
                    UICommunicationType.ResetSystemType);

        // The product selection, mode switch and places subscriptions in this stretch all pass a
        // null predicate followed by true.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OpenProductSelectionScreen,
            UICommunicationType.OpenProductSelectionScreen,
            null,
            true);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                   SwitchBetweenLegacyAndPlaceFirstMode, UICommunicationType.SwitchBetweenLegacyAndPlaceFirstMode,
                   null,
                   true);

        // Passes a null predicate followed by true, like the subscriptions just above it.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                   OnUserAcknowlegmentsSaved,
                   (UICommunicationType)QuantumResiUICommunicationType.UserAcknowlegmentsSaved, null, true);
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            ShowPlaces,
            UICommunicationType.ShowPlaces,
            null,
            true);

        // Has no predicate, so every WorkflowTypeSelected message reaches OnWorkflowTypeSelected.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                   OnWorkflowTypeSelected,
                   UICommunicationType.WorkflowTypeSelected);
        
        #region Real Time Commissioning

        // Leaving real-time edit mode is handled only when the message comes from the Programming
        // context.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnExitingRealTimeMode,
            (UICommunicationType)QuantumResiUICommunicationType.ExitRealTimeEditMode,
            args => args.UIContext == UIContext.Programming
            );

        #endregion Real Time Commissioning

        // OnProjectOpening also serves the RefreshPlaceScreen subscription below. Opening a
        // project and refreshing the place screen run the same handler, so any change to it
        // affects both.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnProjectOpening,
            UICommunicationType.ProjectOpening);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnProjectOpening,
            UICommunicationType.RefreshPlaceScreen);

        // Has no predicate, so every OpenCCXChannelSelection message reaches OpenChannelSelection.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
         OpenChannelSelection,
         UICommunicationType.OpenCCXChannelSelection);

        // Has no predicate, so every EnableAllDevices message reaches OnEnableAllDevices.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
           OnEnableAllDevices,
               (UICommunicationType)QuantumResiUICommunicationType.EnableAllDevices);

        // Has no predicate, so every XCBulkOperationRequested message reaches
        // OnXCBulkOperationRequested.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnXCBulkOperationRequested,
                    UICommunicationType.XCBulkOperationRequested);
    }
}
