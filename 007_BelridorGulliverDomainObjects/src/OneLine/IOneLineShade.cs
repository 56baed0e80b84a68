/*
 * A shade item with its type, area, sequence number, fabric, and shade group number and name.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineShade : IOneLineItem
    {
        ShadeType ShadeType { get; }
        string AreaName { get; }
        int SequenceNumber { get; }
        FabricType Fabric { get; }
        uint ShadeGroupNumber { get; }
        string ShadeGroupName { get; }
    }
}
