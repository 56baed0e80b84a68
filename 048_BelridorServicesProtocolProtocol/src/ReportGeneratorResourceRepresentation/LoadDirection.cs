/*
 * Which way to load report entries, Previous or Next, with zero meaning Unknown.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [DataContract]
    public enum LoadDirection
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Previous = 1,
        [EnumMember]
        Next = 2
    }
}
