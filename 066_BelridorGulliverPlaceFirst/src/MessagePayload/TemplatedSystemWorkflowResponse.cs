/*
 * Response stating which workflow to follow when opening a templated system, with the system data,
 * the associated template version id and optional error details.
 */
using Belridor.Gulliver.TelsaTra;
using System;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public class TemplatedSystemWorkflowResponse : IPlaceFirstMessagePayload
    {
        public OpenTemplatedSystemWorkflowType WorkflowType { get; set; }

        public TemplatedSystemDTO? TemplatedSystemDTO { get; set; }

        public Guid AssociatedTemplateArtifactVersionId { get; set; }

        public ErrorInformation? ErrorInformation { get; set; }

        /// <summary>
        /// Always passes; no field is required.
        /// </summary>
        public bool Validate()
        {
            return true;
        }
    }
}
