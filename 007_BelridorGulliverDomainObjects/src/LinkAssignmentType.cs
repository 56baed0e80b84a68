namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Link assignment type
    /// </summary>
    public enum LinkAssignmentType
    {
        /// <summary>
        /// Devices are automatically assigned
        /// </summary>
        AutoAssignment = 0,
        /// <summary>
        /// Devices are assigned manually at device level
        /// </summary>
        DeviceLevelManualAssignment = 1,
        /// <summary>
        /// Devices are assigned manually at area level
        /// </summary>
        AreaLevelManualAssignment = 2,

        ///<summary>
        ///None
        ///</summary>
        None = 4,
        // members named by 007, written here; numbers not in the first commit
        TLinkAssignment = 3,
        // members named by 047, written here; numbers not in the first commit
        LinkObject = 5,
        No = 7,
        Standalone = 8,
        Standard = 9,
        UsePowerSupply = 10,
        Yes = 11
    }
}
