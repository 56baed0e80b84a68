/*
 * Holds level, colour and vibrancy as display strings, the nullable CIE 1931 colour, and the
 * values as a sequence of objects.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IColorDisplayValueResult
    {
        string LevelDisplayValue { get; }
        CIE1931Color? CIE1931Color { get; }
        string ColorDisplayValue { get; }
        string VibrancyDisplayValue { get; }
        IEnumerable<object> GetValueAsObjectArray();
    }
}
