/*
 * Record of the values needed to create a templated system. It combines fields from the cloud DTO
 * with the template file path, the latest template version ID, the area and the local flag, all
 * supplied by the caller. As a record, two instances are equal when all their property values
 * match.
 */
using System;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    public record TemplatedSystemCreateRecord
    {
        public Guid PlaceAreaId { get; set; }

        public Guid SystemId { get; set; }

        public string SystemName { get; set; }

        public Guid PlaceId { get; set; }

        public Guid SystemArtifactId { get; set; }

        public Guid TemplateId { get; set; }

        /// <summary>
        /// Nullable, but the constructor takes a non-nullable Guid, so it is null only if cleared
        /// after construction.
        /// </summary>
        public Guid? TemplateArtifactLatestVersionId { get; set; }

        public string TemplateFilePath { get; set; }

        public bool IsLocal { get; set; }

        public TemplatedSystemCreateRecord(TelsaTra.TemplatedSystemDTO systemDTO, string templateFilePath, Guid associatedTemplateArtifactLatestVersionId, Guid placeAreaId, bool isLocal)
        {
            SystemId = systemDTO.Id;
            SystemName = systemDTO.Name;
            PlaceId = systemDTO.PlaceId;
            SystemArtifactId = systemDTO.ProjectDatabaseArtifactId;
            TemplateId = systemDTO.TemplateId;
            TemplateArtifactLatestVersionId = associatedTemplateArtifactLatestVersionId;
            TemplateFilePath = templateFilePath;
            // PlaceAreaId comes from the caller's argument, not from the DTO.
            PlaceAreaId = placeAreaId;
            IsLocal = isLocal;
        }
    }
}
