/*
 * Declares the two run modes as an enum whose values are implicit, Server as 0 and SingleUser as
 * 1.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Describes whether a PCDesigner is running in 'Server' mode or 'Single User' mode.  Typically, this is a placeholder until the functionality/rules 
    /// associated with Server and Single User mode has been properly defined.  
    /// </summary>
    /// <remarks>
    /// Currently, single user mode is considered the ONLY mode of execution.
    /// <paramref name="Server"/>
    /// <paramref name="SingleUser"/>
    /// </remarks>
    public enum UsageEnvironment
    {
        /// <summary>
        /// Being first, Server gets value 0, which is what default(UsageEnvironment) and an
        /// unassigned field hold.
        /// </summary>
        Server,
        SingleUser
    }
}
