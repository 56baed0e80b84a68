/*
 * Shared response fields, a code and a detail block, inherited by the price, state list and
 * country list results.
 */
namespace Belridor.Gulliver.Infrastructure
{
    using System.Runtime.Serialization;

    [DataContract]
    public class QTTDtoBase
    {
        [DataMember]
        public ServiceResponseCode ResponseCode { get; set; }

        [DataMember]
        public ResponseDetailDto InnerResponse { get; set; }
    }
}
