namespace Belridor.Gulliver.DomainObjects
{
    #region IntegrationCommandType Enumeration Definition
    /// <summary>
    /// identifies the kind of integration command
    /// </summary>
    public enum IntegrationCommandType
    {
        /// <summary>
        /// formatted string
        /// </summary>
        SPRINTF,
        /// <summary>
        /// string the way its specified
        /// </summary>
        STATIC,
        /// <summary>
        /// regular expression
        /// </summary>
        REGEX,
        
        /// <summary>
        /// a command to modify the registers of a modbus integration device
        /// </summary>
        MODBUS,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Operational = 4,
        User = 5
    }

    #endregion
}
