/*
 * Engraving fill colours as Flags, so Black | White gives 3; None carries no label key.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [Flags]
    public enum EngravingFillColors
    {
        None = 0,
        [I18NInformation(694)] Black = 1,
        [I18NInformation(695)] White = 2
    }
}
