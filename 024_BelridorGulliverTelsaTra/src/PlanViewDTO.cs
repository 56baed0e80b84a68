/*
 * Carries a plan view's id, type, image hash and image artifact id, plus a presigned image URL,
 * under snake_case JSON keys; both ids are nullable so they can be absent.
 */
using System;
using Newtonsoft.Json;
namespace Belridor.Gulliver.TelsaTra
{
    public class PlanViewDTO
    {
        [JsonProperty("plan_view_id")]
        public Guid? Id { get; set; }

        /// <summary>
        /// No StringEnumConverter is applied here, so default Newtonsoft settings write PlanType as
        /// its number.
        /// </summary>
        [JsonProperty("type")]
        public PlanType PlanType { get; set; }

        [JsonProperty("image_presigned_url")]
        public string ImagePreSignedUrl { get; set; }

        [JsonProperty("image_hash")]
        public string ImageHash { get; set; }

        [JsonProperty("image_artifact_id")]
        public Guid? ArtifactId { get; set; }
    }
}
