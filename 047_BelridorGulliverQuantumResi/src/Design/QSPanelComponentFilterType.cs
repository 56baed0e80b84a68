/*
 * Which components of a QS panel QSPanelComponentConverter lists (its converter parameter): Unknown keeps them all,
 * Esn the ESN side, Control the control side (third-party interfaces and wire landing boards).
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum QSPanelComponentFilterType
    {
        Unknown,
        Esn,
        Control
    }
}
