/*
 * Flags for which IO details a riser shows; None is zero and Generic is the single bit 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    [Flags]
    public enum RiserIODetails
    {
        [I18NInformation(30826)]
        None = 0,
       [I18NInformation(28507)]
        Generic = 1
    }
}
