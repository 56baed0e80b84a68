/*
 * Provides the command behind the report centre menu entry and keeps its enabled state in step
 * with project and addressing-mode events. The constructor creates the command first and
 * subscribes second. The activation handler sets a flag that CanShowReportCenter reads, then asks
 * the command to re-query. Showing the report centre prepares the dialog, publishes a ShowReport
 * event carrying the requested report type, and then shows the window non-modally.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main.Menu;

public class ReportsMenuHandler : Singleton<ReportsMenuHandler>
{
    /// <summary>
    /// Resolved once per instance; the same messenger is used for subscribing and publishing.
    /// </summary>
    private readonly IUIEventMessenger eventMessenger = ServiceLocator.Instance.GetEventMessenger();
    private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
    /// <summary>
    /// True from EnteringAddressingMode until AddressingModeExited, and read only by
    /// CanShowReportCenter.
    /// </summary>
    private bool isInActivationMode;

    #region Lifecycle

    private ReportsMenuHandler()
    {
        // Commands are built before subscribing because the activation handler casts
        // ShowReportCenterCommand, which must already exist when any event arrives.
        ConfigureCommands();
        ConfigureEventSubscriptions();
    }

    private void ConfigureCommands()
    {
        ShowReportCenterCommand = new DelegateCommand<object>(ShowReportCenter, CanShowReportCenter);
    }

    private void ConfigureEventSubscriptions()
    {
        eventMessenger.SubscribeToUICommunicationEvent(this, ProjectStatusChanged, QuantumResiUICommunicationType.ProjectStatusChanged);
        // The filter lets through only ActivationState data equal to these two values, so the
        // unchecked cast in OnActivationStateEvent always succeeds.
        eventMessenger.SubscribeToUICommunicationEvent(this, OnActivationStateEvent, QuantumResiUICommunicationType.ActivationEvents,
            args => args.Data is ActivationState &&
                ((ActivationState)args.Data == ActivationState.AddressingModeExited ||
                 (ActivationState)args.Data == ActivationState.EnteringAddressingMode));
    }
    #endregion

    #region Exposed Commands

    public ICommand ShowReportCenterCommand { get; private set; }

    #endregion

    #region Private Methods - Implementation
    private void ShowReportCenter(object commandArgs)
    {
        // The literal "ReportCenter" opens the centre with ReportType.None; any other argument
        // text is looked up with ReportType.FromName.
        ReportType reportType = commandArgs.ToString() != "ReportCenter" ? ReportType.FromName(commandArgs.ToString()) : ReportType.None;
        IDialogService dialogService = ServiceLocator.Instance.GetDialogService();
        DialogHandle handle = dialogService.PrepareDialog("ReportCenterWindow");

        // Published after the dialog is prepared and before it is shown, carrying the report type
        // as event data for subscribers in the ReportCenter context.
        UICommunicationEventArgs eventArgs = new(QuantumResiUIContext.ReportCenter, QuantumResiUICommunicationType.ShowReport, reportType);
        eventMessenger.PublishUICommunicationEvent(eventArgs);

        dialogService.Show(handle, setOwner: false, languageManager.GetString(I18NStrings.ReportCenter_Title));
    }

    /// <summary>
    /// The report centre is offered only when a project is loaded and addressing mode is not
    /// active.
    /// </summary>
    private bool CanShowReportCenter(object commandArgs)
    {
        return !ProjectModelView.IsProjectNull &&
                !isInActivationMode;
    }

    private void OnActivationStateEvent(UICommunicationEventArgs args)
    {
        ActivationState state = (ActivationState)args.Data;
        switch (state)
        {
            case ActivationState.EnteringAddressingMode:
                isInActivationMode = true;
                break;
            case ActivationState.AddressingModeExited:
                isInActivationMode = false;
                break;
        }

        ((DelegateCommand<object>)ShowReportCenterCommand).RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Re-queries through the command held by ReportMenuItem.ReportCenter, so the menu's enabled
    /// state follows project load and unload.
    /// </summary>
    private void ProjectStatusChanged(UICommunicationEventArgs args)
    {
        ((DelegateCommand<object>)ReportMenuItem.ReportCenter.Command).RaiseCanExecuteChanged();
    }
    #endregion
}
