using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Describes PoleType property Negotiation.
    /// </summary>
    public enum PoleType
    {
        /// <summary>
        /// SinglePole
        /// </summary>
        [I18NInformation(25896)]
        SinglePole,

        /// <summary>
        /// MultiLocation.
        /// </summary>
        [I18NInformation(25897)]
        MultiLocation
    }
}
