/*
 * Request to open a template artifact by place and template id, with an optional close URL, a
 * local package path and flags.
 */
using Belridor.Gulliver.TelsaTra;
using System;
using System.ComponentModel.DataAnnotations;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.MsgTypeXCAPIOpenTemplateArtifact)]
    public class OpenTemplateRequestDto : IPlaceFirstMessagePayload
    {
        public Guid PlaceId { get; set; }
        public Guid TemplateId { get; set; }
        public string? OnCloseUrl { get; set; }
        public bool IsLocal { get; set; }
        public string? PackagePath { get; set; }
        public bool IgnorePlaceInUploadQueue { get; set; }

        /// <summary>
        /// Both ids must be non-empty, and Guid properties start as Guid.Empty, so a request built
        /// without them fails.
        /// </summary>
        public bool Validate()
        {
            return PlaceId != Guid.Empty && TemplateId != Guid.Empty;
        }
    }
}
