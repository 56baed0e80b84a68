namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Enum specifying the type of Natural Show Assignment Command.
    /// </summary>
    public enum NaturalShowAssignmentCommandType
    {
        /// <summary>
        /// Unknown is Invalid
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Natural Show Assignment Go To Load State
        /// </summary>
        NaturalShowAssignmentGoToLoadState
    }
}
