/*
 * Static helpers for the UI side of a wireless channel change. They publish UI communication
 * events through the service locator's event messenger and show the dialogs: the disallowed
 * warning, the confirmation prompt that lists unresponsive devices, and the completion notice. The
 * help-article URL comes from a feature flag. When the flag is off the URL is empty, so no link
 * delegate is built. After a change attempt, SaveProject requests a save only on success and
 * always announces that the change finished.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Diagnostics;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [BelridorLogging]
    public static class CcxChannelChangeInteractionHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Public

        /// <summary>
        /// Wraps the context and communication type into event args and publishes them. Subscribers
        /// decide what happens, and this method does not wait for any handling.
        /// </summary>
        public static void RaiseChannelChangeUIEvent(UIContext uiContext, UICommunicationType uiCommunicationType)
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(uiContext, uiCommunicationType);
            Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Events go out in a fixed order: the save request first, then the finished event.
        /// </summary>
        public static void SaveProject(UIContext uiContext, CcxChannelChangeStatus result)
        {
            // Save project only if successful
            if (result == CcxChannelChangeStatus.Success)
            {
                RaiseChannelChangeUIEvent(uiContext, UICommunicationType.SaveProject);
            }

            // Published for every status, failures included, so listeners are told the change
            // ended whatever the outcome.
            RaiseChannelChangeUIEvent(uiContext, UICommunicationType.CcxLiveChannelChangeFinished);
        }

        public static void ShowChannelChangeDisallowedPopup(IWorkSequencer sequencer, ChannelChangePrerequisiteChecksState channelChangePrerequisiteChecksState)
        {
            // The text comes from the I18NInformationAttribute on the enum value, and both
            // branches below reuse it.
            string warningToShow = BelridorEnum.GetValueString(channelChangePrerequisiteChecksState, typeof(I18NInformationAttribute), null);

            //Handle FirmwareUnreachableForOfflineDevices specially
            if (channelChangePrerequisiteChecksState == ChannelChangePrerequisiteChecksState.FirmwareUnreachableForOfflineDevices)
            {
                // This state gets an information dialog with the help link instead of a plain
                // warning. It is shown directly rather than queued on the sequencer.
                ShowNoFirmwareAvailablOfflinePopup(warningToShow);
            }
            else
            {
                #pragma warning disable LC0126 // Unawaited WorkSequencer call - wrapped in lambda
                // Every other state queues the warning as foreground work. The call is not
                // awaited, so this method can return before the dialog appears.
                sequencer.WaitOnForegroundWork(() =>
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowWarning(warningToShow);
                });
                #pragma warning restore LC0126
            }
        }

        public static DualStateDialogResult ShowChannelChangeConfirmationPopup(IEnumerable<string> notRespondingDevices, IBelridorI18NReaderInstance belridorI18NReader)
        {
            string message = belridorI18NReader.GetString(I18NStringKeyConstants.ctlccx_warning_warnAboutChangingChannelSelectChanged);

            // Handle QR case
            if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi)
            {
                // On the residential product this string replaces the default message read above.
                message = belridorI18NReader.GetString(I18NStringKeyConstants.ctlccx_warning_warnAboutChangingChannelSelectChangedQR);
            }

            string listNote = string.Empty;

            // With no unresponsive devices the note stays empty, yet ListItems below still
            // receives the empty sequence.
            if (notRespondingDevices.Any())
            {
                listNote = belridorI18NReader.GetString(I18NStringKeyConstants.ctlccx_warning_offlineDevicesWillNotBeChangedNote);
            }

            string? kbLinkURL = GetKnowledgeBasedArticleURL();

            // Null when the flag is off or its value is blank, so the dialog gets no link action.
            MoreInformationDelegate? knowledgeBaseArticleDelegate = CreateDelegateForURL(kbLinkURL);

            // The cancel text comes from the visual ID manager's I18N manager, not from the reader
            // passed in. The link label is the generic "learn more" string.
            var args = new DualStateDialogArguments()
            {
                Message = message,
                Caption = belridorI18NReader.GetString(I18NStringKeyConstants.ctlccx_warning_changeChannelsConfirmationPromptCaption),
                Button1Text = belridorI18NReader.GetString(I18NStringKeyConstants.ctlccx_buttonText_ChangeChannels),
                Button2Text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NConstants.CancelButton),
                Icon = CustomDialogIcons.Warning,
                ConfirmationText = belridorI18NReader.GetString(I18NStringKeyConstants.ctlccx_warning_ConfirmationCheckbox),
                ListNote = listNote,
                ListItems = notRespondingDevices,
                ClickableTextDelegate = null,
                LinkText = belridorI18NReader.GetString(I18NStringKeyConstants.GEN_LEARNMORE),
                LinkDelegate = knowledgeBaseArticleDelegate
            };

            // Returns the dialog service's result unchanged, so the caller decides whether to go
            // ahead with the change.
            return Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowNeedsConfirmationDualStateMessageBoxWithList(args);
        }

        public static void ShowChannelChangeFinishedPopup()
        {
            IBelridorI18NReaderInstance belridorI18NReaderInstance = BelridorI18NReader.GetReader().GetInstance();
            IBelridorI18NReaderInstance i18NRender = BelridorI18NReader.GetReader().GetInstance();
            string? kbLinkURL = GetKnowledgeBasedArticleURL();

            MoreInformationDelegate? knowledgeBaseArticleDelegate = CreateDelegateForURL(kbLinkURL);

            // Unlike the confirmation dialog, the link text here is the URL itself. It is empty
            // when the flag is off, which matches the null delegate.
            InformationDialogArguments args = new InformationDialogArguments()
            {
                Message = belridorI18NReaderInstance.GetString(I18NStringKeyConstants.ctlccx_warning_channelChangeCompleted),
                Caption = i18NRender.GetString(I18NConstants.DialogHeader_Information),
                HideCloseButton = true,
                LinkText = kbLinkURL,
                LinkDelegate = knowledgeBaseArticleDelegate,
            };

            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(args);
        }

        /// <summary>
        /// Also reached from ShowChannelChangeDisallowedPopup with the enum's localized warning as
        /// the message.
        /// </summary>
        public static void ShowNoFirmwareAvailablOfflinePopup(string warningToShow)
        {
            IBelridorI18NReaderInstance belridorI18NReaderInstance = BelridorI18NReader.GetReader().GetInstance();
            string? kbLinkURL = GetKnowledgeBasedArticleURL();

            MoreInformationDelegate? knowledgeBaseArticleDelegate = CreateDelegateForURL(kbLinkURL);

            InformationDialogArguments args = new InformationDialogArguments()
            {
                Message = warningToShow,
                Caption = belridorI18NReaderInstance.GetString(I18NConstants.DialogHeader_Information),
                HideCloseButton = true,
                LinkText = kbLinkURL,
                LinkDelegate = knowledgeBaseArticleDelegate,
            };

            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(args);
        }

        /// <summary>
        /// Always logs the message at debug level. A crash report is sent, as a warning, only when
        /// both the exception and the monitor are supplied.
        /// </summary>
        public static void OnChannelChangeException(string logMessage, Exception? ex, IAppMonitor? appMonitor = null)
        {
            Log.LogDebug("{LogMessage}", logMessage);
            if (ex != null && appMonitor != null)
            {
                appMonitor.ReportNonCriticalCrashAsWarning(ex);
            }
        }

        public static bool CanChangeCcxChannelAtDesignTime(IBelridorI18NReaderInstance belridorI18NReader, PegasusLink pegasusLink)
        {
            // Short-circuits: the yes/no prompt appears only if some assigned activatable has an
            // Unknown serial-number state. With no assigned activatables, All is true and the
            // method returns true without asking.
            return pegasusLink.GetAssignedActivatables().All(activatable => activatable.SerialNumberState != SerialNumberState.Unknown) ||
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowYesNo(belridorI18NReader.GetString(I18NStringKeyConstants.ctlccx_warning_UnknownSerialNumbers), CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes;
        }

        private static string GetKnowledgeBasedArticleURL()
        {
            // With the flag disabled the result is an empty string, which CreateDelegateForURL
            // turns into no link.
            if (!FeatureFlagType.LSCCXFirmwareChangeUnreachableKBLink.IsFeatureFlagEnabled())
            {
                return string.Empty;
            }
            // The null-forgiving operator treats an enabled flag's value as non-null.
            return FeatureFlagType.LSCCXFirmwareChangeUnreachableKBLink.GetFeatureFlagValue()!;

        }

        private static MoreInformationDelegate? CreateDelegateForURL(string? url)
        {
            // Null, empty or whitespace-only URLs yield no delegate, so callers never open a blank
            // target.
            if (string.IsNullOrWhiteSpace(url))
            {
                return null;
            }
            else
            {
                return new MoreInformationDelegate(() =>
                {
                    // UseShellExecute lets the shell open the URL with its registered handler
                    // instead of trying to run it as an executable.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = url,
                        UseShellExecute = true
                    });
                });
            }
        }

        #endregion
    }
}
