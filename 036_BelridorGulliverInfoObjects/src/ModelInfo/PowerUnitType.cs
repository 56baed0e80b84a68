using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Describes PowerUnitType property Negotiation.
    /// </summary>
    public enum PowerUnitType
    {
        /// <summary>
        /// None of its derived type.
        /// </summary>
        [I18NInformation(241)]
        None = 0,
        /// <summary>
        /// Watts.
        /// </summary>
        [I18NInformation(12843)]
        Watts = 1,
        /// <summary>
        /// HP.
        /// </summary>
        [I18NInformation(12844)]
        HP = 2,
        /// <summary>
        /// Ballasts.
        /// </summary>
        [I18NInformation(12845)]
        Ballasts = 3,
        // members named by 007, written here; numbers not in the first commit
        AC = 5,
        Load = 6,
        Chain = 8,
    }
}
