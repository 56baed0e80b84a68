/*
 * Command payload asking for a place to be exported, optionally with a name and a target path.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.IO.Compression;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.ExportPlaceCommand)]
    public class ExportPlaceRequestDto: IPlaceFirstMessagePayload
    {
        public string? PlaceID { get; set; }
        public string? PlaceName { get; set; }
        public string? ExportPath { get; set; }
       
        public bool Validate()
        {
            // Only PlaceID is required; a null or empty export path still passes.
            return !String.IsNullOrEmpty(PlaceID);
        }
    }
}
