/*
 * Report data for a computer system: a third-party model number, Quantity and ByOtherQuantity as
 * separate counts, and description texts.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineComputerSystem : IOneLineItem
    {
        string ThirdPartyModelNumber { get; }

        int Quantity { get; }

        int ByOtherQuantity { get; }

        string Description { get; }

        string CutSheetInfo { get; }

        bool IsByOthersServerType { get; }
    }
}
