/*
 * A floor within one report page, holding two separate child lists: the network-power devices and
 * the power-drawing devices connected on that floor.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    /// <summary>
    /// Each floor points back to its page, so following Floors and then ParentPage returns to the
    /// page you started from.
    /// </summary>
    public interface IPoEFloorData : IPoEViewData
    {
        /// <summary>
        /// ID of the floor
        /// </summary>
        uint Id { get; }

        /// <summary>
        /// parent page which contains the floor
        /// </summary>
        IPoEPageData ParentPage { get; }

        /// <summary>
        /// name of floor
        /// </summary>
        string FloorName { get; }

        /// <summary>
        /// child PoE devices assigned with floor
        /// </summary>
        IEnumerable<IPoEDeviceData> PoEDevices { get; }

        /// <summary>
        /// child connected devices assigned with floor
        /// </summary>
        IEnumerable<IPoEPowerDrawingDeviceData> ConnectedDevices { get; }



    }
}
