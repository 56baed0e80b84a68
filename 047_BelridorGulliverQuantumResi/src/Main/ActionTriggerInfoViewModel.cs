/*
 * Shows a modal popup with the identifier of a clicked UI action and lets the tester copy it.
 * PreviewMouseDownBehavior raises the popup event with the identifier string. The handler logs it,
 * prepares the dialog, sets ActionString and then shows the dialog, and the copy command reads
 * ActionString back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.ActionParsing;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main;

[BelridorLogging]
public class ActionTriggerInfoViewModel : ViewModelBase
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    private const string ModalHeaderString = "Action Trigger String";
    /// <summary>
    /// Shown in place of the identifier when the event supplies a null or empty string.
    /// </summary>
    private const string NoActionStringMessage = "Could not obtain action string. To get action string, object/class must implement IUserActionIdentifiable or have AutomationId set";
    
    private string actionString;

    public ActionTriggerInfoViewModel() { }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Removing before adding keeps exactly one handler on the shared singleton if
        // subscriptions are configured more than once.
        PreviewMouseDownBehavior.Instance.ShowActionTriggerPopupEvent -= ShowActionTriggerInfo;
        PreviewMouseDownBehavior.Instance.ShowActionTriggerPopupEvent += ShowActionTriggerInfo;
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        CopyToClipboardCommand = new DelegateCommand<object>(CopyToClipboard);
    }

    public ICommand CopyToClipboardCommand { get; private set; }

    private void CopyToClipboard(object parameter)
    {
        // Clipboard.SetText rejects null, so nothing is copied before a popup has set
        // ActionString.
        if (ActionString == null) { return; }
        
        System.Windows.Clipboard.SetText(ActionString);
    }
    
    public string ActionString
    {
        get => actionString;
        set
        {
            actionString = value;
            RaisePropertyChangedEvent(nameof(ActionString));
        }
    }

    #region Private Members
    
    private void ShowActionTriggerInfo(object sender, string actionStr)
    {
        if (!string.IsNullOrEmpty(actionStr))
        {
            Log.LogDebug("Action performed: {Action}", actionStr);
        }
        DialogHandle dialogHandle = PrepareDialog(nameof(ActionTriggerInfoView));
        // Set before the dialog is shown so it displays the current value. A null or empty
        // identifier is replaced with the explanatory message, so ActionString is never null once
        // a popup has opened.
        ActionString = string.IsNullOrEmpty(actionStr) ? NoActionStringMessage : actionStr;
        ShowViewAsModalDialog(dialogHandle, ModalHeaderString, false);
    }

    #endregion
}
