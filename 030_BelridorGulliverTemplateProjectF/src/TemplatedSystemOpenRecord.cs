/*
 * Carries the details of an opened templated system; PrepareTemplatedSystem copies them into a DTO
 * before converting the file at SystemFilePath.
 */
using System;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    /// <summary>
    /// The record will be used to track the templated system information
    /// such as identifying the system artifact id, file path, area id, and template artifact id.
    /// This information will be used as a part of the opertion.
    /// For ex., opening the system, sending the telemetry data.
    /// </summary>
    public class TemplatedSystemOpenRecord
    {
        /// <summary>
        /// May be null; PlaceAreaId and PrepareTemplatedSystem then fall back to Guid.Empty and to
        /// null channel fields.
        /// </summary>
        public TemplatedSystemDTO TemplatedSystemDTO { get; set; }

        /// <summary>
        /// Recomputed from TemplatedSystemDTO.AreaId on every read, so it follows later changes to
        /// the DTO.
        /// </summary>
        public Guid PlaceAreaId => TemplatedSystemDTO?.AreaId ?? Guid.Empty;

        /// <summary>
        /// The string records the system database file path for the system artifact.
        /// </summary>
        public string SystemFilePath { get; set; } = string.Empty;

        /// <summary>
        /// Becomes the ID of the DTO's ProjectDatabaseArtifactReference in PrepareTemplatedSystem.
        /// </summary>
        public Guid SystemArtifactId { get; set; }

        /// <summary>
        /// The string records the template database file path for the template artifact.
        /// </summary>
        public string TemplateFilePath { get; set; } = string.Empty;

        /// <summary>
        /// Copied into the DTO as TemplateVersion.
        /// </summary>
        public Guid TemplateArtifactLatestVersionId { get; set; }

        public Guid TemplateId { get; set; }

        ///<summary>
        /// isLocal to identify the opened system is local or not
        /// </summary>
        public bool IsLocal { get; set; }

        /// <summary>
        /// isLiveEdit to identify the opened system is in live edit or not
        /// </summary>
        public bool IsLiveEdit { get; set; }
    }
}
