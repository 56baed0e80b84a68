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
        NaturalShowAssignmentGoToLoadState,
        // members named by 007, written here; numbers not in the first commit
        RunNaturalShow = 1,
        ApplyEngagePresetWithIndefiniteFade = 2
    }
}
