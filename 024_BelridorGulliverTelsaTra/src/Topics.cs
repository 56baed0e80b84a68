/*
 * A request topic and a response topic filter for one client. IsValid returns true only when both
 * strings are non-null and non-empty; whitespace is accepted.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class Topics
    {
        [JsonProperty("request_topic")]
        public string RequestTopic { get; set; }

        [JsonProperty("response_topic_filter")]
        public string ResponseTopicFilter { get; set; }

        internal bool IsValid()
        {
            return
                !String.IsNullOrEmpty(RequestTopic) &&
                !String.IsNullOrEmpty(ResponseTopicFilter);
        }
    }
}
