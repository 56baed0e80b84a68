/*
 * Request DTO that every save command builds on, for both artifacts and templated systems; it
 * carries the local file, the GUI id and optional milestone metadata. The queueing rules come from
 * the milestone metadata. GetPlaceFirstRequestType and GetPlaceFirstRequestPriority both ask
 * IsMilestoneSave, and the priority also asks IsMoveMilestoneSave. The three identity properties
 * are ignored by JSON and return empty values here, so each subclass overrides them from its own
 * payload.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.TelsaTra;
using System;
using System.Linq;
using System.Text.Json.Serialization;


namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    /// <summary>
    /// Base DTO for all save artifact/templatedsystem commands
    /// </summary>
    public class CommonSaveRequestDto
    {
        /// <summary>
        /// The place ID if it belongs to a place
        /// </summary>
        [JsonIgnore]
        public virtual Guid PlaceId { get => Guid.Empty; }

        /// <summary>
        /// The id of the artifact or templated system
        /// </summary>
        [JsonIgnore]
        public virtual Guid ArtifactId { get => Guid.Empty; }

        /// <summary>
        /// The project type of the artifact or for templated system (myRoomXC)
        /// </summary>
        [JsonIgnore]
        public virtual string ArtifactProjectType { get; }

        /// <summary>
        /// The path to the package locally
        /// </summary>
        public string LocalFilePath { get; set; }

        /// <summary>
        /// The GUI's ID to use for reporting, notifications, logging and tracking
        /// </summary>
        public string GuiGuid { get; set; }

        /// <summary>
        /// Save milestone data
        /// </summary>
        public PlaceFirstUploadMetaData? SaveMetadata { get; set; }

        /// <summary>
        /// Is save local
        /// </summary>
        public bool IsLocal { get; set; }

        /// <summary>
        /// Local package path
        /// </summary>
        public string PackagePath { get; set; }

        /// <summary>
        /// Is this save a milestone save
        /// </summary>
        /// <returns></returns>
        public bool IsMilestoneSave()
        {
            // With no metadata the save is never a milestone, so it gets the Normal priority and
            // the DiscardSameAndLowerPriorityRequests type.
            if (SaveMetadata != null)
            {
                // The save counts as a milestone if any one of the operation types the metadata
                // expands to reports IsMilestone.
                return SaveMetadata.MilestoneType.GetAllVersionOperationTypes().Any(milestoneType => milestoneType.IsMilestone());
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Is this a move milestone save.
        /// Move milestone save cannot be shared since it gets removed from the current version
        /// </summary>
        /// <returns></returns>
        public bool IsMoveMilestoneSave()
        {
            if (SaveMetadata != null)
            {
                // This only tests for a MoveMilestone entry among the expanded operation types; it
                // does not check IsMilestone.
                return SaveMetadata.MilestoneType.GetAllVersionOperationTypes().Exists(milestoneType => milestoneType.Equals(VersionOperationTypes.MoveSystemCluster));
            }
            return false;
        }

        /// <summary>
        /// Get the place-first request type
        /// </summary>
        /// <returns></returns>
        public PlaceFirstRequestType GetPlaceFirstRequestType()
        {
            // A milestone save discards only lower-priority requests. Any other save also discards
            // requests of the same priority, so a newer plain save replaces a queued one.
            return IsMilestoneSave() ? PlaceFirstRequestType.DiscardLowerPriorityRequests : PlaceFirstRequestType.DiscardSameAndLowerPriorityRequests;
        }

        /// <summary>
        /// Get the place-first request priority
        /// </summary>
        /// <returns></returns>
        public virtual PlaceFirstRequestPriority GetPlaceFirstRequestPriority()
        {
            // A non-milestone save is Normal and a milestone save is Highest. A milestone save
            // that also holds MoveMilestone becomes DiscardOldRequest. A MoveMilestone type on its
            // own is enough only if the milestone test above also passes.
            PlaceFirstRequestPriority requestPriority = PlaceFirstRequestPriority.Normal;
            if (IsMilestoneSave())
            {
                requestPriority = PlaceFirstRequestPriority.Highest;
                if (IsMoveMilestoneSave())
                {
                    requestPriority = PlaceFirstRequestPriority.DiscardOldRequest;
                }
            }

            return requestPriority;
        }
    }
}
