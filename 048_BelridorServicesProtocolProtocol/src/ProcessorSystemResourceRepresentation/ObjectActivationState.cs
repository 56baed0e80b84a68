using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProcessorSystemResourceRepresentation
{
    /// <summary>
    /// Specifies the activation state for an abstract device object within a system.
    /// </summary>
    [DataContract]
    public enum ObjectActivationState
    {
        /// <summary>
        /// Activation state not known.
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// Object is active in that system.
        /// </summary>
        [EnumMember]
        Active = 1,

        /// <summary>
        /// Object is not active in that system.
        /// </summary>
        [EnumMember]
        Inactive = 2
    }
}
