/*
 * Response listing skeleton templates, each a name and an id, with JSON names set explicitly by
 * Newtonsoft attributes.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.MsgTypeXCAPIGetSkeletonTemplatesResponse)]
    public class SkeletonTemplatesResponsePayload : IPlaceFirstMessagePayload
    {
        [JsonProperty("skeletonTemplates")]
        public List<SkeletonTemplate>? SkeletonTemplates { get; set; }

        /// <summary>
        /// Always passes, so a null or empty template list is accepted.
        /// </summary>
        public bool Validate()
        {
            return true;
        }
    }

    public class SkeletonTemplate
    {
        [JsonProperty("templateName")]
        public string? TemplateName { get; set; }

        /// <summary>
        /// Serialized as templateID with an upper-case ID, unlike the other camel-case names.
        /// </summary>
        [JsonProperty("templateID")]
        public Guid TemplateId { get; set; }
    }
}
