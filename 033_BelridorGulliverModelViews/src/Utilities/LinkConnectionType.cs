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
        Both = Wired | Wireless
    }
}
