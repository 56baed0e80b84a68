/*
 * Holds what is needed to update a cloud-connected templated system: a nested create record with
 * the cloud DTO, template file path, latest template version id, place area id and local flag,
 * plus the system file path and a live-edit flag. The constructor builds the nested record from
 * its own arguments, so callers pass the cloud data once.
 */
using System;

using TelsaTra = global::Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    /// <summary>
    /// This class represents the data needed for update a cloud-connected version of a template artifact. This is a 
    /// DTO for the <see cref="TelsaTra.TemplatedSystemDTO"/>.
    /// </summary>
    public record TemplatedSystemUpdateRecord
    {
        /// <summary>
        /// The DTO for the Templated system to be updated.
        /// </summary>
        public TemplatedSystemCreateRecord TemplatedSystemRecord { get; set; }
        /// <summary>
        /// The path to the system file associated with this template.
        /// </summary>
        public string SystemFilePath { get; set; }

        /// <summary>
        /// True if the system is a live edit (LE) system, or false if it is a local LESC system
        /// </summary>
        public bool IsLiveEdit { get; set; }

        public TemplatedSystemUpdateRecord(TelsaTra.TemplatedSystemDTO systemDTO,
            string templateFilePath,
            Guid templateArtifactLatestVersionId,
            string systemFilePath,
            Guid placeAreaId,
            bool isLocal)
        {
            // The shared arguments go to the create record's constructor in this order;
            // systemFilePath is not part of it and is stored on this record instead.
            TemplatedSystemRecord = new(systemDTO, templateFilePath, templateArtifactLatestVersionId, placeAreaId, isLocal);
            SystemFilePath = systemFilePath;
        }
    }
}
