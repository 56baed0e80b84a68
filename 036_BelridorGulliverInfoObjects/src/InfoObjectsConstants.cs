/*
 * Written here from its caller, 007's ValidateGainValueWithinRange (registered on GainGroup's Gain): the inclusive gain
 * range. Numbers not in the first commit; inferred from GainGroup's MinGainValue / MaxGainValue (1 and 255).
 */
namespace Belridor.Gulliver.InfoObjects
{
    public static class InfoObjectsConstants
    {
        public const int HyperionGainMinValue = 1;
        public const int HyperionGainMaxValue = 255;
    }
}
