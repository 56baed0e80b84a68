/*
 * Engraving style families; not Flags, and values 3 and 7 are unused, so the numbers are not
 * contiguous.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum EngravingStyleSystem
    {
        None = 0,
        DefaultButton = 1,
        DefaultFaceplate = 2,
        FourButtonPico = 4,
        QuantumPalladium = 5,
        MyRoomPalladium = 6,
        OblaniaKeypad = 8,
        // named by 033, written here; numbers not in the first commit
        PalladiomEngraving = 9
    }
}
