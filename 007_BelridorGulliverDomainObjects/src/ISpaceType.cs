namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines the interface to access setting on a Space Template
    /// </summary>
    public interface ISpaceType
    {
        #region Properties

        /// <summary>
        /// The High End value.
        /// </summary>
        ushort HighEnd { set; }

        /// <summary>
        /// The Low End Value.
        /// </summary>
        ushort LowEnd { set; }

        /// <summary>
        /// The Occupied Level value.
        /// </summary>
        int OccupiedLevel { set; }

        /// <summary>
        /// The Unoccupied level
        /// </summary>
        int UnoccupiedLevel { set; }

        /// <summary>
        /// Timeout after which room will turn unoccupied
        /// </summary>
        int SensorTimeout { set; }

        /// <summary>
        /// Timeout after which room will not enter after-hours mode
        /// </summary>
        int AfterHoursTimeout { set; }

        /// <summary>
        /// Timeout after which room will turn unoccupied
        /// </summary>
        int WarningLevelTimeout { set; }

        #endregion Properties
    }
}
