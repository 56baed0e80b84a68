/*
 * Written for the build: EngravingPosition indexes a button's engraving members by this enum, but the
 * first commit declares it nowhere. Only the member it names is listed: the first slot, index 0.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>An engraving slot of a button, as an index into its engraving members.</summary>
    public enum EngravingSlot
    {
        Zero = 0
    }
}
