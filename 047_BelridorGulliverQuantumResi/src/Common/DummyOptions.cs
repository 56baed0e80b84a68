/*
 * A flag set with one bit, IsExecutingTestCases (1); None is 0.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [Flags]
    public enum DummyOptions
    {
        None = 0,
        IsExecutingTestCases = 1 << 0,
    }
}
