/*
 * Link connection kinds as bit flags; Both combines Wired and Wireless.
 */
using System;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    [Flags]
    public enum LinkConnectionType
    {
        Wired = 1,
        Wireless = 2,
        Both = Wired | Wireless,
        // members named by 047, written here; numbers not in the first commit
        Inline = 0x4,
        LinkBased = 0x8
    }
}
