/*
 * Written here from its one caller: PowerSupplyLinkAssociation writes its DesignRevision column as
 * ProductLimits.DesignRevision.RP4Sids, which the first commit declares nowhere. The number is inferred: 1, the design
 * revision the other table writers store (as 029's ProjectReader.UCIRevision).
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class ProductLimits
    {
        public enum DesignRevision : ushort
        {
            RP4Sids = 1
        }
    }
}
