/*
 * Keeps one shared table of keyboard shortcuts, each holding a key and modifier combination, an
 * action, a global flag and an enabled flag that starts true. Callers register shortcuts, switch
 * them on or off, and ask whether a combination is available or global and which action to run.
 * The instance is created lazily under a lock, can be replaced through the setter, and is dropped
 * by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class KeyboardShortcutsManager
    {
        private static KeyboardShortcutsManager instance;
        private IList<KeyboardShortcut> registeredKeyboardShortcuts = new List<KeyboardShortcut>();

        public static KeyboardShortcutsManager Instance
        {
            get
            {
                // The second check inside the lock means threads racing on first access create
                // only one instance.
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                        {
                            instance = new KeyboardShortcutsManager();
                        }
                    }
                }

                return instance;
            }
            set
            {
                lock (syncObject)
                {
                    instance = value;
                }
            }
        }

        private KeyboardShortcutsManager()
        {
        }

        internal void RegisterKeyboardShortcut(Key key, ModifierKeys modifierKeys, Action<KeyEventArgs> action, bool isGlobal = false)
        {
            // Registering the same combination twice is not rejected, and the Single lookups below
            // then throw for that combination.
            registeredKeyboardShortcuts.Add(new KeyboardShortcut(key, modifierKeys, action, isGlobal));
        }

        internal void DisableKeyboardShortcut(Key key, ModifierKeys modifierKeys)
        {
            // Single throws if the combination was never registered or was registered more than
            // once.
            registeredKeyboardShortcuts.Single(shortcut => shortcut.Key == key && shortcut.ModifierKeys == modifierKeys).IsEnabled = false;
        }

        internal void EnableKeyboardShortcut(Key key, ModifierKeys modifierKeys)
        {
            registeredKeyboardShortcuts.Single(shortcut => shortcut.Key == key && shortcut.ModifierKeys == modifierKeys).IsEnabled = true;
        }

        internal bool IsKeyboardShortcutAvailable(Key key, ModifierKeys modifierKeys)
        {
            return registeredKeyboardShortcuts.Any(shortcut => shortcut.Key == key && shortcut.ModifierKeys == modifierKeys && shortcut.IsEnabled);
        }

        internal bool IsKeyboardShortcutGlobal(Key key, ModifierKeys modifierKeys)
        {
            // Unlike the availability check, this ignores IsEnabled, so a disabled shortcut still
            // reports as global.
            return registeredKeyboardShortcuts.Any(shortcut => shortcut.Key == key && shortcut.ModifierKeys == modifierKeys && shortcut.IsGlobal);
        }

        internal Action<KeyEventArgs> GetKeyboardShortcutAction(Key key, ModifierKeys modifierKeys)
        {
            // Only the first match is used, and a missing or disabled shortcut returns the shared
            // no-op, so callers can invoke the result without a null check.
            var foundShortcut = registeredKeyboardShortcuts.FirstOrDefault(shortcut => shortcut.Key == key && shortcut.ModifierKeys == modifierKeys);
            if ((foundShortcut == null) || !foundShortcut.IsEnabled)
            {
                return noAction;
            }
            return foundShortcut.Action;
        }

        internal void Dispose()
        {
            lock (syncObject)
            {
                // Only the reference is cleared, so the next Instance call builds a new manager
                // with no registered shortcuts.
                instance = null;
            }
        }

        static readonly Action<KeyEventArgs> noAction = (KeyEventArgs keyEventArgs) => { };
        private static volatile object syncObject = new object();

        private class KeyboardShortcut
        {
            public Key Key;
            public ModifierKeys ModifierKeys;
            public Action<KeyEventArgs> Action;
            public bool IsGlobal;
            public bool IsEnabled = true;

            public KeyboardShortcut(Key key, ModifierKeys modifierKeys, Action<KeyEventArgs> action, bool isGlobal)
            {
                Key = key;
                ModifierKeys = modifierKeys;
                Action = action;
                IsGlobal = isGlobal;
            }
        }
    }
}
