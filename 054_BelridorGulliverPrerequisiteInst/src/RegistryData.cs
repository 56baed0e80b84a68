/*
 * Splits a full registry path such as HKEY_LOCAL_MACHINE\SOFTWARE\X into its root hive and sub-key
 * path.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System;
using Microsoft.Win32;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    internal struct RegistryData
    {
        public RegistryRoot Root { get; private set; }

        public string SubKeyPath { get; private set; }

        public RegistryData(string registryFullPath)
        {
            Root = RegistryRoot.None;
            SubKeyPath = registryFullPath;
            try
            {
                // Splits on the platform directory separator, which is a backslash on Windows.
                var arrPath = registryFullPath.Split(System.IO.Path.DirectorySeparatorChar);
                Root = (RegistryRoot)Enum.Parse(typeof(RegistryRoot), arrPath[0]);
                // Removes the root name and any leading separators, so the example above yields
                // SOFTWARE\X.
                SubKeyPath = registryFullPath.Remove(0, Root.ToString().Length).TrimStart(System.IO.Path.DirectorySeparatorChar);
            }
            catch (Exception error)
            {
                // A null path or an unknown root name is rethrown as
                // PrerequisiteInstallationException with the cause attached.
                throw new PrerequisiteInstallationException($"Prerequisite's registry path: {registryFullPath} is not correct.", error);
            }
        }
    }
}
