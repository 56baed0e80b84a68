/*
 * Chooses the template ID for a new template; the empty GUID given to cloud-synced projects keeps
 * the record open to later SetTemplate updates.
 */
using System;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    internal static class ProjectTemplateIdGenerator
    {
        /// <summary>
        ///     Generates Guid based on cloud sync settings.
        ///     If Cloudsync is enabled then Guid.Empty is set as template ID
        ///     else new Guid is created and associated with template.
        /// </summary>
        internal static Guid GenerateTemplateId(bool isCloudSyncEnabled)
        {
            return isCloudSyncEnabled ? Guid.Empty : Guid.NewGuid();
        }
    }
}
