/*
 * Revision kinds, whose values run from 0 to 3 in declaration order.
 */
namespace Belridor.Gulliver.TelsaTra;

public enum RevisionType
{
    N,
    C,
    A,
    BL,
    // members named by 047, written here; numbers not in the first commit
    Blanket = 4,
    Original = 7,
    Quote = 8,
    Revision = 9
}
