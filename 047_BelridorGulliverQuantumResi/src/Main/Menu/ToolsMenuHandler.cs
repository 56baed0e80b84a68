/*
 * Owns the Tools menu commands and decides when each one is enabled as transfer, activation, shade
 * and project events arrive. Commands are created before subscriptions so handlers can safely
 * re-query them. Shade limits and speed alignment share one predicate. That predicate is gated by
 * isRemoteLimitOrIHASettingEnabled, which the transfer handler clears while a component transfers
 * and sets again when transfer ends. Most actions either publish a UI event for other subscribers
 * or open a dialog through the dialog service.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main.Menu;

public class ToolsMenuHandler : Singleton<ToolsMenuHandler>
{
    private readonly IUIEventMessenger eventMessenger = ServiceLocator.Instance.GetEventMessenger();
    private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
    /// <summary>
    /// Read only by CanShowTerminal.
    /// </summary>
    private bool isInActivationMode;
    /// <summary>
    /// Starts true so the shade commands are not blocked before any transfer event has been seen.
    /// </summary>
    private bool isRemoteLimitOrIHASettingEnabled = true;

    #region Lifecycle

    private ToolsMenuHandler()
    {
        ConfigureCommands();
        ConfigureEventSubscriptions();
    }

    public bool IsRemoteLimitOrIHASettingEnabled
    {
        get => isRemoteLimitOrIHASettingEnabled;
        private set
        {
            // Setting the same value again raises nothing; only a real change re-queries the two
            // shade commands.
            if (isRemoteLimitOrIHASettingEnabled != value)
            {
                isRemoteLimitOrIHASettingEnabled = value;
                CheckIfShadeOperationsEnabled();
            }
        }
    }

    private bool ProjectExists => !ProjectModelView.IsProjectNull;

    private void ConfigureCommands()
    {
        UpdateProcessorFirmwareCommand = new DelegateCommand<object>(UpdateProcessorFirmware, CanUpdateProcessorFirmware);
        SetShadeLimitsCommand = new DelegateCommand<object>(SetShadeLimits, CanSetShadeLimits);
        SetShadeSpeedAlignmentCommand = new DelegateCommand<object>(SetShadeSpeedAlignment, CanSetShadeSpeedAlignment);
        RunTerminalCommand = new DelegateCommand<object>(ShowTerminal, CanShowTerminal);
        QSGOSUpgradeCommand =  new DelegateCommand<object>(DisplayQSGOSUpgradeTool, CanShowQSGOSUpgradeView);
    }

    private void ConfigureEventSubscriptions()
    {
        // Accepts only Transfer-context events whose data is a boxed TransferState or a
        // List<object>; OnTransferStateEvent relies on this to cast without checks.
        eventMessenger.SubscribeToUICommunicationEvent(this, OnTransferStateEvent,
            QuantumResiUICommunicationType.TransferEvents,
            args => args.UIContext == UIContext.Transfer && (args.Data as TransferState? != null || args.Data as List<object> != null));
        // Any change to activated shades re-queries the shade commands, since their predicate
        // counts activated shades.
        eventMessenger.SubscribeToUICommunicationEvent(this, OnShadeUnassignedFromLink, QuantumResiUICommunicationType.ActivatedShadeStateChanged);
        eventMessenger.SubscribeToUICommunicationEvent(this, ProjectStatusChanged, QuantumResiUICommunicationType.ProjectStatusChanged);
        eventMessenger.SubscribeToUICommunicationEvent(this, OnActivationStateEvent, QuantumResiUICommunicationType.ActivationEvents,
            args => args.Data is ActivationState &&
                ((ActivationState)args.Data == ActivationState.AddressingModeExited ||
                 (ActivationState)args.Data == ActivationState.EnteringAddressingMode));
    }
    #endregion

    #region Exposed Commands
    public ICommand UpdateProcessorFirmwareCommand { get; private set; }
    /// <summary>
    /// Needs a loaded project with at least one activated processor.
    /// </summary>
    private bool CanUpdateProcessorFirmware(object parameter) => ProjectExists && ProjectModelView.GetInstance.IsAnyProcessorActivated;
    private void UpdateProcessorFirmware(object parameter)
    {
        IDialogService dialogService = ServiceLocator.Instance.GetDialogService();
        // The dialog is prepared, the wizard-open event is published, and only then is the dialog
        // shown, so subscribers act before the window appears.
        DialogHandle handle = dialogService.PrepareDialog("ProcessorsOSUpgradeKey");
        eventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext.Application, QuantumResiUICommunicationType.OpenProcessorFirmwareUpgradeWizard));
        dialogService.ShowDialog(handle, languageManager.GetString(I18NStrings.ToolsMenuItem_ProcessorsOSUpgrade), false);
    }

    public ICommand QSGOSUpgradeCommand { get; private set; }

    private void DisplayQSGOSUpgradeTool(object param)
    {
        Singleton<GraficEyeFirmwareUpgradeToolHelper>.Instance.DisplayQSGOSUpgradeToolPopUp();
    }

    private bool CanShowQSGOSUpgradeView(object commandargs)
    {
        return Singleton<GraficEyeFirmwareUpgradeToolHelper>.Instance.CanUpgradeQSGOS();
    }



    public ICommand SetShadeLimitsCommand { get; private set; }
    private bool CanSetShadeLimits(object parameter) => CanSetShadeLimitOrSpeedAlignment();
    private void SetShadeLimits(object parameter)
    {
        // Only announces remote limit-set mode; subscribers to EnterRemoteLimitSetMode do the
        // work.
        UICommunicationEventArgs args = new(UICommunicationType.EnterRemoteLimitSetMode);
        eventMessenger.PublishUICommunicationEvent(args);
    }

    public ICommand SetShadeSpeedAlignmentCommand { get; private set; }
    private bool CanSetShadeSpeedAlignment(object parameter) => CanSetShadeLimitOrSpeedAlignment();
    private void SetShadeSpeedAlignment(object parameter)
    {
        // The QuantumResi value is cast to the base UICommunicationType that the constructor
        // takes.
        UICommunicationEventArgs args = new((UICommunicationType)QuantumResiUICommunicationType.OpenRemoteIHADialog);
        eventMessenger.PublishUICommunicationEvent(args);
    }

    public ICommand RunTerminalCommand { get; private set; }
    private bool CanShowTerminal(object parameter) => ProjectExists && !isInActivationMode;
    private void ShowTerminal(object parameter)
    {
        IDialogService dialogService = ServiceLocator.Instance.GetDialogService();
        DialogHandle handle = dialogService.PrepareDialog("TerminalWindowMainViewKey");
        // TerminalWindowOpening goes out before Show, and TerminalWindowClosed goes out directly
        // after Show returns.
        UICommunicationEventArgs args = new((UICommunicationType)QuantumResiUICommunicationType.TerminalWindowOpening);
        eventMessenger.PublishUICommunicationEvent(args);
        dialogService.Show(handle, setOwner: false, languageManager.GetString(I18NStrings.ToolsMenuItem_RunTerminalWindow));
        args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.TerminalWindowClosed);
        eventMessenger.PublishUICommunicationEvent(args);
    }
    #endregion

    #region Private Methods - Implementation

    private bool CanSetShadeLimitOrSpeedAlignment()
    {
        // The three gates come first, then at least one leaf area under the selected root must
        // hold an activated shade. Example: leaf counts 0 and 2 return true at the second area;
        // counts 0 and 0 return false.
        bool enabled = ProjectExists && IsRemoteLimitOrIHASettingEnabled && ProjectModelView.GetInstance.IsAnyProcessorActivated;
        if (enabled)
        {
            foreach (AreaModelView areaModelView in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.ChildLeafAreaModelViewList)
            {
                if (areaModelView.DescendantActivatedShadeCount >= 1)
                {
                    return true;
                }
            }

            return false;
        }

        // Reached only when a gate failed, so this always returns false.
        return enabled;
    }

    private void OnActivationStateEvent(UICommunicationEventArgs args)
    {
        ActivationState state = (ActivationState)args.Data;
        switch (state)
        {
            case ActivationState.EnteringAddressingMode:
                isInActivationMode = true;
                // Entering sets the flag and re-queries the terminal command.
                ((DelegateCommand<object>)ToolsMenuItem.RunTerminalWindow.Command).RaiseCanExecuteChanged();
                return;
            case ActivationState.AddressingModeExited:
                isInActivationMode = false;
                // Leaving addressing mode re-queries the shade and terminal commands.
                CheckIfShadeOperationsEnabled();
                ((DelegateCommand<object>)ToolsMenuItem.RunTerminalWindow.Command).RaiseCanExecuteChanged();
                return;
        }
    }

    private void CheckIfShadeOperationsEnabled()
    {
        ((DelegateCommand<object>)ToolsMenuItem.SetShadeLimits.Command).RaiseCanExecuteChanged();
        ((DelegateCommand<object>)ToolsMenuItem.SetShadesSpeedAlignment.Command).RaiseCanExecuteChanged();
    }

    private void ProjectStatusChanged(UICommunicationEventArgs args)
    {
        ((DelegateCommand<object>)ToolsMenuItem.ProcessorFirmwareUpdate.Command).RaiseCanExecuteChanged();
        ((DelegateCommand<object>)ToolsMenuItem.RunTerminalWindow.Command).RaiseCanExecuteChanged();
    }

    private void OnShadeUnassignedFromLink(UICommunicationEventArgs args) => CheckIfShadeOperationsEnabled();

    private void OnTransferStateEvent(UICommunicationEventArgs args)
    {
        // Cancelled events leave the flag unchanged.
        if (!args.Cancel)
        {
            TransferState state;
            if (args.Data is List<object>)
            {
                // List data carries the state as its first element.
                state = (TransferState)((List<object>)args.Data)[0];
            }
            else
            {
                state = (TransferState)args.Data;
            }

            switch (state)
            {
                // Trace: ComponentTransfer sets false, the setter re-queries, and both shade
                // commands disable. ComponentTransferFinished sets true and they re-enable. Start
                // and Retry leave the flag as it is, as does any state not listed.
                case TransferState.PowerUp:
                case TransferState.Ok:
                case TransferState.Cancel:
                case TransferState.Fail:
                case TransferState.FinishWithNoComponentToTransfer:
                    IsRemoteLimitOrIHASettingEnabled = true;
                    break;
                case TransferState.StartComponentTransfer:
                case TransferState.RetryComponentTransfer:
                    break;
                case TransferState.ComponentTransfer:
                    IsRemoteLimitOrIHASettingEnabled = false;
                    break;
                case TransferState.ComponentTransferFinished:
                case TransferState.ComponentTransferFail:
                    IsRemoteLimitOrIHASettingEnabled = true;
                    break;
            }
        }
    }

    #endregion

}
