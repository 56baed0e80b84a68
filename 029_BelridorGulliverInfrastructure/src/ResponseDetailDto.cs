namespace Belridor.Gulliver.Infrastructure
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data contract Response details
    /// </summary>
    [DataContract]
    public class ResponseDetailDto
    {
        /// <summary>
        /// encapsulates authentication result from service into data
        /// </summary>
        [DataMember(Name = "MyBelridorServiceResponseType")]
        public myBelridorAuthenticationResult myBelridorAuthenticationResult { get; set; }

        /// <summary>
        /// List of Operation response
        /// </summary>
        [DataMember]
        public List<OperationResponseDto> OperationResponse { get; set; }
    }
}
