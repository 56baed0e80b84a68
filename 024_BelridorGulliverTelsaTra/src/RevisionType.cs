/*
 * Revision kinds, whose values run from 0 to 3 in declaration order.
 */
namespace Belridor.Gulliver.TelsaTra;

public enum RevisionType
{
    N,
    C,
    A,
    BL
}
