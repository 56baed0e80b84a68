namespace Belridor.Gulliver.Infrastructure
{
    using System.Runtime.Serialization;

    /// <summary>
    /// QTT Workflow assignment Status Returned to UI through service call res utilization
    /// </summary>
    [DataContract]
    public class OperationResponseDto
    {
        /// <summary>
        /// What was the result of the service call
        /// </summary>
        [DataMember]
        public ServiceOperationResponseType ServiceOperationResponseType { get; set; }

        /// <summary>
        /// Reason for the result
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
