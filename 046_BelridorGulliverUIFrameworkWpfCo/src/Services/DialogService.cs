/*
 * Keeps a locked registry of dialog registrations by key and a map of the windows currently open,
 * also by key, and turns a key into a shown window. Callers register an instantiation, get a
 * DialogHandle from PrepareDialog, then pass it to ShowPopup, Show or one of the ShowDialog
 * methods. Each of these checks CanShowDialog and IsDialogOpen, builds a Popup through
 * CreateWindow or CreateWindowWithOwner and CreatePopup, attaches the registered view, records the
 * window and shows it. The Closing handlers remove the window from the open map, unless the
 * one-shot cancelClosingDialog flag, armed by a CancelClosingDialog event, makes them cancel that
 * close. Opening and closing are announced on the event messenger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public class DialogService : IDialogService, IDialogBoxStylable
    {
        public DialogBoxStyle DialogBoxStyle { get; set; }

        #region members

        /// <summary>
        /// Registrations by key. Every access takes a lock on this dictionary, so registration
        /// calls made from several threads see one consistent set.
        /// </summary>
        private readonly Dictionary<string, DialogInstantiation> registeredDialogs = new Dictionary<string, DialogInstantiation>();

        /// <summary>
        /// Windows currently showing, keyed by dialog key. An entry is added just before Show or
        /// ShowDialog and removed by the Closing handlers. Unlike the registry, this map is used
        /// without a lock.
        /// </summary>
        private readonly IDictionary<string, Popup> openedWindow;

        /// <summary>
        /// One-shot flag set by CancleClosingDialog. The next Closing handler that runs cancels its
        /// close and clears the flag. The flag is shared by every window the service creates, so
        /// whichever window closes next consumes it.
        /// </summary>
        private bool cancelClosingDialog;

        /// <summary>
        /// Indication for the first time of the dialogue
        /// </summary>
        public static bool IsFirstDialogOpened = false;

        #endregion members

        #region constructors

        public DialogService()
        {
            this.openedWindow = new Dictionary<string, Popup>();
            // Subscribing here means a CancelClosingDialog event from anywhere in the interface
            // arms the flag for the next close.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, this.CancleClosingDialog, UICommunicationType.CancelClosingDialog);
        }
        #endregion constructors

        #region IDialogService implementation

        /// <summary>
        /// Gets an instance of the view registered under the specified key.
        /// </summary>
        /// <param name="handle">Indicator for the view to retrieve.</param>
        /// <returns>The user control to display.</returns>
        public UserControl GetView(DialogHandle handle)
        {
            // A null handle and an unregistered key both yield null, which callers treat as
            // nothing to show.
            if (handle == null)
            {
                return null;
            }

            // accessing the dialog registry while in multi-thread mode, need synchronization
            lock (this.registeredDialogs)
            {
                if (this.registeredDialogs.TryGetValue(handle.Key, out var dialog))
                {
                    return dialog.GetView();
                }
            }

            return null;
        }

        /// <summary>
        /// Register a view for use through the service.
        /// </summary>
        /// <param name="instantiation">The instantiation to register.</param>
        public void Register(DialogInstantiation instantiation)
        {
            ArgumentNullException.ThrowIfNull(instantiation, nameof(instantiation));

            lock (this.registeredDialogs)
            {
                // TryAdd keeps the first registration for a key. Registering the same key again is
                // silently ignored, and the new instantiation is not stored.
                this.registeredDialogs.TryAdd(instantiation.Key, instantiation);
            }
        }

        /// <summary>
        /// Remove the registration so that it will no longer show through the service.
        /// </summary>
        /// <param name="key">The key of the dialog to unregister.</param>
        /// <returns>Whether the dialog was found and unregistered.</returns>
        public bool Unregister(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            // An open dialog is closed before its registration is destroyed. Removing the key
            // afterwards clears the entry whether or not the Closing handler already did, since
            // Remove on an absent key only returns false.
            if (this.IsDialogOpen(key))
            {
                this.openedWindow[key].Close();
                this.openedWindow.Remove(key);
            }

            lock (this.registeredDialogs)
            {
                if (!this.registeredDialogs.TryGetValue(key, out var dialog))
                {
                    return false;
                }

                // Destroy runs inside the lock after removal, so no other thread can fetch this
                // registration through GetView while it is torn down.
                this.registeredDialogs.Remove(key);
                dialog.Destroy();
                return true;
            }
        }

        /// <summary>
        /// Prepares a dialog to be opened with a preload.
        /// </summary>
        /// <param name="key">The key of the dialog.</param>
        /// <returns>The handle to show, or null if the view was not registered.</returns>
        public DialogHandle PrepareDialog(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            lock (this.registeredDialogs)
            {
                if (this.registeredDialogs.TryGetValue(key, out var dialog))
                {
                    // Preloading happens before the handle is handed out. An unknown key returns
                    // null instead of a handle.
                    dialog.EnsurePreloaded();
                    return new DialogHandle(key);
                }
            }

            return null;
        }


        /// <summary>
        /// Unloads the specified dialog view to free it
        /// </summary>
        /// <param name="key">The unique indentified of the dialog to unload</param>
        public void UnloadDialogView(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            lock (this.registeredDialogs)
            {
                if (this.registeredDialogs.TryGetValue(key, out var dialog))
                {
                    // An unknown key is ignored. The registration itself stays; only UnloadView is
                    // called on it.
                    dialog.UnloadView();
                }
            }
        }

        /// <summary>
        /// Shows the view registered under the specified key as a Popup.
        /// </summary>
        /// <param name="handle">Indicator for the view to show.</param>
        /// <param name="referencePoint">Point that represents the co-ordinates of the point from where popup is to be displayed</param>
        /// <returns>True if the view is shown, false if not.</returns>
        public bool ShowPopup(DialogHandle handle, Point referencePoint)
        {
            if (handle == null)
            {
                return false;
            }

            // While a blocking window is tracked, nothing new is shown and the method returns
            // false.
            if (this.CanShowDialog())
            {
                if (!this.IsDialogOpen(handle.Key))
                {
                    // setOwner true makes the main window the owner. Centering is off because the
                    // popup is placed at the reference point below.
                    var win = this.CreateWindow(handle, true, string.Empty, false);
                    var dialogView = this.GetView(handle);

                    // If the key has no view, the created window is dropped unshown and untracked,
                    // and false is returned.
                    if (dialogView != null)
                    {
                        win.ViewToDisplay = dialogView;
                        win.ShowTitleBar = false;
                        win.BorderBrush = null;
                        win.BorderThickness = new Thickness(0);
                        win.Background = null;
                        // The origin added to referencePoint comes from the main window's screen
                        // bounds when it is maximized and from the application bounds otherwise.
                        // appTopPoint holds the horizontal part and appLeftPoint the vertical
                        // part.
                        var appTopPoint = Application.Current.MainWindow.WindowState == WindowState.Maximized
                            ? Application.Current.MainWindow.GetScreenBounds().X
                            : UtilityFunctions.GetApplicationBounds().Left;
                        var appLeftPoint = Application.Current.MainWindow.WindowState == WindowState.Maximized
                            ? Application.Current.MainWindow.GetScreenBounds().Y
                            : UtilityFunctions.GetApplicationBounds().Top;
                        win.Left = referencePoint.X + appTopPoint;
                        // Example: referencePoint (100, 50) with application bounds at Left 200,
                        // Top 300 gives Left 300 and Top 370; the extra 20 drops the popup below
                        // the point.
                        win.Top = referencePoint.Y + 20 + appLeftPoint;
                        win.SaveToConfig = false;
                        win.Closing += this.win_ClosingForModelessDialog;
                        // The window is recorded before Show, so IsDialogOpen is already true for
                        // anything that reacts to the window appearing.
                        this.openedWindow.Add(handle.Key, win);
                        win.Show();
                        win.IsKeyboardFocusWithinChanged += this.win_IsKeyboardFocusWithinChanged;
                        win.KeyDown += win_KeyDown;
                        return true;
                    }
                }
                else
                {
                    // An already open dialog is restored from minimized and brought forward
                    // instead of opening a second copy. The method still returns false because
                    // nothing new was shown.
                    var opendedWin = this.openedWindow[handle.Key];
                    if (opendedWin.WindowState == WindowState.Minimized)
                    {
                        opendedWin.WindowState = WindowState.Normal;
                    }

                    opendedWin.Activate();
                }
            }

            return false;
        }

        /// <summary>
        /// Checks for the alphanumeric key
        /// </summary>
        private static void win_KeyDown( object sender, KeyEventArgs e )
        {
            // The closure lets a subscriber to the global key-down event close this popup without
            // holding a reference to it. The key event args travel with it in the payload array.
            Action closePopup = () =>
            {
                ((Popup)sender).Close();
            };
             var uiCommEvArgs = new UICommunicationEventArgs(UICommunicationType.HandleGlobalKeyDown, new object[] { e, closePopup});
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(uiCommEvArgs);
        }

        /// <summary>
        /// Method is used to close the win once it looses focus and win can close - CanClose is true.
        /// </summary>
        private void win_IsKeyboardFocusWithinChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            //e,NewValue will not be null as this parameter is : is input device focus within this element?
            if ((!(bool)e.NewValue)
                && ((Popup)sender).CanClose)
            {
                ( (Popup)sender ).Close();
            }
        }

        /// <summary>
        /// Shows the view registered under the specified key as a dialog.
        /// </summary>
        /// <param name="handle">Indicator for the view to show.</param>
        /// <param name="setOwner">if set to <c>true</c> the owner of the dialog is set.</param>
        /// <param name="title">The dialog title.</param>
        /// <returns>
        /// True if the view is shown, false if not.
        /// </returns>
        public bool Show(DialogHandle handle, bool setOwner, string title)
        {
            if (handle == null)
            {
                return false;
            }

            if (this.CanShowDialog())
            {
                if (!this.IsDialogOpen(handle.Key))
                {
                    // Unlike ShowPopup, this window is centered at the application context and
                    // keeps its title bar. Without an owner, CreateWindow gives it a taskbar
                    // entry.
                    var win = this.CreateWindow(handle, setOwner, title, true);
                    var dialogView = this.GetView(handle);
                    if (dialogView != null)
                    {
                        win.ViewToDisplay = dialogView;
                        win.Closing += this.win_ClosingForModelessDialog;
                        // After the window has closed, Win_Closed reactivates its owner so focus
                        // goes back to it.
                        win.Closed += this.Win_Closed;
                        this.openedWindow.Add(handle.Key, win);
                        // Show returns at once because the dialog is modeless; true only means it
                        // was opened.
                        win.Show();
                        return true;
                    }
                }
                else
                {
                    var opendedWin = this.openedWindow[handle.Key];
                    if (opendedWin.WindowState == WindowState.Minimized)
                    {
                        opendedWin.WindowState = WindowState.Normal;
                    }

                    opendedWin.Activate();
                }
            }

            return false;
        }

        /// <summary>
        /// Shows the view registered under the specified key as a modal dialog.
        /// </summary>
        /// <param name="handle">Indicator for the view to show.</param>
        /// <param name="title">The dialog title.</param>
        /// <param name="hideCloseButton">The hideCloseButton flag</param>
        /// <param name="style">The style of the Dialog</param>
        /// <returns>
        /// True if the view is shown, false if not.
        /// </returns>
        public bool? ShowDialog(DialogHandle handle, string title, bool hideCloseButton = false, DialogStyle style = null)
        {
            // GetPopup has already checked the handle, blocking and duplicates, recorded the
            // window and announced ShowingModalDialog. A null result means nothing was shown, and
            // false is returned.
            var popup = this.GetPopup(handle, title, false);
            if (popup != null)
            {
                if (style != null)
                {
                    popup.ShowTitleBar = style.ShowTitleBar;
                }

                //Enabling Minimize/Maximize button is going to update this value is a callback everytime
                //when one of the button is visible. In this case if this flag is made false then
                //the boolean value for CanClose is also changed to false on Enabling minimise/maximize button hence disabling the close button.
                //So, with below flag false , the button can be hidden
                if (hideCloseButton)
                {
                    popup.CanClose = false;
                }

                // ShowDialog blocks until the popup closes and returns its dialog result. Tracking
                // is cleared by win_ClosingForModalDialog.
                return popup.ShowDialog();
            }

            return false;
        }
        public bool? ShowDialog(DialogHandle handle, string title, bool hideCloseButton, params object[] parameters)
        {
            // Parameters reach the view's DataContext before the dialog is built, and only when
            // that context implements IParameterReceiver. A null or empty array skips this step,
            // and any other context ignores the parameters.
            if (parameters != null && parameters.Length != 0)
            {
                var dialogUc = this.GetView(handle);
                if (dialogUc != null)
                {
                    var receiver = dialogUc.DataContext as IParameterReceiver;
                    receiver?.SetParameter(parameters);
                }
            }
            // The style is left at null here, so the title bar setting is not changed.
            return this.ShowDialog(handle, title, hideCloseButton);
        }


        /// <summary>
        /// Shows the view registered under the specified key as a modal dialog & blocks other UI components (DO NOT USE: It will break Send to AMS functionality)
        /// </summary>
        /// <param name="handle">Indicator for the view to show.</param>
        /// <param name="title">The dialog title.</param>
        /// <returns>
        /// True if the view is shown, false if not
        /// </returns>
        public bool? ShowViewAsModalDialogAndBlockOtherWindows(DialogHandle handle, string title)
        {
            // blockOtherWindows true makes GetPopup build the blocking Popup. While that window is
            // tracked, CanShowDialog returns false and every Show method refuses.
            var popup = this.GetPopup(handle, title, true);
            if (popup != null)
            {
                return popup.ShowDialog();
            }

            return false;
        }

        /// <summary>
        /// Shows the view registered under the specified key as modal dialog and set owner of the current window.
        /// </summary>
        /// <param name="handle">Indicator for the view to show.</param>
        /// <param name="setCurrentWindowAsOwner">if set to <c>true</c> the owner of the dialog is set.</param>
        /// <param name="title">The dialog title.</param>
        /// <returns>True if the View is shown, false if not.</returns>
        public bool? ShowDialogAndSetOwner(DialogHandle handle, bool setCurrentWindowAsOwner, string title)
        {
            if (handle == null)
            {
                return false;
            }

            // Unlike Show and ShowPopup, an already open dialog is not brought forward; false is
            // returned.
            if (this.CanShowDialog() && !this.IsDialogOpen(handle.Key))
            {
                // The owner is taken from the active window rather than the main window; see
                // CreateWindowWithOwner.
                var win = this.CreateWindowWithOwner(handle, setCurrentWindowAsOwner, title, true);
                var dialogView = this.GetView(handle);

                if (dialogView != null)
                {
                    win.ViewToDisplay = dialogView;
                    win.Closing += this.win_ClosingForModalDialog;

                    this.openedWindow.Add(handle.Key, win);
                    // ShowingModalDialog is published here without the dialog key, whereas
                    // GetPopup includes it.
                    ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ShowingModalDialog));
                    return win.ShowDialog();
                }
            }
            return false;
        }

        /// <summary>
        /// Closes the view associated with the registration.
        /// </summary>
        /// <param name="key">The key of the dialog to close.</param>
        public void Close(string key)
        {
            // Closing a key that is not open does nothing. The entry is removed by the window's
            // Closing handler, not here, so a canceled close keeps the dialog tracked.
            if (this.IsDialogOpen(key))
            {
                this.openedWindow[key].Close();
            }
        }

        /// <summary>
        /// Whether there's already a dialog associated with the registration showing.
        /// </summary>
        /// <param name="key">The key identifying the dialog.</param>
        /// <returns>Whether the dialog is showing.</returns>
        public bool IsDialogOpen(string key)
        {
            // Dictionary.ContainsKey throws ArgumentNullException for a null key, so a null key
            // throws rather than returning false.
            return this.openedWindow.ContainsKey(key);
        }

        /// <summary>
        /// Whether a dialog can be shown.
        /// </summary>
        /// <returns>Whether a dialog can be shown.</returns>
        public bool CanShowDialog()
        {
            // Example: with a non-blocking modeless dialog and a blocking modal dialog open, Any
            // finds the blocking one and the result is false. An empty map gives true.
            return !this.openedWindow.Values.Any(win => win.BlockOtherWindows);
        }

        /// <summary>
        /// Whether a view has been registered under the specified key.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>
        /// True if the view is registered, false if not.
        /// </returns>
        public bool IsViewRegistered(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            lock (this.registeredDialogs)
            {
                return this.registeredDialogs.ContainsKey(key);
            }
        }

        /// <summary>
        /// Sets the specified window to foreground
        /// </summary>
        /// <param name="key">The key of the window to show on the front</param>
        public void SetFocus(string key)
        {
            if (this.IsDialogOpen(key))
            {
                this.openedWindow[key].Focus();
            }
        }

        #endregion IDialogService implementation

        #region methods

        /// <summary>
        /// Instantiate a Window to host the View registered under the specified key.
        /// </summary>
        /// <param name="handle">The handle for the view to instantiate.</param>
        /// <param name="setOwner">if set to <c>true</c> the owner of the dialog is set.</param>
        /// <param name="title">The title for the window.</param>
        /// <param name="isCenteredAtApplicationContext">if set to <c>true</c> the window is centered at application context.</param>
        /// <param name="blockOtherWindows">block other windows from opening</param>
        /// <returns>
        /// The window.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "win", Justification = "This is the UI convention to abreviate window.")]
        private Popup CreateWindow(DialogHandle handle, bool setOwner, string title, bool isCenteredAtApplicationContext, bool blockOtherWindows = false)
        {
            // blockOtherWindows only has an effect together with setOwner, because CreatePopup
            // uses the blocking constructor only when both are true.
            var window = this.CreatePopup(handle, title, isCenteredAtApplicationContext, setOwner, blockOtherWindows);

            if (setOwner)
            {
                window.Owner = Application.Current.MainWindow;
            }
            else
            {
                window.ShowInTaskbar = true;
            }

            return window;
        }

        /// <summary>
        /// Instantiate a Window to host the View registered under the specified key.
        /// </summary>
        /// <param name="handle">The handle for the view to instantiate.</param>
        /// <param name="setCurrentWindowAsOwner">if set to <c>true</c> the owner of the dialog is set.</param>
        /// <param name="title">The title for the window.</param>
        /// <param name="isCenteredAtApplicationContext">if set to <c>true</c> the window is centered at application context.</param>
        /// <returns> The window.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "win", Justification = "This is the UI convention to abreviate window.")]
        private Popup CreateWindowWithOwner(DialogHandle handle, bool setCurrentWindowAsOwner, string title, bool isCenteredAtApplicationContext)
        {
            var win = this.CreatePopup(handle, title, isCenteredAtApplicationContext);

            if (setCurrentWindowAsOwner)
            {
                // Picks the last active application window other than the new one. If none is
                // active, LastOrDefault returns null and the dialog has no owner.
                win.Owner = Application.Current.Windows.OfType<Window>().LastOrDefault(window => window.IsActive && window != win); // Get the last active Current Window and select own as the Win Owner
            }
            else
            {
                win.ShowInTaskbar = true;
            }

            return win;
        }

        private Popup CreatePopup(DialogHandle handle, string title, bool isCenteredAtApplicationContext , bool setOwner = false, bool blockOtherWindows = false)
        {
            var key = handle.Key;
            // The two-argument Popup constructor is used only when an owner is set and blocking is
            // requested. Every other window uses the key-only constructor.
            var win = setOwner && blockOtherWindows ? new Popup(key, true) : new Popup(key);
            win.IsCenteredAtApplicationContext = isCenteredAtApplicationContext;
            // Every window resets the cursor to the default once it has loaded.
            win.Loaded += this.win_Loaded;
            win.Title = title;

            return win;
        }

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "win", Justification = "This is the UI convention to abreviate window.")]
        private Popup GetPopup( DialogHandle handle, string title, bool blockOtherWindows)
        {
            if (handle == null)
            {
                return null;
            }
            Popup win = null;
            // A null handle, a tracked blocking window or an already open key all leave win null.
            if (this.CanShowDialog() && !this.IsDialogOpen(handle.Key))
            {
                var created = this.CreateWindow(handle, true, title, true, blockOtherWindows);
                var dialogView = this.GetView(handle);

                if (dialogView != null)
                {
                    win = created;
                    win.ViewToDisplay = dialogView;
                    win.Closing += this.win_ClosingForModalDialog;
                    this.openedWindow.Add(handle.Key, win);
                    // The opening is announced before the caller shows the window, carrying the
                    // key so subscribers can match the later ClearModalDialog.
                    ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ShowingModalDialog, win.Key));
                }
            }
            return win;
        }

        private void Win_Closed(object sender, System.EventArgs e)
        {
            if (sender is Popup win)
            {
                win.Closed -= this.Win_Closed;
                // Only an owner that has lost activation is reactivated; an unowned window leaves
                // focus alone.
                if (win.Owner != null && !win.Owner.IsActive)
                {
                    win.Owner.Activate();
                }
            }
        }

        private void win_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.SetDefaultCursor();
        }

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "win", Justification = "This is the UI convention to abreviate window.")]
        private void win_ClosingForModalDialog(object sender, CancelEventArgs e)
        {
            var win = sender as Popup;
            // ClearModalDialog is published before the flag is checked, so subscribers hear it
            // even when this close is then canceled.
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ClearModalDialog, win.Key));
            // Without the flag, the key is freed so the dialog can be opened again. With it, the
            // close is canceled and the flag cleared, so one event stops exactly one close.
            if (!this.cancelClosingDialog)
            {
                // remove the window from the opened list
                this.openedWindow.Remove(win.Key);
            }
            else
            {
                e.Cancel = true;
                this.cancelClosingDialog = false;
            }
        }
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "win", Justification = "This is the UI convention to abreviate window.")]
        private void win_ClosingForModelessDialog(object sender, CancelEventArgs e)
        {
            var win = sender as Popup;
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UICommunicationType.ClosingModelessDialog, win.Key));
            // A modeless window that still owns other windows refuses to close. In that case, as
            // when the flag is set, the close is canceled and the flag cleared. Example: with one
            // owned child open, the close is canceled and any pending flag is consumed.
            if (!this.cancelClosingDialog && 0 == win.OwnedWindows.Count)
            {
                // Handlers are detached only on a real close, because a canceled window stays in
                // use and still needs them.
                win.Closing -= this.win_ClosingForModelessDialog;
                win.Loaded -= this.win_Loaded;
                win.IsKeyboardFocusWithinChanged -= this.win_IsKeyboardFocusWithinChanged;
                // remove the window from the opened list
                this.openedWindow.Remove(win.Key);
            }
            else
            {
                e.Cancel = true;
                this.cancelClosingDialog = false;
            }

        }
        private void CancleClosingDialog(UICommunicationEventArgs e)
        {
            // This affects only the next close; see cancelClosingDialog.
            this.cancelClosingDialog = true;
        }
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName)
        {
            return this.CreatePopupForGivenContent(contentResolver, resourceName, string.Empty);
        }
        /// <summary>
        /// Shows the header, keeps the main window as owner and hides the close button.
        /// </summary>
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, string caption)
        {
            return this.CreatePopupForGivenContent(contentResolver, resourceName, caption, true);
        }

        /// <summary>
        /// Shows the header, keeps the main window as owner and shows the close button as
        /// requested.
        /// </summary>
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, bool enabledCancelButton, string caption)
        {
            return this.CreatePopupForGivenContent(contentResolver, resourceName, caption ,true , false, enabledCancelButton);
        }

        /// <summary>
        /// Uses an empty caption and hides the close button.
        /// </summary>
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, bool showHeader, bool setCurrentWindowAsOwner = false)
        {
            return this.CreatePopupForGivenContent(contentResolver, resourceName, string.Empty, showHeader, setCurrentWindowAsOwner);
        }

        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, string caption, bool showHeader, bool setCurrentWindowAsOwner = false, bool enabledCancelButton = false)
        {
            // The popup is created but not shown, and it is never put in the open map, so
            // IsDialogOpen and CanShowDialog never see it.
            var popup = new DynamicPopupView();
            popup.ResolveContent(contentResolver, resourceName, caption, showHeader, enabledCancelButton);
            if (setCurrentWindowAsOwner)
            {
                // The owner is the last active window, or null if none is active. Otherwise it is
                // the main window.
                popup.Owner = System.Windows.Application.Current.Windows.OfType<Window>().LastOrDefault(window => window.IsActive);
            }
            else
            {
                popup.Owner = System.Windows.Application.Current.MainWindow;
            }

            popup.Closing += this.DynamicPopupView_ClosingForModalDialog;
            popup.Loaded += this.win_Loaded;
            // ShowingModalDialog is published at creation, before the popup is shown, and without
            // a key.
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ShowingModalDialog));
            return popup;
        }

        private void DynamicPopupView_ClosingForModalDialog(object sender, CancelEventArgs e)
        {
            var win = sender as DynamicPopupView;
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ClearModalDialog));
            // Both handlers are detached before the flag is checked. Even after a canceled close,
            // the popup no longer has them, so a later close publishes no second ClearModalDialog.
            win.Closing -= this.DynamicPopupView_ClosingForModalDialog;
            win.Loaded -= this.win_Loaded;
            if (this.cancelClosingDialog)
            {
                e.Cancel = true;
                this.cancelClosingDialog = false;
            }
        }
        public Infrastructure.Utilities.FreeTask<T> DispatchModalAsync<T>(System.Windows.Threading.Dispatcher dispatcher, Func<T> func)
        {
            // func is queued on the given dispatcher at Loaded priority, so it runs after
            // higher-priority work already queued, such as rendering. The resulting operation is
            // cast to FreeTask<T>.
            return (Infrastructure.Utilities.FreeTask<T>)dispatcher.InvokeAsync(func, System.Windows.Threading.DispatcherPriority.Loaded);
        }
        #endregion methods

    }
}
