/*
 * Feed kinds carry both a localized name id and an information id; numbering starts at one, so
 * zero matches no member.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains the different feed types which can be assigned to the device.
    /// </summary>
    public enum FeedType
    {
        [I18NName(36577)]
        [I18NInformation(36932)]
        SingleFeed = 1,
        [I18NName(36578)]
        [I18NInformation(36933)]
        MultiFeed = 2
    }
}
