/*
 * Uses the creation time of the folder holding the entry assembly as the install date, with a
 * fixed fallback date when there is no entry assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.Utilities;

public class InstallationData
{
    public DateTime GetApplicationInstallationDate()
    {
        var date = new DateTime(2000, 1, 1);
        var entryAssembly = Assembly.GetEntryAssembly();
        if (entryAssembly != null)
        {
            var installerPath = new System.IO.FileInfo(entryAssembly.Location).Directory;
            date = installerPath.CreationTime;
        }

        return date;
    }
}
