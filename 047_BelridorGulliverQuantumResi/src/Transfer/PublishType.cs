/*
 * Bit flags, so one publish can combine parts; for example, PublishDatabase |
 * PublishFloorplanWithTransform is 1 | 2 = 3.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    [Flags]
    public enum PublishType
    {
        None = 0,
        PublishDatabase = 1 << 0,
        PublishFloorplanWithTransform = 1 << 1,
        PublishFloorplanWithoutTransform = 1 << 2
    }
}
