/*
 * How many of a device picker's options are checked: none, one, several, or all of them (GetSelectionType).
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum SelectionType
    {
        None,
        Single,
        Various,
        All
    }
}
