using System.Collections.Concurrent;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Infrastructure;
    using Infrastructure.ExceptionFramework;
    using Microsoft.Practices.Composite.Events;
    using Unity;
    using UIFramework.WpfCore.Utils;

    /// <summary>
    /// Specifies the position of the gray(Cancel) button in a tristate dialogbox
    /// </summary>
    public enum GrayButtonPosition
    {
        /// <summary>
        /// Default position of the gray button. Appears at the end(second position from the left)
        /// </summary>
        Default = 0,

        /// <summary>
        /// Appears as the first button from the left
        /// </summary>
        First,

        /// <summary>
        /// Appears as the second button from the left
        /// </summary>
        Second,

        /// <summary>
        /// Appears as the third button from the left
        /// </summary>
        Third,

        /// <summary>
        /// Appears as the fourth button from the left
        /// </summary>
        Forth,
    }

    /// <summary>
    ///  Generic interface for all dialogs Dialog Services
    /// </summary>
    public interface IDialogBoxStylable
    {
        /// <summary>
        /// Gets or sets the dialog box style for the dialog service i.e message,file,folder,etc
        /// </summary>
        DialogBoxStyle DialogBoxStyle { get; set; }
    }

    /// <summary>
    /// Main interface for dialog service.
    /// </summary>
    public interface IDialogService : IDialogBoxStylable
    {
        /// <summary>
        /// Register a view with the DialogService with a specified key.  The view must be a dialog. 
        /// </summary>
        /// <param name="instantiation">Instantiation object</param>
        void Register(DialogInstantiation instantiation);

        /// <summary>
        /// Unregisters view from the DialogService.
        /// </summary>
        /// <param name="key">The key of the view to unregister from the DialogService.</param>
        /// <returns>True is successfully unregisters view and false otherwise</returns>
        bool Unregister(string key);

        /// <summary>
        /// Prepares a dialog.  Creates top level Window.
        /// Should be called first after register.
        /// Second step - GetView()
        /// Third step - Show()
        /// </summary>
        /// <param name="key">Name of dialoge</param>
        /// <returns>Provides a view</returns>
        DialogHandle PrepareDialog(string key);

        /// <summary>
        /// unloads the dialog if it's loaded
        /// </summary>
        /// <param name="key">Registered name of the dialog to unload</param>
        void UnloadDialogView(string key);

        /// <summary>
        /// Gets the UserControl view associated with the dialog handle
        /// </summary>
        /// <param name="handle">The unique handle identifying the dialog</param>
        /// <returns></returns>
        UserControl GetView(DialogHandle handle);

        /// <summary>
        /// Shows a dialog window with values set in the DialogHandle.
        /// NOTICE!!:
        /// using shows the dialog in modeless mode which means the calling thread will not wait until the dialog is closed
        /// In case one wants to wait until the dialog is closed in a modal way (which means the calling thread will block until the dialog is closed) at the calling thread one should use 
        /// SetParameter, ShowDialog, GetParametersFromView in this order.
        /// The GetParametersFromView method is called only after ShowDialog is returned.
        /// ShowDialog is returned only when the dialog is already closed.
        /// </summary>
        /// <param name="handle">Dialog handle to use for showing</param>
        /// <param name="setOwner">Show it as a modal dialog</param> 
        /// <param name="title">Changes the title of the dialog</param>
        /// <returns>Show return value</returns>
        bool Show(DialogHandle handle, bool setOwner, string title);

        /// <summary>
        /// Shows a dialog window for the specified key.  The dialog view must have been registered first.
        /// This is meant to be called on the UI thread.  Calling ShowDialog() from a non-UI thread will cause issues.
        /// NOTICE:
        /// If one is using the Generic ShowDialog with strong typed view one should call DialogService.Register<T> (in this case the calling thread is blocked until the dialog is returned)
        /// If one does not use the Generic ShowDialog with strong typed view the calling thread is not blocked and returns immediately thus one should do the following:
        /// a. create a handle using DialogService.PrepareDialog (in this case one may limit the time the dialog is blocked)
        /// b. get a view using DialogService.GetView
        /// c. export the data model from the View and pass this as a parameter to DialogService.ShowDialog
        /// </summary>
        /// <param name="handle">The dialog handle for this dialog.</param>
        /// <param name="title">Changes the title of the dialog</param>
        /// <param name="hideCloseButton">Value indicating whether the close button 'x' is hidden or not.</param>
        /// <param name="style">The extended DialogStyle object.</param>
        /// <returns>Returns a value indicating the dialog result.</returns>
        bool? ShowDialog(DialogHandle handle, string title, bool hideCloseButton = false, DialogStyle style = null);

        /// <summary>
        /// Shows a dialog window for the specified key.  The dialog view must have been registered first.
        /// This is meant to be called on the UI thread.  Calling ShowDialog() from a non-UI thread will cause issues.
        /// </summary>
        /// <param name="handle">The dialog handle for this dialog.</param>
        /// <param name="title">Changes the title of the dialog</param>
        /// <param name="hideCloseButton">Value indicating whether the close button 'x' is hidden or not.</param>
        /// <param name="parameters">Parameter is assigned to window's Tag property.</param>
        /// <returns>Returns a value indicating the dialog result.</returns>
        bool? ShowDialog(DialogHandle handle, string title, bool hideCloseButton, params object[] parameters);

        /// <summary>
        /// Shows a dialog window for the specified key but with SetOwner as true.
        /// Its usage should not be spread as this API
        /// just handles some specific situation.
        /// </summary>
        /// <param name="handle">The dialog handle for this dialog.</param>
        /// <param name="title">The dialog title.</param>
        /// <returns>Returns a value indicating the dialog result.</returns>
        bool? ShowViewAsModalDialogAndBlockOtherWindows(DialogHandle handle, string title);

        /// <summary>
        /// Closes the dialog window for the specified key.
        /// </summary>
        /// <param name="key">The unique identifier for the dialog.</param>
        void Close(string key);

        /// <summary>
        /// checks if the dialog window for the specified key is already open or not.
        /// </summary>
        /// <param name="key">The unique identifier for the dialog.</param>
        /// <returns>Returns a value indicating if the dialog window for the specified key is already open or not.</returns>
        bool IsDialogOpen(string key);

        /// <summary>
        /// checks if the dialog window for the specified key is registered or not
        /// </summary>
        /// <param name="key">The unique identifier for the dialog.</param>
        /// <returns>Returns a value indicating if the dialog window for the specified key is registered or not</returns>
        bool IsViewRegistered(string key);

        /// <summary>
        /// Shows a popup window for the specified key. 
        /// <param name="handle">DialogHandle for the popup window.</param>
        /// <param name="referencePoint">Top-Left location for the popup.</param>
        /// </summary>
        /// <returns>True if popup is shown.</returns>
        bool ShowPopup(DialogHandle handle, Point referencePoint);

        /// <summary>
        /// Sets focus to the dialog having the specified key.
        /// </summary>
        /// <param name="key">The key of the dialog to focus on.</param>
        void SetFocus(string key);

        /// <summary>
        /// Create a popup for any given inner content.
        /// </summary>
        /// <param name="contentResolver">a method that resolve a control based on the specified resource name.</param>
        /// <param name="resourceName">The name of the resource to be requested.</param>
        /// <returns>Returns a dynamic popup instance.</returns> 
        IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName);

        /// <summary>
        /// Create a popup for any given inner content.
        /// </summary>
        /// <param name="contentResolver">a method that resolve a control based on the specified resource name.</param>
        /// <param name="resourceName">The name of the resource to be requested.</param>
        /// <param name="caption">The caption to be displayed on the header.</param>
        /// <returns>Returns a dynamic popup instance.</returns> 
        IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, string caption);

        /// <summary>
        /// Create a popup for any given inner content.
        /// </summary>
        /// <param name="contentResolver">a method that resolve a control based on the specified resource name.</param>
        /// <param name="resourceName">The name of the resource to be requested.</param>
        /// <param name="enabledCancelButton">A value indicating whether the cancel button is enabled or not</param>
        /// <param name="caption">The caption to be displayed on the header.</param>
        /// <returns>Returns a dynamic popup instance.</returns> 
        IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, bool enabledCancelButton, string caption);

        /// <summary>
        /// Create a popup for any given inner content.
        /// </summary>
        /// <param name="contentResolver">a method that resolve a control based on the specified resource name.</param>
        /// <param name="resourceName">The name of the resource to be requested.</param>
        /// <param name="showHeader">set if the view has header</param>
        /// <param name="setCurrentWindowAsOwner">By default the owner of the new window is the main window. if we pass true, then the active window is set as the owner. </param>
        /// <returns>Returns a dynamic popup instance.</returns> 
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, bool showHeader, bool setCurrentWindowAsOwner = false);

        /// <summary>
        /// Create a popup for any given inner content.
        /// </summary>
        /// <param name="contentResolver">a method that resolve a control based on the specified resource name.</param>
        /// <param name="resourceName">The name of the resource to be requested.</param>
        /// <param name="caption">The caption to be displayed on the header.</param>
        /// <param name="showHeader">set if the view has header</param>
        /// <param name="setCurrentWindowAsOwner">By default the owner of the new window is the main window. if we pass true, then the active window is set as the owner. </param>
        /// <param name="enabledCancelButton">A value indicating whether the cancel button is enabled or not</param>
        /// <returns>Returns a dynamic popup instance.</returns> 
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, string caption, bool showHeader, bool setCurrentWindowAsOwner = false, bool enabledCancelButton = false);

        /// <summary>
        /// Shows a dialog window for the specified key.  The dialog view must have been registered first.
        /// </summary>
        /// <param name="handle">The dialog handle for this dialog.</param>
        /// <param name="setCurrentWindowAsOwner">Value indicating whether the current window has to be . set as owner or not.</param>
        /// <param name="title">The title of the dialog.</param>
        /// <returns>Returns a value indicationg the dialog result.</returns>
        bool? ShowDialogAndSetOwner(DialogHandle handle, bool setCurrentWindowAsOwner, string title);

        /// <summary>
        /// The other showing members take no dispatcher and are documented for use on the UI
        /// thread, but this one receives the Dispatcher explicitly along with a Func&lt;T&gt;. Its
        /// generic parameter makes the type that the function returns the same as the type carried
        /// by the returned FreeTask&lt;T&gt;. For example, a lambda that calls ShowDialog and
        /// returns its bool? result produces a FreeTask&lt;bool?&gt;.
        /// </summary>
        FreeTask<T> DispatchModalAsync<T>(Dispatcher dispatcher, Func<T> func);
    }

    /// <summary>
    /// Interface for exception dialog service
    /// </summary>
    public interface IExceptionDialogService
    {
        /// <summary>
        /// Handle exception when the product is not a standalone
        /// </summary>
        /// <param name="e">exception description</param>
        void HandleExceptionForNonStandaloneProduct(Infrastructure.ExceptionFramework.ExceptionEventArgs e);
    }


    /// <summary>
    /// Interface for Mouse operations
    /// </summary>
    public interface IExtendedMouseOperations
    {
        /// <summary>
        /// Gets position of mouse pointer w.r.t input element
        /// </summary>
        /// <param name="inputElement">The input element to search for mouse pointer position in</param>
        /// <returns>Returns mouse pointer position</returns>
        Point GetPosition(IInputElement inputElement);
    }

    /// <summary>
    /// Interface for Extended Keyboard Operations
    /// </summary>
    public interface IExtendedKeyboardOperations
    {
        /// <summary>
        /// Gets a bitwise combination of the ModifierKeys enumeration values, which represents all the modifier keys that are currently pressed
        /// </summary>
        ModifierKeys Modifiers { get; }
    }

    /// <summary>
    /// Defines the contract for a FolderBrowserService Dialog
    /// </summary>
    public interface IFolderBrowserService
    {
        /// <summary>
        ///  Gets or sets the currently selected folder in a folder browser dialog, or the initial folder that is selected when the dialog is opened.
        /// </summary>
        string SelectedPath { get; set; }

        /// <summary>
        /// Runs a common dialog box with a default owner.
        /// </summary>
        /// <returns></returns>
        FolderBrowserCustomDialogResults ShowDialog();
    }

    /// <summary>
    /// Interface for the message dialog service
    /// </summary>
    public interface IMessageDialogService : IDialogBoxStylable
    {
        /// <summary>
        /// Used to get if the Message dialog Service is enabled or not
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Called to show the Message box
        /// </summary>
        MessageBoxResult ShowMessageBox(string message, string caption);

        /// <summary>
        /// Called to show the Message dialogue box for errors
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <param name="topmost">Gets or sets a value indicating whether the components that contain window are displayed above all the components that are owned by the current window, regardless of whether the owned window is active.</param>
        /// <param name="dialogWidth">Gets or sets the dialog width</param>
        void ShowError(string message, bool topmost = false, int? dialogWidth = null);

        /// <summary>
        /// Called to show the specific message box type
        /// </summary>
        /// <param name="viewType">Viewtype of message box to be opened</param>
        /// <param name="message">message to be displayed</param>
        /// <param name="referencePoint">Self-Reference Point of the message box</param>
        void ShowMessageBoxOfType(Type viewType, string message, Point referencePoint);

        /// <summary>
        /// Used to Close the message box of a specific type
        /// </summary>
        /// <param name="viewType"></param>
        void CloseMessageBoxOfType(Type viewType);

        /// <summary>
        /// Called to show a retry cancel message dialog box 
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <returns>Value for the button that is clicked on</returns>
        CustomDialogResults ShowRetryCancel(string message);

        /// <summary>
        /// Called to show a continue cancel message dialog box 
        /// No text is clickable
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <param name="caption">title of the message box</param>
        /// <param name="prominentButton">The button to be prominent</param>
        /// <param name="dialogIcon"></param>
        /// <param name="dialogWidth"></param>
        /// <returns>Value for the button that is clicked on</returns>
        CustomDialogResults ShowContinueCancel(string message, string caption = null, CustomDialogProminentButton prominentButton = CustomDialogProminentButton.Continue, CustomDialogIcons dialogIcon = CustomDialogIcons.Warning, int? dialogWidth = null);

        /// <summary>
        /// Called to show a Delete Cancel message dialog box 
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <param name="prominentButton">The prominent button</param>
        /// <returns>Value for the button that is clicked on</returns>
        CustomDialogResults ShowDeleteCancel(string message, CustomDialogProminentButton prominentButton);

        /// <summary>
        /// Called to show a dialog box with alternate methods corresponding to each button.
        /// </summary>
        /// <param name="message">Message to be displayed</param>
        /// <param name="caption">Title of the message box</param>
        /// <param name="button1text">Text of first button</param>
        /// <param name="button2text">Text of Second button</param>
        /// <param name="hideCloseButton">Value that indicates if close button has to hidden or not</param>
        /// <param name="dialogWidth">Dialog width</param>
        /// <returns>Returns value indicating the button that is clicked</returns>
        DualStateDialogResult ShowAlternateDualStateMessageBox(string message, string caption, string button1text, string button2text, bool hideCloseButton, int dialogWidth);

        /// <summary>
        /// Called to show a delete all cancel message dialog box 
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <param name="prominentButton">The prominent button</param>
        /// <returns>Value for the button that is clicked on</returns>
        CustomDialogResults ShowDeleteAllCancel(string message, CustomDialogProminentButton prominentButton);

        /// <summary>
        /// Called to show a change all cancel message dialog box 
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <param name="caption">The caption which will be the title of the Dialog Box.</param>
        /// <param name="prominentButton">The prominent button</param>
        /// <returns>Value for the button that is clicked on</returns>
        CustomDialogResults ShowChangeAllCancel(string message, string caption, CustomDialogProminentButton prominentButton);

        /// <summary>
        /// Called to show a custom message dialog box with information icon
        /// </summary>
        /// <param name="message">The message to be displayed</param>
        /// <param name="caption">The title of the Message Box</param>
        /// <param name="hideCloseButton">hides the close button</param>
        void ShowInformation(string message, string caption = null, bool hideCloseButton = false);

        /// <summary>
        /// Called to show a custom message dialog box with the listed inforamtion icons
        /// </summary>
        /// <param name="args">The Information dialog box arguments</param>
        void ShowInformation(InformationDialogArguments args);

        /// <summary>
        /// Called to show a custom message dialog box with clickable text
        /// </summary>
        /// <param name="message">The message to be displayed</param>
        /// <param name="commandOnClick">The method to call when clicked</param>
        /// <param name="caption">The title of the Message Box</param>
        /// <param name="icon"></param>
        /// <returns>returns the result of the message box</returns>
        CustomDialogResults ShowInformationWithClickableText(string message, MoreInformationDelegate commandOnClick, string caption = null, CustomDialogIcons icon = CustomDialogIcons.Information);

        /// <summary>
        /// Called to show a warningmessage box with ok button
        /// </summary>
        /// <param name="message">The message to show</param>
        /// <param name="dialogWidth"></param>
        /// <param name="hideCloseButton">hides the close button</param>
        /// <param name="window">The window on which dialog box is called</param>
        void ShowWarning(string message, int? dialogWidth = null, bool hideCloseButton = false, Window window = null);

        /// <summary>
        /// Shows a message box on the current active window
        /// </summary>
        /// <param name="message">Text to be displayed</param>
        /// <param name="caption">Caption to be displayed</param>
        /// <param name="customDialogButtons">Custom Dialog Buttons</param>
        /// <param name="icon">indicates the dialog box icon to be displayed</param>
        /// <returns>selected enum</returns>
        CustomDialogResults ShowDialogBoxOnActiveWindow(string message, string caption, CustomDialogButtons customDialogButtons, CustomDialogIcons icon);

        /// <summary>
        /// Called to show a yesnomessagebox
        /// </summary>
        /// <param name="message">message to show</param>
        /// <param name="icon">icon to be shown in the dialog box</param>
        /// <param name="caption">title of the dialog box</param>
        /// <param name="hideCloseButton">hides the close button</param>
        /// <returns>the custom dialog results</returns>
        CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon, string caption = null, bool hideCloseButton = true);

        /// <summary>
        /// Called to show a yesnocancel message box
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <param name="icon">a warning or information icon</param>
        /// <returns>value for the button that is clicked on</returns>
        CustomDialogResults ShowYesNoCancel(string message, CustomDialogIcons icon);

        /// <summary>
        /// OkCancel Message box
        /// </summary>
        /// <param name="message">Message to show</param>
        /// <param name="icon">icon to be shown in the dialog box</param>
        /// <param name="caption">title of the message box</param>
        /// <returns>selected enum</returns>
        CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon, string caption = null);

        /// <summary>
        /// Called to show a triple option message dialog box (4 Buttons)
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="caption">The title of the Message Box.</param>
        /// <param name="button1Text">The text of button 1</param>
        /// <param name="button2Text">The text of button 2</param>
        /// <param name="button3Text">The text of button 3</param>
        /// <param name="button4Text">The text of button 4</param>
        /// <param name="icon">The System icon being displayed.</param>
        /// <param name="button4Method">The method of button 4 (Clickable text).</param>
        /// <param name="enableCancelButton">Value hat indicates cancel is an option.</param>
        /// <returns>Value for the button that is clicked on</returns>
        TriStateDialogResult ShowQuadStateMessageBox(string message, string caption, string button1Text, string button2Text, string button3Text, string button4Text, MoreInformationDelegate button4Method, CustomDialogIcons icon, bool enableCancelButton = false);

        /// <summary>
        /// Called to show a triple option message dialog box (3 Buttons)
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="caption">The title of the Message Box.</param>
        /// <param name="button1Text">The text of button 1.</param>
        /// <param name="button2Text">The text of button 2.</param>
        /// <param name="button3Text">The text of button 3.</param>
        /// <param name="icon">The System icon being displayed.</param>
        /// <param name="dialogWidth">The width of the dialog box set</param>
        /// <param name="owner">The window which will be owner</param>
        /// <param name="positionOfGrayButton">position of the gray button</param>
        /// <returns>Value for the button that is clicked on</returns>
        TriStateDialogResult ShowTriStateMessageBoxWithGrayButton(string message, string caption, string button1Text, string button2Text, string button3Text, CustomDialogIcons icon, int? dialogWidth = null, Window owner = null, GrayButtonPosition positionOfGrayButton = GrayButtonPosition.Default);

        /// <summary>
        /// Called to show a triple option message dialog box (3 Buttons)
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="caption">The title of the Message Box.</param>
        /// <param name="button1Text">The text of button 1.</param>
        /// <param name="button2Text">The text of button 2.</param>
        /// <param name="button3Text">The text of button 3.</param>
        /// <param name="icon">The System icon being displayed.</param>
        /// <param name="prominentButton">The prominent button.</param>
        /// <param name="dialogWidth">The width of the dialog box set</param>
        /// <param name="owner">The window which will be owner</param>
        /// <param name="button3Method">The method of 3 button (Clickable text)</param>
        /// <param name="enableCancelButton">Value hat indicates cancel is an option</param>
        /// <returns>Value for the button that is clicked on</returns>
        TriStateDialogResult ShowTriStateMessageBox(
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
            bool? enableCancelButton = null);

        /// <summary>
        /// Log Message Box
        /// </summary>
        /// <param name="header">Header of the popup</param>
        /// <param name="body">Body of the popup</param>
        /// <param name="caption">Message box title</param>
        /// <param name="button1Text">The text to appear on button 1.</param>
        /// <param name="button2Text">The text to appear on button 2.</param>
        /// <param name="icon">The System icon being displayed.</param>
        /// <param name="enabledCancelButton">Value to indicate if cancel button is displayed or not</param>
        /// <param name="showInformationTextblock">Show or hide the notification text block</param>
        /// <returns>the custom dialog results</returns>
        DualStateDialogResult LogMessageDialogBox(string header, string body, string caption, string button1Text, string button2Text, CustomDialogIcons icon, bool enabledCancelButton = false, bool showInformationTextblock = true);

        /// <summary>
        /// Called to show a dual option message dialog box
        /// </summary>
        /// <param name="message">Message to show</param>
        /// <param name="caption">Title of the dialog box</param>
        /// <param name="button1Text">Text to show in button1</param>
        /// <param name="button2Text">Text to be displayed</param>
        /// <param name="icon">Icon to be displayed in the dialog box</param>
        /// <param name="enabledCancelButton">a value indicating whether the cancel button is enabled or not</param>
        /// <param name="button2Method">Method to show in clickable text option</param>
        /// <returns>The DualStateDialogResult with the sub type of result</returns>
        DualStateDialogResult ShowDualStateMessageBox(string message, string caption, string button1Text, string button2Text, CustomDialogIcons icon, bool enabledCancelButton = false, MoreInformationDelegate button2Method = null);

        /// <summary>
        /// Shows a dual state message box that requires an intentional confirmation to proceed.
        /// </summary>
        /// <param name="message">Message to show</param>
        /// <param name="caption">Title of the dialog box</param>
        /// <param name="button1Text">Text to show in button1</param>
        /// <param name="button2Text">Text to be displayed</param>
        /// <param name="icon">Icon to be displayed in the dialog box</param>
        /// <param name="confirmationText">The checked value.</param>
        /// <param name="clickableTextDelegate">The delegate function for the clickable text.</param>
        /// <returns>A value indicating the result of the message box.</returns>
        DualStateDialogResult ShowNeedsConfirmationDualStateMessageBox(
            string message,
            string caption,
            string button1Text,
            string button2Text,
            CustomDialogIcons icon,
            string confirmationText,
            MoreInformationDelegate clickableTextDelegate = null);

        /// <summary>
        /// Shows a dual state message box that requires an intentional confirmation to proceed with a list.
        /// </summary>
        /// <param name="args">The delegate function for the clickable text.</param>
        /// <returns>A value indicating the result of the message box.</returns>
        DualStateDialogResult ShowNeedsConfirmationDualStateMessageBoxWithList(DualStateDialogArguments args);

        /// <summary>
        /// Called to show a dual option message dialog box
        /// </summary>
        /// <param name="message">Message to show</param>
        /// <param name="caption">Caption of the dialog box</param>
        /// <param name="button1">Text to show in button1</param>
        /// <param name="button2">Text to show in button2</param>
        /// <param name="icon">Icon to show</param>
        /// <param name="enabledCancelButton">a value indicating whether the cancel button is enabled or not</param>
        /// <returns>The DualStateDialogResult with sub types as the result</returns>
        DualStateDialogResult ShowUserDualStateMessageBox(string message, string caption, ButtonStyleForMessageDialog button1, ButtonStyleForMessageDialog button2, CustomDialogIcons icon, bool enabledCancelButton = false);

        /// <summary>
        /// Called to show a dual option message dialog box
        /// </summary>
        /// <param name="message">Message to show</param>
        /// <param name="title">Caption of the dialog box</param>
        /// <param name="button1Text">Text to show in button1</param>
        /// <param name="button2Text">Text to show in button2</param>
        /// <param name="icon">Icon to show</param>
        /// <param name="prominentButton">The prominent button.</param>
        /// <param name="dialogWidth">width of the dialog</param>
        /// <param name="enableCancelButton">a value indicating whether the cancel button is enabled or not</param>
        /// <param name="checkBoxText">Text to be shown with a checkbox</param>
        /// <returns>The ContinueCancelShowAgainResult</returns>
        ContinueCancelShowAgainResult ShowCustomContinueCancelShowAgainMessageBox(string message, string title, string button1Text, string button2Text, CustomDialogIcons icon, CustomDialogProminentButton prominentButton, int? dialogWidth = null, bool enableCancelButton = false, string checkBoxText = null);

        /// <summary>
        /// Shows a confirmation dialog box on the active window
        /// </summary>
        /// <param name="confimationMessage">The confirmation message</param>
        /// <returns>A value indicating whether Enter is pressed on the dialog box</returns>
        bool ShowConfirmationDialogBoxOnActiveWindow(string confimationMessage);

        /// <summary>
        /// Enables the Message service, So that Dialog box can be displayed
        /// </summary>
        /// <param name="enable">A bool value indicationg if the Message Service is enable or not</param>
        void Enable(bool enable);
    }

    /// <summary>
    /// Interface for OpenFile Dialog
    /// </summary>
    public interface IOpenFileService
    {
        /// <summary>
        /// Gets or sets the file name selected by the user
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Gets the file name selected by the user with no path information
        /// </summary>
        string SafeFileName { get; set; }

        /// <summary>
        /// Gets or sets the current file name filter string, which determines the choices that appear in the "Save as file type" or "Files of type" box in the dialog box.
        /// </summary>
        string Filter { get; set; }

        /// <summary>
        /// Gets or sets the initial directory that is displayed by a file dialog box.
        /// </summary>
        string InitialDirectory { get; set; }

        /// <summary>
        /// Opens a file selected by the user according to owner specified 
        /// </summary>
        /// <param name="owner">Reference to the owner window</param>
        /// <returns>Returns bool value indicating whether selection is done or not</returns>
        bool? ShowDialog(Window owner);

        /// <summary>
        /// Opens a file selected by the user (No Owner)
        /// </summary>
        /// <returns>Returns bool value indicating whether selection is done or not</returns>
        bool? ShowDialog();

        /// <summary>
        /// Gets or sets a value indicating whether multiple files can be selected or not
        /// </summary>
        bool MultiSelect { get; set; }

        /// <summary>
        /// Gets the file name selected by the user with path information
        /// </summary>
        string[] FileNames { get; set; }

        /// <summary>
        /// Gets the file names selected by the user with no path information
        /// </summary>
        string[] SafeFileNames { get; set; }

        /// <summary>
        /// Gets or sets the title of the dialog box
        /// </summary>
        string Title { get; set; }
    }

    /// <summary>
    /// Defines the contract for a Parameter Receiver
    /// </summary>
    public interface IParameterReceiver
    {
        /// <summary>
        /// Method through which parameters are sent to receiving view
        /// </summary>
        /// <param name="parameters">Parameters to be set</param>
        void SetParameter(params object[] parameters);
    }


    /// <summary>
    /// Interface for save file dialog
    /// </summary>
    public interface ISaveFileService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a file name that already exists.
        /// </summary>
        bool OverwritePrompt { get; set; }

        /// <summary>
        /// Gets or sets the file name selected by the user
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Gets the file name selected by the user with no path information
        /// </summary>
        string SafeFileName { get; set; }

        /// <summary>
        /// Gets or sets the current file name filter string, which determines the choices that appear in the "Save as file type" or "Files of type" box in the dialog box.
        /// </summary>
        string Filter { get; set; }

        /// <summary>
        ///  Gets or sets the initial directory that is displayed by a file dialog box.
        /// </summary>
        string InitialDirectory { get; set; }

        /// <summary>
        /// Gets or sets the default file name extension that will by appended by dialog if user forgot to add the extension while entering the file name
        /// </summary>
        string DefaultExt { get; set; }

        /// <summary>
        /// Opens a file selected by the user according to owner specified 
        /// </summary>
        /// <param name="owner">Reference to the owner window</param>
        /// <returns>Returns bool value indicating whether selection is done or not</returns>
        bool? ShowDialog(Window owner);

        /// <summary>
        /// Opens a file selected by the user (No Owner)
        /// </summary>
        /// <returns>Returns bool value indicating whether selection is done or not</returns>
        bool? ShowDialog();

        /// <summary>
        /// Opens a file chosen by the user
        /// </summary>
        /// <param name="doCustomFileNameValidation">The identifier that states whether path and file validation should be done or not</param>
        /// <param name="defaultFileExtension">Default file extension like ".txt" ".cs" </param>
        /// <returns>Returns bool value indicating whether selection is done or not</returns>
        bool? ShowDialog(bool doCustomFileNameValidation, string defaultFileExtension);

        /// <summary>
        /// Opens a file chosen from the dialog
        /// </summary>
        /// <param name="doCustomFileNameValidation">The identifier that states whether path and file validation should be done or not</param>
        /// <param name="defaultFileExtension">Default file extension like ".txt" ".cs" </param>
        /// <param name="setOwner">The flag that identifies if owner have to be set. If this is true then the active window will be set as owner;otherwise,no owner will be set</param>
        /// <returns>Returns bool value indicating whether selection is done or not</returns>
        bool? ShowDialog(bool doCustomFileNameValidation, string defaultFileExtension, bool setOwner);

        /// <summary>
        /// Opens a file chosen from the dialog
        /// </summary>
        /// <param name="doCustomFileNameValidation">The identifier that states whether path and file validation should be done or not</param>
        /// <param name="defaultFileExtension">Default file extension like ".txt" ".cs" </param>
        /// <param name="setOwner">The flag that identifies if owner have to be set. If this is true then the active window will be set as owner;otherwise,no owner will be set</param>
        /// <param name="customInitialDirectory">custom intital directory to be set instead of user directory</param>
        /// <returns>Returns bool value indicating whether selection is done or not</returns>
        bool? ShowDialog(bool doCustomFileNameValidation, string defaultFileExtension, bool setOwner, string customInitialDirectory);

        /// <summary>
        /// Opens a file chosen from the dialog
        /// </summary>
        /// <param name="doCustomFileNameValidation">The identifier that states whether path and file validation should be done or not</param>
        /// <returns>Returns bool value indicating whether selection is done or not</returns>
        bool? ShowDialog(bool doCustomFileNameValidation);
    }


    /// <summary>
    /// Declares a delegate that is invoked when more information is requested
    /// </summary>
    public delegate void MoreInformationDelegate();

    /// <summary>
    /// Specifies popup behavior in case it gets opened at right,left, bottom and top edges of the screen
    /// </summary>
    [Flags]
    public enum PopupOpenBehaviorType
    {
        /// <summary>
        /// No special behavior
        /// </summary>
        None = 0,

        /// <summary>
        /// Fading
        /// </summary>
        Fading = 1 << 0,

        /// <summary>
        /// Curtain
        /// </summary>
        Curtain = 1 << 1,

        /// <summary>
        /// In screen bounds
        /// </summary>
        WithInScreenBounds = 1 << 2,
    }

    /// <summary>
    /// Resizing behavior for popup with respect to window boundaries
    /// </summary>
    public enum PopupResizeBehaviour
    {
        /// <summary>
        /// Resize popup for all window bounds
        /// </summary>
        All = 0,

        /// <summary>
        /// Resize popup for left or right window bounds
        /// </summary>
        Horizontal = 1,

        /// <summary>
        /// Resize popup for top or bottom window bounds
        /// </summary>
        Vertical = 2,
    }

    /// <summary>
    /// Custom Dialog result for messageBox with three buttons
    /// </summary>
    public enum TriStateDialogResult
    {
        /// <summary>
        /// Value when first button on the message box is pressed
        /// </summary>
        Button1,

        /// <summary>
        /// Value when Second button on the message box is pressed
        /// </summary>
        Button2,

        /// <summary>
        /// Value when Third button on the message box is pressed
        /// </summary>
        Button3,

        /// <summary>
        /// Only used to specify the null value.Not an option to be displayed to user(Button)
        /// </summary>
        None,
        // members named by 047, written here; numbers not in the first commit
        Accept = 4,
        First = 11,
        GrayPlace = 15,
        Ignore = 16,
        LeftResult = 18,
        No = 22,
        Other = 29,
        RedPlace = 34,
        Yes = 45
    }
}
