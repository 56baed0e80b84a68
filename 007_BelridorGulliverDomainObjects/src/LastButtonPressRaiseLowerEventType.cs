namespace Belridor.Gulliver.DomainObjects
{
    #region LastButtonPressRaiseLowerEventType Enumeration Definition

    /// <summary>
    /// This is an enumeration of the types of events relating to a RadioraKeypad LastButtonRaise\Lower and RaiseProgrammed\LowerProgrammed
    /// </summary>
    public enum LastButtonPressRaiseLowerEventType
    {
        /// <summary>
        /// Press
        /// </summary>
        Press = 0x00,

        /// <summary>
        /// MultiTap
        /// </summary>
        MultiTap,

        /// <summary>
        /// Hold
        /// </summary>
        Hold = 0x03,
        
        /// <summary>
        /// Unkown
        /// </summary>
        Unknown = 0x04,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Immediate = 0x5,
        RaiseorLowerSelect = 0x6
    }

    #endregion
}
