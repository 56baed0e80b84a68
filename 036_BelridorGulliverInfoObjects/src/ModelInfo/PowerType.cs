using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Defines PowPak type of power.
    /// </summary>
    public enum PowerType
    {
        /// <summary>
        /// Unknown power.
        /// </summary>
        [I18NInformation(3519)]
        Unknown = 0,

        /// <summary>
        /// Battery power.
        /// </summary>
        [I18NInformation(23019)]
        Battery = 1,

        /// <summary>
        /// Wired 12V power.
        /// </summary>
        [I18NInformation(23020)]
        Wired12V = 2,

        /// <summary>
        /// Wired 24V power.
        /// </summary>
        [I18NInformation(23021)]
        Wired24VDC = 3,

        /// <summary>
        /// Wired 24V AC.
        /// </summary>
        [I18NInformation(23051)]
        Wired24VAC = 4,

        /// <summary>
        /// Wired 35V AC / 30V DC Power 
        /// </summary>
        [I18NInformation(23051)]
        Wired35V = 5,
        // members named by 007, written here; numbers not in the first commit
        NotApplicable = 6,
        AClineVoltage = 7,
        DCvoltage = 8,
        LED = 9,
        None = 10,
        DecoderRequired = 11,
        Wired = 12
    }
}
