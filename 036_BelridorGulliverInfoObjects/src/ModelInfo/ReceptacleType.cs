/*
 * Lists receptacle kinds with power-of-two values but without [Flags]; no member is 0, so
 * default(ReceptacleType) names no kind.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Describes ReceptacleType property Negotiation.
    /// </summary>
    public enum ReceptacleType
    {
        [I18NInformation(13488)]
        Standard = 1,

        [I18NInformation(13489)]
        GFCI = 1 << 1, //GFCI

        [I18NInformation(13490)]
        IsolatedGround = 1 << 2,

        [I18NInformation(13493)]
        DimmingOutletDual = 1 << 3,

        [I18NInformation(13492)]
        DimmingOutletSplit = 1 << 4,
    }
}
