/*
 * ActionTypeAtomicEnums: the action types of the device commands, per protocol; absent from the first
 * commit and written from its one caller (ActivateQSMDevicesDetailsViewModel compares the action type
 * an incoming status reply echoes with SetCallbackActivationCode). Only the members that caller names;
 * the number is not in the first commit, so the branch compares with a value nothing sends.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class ActionTypeAtomicEnums
    {
        public enum RadioQSMCommandProtocolType : byte
        {
            // members named by 047, written here; numbers not in the first commit
            SetCallbackActivationCode = 1,
        }
    }
}
