/*
 * Status of entering, holding or leaving addressing mode on a link. Active means the mode is on,
 * and the Exited values say why it ended. The DefenseFailed and Inactive values say why entry was
 * refused, and two codes are reserved.
 */
namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCA
{
    /// <summary>
    /// Implicit values run from Active at 0 to LinkUninitialized at 9, then jump to the explicit 99
    /// and 255. Active is zero, so an unset status reads as Active. A member added after
    /// LinkUninitialized takes 10, and one added after Invalid would take 256. A number such as 42
    /// cast to this type matches no member, and no error is raised.
    /// </summary>
    public enum AddressingModeCommandStatus
    {
        /// <summary>
        /// Represents the addressing mode is currently activated and will automatically exit once the addressing defense timer or user requests to exit.
        /// </summary>
        Active,
        /// <summary>
        /// Represents the user requested to exit the addressing mode
        /// </summary>
        ExitedUserRequested,
        /// <summary>
        /// Represents the addressing defense timer expired
        /// </summary>
        ExitedTimeout,
        /// <summary>
        /// Represents a request to enter addressing mode and it was denied because some device in the link already thinks it's in addressing mode and hasn't timed out yet.
        /// </summary>
        AddressModeDefenseFailed,
        /// <summary>
        /// Represents an attempt to enter addressing mode but there is a device in the cell that thinks it is operating in a different sub-net and either hasn't timed out yet or hasn't on a bridge concludes the subnet is different and therefore knows another system is in control so system entering addressing is denied.
        /// </summary>
        SubnetDefenseFailed,
        /// <summary>
        /// Represents the addressing mode exited because another system was entering addressing which then kicked the addressing defense of the current device
        /// </summary>
        ExitedAnotherSystemEnteringAddressing,
        /// <summary>
        /// Represents the system is authorized to enter addressing mode but the device limit was reached
        /// </summary>
        ExitedDeviceLimitReached,
        /// <summary>
        /// Represents the system is authorized to enter addressing mode but it did not enter because another system is already in the addressing or shade limit set mode
        /// </summary>
        InactiveSystemInAnotherMode,
        /// <summary>
        /// Represents the system is authorized to enter addressing mode but an unknown internal failure has occurred
        /// </summary>
        InactiveInternalFailure,
        /// <summary>
        /// Represents link is uninitialized and thus the system has denied the enter addressing command request
        /// </summary>
        LinkUninitialized,
        /// <summary>
        /// Represents the end of a transferless activation session so repetitve session id validation checks in this context can be handled in a flexible way.
        /// <remarks>This resembles a reserved value so that command processors can modify this behavior as opposed to statically deriving it from specific GUID values.</remarks>
        /// </summary>
        CcaTransferlessActivationNotSupported = 99,
        /// <summary>
        /// Represents the enter/exit addressing command request was invalid
        /// </summary>
        Invalid = 255,
        // members named by 047, written here; numbers not in the first commit
        CcaRepeaterRequestStarted = 256,
        ProcessorIsSleeping = 257
    }
}
