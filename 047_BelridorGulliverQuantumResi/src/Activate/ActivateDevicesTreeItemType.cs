/*
 * Four tree item kinds numbered 1 to 4; none has value 0.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ActivateDevicesTreeItemType
    {
        AreaOrPanel = 1,
        Processor = 2,
        Link = 3,
        Loop = 4
    }
}
