/*
 * A control station that holds control station devices. It also carries pedestal, cord-mount,
 * faceplate, color and link-placement facts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineControlStation : IConnectableOneLineItem, IOneLineItem, IOneLineDevice
    {
        ReadOnlyCollection<IOneLineControlStationDevice> ControlStationDevices { get; }
        bool UsePicoPedestal { get; }
        bool UsePicoCordMount { get; }
        FaceplateSystemInfo FaceplateSystemInfo { get; }
        ColorFinish ColorFinish { get; }
        ColorInfo ColorInfo { get; }
        bool IsPicoInternationalWallPlates { get; }
        bool IsPico { get; }
        bool IsPedestalPico { get; }

        /// <summary>
        /// This is an IList kept apart from the read-only ControlStationDevices. The contract does
        /// not tie the two together, so their contents and order may differ.
        /// </summary>
        IList<IOneLineControlStationDevice> ActiveControlStationDevices { get; }

        bool CanBePlacedIndirectlyOnLink { get; }
    }
}
