/*
 * Transfer validation flags; Success | DealerInfoNotPresent gives 3.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    [Flags]
    public enum TransferValidationStatus
    {
        None = 0,
        Success = 1,
        DealerInfoNotPresent = 2
    }
}
