/*
 * Holds one firmware image's path and version triple, plus optional minimum-required and
 * minimum-upgradable triples and update size, speed and timing figures. Constructors chain to the
 * shorter ones, so any field a constructor does not take stays 0, or null for the path. Version
 * strings are built lazily on first read and then cached. Every property has a private setter
 * assigned only in constructors, so the cache cannot go stale. Equality and hashing look only at
 * the path and the main version.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [Serializable]
    public class DeviceFirmwareRev
    {

        #region Constructors
        /// <summary>
        /// Constructor initialising the device firmware revlevel information.
        /// </summary>
        /// <param name="filePath">File path for the firmware</param>        
        /// <param name="majorRev">Major Revision in this Firmware</param>
        /// <param name="minorRev">Minor Revision in this Firmware</param>
        /// <param name="buildRev">Build Revision in this Firmware</param>
        public DeviceFirmwareRev(string filePath,
                                 ushort majorRev, ushort minorRev, ushort buildRev)
        {
            // This constructor leaves all minimum revisions, delta time, speed and file size at 0.
            // The DeviceFirmwareInfo factory methods call it with a null path.
            this.FilePath = filePath;
            this.MajorRev = majorRev;
            this.MinorRev = minorRev;
            this.BuildRev = buildRev;
        }

        /// <summary>
        /// Constructor initialising the device firmware revlevel information.
        /// </summary>
        /// <param name="filePath">File path for the firmware</param>        
        /// <param name="majorRev">Major Revision in this Firmware</param>
        /// <param name="minorRev">Minor Revision in this Firmware</param>
        /// <param name="buildRev">Build Revision in this Firmware</param>
        /// <param name="minimumRequiredMajorRev">Minimum Required Major Revision</param>
        /// <param name="minimumRequiredMinorRev">Minimum Required Minor Revision</param>
        /// <param name="minimumRequiredBuildRev">Minimum Required Build Revision</param>
        /// <param name="minimumUpgradableMajorRev">Minimum Upgradable Major Revision</param>
        /// <param name="minimumUpgradableMinorRev">Minimum Upgradable Minor Revision</param>
        /// <param name="minimumUpgradableBuildRev">Minimum Upgradable Build Revision</param>
        public DeviceFirmwareRev(string filePath,
                                 ushort majorRev, ushort minorRev, ushort buildRev,
                                 ushort minimumRequiredMajorRev, ushort minimumRequiredMinorRev, ushort minimumRequiredBuildRev,
                                 ushort minimumUpgradableMajorRev, ushort minimumUpgradableMinorRev, ushort minimumUpgradableBuildRev)
        {
            // Minimum triples are stored as given; nothing here compares them with the main
            // version.
            this.FilePath = filePath;
            this.MajorRev = majorRev;
            this.MinorRev = minorRev;
            this.BuildRev = buildRev;

            this.MinimumRequiredMajorRev = minimumRequiredMajorRev;
            this.MinimumRequiredMinorRev = minimumRequiredMinorRev;
            this.MinimumRequiredBuildRev = minimumRequiredBuildRev;

            this.MinimumUpgradableMajorRev = minimumUpgradableMajorRev;
            this.MinimumUpgradableMinorRev = minimumUpgradableMinorRev;
            this.MinimumUpgradableBuildRev = minimumUpgradableBuildRev;
        }

        /// <summary>
        /// Constructor initialising the device firmware revlevel information.
        /// </summary>
        /// <param name="filePath">File path for the firmware</param>        
        /// <param name="majorRev">Major Revision in this Firmware</param>
        /// <param name="minorRev">Minor Revision in this Firmware</param>
        /// <param name="buildRev">Build Revision in this Firmware</param>
        /// <param name="minimumRequiredMajorRev">Minimum Required Major Revision</param>
        /// <param name="minimumRequiredMinorRev">Minimum Required Minor Revision</param>
        /// <param name="minimumRequiredBuildRev">Minimum Required Build Revision</param>
        /// <param name="minimumUpgradableMajorRev">Minimum Upgradable Major Revision</param>
        /// <param name="minimumUpgradableMinorRev">Minimum Upgradable Minor Revision</param>
        /// <param name="minimumUpgradableBuildRev">Minimum Upgradable Build Revision</param>
        /// <param name="deltaTime">Time Requirted in Update the Firmware</param>
        /// <param name="speed">Firmware update Speed</param>
        /// <param name="fileSize">size of the Firmware File</param>
        public DeviceFirmwareRev(string filePath,
                                 ushort majorRev, ushort minorRev, ushort buildRev,
                                 ushort minimumRequiredMajorRev, ushort minimumRequiredMinorRev, ushort minimumRequiredBuildRev,
                                 ushort minimumUpgradableMajorRev, ushort minimumUpgradableMinorRev, ushort minimumUpgradableBuildRev,
                                 long deltaTime, long speed, long fileSize)
            : this(filePath,
                   majorRev, minorRev, buildRev,
                   minimumRequiredMajorRev, minimumRequiredMinorRev, minimumRequiredBuildRev,
                   minimumUpgradableMajorRev, minimumUpgradableMinorRev, minimumUpgradableBuildRev)
        {
            // Kept apart from the computed update time: TimeRequiredToUpdateFirmware derives its
            // value from size and speed, never from deltaTime.
            this.FirmwareFileSize = fileSize;
            this.FirmwareUpdateSpeed = speed;
            this.DeltaTimeForFirmwareUpdate = deltaTime;
        }
        #endregion

        #region Private Data Members
        /// <summary>
        /// Caches for the string properties below; null or empty means not yet built. Being
        /// serializable fields, any strings already built travel with a serialized instance.
        /// </summary>
        private string revString;
        private string revStringForDisplay;
        private string minimumRquiredRevString;
        private string minimumUpgradableRevString;
        #endregion

        #region Public Properties

        public string FilePath
        {
            get;
            private set;
        }

        /// <summary>
        /// Together with MinorRev and BuildRev this forms the version compared by Equals and
        /// printed by RevString.
        /// </summary>
        public ushort MajorRev
        {
            get;
            private set;
        }

        public ushort MinorRev
        {
            get;
            private set;
        }

        public ushort BuildRev
        {
            get;
            private set;
        }

        public ushort MinimumRequiredMajorRev
        {
            get;
            private set;
        }

        public ushort MinimumRequiredMinorRev
        {
            get;
            private set;
        }
        public ushort MinimumRequiredBuildRev
        {
            get;
            private set;
        }

        public ushort MinimumUpgradableMajorRev
        {
            get;
            private set;
        }

        public ushort MinimumUpgradableMinorRev
        {
            get;
            private set;
        }

        public ushort MinimumUpgradableBuildRev
        {
            get;
            private set;
        }

        public long DeltaTimeForFirmwareUpdate
        {
            get;
            private set;
        }

        public long FirmwareUpdateSpeed
        {
            get;
            private set;
        }

        public long FirmwareFileSize
        {
            get;
            private set;
        }

        /// <summary>
        /// Integer division truncates: a size of 1000 and a speed of 300 give 3. Speed is 0 unless
        /// the longest constructor set it, and then 0 is returned instead of dividing by zero.
        /// </summary>
        public long TimeRequiredToUpdateFirmware
        {
            get
            {
                if (FirmwareUpdateSpeed != 0)
                {
                    return (FirmwareFileSize / FirmwareUpdateSpeed);
                }
                return 0;
            }
        }

        /// <summary>
        /// Plain dotted triple with no padding on any part, e.g. 1.2.3.
        /// </summary>
        public string RevString
        {
            get
            {
                // Rebuilt only while the cache is null or empty. The built string always contains
                // dots, so after the first read it is reused.
                if (string.IsNullOrEmpty(this.revString))
                {
                    revString = MajorRev.ToString() + "." + MinorRev.ToString() + "." + BuildRev.ToString();
                }
                return revString;
            }
        }

        /// <summary>
        /// For revisions made with the short constructor this reads 0.0.0.
        /// </summary>
        public string MinimumRequiredRevString
        {
            get
            {
                if (string.IsNullOrEmpty(this.minimumRquiredRevString))
                {
                    minimumRquiredRevString = MinimumRequiredMajorRev.ToString() + "." + MinimumRequiredMinorRev.ToString() + "." + MinimumRequiredBuildRev.ToString();
                }
                return minimumRquiredRevString;
            }
        }

        public string MinimumUpgradableRevString
        {
            get
            {
                if (string.IsNullOrEmpty(this.minimumUpgradableRevString))
                {
                    minimumUpgradableRevString = MinimumUpgradableMajorRev.ToString() + "." + MinimumUpgradableMinorRev.ToString() + "." + MinimumUpgradableBuildRev.ToString();
                }
                return minimumUpgradableRevString;
            }
        }

        /// <summary>
        /// The build number is padded to at least two digits: 1.2.3 shows as 1.2.03, while 1.2.123
        /// stays 1.2.123. Major and minor are not padded.
        /// </summary>
        public string RevStringForDisplay
        {
            get
            {
                if (string.IsNullOrEmpty(revStringForDisplay))
                {
                    revStringForDisplay = MajorRev.ToString() + "." + MinorRev.ToString() + "." + string.Format("{0:00}", BuildRev);
                }                
                return revStringForDisplay;
            }
        } 
        #endregion

        #region Public Methods
        /// <summary>
        /// Equal only to another DeviceFirmwareRev with the same path and the same major, minor and
        /// build. The path is compared ordinally, and two nulls count as equal. Minimum revisions,
        /// size, speed and delta time are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DeviceFirmwareRev)
            {
                DeviceFirmwareRev revInfo = (DeviceFirmwareRev)obj;
                if (string.Equals(revInfo.FilePath, FilePath))
                {
                    if (revInfo.MajorRev.Equals(MajorRev))
                    {
                        if (revInfo.MinorRev.Equals(MinorRev))
                        {
                            return revInfo.BuildRev.Equals(BuildRev);
                        }
                    }
                }
                return false;
            }
            return false;
        }

        //Overriding to fix code Analysis
        public override int GetHashCode()
        {
            // Path hash (0 for null) plus the XOR of the three revisions. E.g. 1.2.3 contributes
            // 1^2^3 = 0, so it hashes the same as 0.0.0 with the same path.
            return (FilePath == null ? 0 : FilePath.GetHashCode()) + (MajorRev ^ MinorRev ^ BuildRev);
        } 
        #endregion
    }
}
