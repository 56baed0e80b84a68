/*
 * Reference to a plan view by Guid. PlanViewId is a write-only alias that fills Id.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class PlanViewReferenceDTO
    {
        [JsonProperty("plan_view_id")]
        public Guid? Id { get; set; }

        public Guid? PlanViewId { set { Id = value; } }
    }
}
