/*
 * Order states, with fixed explicit values from 0 to 2.
 */
namespace Belridor.Gulliver.TelsaTra;

public enum OrderStatus
{
    Open = 0,
    Ordered = 1,
    Cancelled = 2,
    // members named by 047, written here; numbers not in the first commit
    Unordered = 3
}
