namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Enumeration of the different types of command integration systems available.
    /// </summary>
    public enum IntegrationCommandSystemType
    {
        /// <summary>
        /// Integration System type to be specified by integrator/installer using the command syntax.
        /// </summary>
        Other = 0,

        /// <summary>
        /// Property Management System (used in Hotel/Resorts)
        /// </summary>
        PMS = 1,

        /// <summary>
        /// Client Environment Lighting System (used in Hospitals)
        /// </summary>
        CELS = 2,

        /// <summary>
        /// Brand Name of a PMS Provider (Not a Constant Value)
        /// </summary>
        HOTSOS = 3,
        // named by 033, written here; numbers not in the first commit
        None = 4
    }
}
