/*
 * Declared nowhere in the first commit; written from its caller, the NLO right panel, whose level list pairs each
 * percent text with one of these. The values are the percent itself: the list sits beside the show model view's
 * levels, which 033 keeps in percent (0 to 100, with 65280, the list's raw unaffected entry, passed unscaled).
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public static class ShowParameterValue
    {
        public const int Level100 = 100;
        public const int Level75 = 75;
        public const int Level50 = 50;
        public const int Level25 = 25;
        public const int Level0 = 0;
    }
}
