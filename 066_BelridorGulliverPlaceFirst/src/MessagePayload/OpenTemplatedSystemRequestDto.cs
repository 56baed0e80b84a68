/*
 * Request to open a templated system. It names the system and can add its area, its place, a close
 * URL, a local package path and flags for local, live-edit and upload-queue handling.
 */
using Belridor.Gulliver.TelsaTra;
using System;
using System.ComponentModel.DataAnnotations;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.MsgTypeXCAPIOpenTemplatedSystem)]
    public class OpenTemplatedSystemRequestDto : IPlaceFirstMessagePayload
    {
        public Guid AreaId { get; set; }
        /// <summary>
        /// Held as a string here, unlike the Guid PlaceId in the template request.
        /// </summary>
        public string? PlaceId { get; set; }
        /// <summary>
        /// The required modifier makes callers set SystemId in the object initializer.
        /// </summary>
        public required Guid SystemId { get; set; }
        public string? OnCloseUrl { get; set; }
        public bool IsLocal { get; set; }
        public string? PackagePath { get; set; }
        public bool IsLiveEdit { get; set; }
        public bool IgnorePlaceInUploadQueue { get; set; }

        /// <summary>
        /// Only SystemId is checked; an empty AreaId or a null PlaceId still passes.
        /// </summary>
        public bool Validate()
        {
            return SystemId != Guid.Empty;
        }
    }
}
