/*
 * Describes the outcome of a connection attempt as a set of bit flags, so one value can report a
 * result together with any follow-up it needs. Extension methods each test for one flag or a group
 * of flags. Callers combine flags with bitwise OR and query them through these helpers rather than
 * comparing with ==.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    
    [Flags]
    public enum ConnectionStatus
    {
        /// <summary>
        /// With no bits set, every helper below returns false.
        /// </summary>
        None                        = 0,
        Successful                  = 0x1,
        Failed                      = 0x2,
        InUserInput                 = 0x4,
        RequiresConfirmation        = 0x8,
        RequiresReordering          = 0x10,
        RequiresCircuitOrderConfirmation    = 0x20,
        AlreadyAssigned             = 0x40,
        SuccessfulLinkMerge         = 0x80,
        SuccessfulTTap              = 0x100,
        // named by the connection strategies and handlers (a made connection that carries a warning); the next free bit
        ShowWarning                 = 0x200,
    }
    
    public static class ConnectionStatusExtensionMethods
    {
        public static bool IsConnectionMade(this ConnectionStatus connectionStatus)
        {
            // Any of the three success bits counts as a connection made; for example Successful |
            // RequiresConfirmation (0x9) passes here and also passes IsConfirmationRequired.
            return (connectionStatus & ConnectionStatus.Successful) == ConnectionStatus.Successful
                || (connectionStatus & ConnectionStatus.SuccessfulLinkMerge) == ConnectionStatus.SuccessfulLinkMerge
                || (connectionStatus & ConnectionStatus.SuccessfulTTap) == ConnectionStatus.SuccessfulTTap;
        }
        
        public static bool IsConnectionFailed(this ConnectionStatus connectionStatus)
        {
            // An already-assigned device counts as a failure even when the Failed bit itself is
            // clear.
            return (connectionStatus & ConnectionStatus.Failed) == ConnectionStatus.Failed
                || (connectionStatus & ConnectionStatus.AlreadyAssigned) == ConnectionStatus.AlreadyAssigned;
        }
        
        public static bool IsUserInputRequired(this ConnectionStatus connectionStatus)
        {
            return (connectionStatus & ConnectionStatus.InUserInput) == ConnectionStatus.InUserInput;
        }

        public static bool IsConfirmationRequired(this ConnectionStatus connectionStatus)
        {
            return (connectionStatus & ConnectionStatus.RequiresConfirmation) == ConnectionStatus.RequiresConfirmation;
        }
        
        public static bool IsCircuitConfirmationRequired(this ConnectionStatus connectionStatus)
        {
            return (connectionStatus & ConnectionStatus.RequiresCircuitOrderConfirmation) == ConnectionStatus.RequiresCircuitOrderConfirmation;
        }
        
        public static bool IsReorderingRequired(this ConnectionStatus connectionStatus)
        {
            return (connectionStatus & ConnectionStatus.RequiresReordering) == ConnectionStatus.RequiresReordering;
        }
    }
}
