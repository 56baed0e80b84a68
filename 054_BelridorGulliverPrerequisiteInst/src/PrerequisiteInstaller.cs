/*
 * Entry point that loads the embedded prerequisite list and installs items on request. The
 * constructor reads the JSON resource text once. GetPrerequisites deserializes it lazily and keeps
 * the result, so BeginInstallation and Dispose see the same Installation objects with their cached
 * statuses and temp paths. BeginInstallation checks each installation and routes it to the install
 * method for the prerequisite's type; Dispose deletes installer copies left in the temp folder.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    [BelridorLogging]
    public class PrerequisiteInstaller : IPrerequisiteInstaller
    {
        /// <summary>
        /// Manifest resource name: the default namespace plus the file name.
        /// </summary>
        private const string jsonResource = "Belridor.Gulliver.PrerequisiteInstallation.prerequisites.json";
        private bool isDisposed;
        private PrerequisitePackage prerequisitePackage;
        private readonly string prerequisiteJson;

        private static ILogger<PrerequisiteInstaller> Log => BelridorLogging<PrerequisiteInstaller>.Log;

        public PrerequisiteInstaller()
        {
            var assembly = Assembly.GetExecutingAssembly();
            using Stream stream = assembly.GetManifestResourceStream(jsonResource);
            if (stream is null)
            {
                // A missing resource makes construction fail.
                throw new FileNotFoundException($"Failed to load Embedded resource: {jsonResource}");
            }

            using StreamReader reader = new(stream);
            prerequisiteJson = reader.ReadToEnd();
        }

        public IEnumerable<IPrerequisite> GetPrerequisites()
        {
            if (prerequisitePackage is null)
            {
                try
                {
                    // A deserialization failure is only logged. prerequisitePackage stays null, so
                    // this call returns null and the next call tries again.
                    prerequisitePackage = JsonConvert.DeserializeObject<PrerequisitePackage>(prerequisiteJson);
                }
                catch (Exception exception)
                {
                    Log.LogError(exception, "Failed to read Prerequisites from Json file. Error: {ExceptionMessage}", exception.Message);
                }
            }
            // Callers receive null, not an empty sequence, when the JSON could not be read.
            return prerequisitePackage?.Prerequisites;
        }

        public void BeginInstallation(IPrerequisite prerequisite)
        {
            foreach (var Installation in prerequisite.Installations)
            {
                // Only NotInstalled falls through to the install step.
                switch (Installation.IsInstalled(prerequisite.Type))
                {
                    case PrerequisiteInstallStatus.NotRequired:
                        Log.LogInformation("Prerequisite: {PrerequisiteName} is not required on this machine.", Installation.Name);
                        continue;

                    case PrerequisiteInstallStatus.Installed:
                        Log.LogInformation("Prerequisite: {PrerequisiteName} is already installed.", Installation.Name);
                        continue;
                }
                try
                {
                    switch (prerequisite.Type)
                    {
                        case PrerequisiteType.Software:
                            Installation.BeginSoftwareInstallation();
                            break;

                        case PrerequisiteType.Certificate:
                            Installation.InstallCertificate();
                            break;

                        case PrerequisiteType.Registry:
                            Installation.AddRegistryEntry();
                            break;
                    }
                }
                catch (PrerequisiteInstallationException)
                {
                    // Errors that are already PrerequisiteInstallationException pass through
                    // unchanged, and other errors are wrapped with the installation name. Either
                    // way, the first failure stops the remaining installations of this
                    // prerequisite.
                    throw;
                }
                catch (Exception error)
                {
                    throw new PrerequisiteInstallationException($"Installation of {Installation.Name} has failed.", error);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    try
                    {
                        if (prerequisitePackage != null)
                        {
                            // Only installations whose temp copy still exists are deleted; a null
                            // path makes File.Exists return false. Nothing is deleted if
                            // GetPrerequisites was never called.
                            foreach (Installation installation in prerequisitePackage.Prerequisites.SelectMany(p => p.Installations).Cast<Installation>().Where(installation => File.Exists(installation.InstallationFilePath)))
                            {
                                File.Delete(installation.InstallationFilePath);
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        // Deletion errors are logged and never thrown from Dispose.
                        Log.LogError(error);
                    }
                }
                isDisposed = true;
            }
        }
    }
}
