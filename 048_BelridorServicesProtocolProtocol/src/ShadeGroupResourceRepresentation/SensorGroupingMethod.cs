/*
 * How sensors are grouped (Independent, Optimal or Aligned); zero is Unknown, and the names are
 * the DataContractSerializer form.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [DataContract]
    public enum SensorGroupingMethod
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Independent = 1,
        [EnumMember]
        Optimal = 2,
        [EnumMember]
        Aligned = 3
    }
}
