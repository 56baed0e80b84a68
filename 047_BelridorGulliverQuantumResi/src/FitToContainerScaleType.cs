/*
 * Two scaling choices; ExpandOrShrink = 0 is the default value.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public enum FitToContainerScaleType
    {
        ExpandOrShrink = 0,
        ShrinkOnly = 1
    }
}
