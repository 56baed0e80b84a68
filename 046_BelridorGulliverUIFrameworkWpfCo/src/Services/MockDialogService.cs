/*
 * Test double for the dialog service that shows nothing and records state in two dictionaries
 * keyed by dialog key. Preparing a dialog marks it initialized, and the show and popup methods
 * mark it visible. Tests can then check IsDialogOpen and IsDialogInitialized after running
 * view-model code. Every stored value is true; only whether a key is present matters.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Runtime.Versioning;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public class MockDialogService : IDialogService, IDialogBoxStylable
    {
        private IDictionary<string, bool> visibleDialogs = new Dictionary<string, bool>();
        /// <summary>
        /// Kept apart from visibleDialogs: unloading a view clears the entry here but leaves the
        /// visible one, and Close does the reverse.
        /// </summary>
        private IDictionary<string, bool> initializedDialogs = new Dictionary<string, bool>();

        public DialogBoxStyle DialogBoxStyle { get; set; }

        public void Register(DialogInstantiation instantiation)
        {
            throw new NotImplementedException();
        }

        public bool Unregister(string key)
        {
            throw new NotImplementedException();
        }

        public DialogHandle PrepareDialog(string key)
        {
            // TryAdd makes the call idempotent, so preparing the same key twice neither throws nor
            // adds a second entry.
            initializedDialogs.TryAdd(key, true);
            // Each call returns a new handle, even for a key that was already prepared.
            return new DialogHandle(key);
        }

        public void UnloadDialogView(string key)
        {
            initializedDialogs.Remove(key);
        }

        /// <summary>
        /// Always reports success and records the key as visible; setOwner and title are ignored.
        /// </summary>
        public bool Show(DialogHandle handle, bool setOwner, string title)
        {
            var key = handle.Key;

            if (visibleDialogs.ContainsKey(key))
                visibleDialogs[key] = true;
            else
                visibleDialogs.Add(key, true);

            return true;
        }

        public bool? ShowDialogAndSetOwner(DialogHandle handle, bool setCurrentWindowAsOwner, string title)
        {
            return Show(handle, setCurrentWindowAsOwner, title);
        }

        public bool? ShowDialog(DialogHandle handle, string title, bool hideCloseButton = false, DialogStyle style = null)
        {
            // A null handle returns false without recording anything.
            if (handle != null)
            {
                var key = handle.Key;
                if (visibleDialogs.ContainsKey(key))
                    visibleDialogs[key] = true;
                else
                    visibleDialogs.Add(key, true);

                return true;
            }
            return false;
        }

        public bool? ShowDialog(DialogHandle handle, string title, bool hideCloseButton, params object[] parameters)
        {
            // The extra parameters are ignored; this behaves like the overload without a style.
            return ShowDialog(handle, title, hideCloseButton, style: null);
        }

        /// <summary>
        /// Closing a key that is not open does nothing.
        /// </summary>
        public void Close(string key)
        {
            if (visibleDialogs.ContainsKey(key))
                visibleDialogs.Remove(key);
        }

        public bool IsDialogOpen(string key)
        {
            return visibleDialogs.ContainsKey(key);
        }

        public bool IsViewRegistered(string key)
        {
            // Always false, because registration is not tracked.
            return false;
        }

        public bool IsDialogInitialized(string key)
        {
            return initializedDialogs.ContainsKey(key);
        }

        public bool ShowPopup(DialogHandle handle, Point referencePoint)
        {
            var key = handle.Key;
            // Unlike Show, a popup that is already open is not recorded again, and the call
            // returns false.
            if (!IsDialogOpen(key))
            {
                visibleDialogs.Add(key, true);
                return true;
            }
            return false;
        }

        public UserControl GetView(DialogHandle handle)
        {
            throw new NotImplementedException();
        }

        public void SetFocus(string key) { }

        public bool? ShowViewAsModalDialogAndBlockOtherWindows(DialogHandle handle, string title)
        {
            var key = handle.Key;
            if (visibleDialogs.ContainsKey(key))
                visibleDialogs[key] = true;
            else
                visibleDialogs.Add(key, true);

            return true;
        }
        
        /// <inheritdoc/>
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName)
        {
            // All overloads lead to the full one, which never calls contentResolver.
            return CreatePopupForGivenContent(contentResolver, resourceName, string.Empty, false, false, false);
        }

        /// <inheritdoc/>
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, string caption)
        {
            return CreatePopupForGivenContent(contentResolver, resourceName, caption, false, false, false);
        }

        /// <inheritdoc/>
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, bool showHeader, bool setCurrentWindowAsOwner)
        {
            return CreatePopupForGivenContent(contentResolver, resourceName, string.Empty, showHeader, setCurrentWindowAsOwner, false);
        }

        /// <inheritdoc/>
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver, string resourceName, bool enabledCancelButton, string caption)
        {
            // This overload always turns the header on.
            return CreatePopupForGivenContent(contentResolver, resourceName, caption, true, false, enabledCancelButton);
        }

        /// <inheritdoc/>
        public IDynamicPopupView CreatePopupForGivenContent(Func<string, FrameworkElement> contentResolver,
            string resourceName, string caption, bool showHeader, bool setCurrentWindowAsOwner = false, bool enabledCancelButton = false)
        {
            // The resource name serves as the dialog key, so IsDialogOpen(resourceName) is true
            // afterwards; the returned popup view is null.
            if (visibleDialogs.ContainsKey(resourceName))
                visibleDialogs[resourceName] = true;
            else
                visibleDialogs.Add(resourceName, true);
            return null;
        }

        /// <summary>
        /// The function runs at once on the calling thread and the dispatcher is ignored; an
        /// exception it throws reaches the caller directly instead of being stored in the task.
        /// </summary>
        public FreeTask<T> DispatchModalAsync<T>(Dispatcher dispatcher, Func<T> func) => (FreeTask<T>)Task.FromResult(func.Invoke());
    }
}
