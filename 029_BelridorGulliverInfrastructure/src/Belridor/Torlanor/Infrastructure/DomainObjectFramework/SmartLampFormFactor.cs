using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// This enum is used to specify the form factor for an instance of a Smart Lamp fixture object.
    /// </summary>
    public enum SmartLampFormFactor
    {
        /// <summary>
        /// This enum is used to represent an invalid form factor.
        /// </summary>
        UnDefined = 0,

        /// <summary>
        /// This enum is used to represent a Type K span 4 inch form factor.
        /// </summary>
        [I18NInformation(37224)]
        Retrofit4Inch,

        /// <summary>
        /// This enum is used to represent a Type K span 6 inch form factor.
        /// </summary>
        [I18NInformation(37225)]
        Retrofit6Inch,

        /// <summary>
        /// This enum is used to represent a Type C canless 4 inch form factor.
        /// </summary>
        [I18NInformation(37226)]
        Canless4Inch,

        /// <summary>
        /// This enum is used to represent a Type C canless 6 inch form factor.
        /// </summary>
        [I18NInformation(37227)]
        Canless6Inch,
        // members named by 007, written here; numbers not in the first commit
        Round = 5
    }
}
