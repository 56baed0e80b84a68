/*
 * Lighting layer of a zone, Ambient 0 as default through NotaLight 4, each tagged with display
 * text; values follow declaration order, so inserting a member renumbers later ones.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Security.Cryptography;

namespace Belridor.Gulliver.DomainObjects
{
    public enum ZoneLayerType
    {
        [I18NInformationAttribute(ResourceConstants.ZONE_LAYER_AMBIENT)]
        Ambient,
        [I18NInformationAttribute(ResourceConstants.ZONE_LAYER_TASK)]
        Task,
        [I18NInformationAttribute(ResourceConstants.ZONE_LAYER_ACCENT)]
        Accent,
        [I18NInformationAttribute(ResourceConstants.ZONE_LAYER_ARTWORK)]
        Artwork,
        [I18NInformationAttribute(ResourceConstants.ZONE_LAYER_NOT_A_LIGHT)]
        NotaLight,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        None = 5,
        // members named by 047, written here; numbers not in the first commit
        Unassigned = 6
    }
}
