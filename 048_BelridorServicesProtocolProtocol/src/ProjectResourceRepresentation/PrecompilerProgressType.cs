/*
 * Tells whether a progress report covers the compiler as a whole or the steps within it;
 * DataContractSerializer writes the names.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [DataContract]
    public enum PrecompilerProgressType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Compiler = 1,
        [EnumMember]
        StepsWithinCompiler = 2
    }
}
