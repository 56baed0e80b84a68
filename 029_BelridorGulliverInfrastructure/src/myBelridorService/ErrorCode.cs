/*
 * Lists service error codes as a data contract whose [EnumMember] members serialize by name.
 * ServerError is 0, so a default or absent value reads as ServerError.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum ErrorCode
    {
        [EnumMember]
        ServerError = 0,
        [EnumMember]
        NoDataFound = 1,
        [EnumMember]
        PartialDataFound = 2,
        [EnumMember]
        UnableToGenratePDF =3,
        [EnumMember]
        TimeOutError =4,
        [EnumMember]
        InvalidParameter = 5
    } 
}
