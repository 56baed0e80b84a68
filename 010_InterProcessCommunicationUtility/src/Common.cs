/*
 * Declares the byte-sized tags for operations and payload kinds.
 */
namespace InterProcessCommunicationUtility
{
    public enum OperationType : byte { CreateInstance = 0, InvokeMethod = 1 }

    public enum PayloadType : byte { Serializable, Null, Type, Boolean, Int, Str, UInt }
}
