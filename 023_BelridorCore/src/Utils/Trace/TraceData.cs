/*
 * Records one request-processing event as a data-contract object, serializes it to JSON and writes
 * the text to the debug log. RecordActivity builds a new record on every call and takes the
 * gateway id from the gateway.id configuration property when the caller passes none.
 */
namespace Belridor.Core.Utils.Trace {
    using System.Runtime.Serialization;

    using Belridor.Core.Utils.Serialization;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Services.Core.Infrastructure.Config;
    using Belridor.Services.Core.Infrastructure.Utils;

    using Microsoft.Extensions.Logging;
    using System;

    [DataContract]
    [BelridorLogging]
    public class TraceData {
        /// <summary>
        /// With EmitDefaultValue set to false, null strings, a zero Time and a Stage equal to its
        /// enum's zero value are left out of the JSON.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string SessionId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string GatewayId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Url { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string ObjectId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string PropertyName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public RequestProcessingStage Stage { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public long Time { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Notes { get; set; }

        public static void RecordActivity(RequestProcessingStage stage, string gatewayId = null, string url = null, string objectId = null, string propertyName = null, string sessionId = null, string notes = null) {
            // Time is the local clock in ticks of 100 nanoseconds, so events compare by order but
            // carry no time zone.
            TraceData traceData = new TraceData() {
                Url = url,
                GatewayId = gatewayId ?? Singleton<ServiceLocator>.Instance.GetProperty("gateway.id"),
                ObjectId = objectId,
                PropertyName = propertyName,
                Stage = stage,
                Time = DateTime.Now.Ticks,
                SessionId = sessionId,
                Notes = notes
            };
            Log.LogDebug(Serializer.GetSerializer(MessageBodyFormat.Json).Serialize(traceData));
        }
        static ILogger<TraceData> Log => BelridorLogging<TraceData>.Log;
    }
}
