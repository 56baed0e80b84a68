namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains the type of channel selection for modulas program
    /// </summary>
    public enum DefaultChannelAssignmentType
    {
        /// <summary>
        /// Contains the type of least used
        /// </summary>
        LeastUsedChannelAssignment,
        /// <summary>
        /// Contains the type of base channel assignment
        /// </summary>        
        ModulasBaseChannelAssignment,
        /// <summary>
        /// Contains the type of random used
        /// </summary>
        RandomChannelAssignment,
        /// <summary>
        /// Contains the type of next available
        /// </summary>
        NextAvailableChannelAssignment,
        /// <summary>
        /// Contains the type of first default
        /// </summary>
        FirstDefaultChannelAssignment,
    }

}
