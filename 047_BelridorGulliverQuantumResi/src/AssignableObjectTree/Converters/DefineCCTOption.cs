/*
 * Written for the zone layer level converter, which compares a CCT entry's value with these two
 * options before it appends the CCT to a zone layer's summary; no file of the first commit declares
 * the enum or gives its numbers. Numbers not in the first commit: a CCT entry carries a colour
 * temperature in kelvin, which is never 1 or 2, so the suffix branch stays dormant until a producer
 * of these options is known.
 */
namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    /// <summary>
    ///     The define-CCT options of a zone layer's CCT entry that show the CCT in the summary.
    /// </summary>
    public enum DefineCCTOption
    {
        LockCCT = 1,
        ColorChange = 2,
    }
}
