/*
 * Request to create a new template from a source template within a place.
 */
using Belridor.Gulliver.TelsaTra;
using System;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.MsgTypeXCAPICreateNewTemplate)]
    public class CreateNewTemplateRequestDto : IPlaceFirstMessagePayload
    {
        public Guid PlaceId { get; set; }
        public Guid SourceTemplateId { get; set; }
        public string TemplateName { get; set; }
        public TemplateType SourceTemplateType { get; set; }

        /// <summary>
        /// Requires a non-empty SourceTemplateId and TemplateName; PlaceId and SourceTemplateType
        /// are not checked, so a Guid.Empty PlaceId still passes.
        /// </summary>
        public bool Validate()
        {
            return SourceTemplateId != Guid.Empty && !string.IsNullOrEmpty(TemplateName);
        }
    }
}
