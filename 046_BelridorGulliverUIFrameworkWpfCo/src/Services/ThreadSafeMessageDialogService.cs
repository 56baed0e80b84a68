/*
 * Implements the message dialog service by forwarding every call to one inner MessageDialogService
 * and making sure the dialog methods run on the WPF UI thread. Each Show, Log and confirmation
 * method wraps its inner call in a lambda and passes it to ExecuteOnUiThread. That helper runs the
 * lambda at once when the caller is already on the application's dispatcher thread, and otherwise
 * waits for it on Dispatcher.Invoke. The value the user picks, such as a CustomDialogResults,
 * DualStateDialogResult or bool, travels back through the generic overload to the original caller.
 * Calls that only read or change settings skip this marshalling.
 */
using System;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Windows.Controls;
using System.Runtime.Versioning;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	/// <summary>
	/// This class ensures that showing message dialogs is always done on the UI thread.
	/// </summary>
	public class ThreadSafeMessageDialogService : IMessageDialogService, IDialogBoxStylable
	{
		/// <summary>
		/// Does the real work: every call is forwarded to this one instance, so this wrapper keeps
		/// no dialog state of its own and all settings live here.
		/// </summary>
		private readonly MessageDialogService innerService = new MessageDialogService();

		/// <summary>
		/// True when the calling thread owns the dispatcher of the current WPF Application;
		/// Application.Current must be set for any dialog call through this class to work.
		/// </summary>
		private static bool IsOnUiThread() => Application.Current.Dispatcher.CheckAccess();

		/// <summary>
		/// Runs an action on the UI thread and returns only when it has finished, so a modal dialog
		/// requested from a worker thread blocks that worker until the user closes it.
		/// </summary>
		private static void ExecuteOnUiThread(Action action)
		{
			if (IsOnUiThread())
			{
				// Already on the UI thread, so the action runs directly with no trip through the
				// dispatcher.
				action.Invoke();
				return;
			}

			// Dispatcher.Invoke waits for the UI thread to run the action, and an exception thrown
			// by the dialog code is rethrown on the calling thread. The UI thread must be free to
			// take this work, since the caller waits for it.
			Application.Current.Dispatcher.Invoke(action);
		}

		/// <summary>
		/// Same route as the action form, but the dialog's result, such as a MessageBoxResult or
		/// CustomDialogResults, is handed back to the thread that asked for it.
		/// </summary>
		private static T ExecuteOnUiThread<T>(Func<T> function)
		{
			if (IsOnUiThread())
			{
				// Runs on the calling thread and its value is returned unchanged.
				return function.Invoke();
			}
			else
			{
				// The caller waits here until the UI thread has run the function and produced the
				// user's choice.
				return Application.Current.Dispatcher.Invoke(function);
			}
		}

		/// <inheritdoc/>
		public bool IsEnabled => this.innerService.IsEnabled;

		/// <inheritdoc/>
		public void Enable(bool enable) => this.innerService.Enable(enable);

		/// <inheritdoc/>
		public DialogBoxStyle DialogBoxStyle
		{
			// The style, enabled state and CloseMessageBoxOfType go straight to the inner service
			// without marshalling, so they run on whichever thread calls them.
			get
			{
				return this.innerService.DialogBoxStyle;
			}

			set
			{
				// Stored on the inner service rather than in this wrapper, so every dialog shown
				// later through the wrapper uses the same instance's setting.
				this.innerService.DialogBoxStyle = value;
			}
		}

		/// <inheritdoc/>
		public void CloseMessageBoxOfType(Type viewType) => this.innerService.CloseMessageBoxOfType(viewType);

		/// <inheritdoc/>
		public MessageBoxResult ShowMessageBox(string message, string caption) => ExecuteOnUiThread(() => this.innerService.ShowMessageBox(message, caption));

		/// <inheritdoc/>
		public void ShowError(string message, bool topmost = false, int? dialogWidth = null) => ExecuteOnUiThread(() => this.innerService.ShowError(message, topmost, dialogWidth));

		/// <inheritdoc/>
		public void ShowMessageBoxOfType(Type viewType, string message, Point referencePoint) => ExecuteOnUiThread(() => this.innerService.ShowMessageBoxOfType(viewType, message, referencePoint));

		/// <inheritdoc/>
		public CustomDialogResults ShowRetryCancel(string message) => ExecuteOnUiThread(() => this.innerService.ShowRetryCancel(message));

		/// <inheritdoc/>
		public CustomDialogResults ShowContinueCancel(string message, string caption = null, CustomDialogProminentButton prominentButton = CustomDialogProminentButton.Continue, CustomDialogIcons dialogIcon = CustomDialogIcons.Warning, int? dialogWidth = null) => ExecuteOnUiThread(() => this.innerService.ShowContinueCancel(message, caption, prominentButton, dialogIcon, dialogWidth));

		/// <inheritdoc/>
		public CustomDialogResults ShowDeleteCancel(string message, CustomDialogProminentButton prominentButton) => ExecuteOnUiThread(() => this.innerService.ShowDeleteCancel(message, prominentButton));

		/// <inheritdoc/>
		public DualStateDialogResult ShowAlternateDualStateMessageBox(string message, string caption, string button1text, string button2text, bool hideCloseButton, int dialogWidth) => ExecuteOnUiThread(() => this.innerService.ShowAlternateDualStateMessageBox(message, caption, button1text, button2text, hideCloseButton, dialogWidth));

		/// <inheritdoc/>
		public CustomDialogResults ShowDeleteAllCancel(string message, CustomDialogProminentButton prominentButton) => ExecuteOnUiThread(() => this.innerService.ShowDeleteAllCancel(message, prominentButton));

		/// <inheritdoc/>
		public CustomDialogResults ShowChangeAllCancel(string message, string caption, CustomDialogProminentButton prominentButton) => ExecuteOnUiThread(() => this.innerService.ShowChangeAllCancel(message, caption, prominentButton));

		/// <inheritdoc/>
		public void ShowInformation(string message, string caption = null, bool hideCloseButton = false) => ExecuteOnUiThread(() => this.innerService.ShowInformation(message, caption, hideCloseButton));

		/// <inheritdoc/>
		public void ShowInformation(InformationDialogArguments args) => ExecuteOnUiThread(() => this.innerService.ShowInformation(args));

		/// <inheritdoc/>
		public CustomDialogResults ShowInformationWithClickableText(string message, MoreInformationDelegate commandOnClick, string caption = null, CustomDialogIcons icon = CustomDialogIcons.Information) => ExecuteOnUiThread(() => this.innerService.ShowInformationWithClickableText(message, commandOnClick, caption, icon));

		/// <inheritdoc/>
		public void ShowWarning(string message, int? dialogWidth = null, bool hideCloseButton = false, Window window = null) => ExecuteOnUiThread(() => this.innerService.ShowWarning(message, dialogWidth, hideCloseButton, window));

		/// <inheritdoc/>
		public CustomDialogResults ShowDialogBoxOnActiveWindow(string message, string caption, CustomDialogButtons customDialogButtons, CustomDialogIcons icon) => ExecuteOnUiThread(() => this.innerService.ShowDialogBoxOnActiveWindow(message, caption, customDialogButtons, icon));

		/// <inheritdoc/>
		public CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon, string caption = null, bool hideCloseButton = true) => ExecuteOnUiThread(() => this.innerService.ShowYesNo(message, icon, caption, hideCloseButton));

		/// <inheritdoc/>
		public CustomDialogResults ShowYesNoCancel(string message, CustomDialogIcons icon) => ExecuteOnUiThread(() => this.innerService.ShowYesNoCancel(message, icon));

		/// <inheritdoc/>
		public CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon, string caption = null) => ExecuteOnUiThread(() => this.innerService.ShowOkCancel(message, icon, caption));

		/// <inheritdoc/>
		public TriStateDialogResult ShowQuadStateMessageBox(
			string message,
			string caption,
			string button1Text,
			string button2Text,
			string button3Text,
			string button4Text,
			MoreInformationDelegate button4Method,
			CustomDialogIcons icon,
			bool enableCancelButton = false
		) => ExecuteOnUiThread(
			() => this.innerService.ShowQuadStateMessageBox(
				message,
				caption,
				button1Text,
				button2Text,
				button3Text,
				button4Text,
				button4Method,
				icon,
				enableCancelButton
			)
		);

		/// <inheritdoc/>
		public TriStateDialogResult ShowTriStateMessageBoxWithGrayButton(
			string message,
			string caption,
			string button1Text,
			string button2Text,
			string button3Text,
			CustomDialogIcons icon,
			int? dialogWidth = null,
			Window owner = null,
			GrayButtonPosition positionOfGrayButton = GrayButtonPosition.Default
		) => ExecuteOnUiThread(
			() => this.innerService.ShowTriStateMessageBoxWithGrayButton(message, caption, button1Text, button2Text, button3Text, icon, dialogWidth, owner, positionOfGrayButton)
		);

		/// <inheritdoc/>
		public TriStateDialogResult ShowTriStateMessageBox(
			string message,
			string caption,
			string button1Text,
			string button2Text,
			string button3Text,
			CustomDialogIcons icon,
			CustomDialogProminentButton? prominentButton = null,
			int? dialogWidth = null,
			Window owner = null,
			MoreInformationDelegate button3Method = null,
			bool? enableCancelButton = null
		) => ExecuteOnUiThread(
			() =>
				this
					.innerService
					.ShowTriStateMessageBox(
						message,
						caption,
						button1Text,
						button2Text,
						button3Text,
						icon,
						prominentButton,
						dialogWidth,
						owner,
						button3Method,
						enableCancelButton
					)
		);

		/// <inheritdoc/>
		public DualStateDialogResult LogMessageDialogBox(
			string header,
			string body,
			string caption,
			string button1Text,
			string button2Text,
			CustomDialogIcons icon,
			bool enabledCancelButton = false,
			bool showInformationTextblock = true
		) => ExecuteOnUiThread(() => this.innerService.LogMessageDialogBox(header, body, caption, button1Text, button2Text, icon, enabledCancelButton, showInformationTextblock));

		/// <inheritdoc/>
		public DualStateDialogResult ShowDualStateMessageBox(string message, string caption, string button1Text, string button2Text, CustomDialogIcons icon, bool enabledCancelButton = false, MoreInformationDelegate button2Method = null) => ExecuteOnUiThread(() => this.innerService.ShowDualStateMessageBox(message, caption, button1Text, button2Text, icon, enabledCancelButton, button2Method));

		/// <inheritdoc/>
		public DualStateDialogResult ShowNeedsConfirmationDualStateMessageBox(string message, string caption, string button1Text, string button2Text, CustomDialogIcons icon, string confirmationText, MoreInformationDelegate clickableTextDelegate = null) => ExecuteOnUiThread(() => this.innerService.ShowNeedsConfirmationDualStateMessageBox(message, caption, button1Text, button2Text, icon, confirmationText, clickableTextDelegate));

		/// <inheritdoc/>
		public DualStateDialogResult ShowNeedsConfirmationDualStateMessageBoxWithList(DualStateDialogArguments args) => ExecuteOnUiThread(() => this.innerService.ShowNeedsConfirmationDualStateMessageBoxWithList(args));

		/// <inheritdoc/>
		public DualStateDialogResult ShowUserDualStateMessageBox(string message, string caption, ButtonStyleForMessageDialog button1, ButtonStyleForMessageDialog button2, CustomDialogIcons icon, bool enabledCancelButton = false) => ExecuteOnUiThread(() => this.innerService.ShowUserDualStateMessageBox(message, caption, button1, button2, icon, enabledCancelButton));

		/// <inheritdoc/>
		public ContinueCancelShowAgainResult ShowCustomContinueCancelShowAgainMessageBox(string message, string title, string button1Text, string button2Text, CustomDialogIcons icon, CustomDialogProminentButton prominentButton, int? dialogWidth = null, bool enableCancelButton = false, string checkBoxText = null) => ExecuteOnUiThread(() => this.innerService.ShowCustomContinueCancelShowAgainMessageBox(message, title, button1Text, button2Text, icon, prominentButton, dialogWidth, enableCancelButton, checkBoxText));

		/// <inheritdoc/>
		public bool ShowConfirmationDialogBoxOnActiveWindow(string confimationMessage) => ExecuteOnUiThread(() => this.innerService.ShowConfirmationDialogBoxOnActiveWindow(confimationMessage));
	}
}
