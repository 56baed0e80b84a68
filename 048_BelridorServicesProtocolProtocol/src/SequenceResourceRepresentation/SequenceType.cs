/*
 * Sequence kinds, Automatic or Manual, with zero meaning Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceResourceRepresentation
{
    public enum SequenceType
    {
        Unknown = 0,
        Automatic = 1,
        Manual = 2
    }
}
