/*
 * Describes one area of an area tree for JSON exchange with the cloud. The write-only properties
 * Id, GUISystemScopeLegacyObjectId, OccupancyControlType and PlanView are alternate input names
 * that forward into the serialized properties, so data that arrives under either name ends up in
 * one field. None of them has a getter, so Newtonsoft reads them during deserialization but never
 * writes them out.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class AreaDTO
    {
        [JsonProperty("area_id")] // for the serialization we could set propertiy to private but that will make the service call fail for successfully sending the system cluster id to the cloud while making call to get area with child areas, that is not a big issue but hence that call is not made from studio hence decorating with  decorate this with area id property so that it will not create any issue.
        public string AreaId { get; set; }

        /// <summary>
        /// Write-only alias for AreaId. If the input holds both keys, AreaId keeps whichever value
        /// was read last.
        /// </summary>
        public string Id { set { AreaId = value; } }

        public string XId { get; set; }

        /// <summary>
        /// Internal Area Identifier showing the parent relationship between Area needed to build complete tree. Please note that its different from ParentId property which indicated the parent ENTITY which can be a project/ place/ area.
        /// </summary>
        public string Parent { get; set; }

        /// <summary>
        /// Unsigned legacy id written under the DEPRECATED_OLD_DONOTUSE_AREA_ID key.
        /// GUISystemScopeLegacyObjectId also fills it.
        /// </summary>
        [JsonProperty("DEPRECATED_OLD_DONOTUSE_AREA_ID")]
        public uint DomainObjectId { get; set; }

        [JsonProperty("logical_system_id")]
        public Guid? LogicalSystemId { get; set; }

        /// <summary>
        /// plan_view will only accept Plan View Guid. It will throw an exception otherwise.
        /// </summary>
        [JsonProperty("plan_view")]
        public PlanViewReferenceDTO AreaPlanView { get; set; }

        public string Name { get; set; }

        public uint GUISystemScopeLegacyObjectId { set { DomainObjectId = value; } }

        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        [JsonProperty("occupancy_control_type")]
        public string AreaOccupancyControlType { get; set; }

        public string OccupancyControlType { set { AreaOccupancyControlType = value; } }

        /// <summary>
        /// This is to set the system cluster id of the parent area this is used for backward compatibility while spliting the occupancy and system category changes so as to not create a breaking change for the studio; setting it also sets LogicalSystemId.
        /// </summary>
        public Guid? SystemClusterId
        {
            get { return systemClusterId; }
            set
            {
                systemClusterId = value;
                // Because of this forwarding, the value is serialized as logical_system_id as well
                // as under SystemClusterId's own name. Only this setter keeps the two equal:
                // assigning LogicalSystemId afterwards leaves systemClusterId unchanged. If the
                // input holds both keys, LogicalSystemId takes whichever was read last.
                this.LogicalSystemId = value;
            }
        }

        public PlanViewReferenceDTO PlanView { set { AreaPlanView = value; } }

        private Guid? systemClusterId;
    }
}
