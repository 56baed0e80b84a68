/*
 * Maps the RegistryRoot enum to an open base key. With the Default view it returns the shared
 * static Registry keys. Any other view opens the hive explicitly in that view, so the JSON can
 * target 32-bit or 64-bit entries.
 */
using System;
using Microsoft.Win32;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    public static class ExtensionMethods
    {
        public static RegistryKey GetRegistryRootKey(this RegistryRoot registryRoot)
        {
            return registryRoot.GetRegistryRootKey(RegistryView.Default);
        }

        public static RegistryKey GetRegistryRootKey(this RegistryRoot registryRoot, RegistryView registryView)
        {
            RegistryKey root;
            switch (registryRoot)
            {
                case RegistryRoot.HKEY_CLASSES_ROOT:
                    root = registryView == RegistryView.Default ? Registry.ClassesRoot : RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, registryView);
                    break;

                case RegistryRoot.HKEY_CURRENT_USER:
                    root = registryView == RegistryView.Default ? Registry.CurrentUser : RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, registryView);
                    break;

                case RegistryRoot.HKEY_LOCAL_MACHINE:
                    root = registryView == RegistryView.Default ? Registry.LocalMachine : RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
                    break;

                case RegistryRoot.HKEY_USERS:
                    root = registryView == RegistryView.Default ? Registry.Users : RegistryKey.OpenBaseKey(RegistryHive.Users, registryView);
                    break;

                default:
                    // None and any value outside the four hives throw.
                    throw new ArgumentException($"Invalid registry root {registryRoot}", nameof(registryRoot));
            }
            return root;
        }
    }
}
