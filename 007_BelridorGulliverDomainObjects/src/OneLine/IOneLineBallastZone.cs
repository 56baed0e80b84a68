/*
 * A ballast zone reports which interface kinds it holds as a flag set. It also reports mixing and
 * remote checks, the assigned link ID, and a settable parent loop.
 */
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    [Flags]
    public enum BallastInterfaces
    {
        None = 0,
        BMJ = 1 << 0,
        XPJ = 1 << 1,
        BMF = 1 << 2,
        LMF = 1 << 3,
        BMJWBX = 1 << 4,
        BMJTVI = 1 << 5,
        HiLume = 1 << 6,
        /// <summary>
        /// int.MaxValue sets every bit, so Mixed.HasFlag tests true for BMJ and for every other
        /// flag. By contrast, BMJ | XPJ is 3 and matches only those two flags.
        /// </summary>
        Mixed = int.MaxValue,
        // named by 058, written here; numbers not in the first commit
        Any = 128,
        DIM = 256,
        Interface1 = 512,
        Interface2 = 1024,
        ND = 2048,
        Ballast_1 = 4096,
        Ballast_2 = 8192,
        UVMBZ = 16384,
        UVMBZWithoutMB = 32768
    }

    public interface IOneLineBallastZone : IOneLineZone, IConnectableOneLineItem
    {
        BallastInterfaces BallastInterfaces { get; }
        bool HasBMJXPJMixed { get; }
        bool IsAllBallastZoneOnParentAreRemote { get; }

        uint BallastLinkAssignedToID { get; }

        IOneLineLoop parentLoop { get; set; }
    }
}
