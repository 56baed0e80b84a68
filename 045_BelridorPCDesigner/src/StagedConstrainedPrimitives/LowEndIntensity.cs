/*
 * The constrained primitive that LowEndIntensityReader reads: a processor level, 0 to 0xFEFF
 * (the highest level SyncUtilities.GetProcessorLevelAsUnsignedIntegerLevel takes), in the form
 * that 068's generator gives a constrained primitive.
 */
using System;

namespace Belridor.PCDesigner.StagedConstrainedPrimitives
{
    public readonly struct LowEndIntensity
    {
        private const long Max = 0xFEFF;

        private const long Min = 0;

        public readonly long Value { get; }

        private LowEndIntensity(long value)
        {
            this.Value = value;
        }

        public static LowEndIntensity ValidateAndCreate(long value)
        {
            if (value > Max || value < Min)
            {
                throw new ArgumentOutOfRangeException(nameof(value), $"Value must be between {Min} and {Max}");
            }
            return new LowEndIntensity(value);
        }

        public override string ToString()
        {
            return $"{Value}";
        }
    }
}
