/*
 * Holds one ballast's driver readings on top of the shared BallastInfo address, selection and
 * status data. Every property follows the same pattern: the setter stores the value and raises a
 * change notification through OnPropertyChanged only when the value actually differs, so bindings
 * refresh without redundant updates.
 */
namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common
{
    /// <summary>
    /// Adds level, group, driver, trim, emergency and fade values; fade time and fade rate are
    /// 16-bit, while the rest are 32-bit unsigned.
    /// </summary>
    public class AdvanceBallastInfo : BallastInfo
    {
        private uint currrentLevel;

        private uint groupNumber;

        private uint driverType;

        private uint driverVersionNumber;

        private uint physicalMinimum;

        private uint highEndTrim;

        private uint lowEndTrim;

        private uint emergencyLevel;

        /// <summary>
        /// Fade time and fade rate are held as separate values here, while the verification dialog
        /// shows them as two nibbles of one reply.
        /// </summary>
        private ushort fadeTime;

        private ushort fadeRate;

        /// <summary>
        /// Setting an equal value raises nothing; since the field starts at 0, the first non-zero
        /// assignment does raise a notification.
        /// </summary>
        public uint CurrrentLevel
        {
            get => currrentLevel;
            set
            {
                if (value != currrentLevel)
                {
                    currrentLevel = value;
                    this.OnPropertyChanged(nameof(CurrrentLevel));
                }
            }
        }

        public uint GroupNumber
        {
            get => groupNumber;
            set
            {
                if (value != groupNumber)
                {
                    groupNumber = value;
                    this.OnPropertyChanged(nameof(GroupNumber));
                }
            }
        }

        /// <summary>
        /// Raw driver type number as given by the caller; no mapping is applied here.
        /// </summary>
        public uint DriverType
        {
            get => driverType;
            set
            {
                if (value != driverType)
                {
                    driverType = value;
                    this.OnPropertyChanged(nameof(DriverType));
                }
            }
        }

        public uint DriverVersionNumber
        {
            get => driverVersionNumber;
            set
            {
                if (value != driverVersionNumber)
                {
                    driverVersionNumber = value;
                    this.OnPropertyChanged(nameof(DriverVersionNumber));
                }
            }
        }

        public uint PhysicalMinimum
        {
            get => physicalMinimum;
            set
            {
                if (value != physicalMinimum)
                {
                    physicalMinimum = value;
                    this.OnPropertyChanged(nameof(PhysicalMinimum));
                }
            }
        }

        public uint HighEndTrim
        {
            get => highEndTrim;
            set
            {
                if (value != highEndTrim)
                {
                    highEndTrim = value;
                    this.OnPropertyChanged(nameof(HighEndTrim));
                }
            }
        }

        public uint LowEndTrim
        {
            get => lowEndTrim;
            set
            {
                if (value != lowEndTrim)
                {
                    lowEndTrim = value;
                    this.OnPropertyChanged(nameof(LowEndTrim));
                }
            }
        }

        public ushort FadeTime
        {
            get => fadeTime;
            set
            {
                if (value != fadeTime)
                {
                    fadeTime = value;
                    this.OnPropertyChanged(nameof(FadeTime));
                }
            }
        }

        public ushort FadeRate
        {
            get => fadeRate;
            set
            {
                if (value != fadeRate)
                {
                    fadeRate = value;
                    this.OnPropertyChanged(nameof(FadeRate));
                }
            }
        }

        /// <summary>
        /// Unsigned like the trim values; any value from the caller is stored unchanged.
        /// </summary>
        public uint EmergencyLevel
        {
            get => emergencyLevel;
            set
            {
                if (value != emergencyLevel)
                {
                    emergencyLevel = value;
                    this.OnPropertyChanged(nameof(EmergencyLevel));
                }
            }
        }
    }
}
