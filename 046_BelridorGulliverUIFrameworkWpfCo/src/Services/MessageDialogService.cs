/*
 * Provides one service that shows the application's dialogs: plain WPF message boxes, styled
 * MessageDialogBox prompts with one to four buttons, a log dialog, and non-modal pop-up views
 * opened at a screen point. Every public Show method first checks IsEnabled and, when it is off,
 * returns a neutral result without showing any UI. Most prompts are built by CreateDialogBox,
 * which picks an owner window in a fixed order; the dual-, tri- and quad-state variants set the
 * owner directly. Pop-ups are tracked per view type in a shared map, so CloseMessageBoxOfType can
 * later close every open one of that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using Application = System.Windows.Application;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    [BelridorLogging]
    public class MessageDialogService : IMessageDialogService, IDialogBoxStylable
    {
        /// <summary>
        /// Open pop-ups grouped by the short view type name, which is also the Popup's Key; entries
        /// are added in ShowMessageBoxOfType and removed only by OnPopUpClosed, while empty lists
        /// stay in the map.
        /// </summary>
        private readonly Dictionary<string, List<Popup>> viewTypeToActivePopUpMap = new();

        public DialogBoxStyle DialogBoxStyle { get; set; }

        #region IMessageDialogService

        /// <summary>
        /// Resolved once when the service is built and reused for the captions of most prompts; a
        /// few methods fetch the I18N manager again on each call.
        /// </summary>
        private readonly IBelridorI18NReaderInstance languageManager = VisualIdManager.GetManager().GetI18NManager();

        private static ILogger<MessageDialogService> Log => BelridorLogging<MessageDialogService>.Log;

        private bool isEnabled = true;

        /// <summary>
        /// When false, every Show method returns at once: None for result-returning prompts, false
        /// for the confirmation, and ContinueShowAgain for the show-again prompt. Only Enable can
        /// change it.
        /// </summary>
        public bool IsEnabled
        {
            get => isEnabled;
            private set => isEnabled = value;
        }

        /// <summary>
        /// Enables or disables usage of this dialog service.
        /// </summary>
        /// <param name="enable">The target enable state.</param>
        public void Enable(bool enable) => IsEnabled = enable;

        /// <summary>
        /// Does nothing when no pop-up of this type was ever shown; otherwise closes every tracked
        /// pop-up of that type.
        /// </summary>
        public void CloseMessageBoxOfType(Type viewType)
        {
            if (this.viewTypeToActivePopUpMap.TryGetValue(viewType.Name, out var activePopUpList))
            {
                // The loop keeps closing index 0 and ends only because each Close raises Closed,
                // whose handler OnPopUpClosed removes that pop-up from this same list.
                while (activePopUpList.Any())
                {
                    activePopUpList[0].Close();
                }
            }
        }

        /// <summary>
        /// Uses the stock WPF MessageBox rather than the styled MessageDialogBox, so no icon, owner
        /// or localised caption is applied here.
        /// </summary>
        public MessageBoxResult ShowMessageBox(string message, string caption)
        {
            if (!IsEnabled)
            {
                return MessageBoxResult.None;
            }

            return MessageBox.Show(message, caption);
        }

        public void ShowMessageBoxOfType(Type viewType, string message, Point referencePoint)
        {
            if (!IsEnabled)
            {
                return;
            }

            // A view that does not implement ICustomMessageView gives null here, and then nothing
            // is shown and nothing is tracked.
            var view = ServiceLocator.Instance.GetView(viewType) as ICustomMessageView;
            if (view != null)
            {
                view.OnInitialize(message);
                Popup popup = CreatePopupWindow(viewType.Name, referencePoint);
                popup.ViewToDisplay = view as UserControl;
                // TryAdd creates the list only for the first pop-up of this type; later pop-ups
                // are appended to the list that already exists.
                this.viewTypeToActivePopUpMap.TryAdd(viewType.Name, new List<Popup>());
                this.viewTypeToActivePopUpMap[viewType.Name].Add(popup);
                // Subscribing before Show ensures the pop-up is always removed from the map when
                // it closes, whether by a mouse click or by CloseMessageBoxOfType.
                popup.Closed += this.OnPopUpClosed;
                popup.Show();
            }
        }

        public void ShowError(string message, bool topmost = false, int? dialogWidth = null)
        {
            if (!IsEnabled)
            {
                return;
            }
            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.OK, dialogWidth);
            // The dialog flashes once it has loaded, which draws attention to the error even when
            // it appears behind other windows.
            msg.Loaded += (sender, e) => msg.FlashForAttention();
            msg.ShowMessage(message, languageManager.GetString(I18NStringKey.ErrorHeading), CustomDialogIcons.Stop, topmost: topmost);
        }

        public CustomDialogResults ShowRetryCancel(string message)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }
            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.RetryCancel);
            return msg.ShowMessage(message, languageManager.GetString(I18NStringKey.ErrorHeading), CustomDialogIcons.Stop);
        }

        public CustomDialogResults ShowContinueCancel(string message, string caption = null, CustomDialogProminentButton prominentButton = CustomDialogProminentButton.Continue, CustomDialogIcons dialogIcon = CustomDialogIcons.Warning, int? dialogWidth = null)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }
            // A null caption falls back to the localised error heading; an empty string is kept as
            // given.
            if (caption == null)
            {
                caption = languageManager.GetString(I18NStringKey.ErrorHeading);
            }

            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.ContinueCancel, dialogWidth);
            return msg.ShowMessage(message, caption, dialogIcon, prominentButton);
        }

        public CustomDialogResults ShowDeleteCancel(string message, CustomDialogProminentButton prominentButton)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }

            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.DeleteCancel);
            // These delete prompts always use the "please review" heading with a question icon;
            // the caller chooses only which button is prominent.
            return msg.ShowMessage(message, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PleaseReviewHeading), CustomDialogIcons.Question, prominentButton);
        }

        public CustomDialogResults ShowDeleteAllCancel(string message, CustomDialogProminentButton prominentButton)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }

            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.DeleteAllCancel);
            return msg.ShowMessage(message, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PleaseReviewHeading), CustomDialogIcons.Question, prominentButton);
        }

        public CustomDialogResults ShowChangeAllCancel(string message, string caption, CustomDialogProminentButton prominentButton)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }

            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.ChangeAllCancel);
            return msg.ShowMessage(message, caption, CustomDialogIcons.Warning, prominentButton);
        }

        public void ShowInformation(string message, string caption = null, bool hideCloseButton = false)
        {
            if (!IsEnabled)
            {
                return;
            }
            if (caption == null)
            {
                caption = languageManager.GetString(I18NStringKey.InformationHeading);
            }
            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.OK);
            msg.ShowMessage(message, caption, CustomDialogIcons.Information, hideCloseButton: hideCloseButton);
        }

        public void ShowInformation(InformationDialogArguments args)
        {
            if (!IsEnabled)
            {
                return;
            }

            MessageDialogBox msg = CreateDialogBox(args.CustomDialogButtons);
            msg.ShowMessage(args);
        }

        public CustomDialogResults ShowInformationWithClickableText(string message, MoreInformationDelegate commandOnClick, string caption = null, CustomDialogIcons icon = CustomDialogIcons.Information)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }

            if (caption == null)
            {
                caption = languageManager.GetString(I18NStringKey.InformationHeading);
            }
            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.OK);
            // Passes CustomDialogProminentButton.None and two false flags positionally, and
            // commandOnClick is the action run when the clickable text is pressed.
            return msg.ShowMessage(message, caption, icon, CustomDialogProminentButton.None, false, false, commandOnClick);
        }

        public void ShowWarning(string message, int? dialogWidth = null, bool hideCloseButton = false, Window window = null)
        {
            if (!IsEnabled)
            {
                return;
            }
            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.OK, dialogWidth, window);
            msg.ShowMessage(message, languageManager.GetString(I18NStringKey.WarningHeading), CustomDialogIcons.Warning, hideCloseButton: hideCloseButton);
        }

        /// <summary>
        /// Returns true only when the dialog result is exactly OK, so closing the dialog or
        /// pressing Cancel both give false.
        /// </summary>
        public bool ShowConfirmationDialogBoxOnActiveWindow(string confimationMessage)
        {
            if (!IsEnabled)
            {
                return false;
            }
            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.IAgreeCancel);
            return msg.ShowMessage(confimationMessage, languageManager.GetString(I18NStringKey.WarningHeading), CustomDialogIcons.Warning) == CustomDialogResults.OK;
        }

        public ContinueCancelShowAgainResult ShowCustomContinueCancelShowAgainMessageBox(string message, string title, string button1Text, string button2Text,
            CustomDialogIcons icon, CustomDialogProminentButton prominentButton, int? dialogWidth = null, bool enableCancelButton = false,
            string checkBoxText = null)
        {
            if (!IsEnabled)
            {
                // When disabled this returns ContinueShowAgain rather than a None value, so
                // callers act as if the user chose to continue.
                return ContinueCancelShowAgainResult.ContinueShowAgain;
            }
            MessageDialogBox dialog;
            if (dialogWidth.HasValue)
            {
                dialog = new(CustomDialogButtons.ContinueCancelShowAgain, (int)dialogWidth);
            }
            else
            {
                dialog = new(CustomDialogButtons.ContinueCancelShowAgain);
            }
            // Unlike CreateDialogBox, this always uses the main window as owner, even when another
            // window is active.
            dialog.Owner = Application.Current.MainWindow;
            return dialog.ShowCustomContinueCancelShowAgainMessage(message, title, button1Text, button2Text, checkBoxText, icon, prominentButton, enableCancelButton);
        }

        public CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon, string caption = null, bool hideCloseButton = true)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }

            if (caption == null)
            {
                caption = languageManager.GetString(I18NStringKey.PleaseReview);
            }

            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.YesNo);
            return msg.ShowMessage(message, caption, icon, hideCloseButton: hideCloseButton);
        }

        public CustomDialogResults ShowYesNoCancel(string message, CustomDialogIcons icon)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }

            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.YesNoCancel);
            return msg.ShowMessage(message, languageManager.GetString(I18NStringKey.PleaseReview), icon);
        }

        public CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon, string caption = null)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }

            if (caption == null)
            {
                caption = languageManager.GetString(I18NStringKey.PleaseReview);
            }

            MessageDialogBox msg = CreateDialogBox(CustomDialogButtons.OKCancel);
            return msg.ShowMessage(message, caption, icon);
        }

        public CustomDialogResults ShowDialogBoxOnActiveWindow(string message, string caption, CustomDialogButtons customDialogButtons, CustomDialogIcons icon)
        {
            if (!IsEnabled)
            {
                return CustomDialogResults.None;
            }
            CustomDialogButtons dialogbuttons = customDialogButtons;
            // Looks up the active window explicitly; CreateDialogBox still falls back to the main
            // window if there is none or if it is not visible.
            Window mw = GetActiveWindow();
            MessageDialogBox LMsg = CreateDialogBox(dialogbuttons, null, mw);

            return LMsg.ShowMessage(message, caption, icon);
        }

        public DualStateDialogResult ShowDualStateMessageBox(string message, string caption, string button1Text, string button2Text, CustomDialogIcons icon, bool enabledCancelButton = false, MoreInformationDelegate button2Method = null)
        {
            if (!IsEnabled)
            {
                return DualStateDialogResult.None;
            }

            // The dual-state prompts reuse the YesNoCancel button set, and the show method
            // relabels it with button1Text and button2Text.
            MessageDialogBox LMsg = new MessageDialogBox(CustomDialogButtons.YesNoCancel) { Owner = Application.Current.MainWindow };
            return LMsg.ShowDualStateMessage(message, caption, button1Text, button2Text, icon, enabledCancelButton, button2Method);
        }

        public DualStateDialogResult ShowNeedsConfirmationDualStateMessageBox(string message, string caption, string button1Text, string button2Text, CustomDialogIcons icon, string confirmationText, MoreInformationDelegate clickableTextDelegate = null)
        {
            if (!IsEnabled)
            {
                return DualStateDialogResult.None;
            }
            MessageDialogBox LMsg = new MessageDialogBox(CustomDialogButtons.YesNoCancel) { Owner = Application.Current.MainWindow };
            // The literal true together with confirmationText selects the overload that asks the
            // user to confirm before acting.
            return LMsg.ShowDualStateMessage(message, caption, button1Text, button2Text, icon, confirmationText, true, clickableTextDelegate);
        }


        public DualStateDialogResult ShowNeedsConfirmationDualStateMessageBoxWithList(DualStateDialogArguments args)
        {
            if (!IsEnabled)
            {
                return DualStateDialogResult.None;
            }

            MessageDialogBox LMsg = new MessageDialogBox(CustomDialogButtons.YesNoCancel) { Owner = Application.Current.MainWindow };
            return LMsg.ShowDualStateMessage(args);
        }

        /// <summary>
        /// Display the message box with user action options.
        /// </summary>
        public DualStateDialogResult ShowUserDualStateMessageBox(string message, string caption, ButtonStyleForMessageDialog button1, ButtonStyleForMessageDialog button2, CustomDialogIcons icon, bool enabledCancelButton = false)
        {
            if (!IsEnabled)
            {
                return DualStateDialogResult.None;
            }

            MessageDialogBox LMsg = new MessageDialogBox(CustomDialogButtons.YesNoCancel) { Owner = Application.Current.MainWindow };
            return LMsg.ShowUserDualStateMessage(message, caption, button1, button2, icon, enabledCancelButton);
        }

        public DualStateDialogResult LogMessageDialogBox(string header, string body, string caption, string button1Text, string button2Text, CustomDialogIcons icon, bool enabledCancelButton = false, bool showInformationTextblock = true)
        {
            if (!IsEnabled)
            {
                return DualStateDialogResult.None;
            }

            LogMessageDialogBox logBox = new LogMessageDialogBox(CustomDialogButtons.Close);
            // Prefers the active window and falls back to the main window; no visibility check is
            // made here, unlike in CreateDialogBox.
            logBox.Owner = GetActiveWindow() ?? Application.Current.MainWindow;
            // The text of the third button is always the localised "Copy" string, read through a
            // separate I18N reader.
            return logBox.DualStateMessage(header, body, caption, button1Text, button2Text, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Copy), icon, enabledCancelButton, showInformationTextblock);
        }

        public DualStateDialogResult ShowAlternateDualStateMessageBox(string message, string caption, string button1text, string button2text, bool hideCloseButton, int dialogWidth)
        {
            if (!IsEnabled)
            {
                return DualStateDialogResult.None;
            }
            // Uses the DeleteCancel button set with a fixed width, and its two buttons are then
            // relabelled with the supplied texts.
            MessageDialogBox msgBox = CreateDialogBox(CustomDialogButtons.DeleteCancel, dialogWidth);
            return msgBox.ShowAlternateDualStateMessage(message, caption, button1text, button2text, hideCloseButton);
        }

        public TriStateDialogResult ShowTriStateMessageBoxWithGrayButton(string message, string caption, string button1Text, string button2Text, string button3Text, CustomDialogIcons icon, int? dialogWidth = null, Window owner = null, GrayButtonPosition positionOfGrayButton = GrayButtonPosition.Default)
        {
            if (!IsEnabled)
            {
                return TriStateDialogResult.None;
            }
            // Defaulting the owner here means CreateDialogBox never consults the active window for
            // this prompt; the main window is used instead.
            if (owner == null)
            {
                // default value for owner is application main window
                owner = Application.Current.MainWindow;
            }
            MessageDialogBox msgBox = CreateDialogBox(CustomDialogButtons.YesNoCancel, dialogWidth, owner);
            return msgBox.ShowTriStateMessageWithGrayButton(message, caption, button1Text, button2Text, button3Text, icon, positionOfGrayButton);
        }

        public TriStateDialogResult ShowTriStateMessageBox(string message, string caption, string button1Text, string button2Text, string button3Text, CustomDialogIcons icon, CustomDialogProminentButton? prominentButton = null, int? dialogWidth = null, Window owner = null, MoreInformationDelegate button3Method = null, bool? enableCancelButton = null)
        {
            if (!IsEnabled)
            {
                return TriStateDialogResult.None;
            }
            if (owner == null)
            {
                // default value for owner is application main window
                owner = Application.Current.MainWindow;
            }            
            // A null prominentButton or enableCancelButton is passed through unchanged, and the
            // dialog decides what null means.
            MessageDialogBox msgBox = CreateDialogBox(CustomDialogButtons.YesNoCancel, dialogWidth, owner);
            return msgBox.ShowTriStateMessage(message, caption, button1Text, button2Text, button3Text, icon, prominentButton, button3Method, enableCancelButton);
        }

        public TriStateDialogResult ShowQuadStateMessageBox(string message, string caption, string button1Text, string button2Text, string button3Text, string button4Text, MoreInformationDelegate button4Method, CustomDialogIcons icon, bool enableCancelButton = false)
        {
            if (!IsEnabled)
            {
                return TriStateDialogResult.None;
            }
            // Four choices are still reported as a TriStateDialogResult; button4Method runs the
            // fourth option's action.
            MessageDialogBox LMsg = new MessageDialogBox(CustomDialogButtons.YesNoCancel) { Owner = Application.Current.MainWindow };
            return LMsg.ShowQuadStateMessage(message, caption, button1Text, button2Text, button3Text, button4Text, button4Method, icon, enableCancelButton);
        }

        #endregion //IMessageDialogService

        /// <summary>
        /// Builds a borderless pop-up without a title bar, positioned from a point relative to the
        /// main window, that is not saved to configuration and closes on any mouse press.
        /// </summary>
        private Popup CreatePopupWindow(string key, Point openPosition)
        {
            Popup popup = new Popup(key)
            {
                Owner = Application.Current.MainWindow,
                ShowTitleBar = false,
                BorderBrush = null,
                BorderThickness = new Thickness(0),
                SaveToConfig = false
            };

            // Adds the X of the screen holding the main window so that the point lands on that
            // monitor; for example, a point (100, 50) on a screen at X 1920 gives Left 2020.
            var screenx = WindowExtensionMethods.GetScreenBounds(Application.Current.MainWindow).X;
            // A maximised main window adds no offset; otherwise the top of the application bounds
            // is added to Top.
            var offsetForMainWindowTitleBar = Application.Current.MainWindow.WindowState == WindowState.Maximized ? 0 : UtilityFunctions.GetApplicationBounds().Top;

            popup.Left = openPosition.X + screenx;
            // Places the pop-up 20 units below the point; with Y 50 and an application top of 30
            // this gives Top 100, or 70 when maximised.
            popup.Top = openPosition.Y + 20 + offsetForMainWindowTitleBar;
            popup.MouseDown += this.ClosePopupWindowOnMouseDown;
            return popup;
        }

        /// <summary>
        /// Any mouse button pressed on the pop-up closes it, and Closed then removes it from the
        /// tracking map.
        /// </summary>
        private void ClosePopupWindowOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Popup popUp)
            {
                // Unsubscribing first means a second press arriving during close cannot run Close
                // again.
                popUp.MouseDown -= this.ClosePopupWindowOnMouseDown;
                popUp.Close();
            }
        }

        /// <summary>
        /// Keeps the map in step with what is on screen; pop-ups whose key has no list, or senders
        /// that are not a Popup, are ignored.
        /// </summary>
        private void OnPopUpClosed(object sender, EventArgs e)
        {
            Popup popup = sender as Popup;
            if (popup != null && this.viewTypeToActivePopUpMap.TryGetValue(popup.Key, out var popupList))
            {
                popupList.Remove(popup);
            }
        }

        private static Window GetActiveWindow()
        {
            // Takes the last active window in the application's window list, or null when none is
            // active.
            return Application.Current.Windows.OfType<Window>().LastOrDefault(w => w.IsActive);
        }

        /// <summary>
        /// Creates a styled dialog, optionally with a fixed width, and assigns an owner so that it
        /// stays over the right window.
        /// </summary>
        private static MessageDialogBox CreateDialogBox(CustomDialogButtons customDialogButtons,
            int? dialogWidth = null, Window windowToDisplayIn = null)
        {
            // A null width keeps the dialog's default size; any other value is passed through as a
            // fixed width.
            MessageDialogBox msg = dialogWidth == null
                ? new MessageDialogBox(customDialogButtons)
                : new MessageDialogBox(customDialogButtons, (int)dialogWidth);

            // Order of precendence:
            //  1. If windowToDisplayIn is passed in
            //  2. GetActiveWindow() - window has to be both active and visible
            //  3. Application.Current.MainWindow - in case 1 && 2 fail
            Window mw = windowToDisplayIn ?? GetActiveWindow() ?? Application.Current.MainWindow;

            // If we're given a window, make it the owner
            if (mw != null && !mw.Equals(msg) && mw.IsVisible)
            {
                // An owned dialog stays above its owner and is hidden from the taskbar by WPF.
                msg.Owner = mw;
            }
            // Otherwise, the message won't show up in ALT+TAB, set ShowInTaskbar manually
            else
            {
                // Without an owner the dialog is given its own taskbar entry, so it can still be
                // reached with ALT+TAB; this also covers a chosen window that is hidden or is the
                // dialog itself.
                msg.ShowInTaskbar = true;
            }

            return msg;
        }

        /// <summary>
        /// Writes the message to this service's logger at Information level; none of the Show
        /// methods call it.
        /// </summary>
        public static void LogDialogMessage(string message)
        {
            Log.LogInformation("Showing dialog: {Message}", message);
        }
    }
}
